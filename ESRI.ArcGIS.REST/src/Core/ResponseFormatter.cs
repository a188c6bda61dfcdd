using System.Collections.Generic;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Base of the formatters: writes a handler's result, or its <see cref="RestException"/>.
    /// </summary>
    internal abstract class ResponseFormatter
    {
        private readonly RequestHandler handler;

        protected ResponseFormatter(RequestHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>The handler whose result is written.</summary>
        protected RequestHandler Handler
        {
            get { return handler; }
        }

        /// <summary>An error to write instead of the result.</summary>
        public RestException RestException { get; set; }

        /// <summary>The handler's errors.</summary>
        public IList<string> Errors
        {
            get { return handler.Errors; }
        }

        /// <summary>A localized string.</summary>
        public string GetString(string key)
        {
            return handler.GetString(key);
        }

        /// <summary>Prepares the response; runs before it is written.</summary>
        public virtual void Init()
        {
        }

        /// <summary>Writes the response.</summary>
        protected abstract void WriteResponse();

        internal void Respond()
        {
            WriteResponse();
        }

        /// <summary>Writes bytes of the given content type.</summary>
        protected void WriteBytes(byte[] data, string contentType)
        {
            handler.Context.Response.ContentType = contentType;
            handler.WriteBytes(data);
        }
    }
}
