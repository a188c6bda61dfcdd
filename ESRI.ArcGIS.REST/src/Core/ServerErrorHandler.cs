/*
 * Builds the error reply for one failed request. The constructor only stores the context and the
 * exception; ProcessRequest does all the work. It throws away any body already written, sets the
 * status code, and chooses the body's form from the f parameter.
 */
using System;
using System.Net;
using System.Web;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Answers a request that failed outside the formatters: a <see cref="RestException"/> with its
    /// status, anything else with 500; as JSON when the request asked for json or pjson, else HTML.
    /// </summary>
    internal class ServerErrorHandler
    {
        private readonly HttpContext context;
        private readonly Exception exception;

        public ServerErrorHandler(HttpContext context, Exception exception)
        {
            this.context = context;
            this.exception = exception;
        }

        public void ProcessRequest()
        {
            // Any exception other than a RestException is replaced by a generic message with
            // status 500, so its own message never reaches the client.
            RestException error = exception as RestException
                ?? new RestException(RestUtils.GetString("Rest_UnexpectedError"), null, HttpStatusCode.InternalServerError);
            HttpResponse response = context.Response;
            response.ClearContent();
            response.StatusCode = (int)error.HttpStatusCode;
            // Stops IIS from swapping this body for its own error page on 4xx and 5xx statuses.
            response.TrySkipIisCustomErrors = true;
            // The query string takes precedence over the posted form. A missing f becomes empty,
            // which selects HTML. Case is ignored, so PJSON counts as pjson.
            string format = (context.Request.QueryString["f"] ?? context.Request.Form["f"] ?? "").ToLowerInvariant();
            if (format == "json" || format == "pjson")
            {
                response.ContentType = "text/plain; charset=utf-8";
                response.Write(RestUtils.ErrorJson(error));
            }
            else
            {
                response.ContentType = "text/html; charset=utf-8";
                response.Write(string.Format("<html><head><title>{0}</title></head><body><h2>{0}</h2><div class=\"error\">{1}</div><div>{2}: {3}</div></body></html>",
                    RestUtils.GetString("Rest_Error"), HttpUtility.HtmlEncode(error.Message), RestUtils.GetString("Rest_ErrorCode"), (int)error.HttpStatusCode));
            }
        }
    }
}
