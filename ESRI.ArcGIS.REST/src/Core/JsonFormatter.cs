using System.Net;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Base of the JSON formatters: a <see cref="RestException"/>, set or thrown, or errors with
    /// nothing written, become {"error":{code, message, details}} with the code as HTTP status.
    /// </summary>
    internal abstract class JsonFormatter : ResponseFormatter
    {
        protected JsonFormatter(RequestHandler handler)
            : base(handler)
        {
        }

        /// <summary>The property that starts service descriptions (see JsonWriter.PrependString).</summary>
        protected string CurrentVersionString
        {
            get { return "\"currentVersion\"" + (Handler.Pretty ? " : " : ":") + RestConfig.CurrentVersion + ","; }
        }

        /// <summary>A writer into the response, indented when the request asked for it.</summary>
        protected JsonWriter GetJsonWriter()
        {
            return new JsonWriter(Handler.Write, Handler.Pretty);
        }

        /// <summary>Writes the JSON of the result.</summary>
        protected abstract void WriteJsonResponse();

        protected override void WriteResponse()
        {
            Handler.Context.Response.ContentType = "text/plain; charset=utf-8";
            try
            {
                if (RestException != null)
                    throw RestException;
                WriteJsonResponse();
                if (!Handler.HasOutput && Errors.Count > 0)
                    throw new RestException(Errors[0], Errors, HttpStatusCode.BadRequest);
            }
            catch (RestException e)
            {
                Handler.ClearOutput();
                WriteError(Handler, e);
            }
        }

        /// <summary>Writes an error as JSON and sets its status code.</summary>
        internal static void WriteError(RequestHandler handler, RestException e)
        {
            handler.Context.Response.StatusCode = (int)e.HttpStatusCode;
            handler.Context.Response.TrySkipIisCustomErrors = true;
            handler.Write(RestUtils.ErrorJson(e));
        }
    }
}
