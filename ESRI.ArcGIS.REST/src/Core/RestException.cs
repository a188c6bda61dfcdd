using System;
using System.Net;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// An error that goes to the client with its HTTP status code and details.
    /// </summary>
    internal class RestException : Exception
    {
        public RestException(string message, object details, HttpStatusCode httpStatusCode)
            : base(message)
        {
            Details = details;
            HttpStatusCode = httpStatusCode;
        }

        /// <summary>More about the error: a text or a list of texts, or null.</summary>
        public object Details { get; private set; }

        public HttpStatusCode HttpStatusCode { get; private set; }
    }

    /// <summary>
    /// The client already has the response (its If-None-Match is the response's ETag): 304.
    /// </summary>
    internal class MatchingETagException : Exception
    {
    }

    /// <summary>
    /// How clients may cache a response: not at all, or checked against its ETag.
    /// </summary>
    internal enum ResponseCacheMode
    {
        NONE,
        DYNAMIC
    }
}
