// Stand-in for types of the vendor web framework's ESRI.ArcGIS.ADF namespace that the
// web-service data source (006) uses.
using System.Net;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// The outgoing HTTP proxy of the web application. No proxy is configured here, so requests
    /// are left as they are.
    /// </summary>
    public static class ProxyServerConfiguration
    {
        public static void ApplySettings(WebRequest request)
        {
        }
    }
}
