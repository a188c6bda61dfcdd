/*
 * Clients for the Bing token, imagery and geocode services that apply the ADF proxy-server
 * settings to their outgoing web requests. Each class overrides request creation in the same way.
 * It takes the request built by its base client class, passes it to
 * ProxyServerConfiguration.ApplySettings, and hands that same object back.
 */
using System;
using System.Net;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.TokenService;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The proxy implementation for the Bing token service
    /// </summary>
    public class CommonServiceProxy : ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.TokenService.CommonService
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            // The settings go on after the base builds the request and before it is returned, so
            // they are in place before the request is sent.
            ESRI.ArcGIS.ADF.ProxyServerConfiguration.ApplySettings(request);
            return request;
        }

    }

    /// <summary>
    /// The proxy implementation for the Bing imagery service
    /// </summary>
    public class BasicHttpBinding_IImageryServiceProxy : ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.BasicHttpBinding_IImageryService
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            // Same step as in the token proxy, here for imagery requests.
            ESRI.ArcGIS.ADF.ProxyServerConfiguration.ApplySettings(request);
            return request;
        }
    }

    /// <summary>
    /// The proxy implementation for the Bing geocode service.
    /// </summary>
    public class BasicHttpBinding_IGeocodeServiceProxy : ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.BasicHttpBinding_IGeocodeService
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            // Same step, here for geocode requests.
            ESRI.ArcGIS.ADF.ProxyServerConfiguration.ApplySettings(request);
            return request;
        }
    }
}
