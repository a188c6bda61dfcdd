using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Base of every REST request handler: reads the parameters of the query string and then of
    /// the form, handles the format ("f", "pretty"), lets the formatter write the response into a
    /// buffer and sends it with its cache headers and ETag.
    /// </summary>
    internal abstract class RequestHandler
    {
        private readonly HttpContext context;
        private readonly string folder;
        private readonly List<string> errors = new List<string>();
        private readonly MemoryStream output = new MemoryStream();

        /// <summary>
        /// Creates a handler for the request.
        /// </summary>
        /// <param name="context">Http context.</param>
        /// <param name="folder">Folder of the service, or null.</param>
        protected RequestHandler(HttpContext context, string folder)
        {
            this.context = context;
            this.folder = folder;
        }

        /// <summary>The request's context.</summary>
        public HttpContext Context
        {
            get { return context; }
        }

        /// <summary>The folder of the service, or null.</summary>
        public string Folder
        {
            get { return folder; }
        }

        /// <summary>The errors found so far; formatters show them.</summary>
        public IList<string> Errors
        {
            get { return errors; }
        }

        /// <summary>The output format in lower case: html (default), json, image, kmz, amf...</summary>
        public string Format { get; protected set; }

        /// <summary>Whether JSON is indented.</summary>
        public bool Pretty { get; set; }

        /// <summary>The name of the operation, for logging.</summary>
        public string OperationName { get; set; }

        /// <summary>Whether the response goes out without an ETag.</summary>
        public bool SuppressETag { get; set; }

        /// <summary>Where the client is sent after the response, or null.</summary>
        public string RedirectUrl { get; protected set; }

        /// <summary>The REST settings.</summary>
        public RestConfig RestConfig
        {
            get { return RestAppConfig.RestConfig; }
        }

        /// <summary>The account that the handler uses with the GIS server, or null for the host's.</summary>
        public Identity Identity
        {
            get { return RestConfig.GISServer.Identity; }
        }

        /// <summary>The virtual path of the REST application, without a trailing slash.</summary>
        public string ApplicationPath
        {
            get { return Context.Request.ApplicationPath.TrimEnd('/'); }
        }

        /// <summary>The absolute URL of the REST application, e.g. http://host/rest.</summary>
        public string ApplicationFullPath
        {
            get { return string.Format("{0}://{1}{2}", Context.Request.Url.Scheme, RestUtils.GetHost(Context), ApplicationPath); }
        }

        /// <summary>The URL of the REST application over HTTPS on the configured port.</summary>
        public string SSLApplicationFullPath
        {
            get
            {
                string host = RestUtils.GetHost(Context).Split(':')[0];
                if (RestConfig.SslPort != 443)
                    host = string.Format("{0}:{1}", host, RestConfig.SslPort);
                return string.Format("https://{0}{1}", host, ApplicationPath);
            }
        }

        /// <summary>The absolute URL of the services root, e.g. http://host/rest/services.</summary>
        public string ServicesApplicationPath
        {
            get { return ApplicationFullPath + "/services"; }
        }

        /// <summary>The virtual path of the services root, e.g. /rest/services.</summary>
        public string ServicesPath
        {
            get { return ApplicationPath + "/services"; }
        }

        /// <summary>The virtual path of the administration root.</summary>
        public string AdminPath
        {
            get { return ApplicationPath + "/admin"; }
        }

        /// <summary>The SOAP services root of the GIS server.</summary>
        public string SoapUrl
        {
            get { return RestConfig.SoapUrl; }
        }

        /// <summary>The path of the request below the services root, e.g. "Samples/Towns/MapServer/0".</summary>
        public string RawRestUri
        {
            get
            {
                string path = Context.Request.Path.Substring(Math.Min(Context.Request.Path.Length, ServicesPath.Length));
                return path.Trim('/');
            }
        }

        /// <summary><see cref="RawRestUri"/> with each segment URL-encoded.</summary>
        public string RawRestUriEncoded
        {
            get { return string.Join("/", RawRestUri.Split('/').Select(Uri.EscapeDataString).ToArray()); }
        }

        /// <summary>The URL of the help page on the handler's job, or null.</summary>
        public virtual string HelpPage
        {
            get { return null; }
        }

        /// <summary>How clients may cache the response.</summary>
        public virtual ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.DYNAMIC; }
        }

        /// <summary>The name of a service with its folder: "folder/name", or "name".</summary>
        protected static string ServiceName(string folder, string name)
        {
            return string.IsNullOrEmpty(folder) ? name : folder + "/" + name;
        }

        /// <summary>The URL of a service of the GIS server, e.g. {SoapUrl}/Samples/Towns/MapServer.</summary>
        protected string ServiceUrl(string serviceName, string type)
        {
            return string.Format("{0}/{1}/{2}", SoapUrl, serviceName, type);
        }

        /// <summary>A localized string.</summary>
        public string GetString(string key)
        {
            return RestUtils.GetString(key);
        }

        /// <summary>Whether the request has what it needs to run.</summary>
        public virtual bool CanExecute()
        {
            return Errors.Count == 0;
        }

        /// <summary>
        /// Takes one parameter; the base knows "f" (format; pjson is json indented) and "pretty".
        /// </summary>
        protected virtual void ProcessQueryParameter(string name, string value)
        {
            if (string.Compare(name, "f", true) == 0)
            {
                Format = (value ?? "").ToLowerInvariant();
                if (Format == "pjson")
                {
                    Format = "json";
                    Pretty = true;
                }
            }
            else if (string.Compare(name, "pretty", true) == 0)
            {
                Pretty = string.Compare(value, "true", true) == 0;
            }
        }

        /// <summary>The formatter of the response for <see cref="Format"/>.</summary>
        protected abstract ResponseFormatter GetFormatter();

        /// <summary>
        /// Runs the request: parameters (query string, then form), formatter, then the buffered
        /// response with its headers; a matching If-None-Match gives 304.
        /// </summary>
        public void ProcessRequest()
        {
            EventHandler headers = (sender, e) => ApplyHeaders();
            Context.ApplicationInstance.PreSendRequestHeaders += headers;
            try
            {
                foreach (NameValueSource source in new[] { new NameValueSource(Context.Request.QueryString), new NameValueSource(Context.Request.Form) })
                {
                    foreach (KeyValuePair<string, string> parameter in source.Pairs)
                        ProcessQueryParameter(parameter.Key, parameter.Value);
                }
                if (string.IsNullOrEmpty(Format))
                    Format = "html";

                ResponseFormatter formatter = GetFormatter();
                formatter.Init();
                formatter.Respond();
                SendOutput();
            }
            catch (MatchingETagException)
            {
                Context.Response.ClearContent();
                Context.Response.StatusCode = 304;
            }
            finally
            {
                JsonWriter.PrependString = null;
                // Where a flush of the output stream does not send the headers yet (Mono), they go now.
                ApplyHeaders();
                Context.ApplicationInstance.PreSendRequestHeaders -= headers;
            }
        }

        private void SendOutput()
        {
            if (output.Length == 0)
                return;
            HttpResponse response = Context.Response;
            if (ResponseCacheMode == ResponseCacheMode.NONE)
            {
                response.Cache.SetCacheability(HttpCacheability.NoCache);
            }
            else if (!SuppressETag && response.StatusCode == 200)
            {
                string etag;
                using (MD5 md5 = MD5.Create())
                    etag = "\"" + BitConverter.ToString(md5.ComputeHash(output.ToArray())).Replace("-", "") + "\"";
                if (Context.Request.Headers["If-None-Match"] == etag)
                    throw new MatchingETagException();
                response.AppendHeader("ETag", etag);
            }
            output.WriteTo(response.OutputStream);
        }

        /// <summary>Sets the headers that formatters left in Context.Items["rest_headers"].</summary>
        private void ApplyHeaders()
        {
            Hashtable headers = Context.Items["rest_headers"] as Hashtable;
            if (headers == null)
                return;
            foreach (DictionaryEntry header in headers)
            {
                if ((string)header.Key == "Content-Type")
                    Context.Response.ContentType = (string)header.Value;
                else
                    Context.Response.AppendHeader((string)header.Key, (string)header.Value);
            }
            Context.Items.Remove("rest_headers");
        }

        /// <summary>Adds text to the response.</summary>
        internal void Write(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Adds bytes to the response.</summary>
        internal void WriteBytes(byte[] data)
        {
            output.Write(data, 0, data.Length);
        }

        /// <summary>Whether anything was written to the response.</summary>
        internal bool HasOutput
        {
            get { return output.Length > 0; }
        }

        /// <summary>Drops what was written to the response.</summary>
        internal void ClearOutput()
        {
            output.SetLength(0);
        }

        /// <summary>The pairs of a parameter collection in their order, a repeated name once each.</summary>
        private class NameValueSource
        {
            private readonly System.Collections.Specialized.NameValueCollection values;

            public NameValueSource(System.Collections.Specialized.NameValueCollection values)
            {
                this.values = values;
            }

            public IEnumerable<KeyValuePair<string, string>> Pairs
            {
                get
                {
                    foreach (string key in values.AllKeys)
                    {
                        if (key != null)
                            yield return new KeyValuePair<string, string>(key, values[key]);
                    }
                }
            }
        }
    }
}
