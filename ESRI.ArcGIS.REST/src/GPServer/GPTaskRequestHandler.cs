/*
 * Looks up a geoprocessing task's execution type and tool description once, in the constructor,
 * through a proxy that is disposed right away. It then exposes them read-only to the HTML
 * formatter. Only the html format is served; any other format gets the same page carrying an
 * invalid-format error.
 */
using System;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    /// <summary>
    /// Handler of a geoprocessing task's page: its tool description and how it runs.
    /// </summary>
    internal class GPTaskRequestHandler : RequestHandler
    {
        private readonly string gpServiceName;
        private readonly string taskName;
        private readonly GPToolInfo toolInfo;
        private readonly esriExecutionType executionType;

        public GPTaskRequestHandler(HttpContext context, string folder, string gpServiceName, string taskName)
            : base(context, folder)
        {
            // The stored name is the folder-qualified one from ServiceName. The proxy URL and the
            // error message both use it.
            this.gpServiceName = ServiceName(folder, gpServiceName);
            this.taskName = taskName;
            try
            {
                using (GPServerProxy proxy = new GPServerProxy(ServiceUrl(this.gpServiceName, "GPServer")))
                {
                    // An ArgumentException from either call is swallowed. If it comes from the
                    // first call, executionType keeps its default and toolInfo stays null.
                    executionType = proxy.GetExecutionType(taskName);
                    toolInfo = proxy.GetToolInfo(taskName);
                }
            }
            catch (ArgumentException)
            {
                // An unknown task leaves ToolInfo null; the page reports it.
            }
            catch (Exception e)
            {
                // Any other failure is logged and becomes a 404 naming the service. The handler is
                // then never constructed.
                Logger.Error("Geoprocessing service not available: " + this.gpServiceName, e);
                throw new RestException(string.Format(GetString("Rest_ServiceNotAvailable"), this.gpServiceName, "GPServer"), null, HttpStatusCode.NotFound);
            }
        }

        public string GPServiceName
        {
            get { return gpServiceName; }
        }

        public string TaskName
        {
            get { return taskName; }
        }

        /// <summary>The task's tool description, or null for an unknown task.</summary>
        public GPToolInfo ToolInfo
        {
            get { return toolInfo; }
        }

        public esriExecutionType ExecutionType
        {
            get { return executionType; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "html")
                return new GPTaskHtmlFormatter(this);
            return new GPTaskHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
        }
    }
}
