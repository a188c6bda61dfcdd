/*
 * Passes the related-records result through in the encoding the server produced. Both formatters
 * call ExecuteQuery on the shared handler. If there are no errors and responseData is set, they
 * write its bytes with the matching content type. Otherwise they throw a 400.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    /// <summary>
    /// Writes related records as the JSON that the server encoded.
    /// </summary>
    internal class QueryRelatedRecordsJsonFormatter : JsonFormatter
    {
        private readonly QueryRelatedRecordsRequestHandler handler;

        public QueryRelatedRecordsJsonFormatter(QueryRelatedRecordsRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            handler.ExecuteQuery();
            // When the query cannot run and nothing else was reported, a generic
            // invalid-parameters error is added, so the 400 always names a cause.
            if (!handler.CanExecute() && handler.Errors.Count == 0)
                handler.Errors.Add(GetString("Rest_InvalidParameters"));
            if (handler.Errors.Count > 0 || handler.responseData == null)
                throw new RestException(handler.Errors.Count > 0 ? handler.Errors[0] : GetString("Rest_UnableToPerformQuery"), handler.Errors, HttpStatusCode.BadRequest);
            WriteBytes(handler.responseData, "text/plain; charset=utf-8");
        }
    }

    /// <summary>
    /// Writes related records as the AMF that the server encoded.
    /// </summary>
    internal class QueryRelatedRecordsAmfFormatter : ResponseFormatter
    {
        private readonly QueryRelatedRecordsRequestHandler handler;

        public QueryRelatedRecordsAmfFormatter(QueryRelatedRecordsRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            handler.ExecuteQuery();
            // This path has no CanExecute check. A missing payload with no errors falls back to
            // the invalid-parameters message.
            if (handler.Errors.Count > 0 || handler.responseData == null)
                throw new RestException(handler.Errors.Count > 0 ? handler.Errors[0] : GetString("Rest_InvalidParameters"), handler.Errors, HttpStatusCode.BadRequest);
            WriteBytes(handler.responseData, "application/x-amf");
        }
    }
}
