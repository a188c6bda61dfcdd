/*
 * Entry point for REST requests under ASP.NET. A factory picks the request handler for the
 * context, the handler processes the request, and the request is then completed. Any exception is
 * logged with its stack trace and turned into a response by ServerErrorHandler. A connection
 * stored in Context.Items under "connection_key" is disposed in every case, and a redirect set by
 * the handler is issued only after that cleanup.
 */
using System;
using System.Web;

using ESRI.ArcGIS.ADF.Connection.AGS;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace ESRI.ArcGIS.REST
{
    class RestHttpHandler : IHttpHandler
    {
        bool IHttpHandler.IsReusable
        {
            // Returning true lets ASP.NET reuse one instance for many requests. The class has no
            // fields, so no request state is shared between them.
            get { return true; }
        }

        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            RequestHandler handler = null;
            try
            {
                Logger.Info(string.Format("Handling REST request"));
                RequestHandlerFactory factory = new RequestHandlerFactory(context);

                handler = factory.CreateHandler();
                handler.ProcessRequest();
                context.ApplicationInstance.CompleteRequest();
            }
            catch (Exception e)
            {
                Logger.Error(String.Format("{0} :: {1}", e.Message, e.StackTrace));
                ServerErrorHandler errorHandler = new ServerErrorHandler(context, e);
                errorHandler.ProcessRequest();
            }
            finally
            {
                // Dispose of connection if instantiated
                var connection = context.Items["connection_key"] as AGSServerConnection;
                if (null != connection)
                {
                    connection.Dispose();
                }
            }

            // handler stays null when the factory throws, so no redirect is attempted after an
            // error.
            if (handler != null && handler.RedirectUrl != null)
            {
                context.Response.Redirect(handler.RedirectUrl);
            }
        }
    }
}
