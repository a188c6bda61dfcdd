/*
 * Renders the HTML root page of an image service. WriteBody first writes links to view the service
 * in other clients and a footprint link. It then writes the service's descriptive and statistical
 * properties and its fields, links to the interfaces it supports, and finally its operations. The
 * links are built from the handler's ServicesPath, SoapUrl and RawRestUriEncoded. Which links
 * appear depends on the service's AllowKml flag, its capabilities string, its enabled extensions
 * and the JavaScript API settings in the REST configuration.
 */
namespace ESRI.ArcGIS.REST.ImageServer
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Globalization;

    using ESRI.ArcGIS.ADF.ArcGISServer;

    class ImageServerHtmlFormatter : HtmlFormatter
    {
        private ImageServerRequestHandler handler;

        public ImageServerHtmlFormatter(ImageServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            get
            {
                return string.Format(GetString("Rest_ParenDescription"), handler.ServiceName, "ImageServer");
            }
        }

        protected override void WriteBody()
        {
            WriteViewInOptions();
            WriteViewFootprintOption();

            WritePropertyLoc("Rest_ServiceDescription", handler.ServiceDescription);
            WritePropertyLoc("Rest_Name", handler.Name);
            WritePropertyLoc("Rest_Description", handler.Description);
            WriteExtentPropertyLoc("Rest_Extent", handler.Extent);

            // The time info block appears only when the service has a time extent.
            if (handler.ImageServiceInfo.TimeExtent != null)
            {
                WriteTimeInfoPropertyLoc("Rest_TimeInfo", handler.ImageServiceInfo.TimeExtent);
            }

            // Numeric values are formatted with the current culture by the parameterless ToString.
            WritePropertyLoc("Rest_PixelSizeX", handler.PixelSizeX.ToString());
            WritePropertyLoc("Rest_PixelSizeY", handler.PixelSizeY.ToString());
            WritePropertyLoc("Rest_BandCount", handler.BandCount.ToString());
            WritePropertyLoc("Rest_PixelType", Enum.GetName(typeof(rstPixelType), handler.PixelType));
            WritePropertyLoc("Rest_MinPixelSize", handler.MinPixelSize.ToString());
            WritePropertyLoc("Rest_MaxPixelSize", handler.MaxPixelSize.ToString());

            WritePropertyLoc("Rest_CopyrightText", handler.CopyrightText);
            WritePropertyLoc("Rest_ServiceDataType", Enum.GetName(typeof(esriImageServiceDataType), handler.ServiceDataType));

            WriteArrayPropertyLoc("Rest_MinValues", handler.MinValues);
            WriteArrayPropertyLoc("Rest_MaxValues", handler.MaxValues);
            WriteArrayPropertyLoc("Rest_MeanValues", handler.MeanValues);
            // StandardVariationValues supplies the values shown under the standard deviation
            // label.
            WriteArrayPropertyLoc("Rest_StandardDeviationValues", handler.StandardVariationValues);

            WritePropertyLoc("Rest_ObjectIDField", handler.ImageServiceRestInfo.ObjectIDFieldName);
            WriteFieldsPropertyLoc("Rest_Fields", handler.ImageServiceRestInfo.Fields);
            WriteSupportedInterfaces();
            WriteOperations();
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
        }

        private void WriteSupportedInterfaces()
        {
            string wmsUrl = null, wfsUrl = null, wcsUrl = null;
            // Each recognized extension name sets a GetCapabilities URL under the SOAP URL for
            // that service type, and other names are ignored. A repeated name just rebuilds the
            // same string.
            foreach (string extension in handler.Extensions)
            {
                if (extension == "WMSServer")
                {
                    wmsUrl = string.Format(@"{0}/{1}/{2}?request=GetCapabilities&service=WMS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WMSServer");
                }
                else if (extension == "WFSServer")
                {
                    wfsUrl = string.Format(@"{0}/{1}/{2}?request=GetCapabilities&service=WFS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WFSServer");
                }
                else if (extension == "WCSServer")
                {
                    wcsUrl = string.Format(@"{0}/{1}/{2}?request=GetCapabilities&service=WCS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WCSServer");
                }
            }

            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));

            WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}/{1}?f=json&pretty=true"">{2}</a>",
                handler.ServicesPath, handler.RawRestUriEncoded, GetString("Rest_REST")));

            // The SOAP link appends ?wsdl to the service's SOAP URL.
            WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}/{1}?wsdl"">{2}</a>",
                handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));

            // The OGC links are printed in the fixed order WMS, WFS, WCS, whatever order the
            // extensions came in.
            if (wmsUrl != null)
            {
                WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}"">{1}</a>",
                    wmsUrl, GetString("Rest_WMS")));
            }
            if (wfsUrl != null)
            {
                WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}"">{1}</a>",
                    wfsUrl, GetString("Rest_WFS")));
            }
            if (wcsUrl != null)
            {
                WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}"">{1}</a>",
                    wcsUrl, GetString("Rest_WCS")));
            }

            WriteBreakingLine("<br/>");
        }

        private void WriteViewInOptions()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));

            string link = null;
            // The ArcMap link asks the service for a layer file with f=lyr and adds v=9.3.
            link = string.Format("{0}/{1}?f={2}", handler.ServicesPath, handler.RawRestUriEncoded, "lyr");
            link = link + "&v=9.3";

            WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", link, GetString("Rest_ArcMap")));

            // The Google Earth link is written only when KML is allowed.
            if (handler.ImageServiceRestInfo.AllowKml)
            {
                link = string.Format("{0}/{1}/kml/{2}", handler.ServicesPath,
                    handler.RawRestUriEncoded, "image.kmz");
                WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                    link, GetString("Rest_GoogleEarth")));
            }

            if (!string.IsNullOrEmpty(handler.RestConfig.JsApi.ArcGIS))
            {
                // The last piece after splitting at '=' and '/' is parsed as an invariant-culture
                // number. For example, a setting ending in v=2.0 yields 2.0, which is at least
                // 1.2, so the link is shown unless PixelTypeTiff is set. A last piece that is not
                // a number writes no link.
                string[] versionParts = handler.RestConfig.JsApi.ArcGIS.Split(new char[] { '=', '/' });
                double version;
                if (double.TryParse(versionParts[versionParts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out version))
                {
                    if (version >= 1.2 && !handler.PixelTypeTiff)
                    {
                        link = string.Format("{0}/{1}?f={2}", handler.ServicesPath,
                            handler.RawRestUriEncoded, "jsapi");
                        WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>", link, GetString("Rest_ArcGIS_JSAPI")));
                    }
                }
            }
            

            if (handler.ImageServiceRestInfo.AllowKml &&
                !string.IsNullOrEmpty(handler.RestConfig.JsApi.ArcGISDotCOM))
            {
                // The application path plus raw REST URI is URL-encoded as a whole and passed as
                // the url parameter, with source=sd. The link is written only when KML is allowed
                // and the ArcGIS.com setting is not empty.
                string path = string.Format("{0}/{1}", handler.ServicesApplicationPath,
                    handler.RawRestUri);
                path = HttpUtility.UrlEncode(path);
                link = string.Format("{0}?url={1}&source={2}",
                    handler.RestConfig.JsApi.ArcGISDotCOM,
                    path,
                    HttpUtility.UrlEncode("sd"));
                WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>",
                    link, GetString("Rest_ArcGISDotCOM")));
            }

            WriteBreakingLine("<br/>");
        }

        private void WriteViewFootprintOption()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewFootprintInLabel")));

            // The footprint link is always written; it asks the service itself for f=kmz.
            string link = string.Format("{0}/{1}?f={2}", handler.ServicesPath, handler.RawRestUriEncoded, "kmz");
            WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", link, GetString("Rest_GoogleEarth")));

            WriteBreakingLine("<br/>");
        }
        private void WriteOperations()
        {
            List<System.Web.UI.Pair> operationList = new List<System.Web.UI.Pair>();

            String caps = handler.ImageServiceRestInfo.Capabilities;

            EnvelopeN extent = (EnvelopeN)handler.ImageServiceInfo.Extent;
            // The bbox is taken from the full service extent and formatted with the invariant
            // culture, so decimals keep a dot. For example, an extent of 0, 0, 10.5, 5 gives
            // exportImage?bbox=0,0,10.5,5.
            string exportLink = string.Format(CultureInfo.InvariantCulture, "{0}?bbox={1},{2},{3},{4}", 
                "exportImage", extent.XMin, extent.YMin, extent.XMax, extent.YMax);
            // Services with four or more bands preset band IDs 0,1,2, and a tiff pixel type adds
            // format=tiff.
            if (handler.ImageServiceInfo.BandCount >= 4)
            {
                exportLink = exportLink + "&bandIds=0,1,2";
            }
            if (handler.PixelTypeTiff)
            {
                exportLink = exportLink + "&format=tiff";
            }
            if (handler.ImageServiceInfo != null)
            {
                // A known pixel type is appended by its enum name, for example
                // &pixelType=PT_FLOAT; PT_UNKNOWN adds nothing.
                if (handler.ImageServiceInfo.PixelType != rstPixelType.PT_UNKNOWN)
                {
                    exportLink = exportLink + string.Format(@"&pixelType={0}", handler.ImageServiceInfo.PixelType.ToString());
                }
            }
            

            operationList.Add(new System.Web.UI.Pair(exportLink, GetString("Rest_ExportImage")));

            // Query is listed only when the capabilities string contains Catalog. The check is a
            // case-sensitive substring match, and Download below is checked the same way.
            if (!string.IsNullOrEmpty(caps) &&
                caps.Contains("Catalog"))
            {
                string queryOperation = string.Format(CultureInfo.InvariantCulture, "{0}", "query");

                operationList.Add(new System.Web.UI.Pair(queryOperation, GetString("Rest_Query")));
            }

            string identifyOperation = string.Format(CultureInfo.InvariantCulture, "{0}", "identify");
            // Identify is listed for every image service, with no capability check.
            operationList.Add(new System.Web.UI.Pair(identifyOperation, GetString("Rest_Identify")));

            if (!string.IsNullOrEmpty(caps) &&
                caps.Contains("Download"))
            {
                string downloadOperation = string.Format(CultureInfo.InvariantCulture, "{0}", "download");
                operationList.Add(new System.Web.UI.Pair(downloadOperation, GetString("Rest_Download")));
            }

            // Operations appear in the order export image, query, identify, download, with query
            // and download skipped when their capability is absent.
            WriteSupportedOperations(operationList);
        }
    }
}
