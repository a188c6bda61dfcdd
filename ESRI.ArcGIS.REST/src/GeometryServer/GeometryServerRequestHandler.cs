using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    /// <summary>
    /// Base of the geometry service's operations.
    /// </summary>
    internal abstract class GeometryServerRequestHandler : RequestHandler
    {
        private readonly string geometryServiceName;

        protected GeometryServerRequestHandler(HttpContext context, string folder, string geometryServiceName)
            : base(context, folder)
        {
            this.geometryServiceName = ServiceName(folder, geometryServiceName);
        }

        /// <summary>The name of the service, with its folder.</summary>
        public string GeometryServiceName
        {
            get { return geometryServiceName; }
        }

        /// <summary>A proxy of the service on the GIS server.</summary>
        protected GeometryServerProxy GetProxy()
        {
            return new GeometryServerProxy(ServiceUrl(geometryServiceName, "GeometryServer"));
        }
    }

    /// <summary>
    /// Base of the geometry service's pages.
    /// </summary>
    internal abstract class GeometryServerHtmlFormatter : HtmlFormatter
    {
        private readonly GeometryServerRequestHandler handler;

        protected GeometryServerHtmlFormatter(GeometryServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Title
        {
            get { return Header + " - " + handler.GeometryServiceName; }
        }
    }
}
