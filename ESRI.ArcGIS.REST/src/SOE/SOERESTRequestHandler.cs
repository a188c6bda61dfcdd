/*
 * Relays REST requests to a server object extension through RestDcomProxy, using the extension's
 * own schema to interpret the URL. The constructor fetches that schema and the capabilities, then
 * matches the request URL against URI templates built from the schema. A URL with no match is
 * rejected with 400. Lazy properties work out the resource path, operation name, output format,
 * operation input and request properties from the match and the HTTP request. Result passes all of
 * these to the proxy and caches the response bytes. Result also stores the response-properties
 * string that ResponseProperties parses, so reading ResponseProperties before Result yields only a
 * default Content-Type.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;
using System.Collections.Specialized;
using System.Net.Cache;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.REST.MapServer;
using ESRI.ArcGIS.esriSystem;
using System.Text;
using System.Linq;

namespace ESRI.ArcGIS.REST.SOE
{
    /// <summary>
    /// Handles the REST requests sent from an SOE. 
    /// This class supports all the SOE REST capabilities natively.
    /// </summary>
    internal class SOERESTRequestHandler : MapServerRequestHandler
    {
        private string soeSchema;
        private string soeName;
        /// <summary>
        /// Starts empty, and the RequestProperties getter treats empty as not yet computed.
        /// </summary>
        private string requestPropertiesString = string.Empty;
        /// <summary>
        /// Filled only as the out parameter of the proxy call in Result.
        /// </summary>
        private string responsePropertiesString;
        private System.Collections.Generic.IDictionary<string, object> responseProperties;
        private byte[] responseData;
        private string caps;
        /// <summary>
        /// Cached resource path such as "layers/12". The ResourceName getter treats empty as not
        /// yet computed.
        /// </summary>
        private string resourceName = string.Empty;
        /// <summary>
        /// Cached operation name, which can also be filled as a side effect of the ResourceName
        /// getter or through the SOEOperation setter.
        /// </summary>
        private string operationName = string.Empty;
        private string outputFormat = string.Empty;
        private string operationInput = string.Empty;
        private ResourceSchema schemaObject;
        private UriTemplateTable validURIs;
        private Collection<UriTemplateMatch> urlMatchResults;
        private Dictionary<string, string> requestedResourceInfo;

        /// <summary>
        /// Creates new instance of the handler.
        /// </summary>
        /// <param name="context">Http context.</param>
        /// <param name="folder">Image service folder.</param>
        /// <param name="serviceType">Image or map service.</param>
        /// <param name="serviceName">Image or map service.</param>
        /// <param name="extensionName">Extension name.</param>
        public SOERESTRequestHandler(HttpContext context, string folder,
            string serviceType, string serviceName, string extensionName)
            : base(context, folder, serviceName)
        {
            soeName = extensionName;
            using (RestDcomProxy proxy = GetProxy())
            {
                // A trailing slash is trimmed so that ".../x/" and ".../x" match the same
                // template.
                string requestUrl = Context.Request.Url.AbsoluteUri.TrimEnd('/');
                // The schema must be fetched before URITemplates is read, because building the
                // templates parses Schema through SchemaObject.
                soeSchema = proxy.GetSchema();
                urlMatchResults = URITemplates.Match(new Uri(requestUrl));
                SchemaUtil.CompleteMatches(urlMatchResults);
                if (urlMatchResults.Count == 0)
                {
                    throw new RestException("Invalid URL", null, 
                        System.Net.HttpStatusCode.BadRequest);
                }
                caps = proxy.Capabilities;
            }
        }

        /// <summary>
        /// Gets the dcom proxy to communicate with the SOE.
        /// </summary>
        /// <returns></returns>
        private RestDcomProxy GetProxy()
        {
            // Each call creates a new proxy to the map service's extension, and callers dispose it
            // with a using block.
            return new RestDcomProxy(RestConfig.GISServer.ServerName, Identity,
                RestUtils.GetUserInfo(), MapServiceName, "MapServer", soeName);
        }

        /// <summary>
        /// Gets the response properties.
        /// </summary>
        internal System.Collections.Generic.IDictionary<string, object> ResponseProperties
        {
            get
            {
                // A new dictionary is built on every read. Before Result has run,
                // responsePropertiesString is null and the result holds only a default
                // Content-Type.
                responseProperties = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(responsePropertiesString))
                {
                    responseProperties =
                        RestUtils.DeserializeJson(responsePropertiesString)
                        as IDictionary<string, object>;
                }

                // SetContentType is called only when the extension did not supply a Content-Type.
                if (!responseProperties.Keys.Contains("Content-Type"))
                    SetContentType(responseProperties);

                return responseProperties;
            }
        }

        /// <summary>
        /// Schema for the SOE REST output.
        /// </summary>
        public string Schema
        {
            get { return soeSchema; }
        }

        /// <summary>
        /// Name of the SOE as given by its schema.
        /// </summary>
        public string SOEName
        {
            get
            {
                return SchemaObject.Name;
            }
        }

        /// <summary>
        /// If the 'Content-Type' response property isn't set by the SOE
        /// then append a default one per the format specified.
        /// </summary>
        /// <param name="responseProperties">Response properties.</param>
        private void SetContentType(System.Collections.Generic.IDictionary<string, object> responseProperties)
        {
            string jsonContentType = "text/plain; charset=utf-8";
            string amfContentType = "application/x-amf";
            string defaultContentType = "application/octet-stream";

            try
            {
                // Reached from ResponseProperties only when the key is absent, so the indexer
                // throws and control passes to the catch block. The null-or-empty test covers a
                // stored value that isn't a usable string.
                string contentType = responseProperties["Content-Type"] as
                   string;
                if (string.IsNullOrEmpty(contentType))
                    throw new System.Exception();
            }
            catch
            {
                // OutputFormat has already mapped "pjson" and an empty value to "json", so both
                // get the text/plain type.
                if (("json" == this.OutputFormat.ToLower()))
                    responseProperties.Add("Content-Type", jsonContentType);
                else if ("amf" == this.OutputFormat.ToLower())
                    responseProperties.Add("Content-Type", amfContentType);
                else
                    responseProperties.Add("Content-Type", defaultContentType);
            }
        }

        /// <summary>
        /// Returns the names and keys of the resources requested by the user.
        /// </summary>
        public Dictionary<string, string> RequestedResourceInfo
        {
            get
            {
                // Computed once and cached. It pairs each collection resource with the key that
                // follows it in the path, and lists other resources with a null value.
                if (requestedResourceInfo == null)
                {
                    if (URLMatchResult == null)
                        return null;

                    // Example: with "layers" as a collection, "layers/12" gives one entry,
                    // "layers" mapped to "12".
                    string[] resourcePath = ResourceName.Split('/');

                    requestedResourceInfo = new Dictionary<string, string>();
                    // This local shadows the resourceName field and holds the resource whose key
                    // the next segment may be.
                    string resourceName = resourcePath[0];
                    foreach (string currentResourceName in resourcePath)
                    {
                        var resourceSchema = SchemaObject.FindResource(
                            resourceName);
                        bool isCollection = resourceSchema != null &&
                                            resourceSchema.IsCollection;

                        if (isCollection)
                        {
                            requestedResourceInfo[resourceName] = currentResourceName;
                            // The first segment equals the collection's own name and only sets a
                            // placeholder. The next segment overwrites it with the real key and
                            // clears the tracked name.
                            if (currentResourceName != resourceName)
                                resourceName = string.Empty;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(currentResourceName))
                                requestedResourceInfo.Add(
                                    currentResourceName, null);

                            resourceName = currentResourceName;
                        }
                    }
                }
                return requestedResourceInfo;
            }
        }

        /// <summary>
        /// Returns the capabilities requested by the user.
        /// </summary>
        public string Capabilities
        {
            get { return caps; }
        }

        /// <summary>
        /// Returns the match results from the URI templates for the current
        /// requests.
        /// </summary>
        public UriTemplateMatch URLMatchResult
        {
            get
            {
                // When several templates match, only the first match is used.
                if (urlMatchResults != null && urlMatchResults.Count > 0)
                    return urlMatchResults[0];
                return null;
            }
        }

        /// <summary>
        /// Serialized request properties to the SOE.
        /// </summary>
        public string RequestProperties
        {
            get
            {
                // Computed once, and only when a URL match exists. The result is non-empty even
                // when no headers qualify, because the serializer writes "{}".
                if (string.IsNullOrEmpty(requestPropertiesString)
                    && URLMatchResult != null)
                {
                    System.Collections.Specialized.NameValueCollection headers =
                        Context.Request.Headers;
                    System.Web.Script.Serialization.JavaScriptSerializer
                        serializer =
                        new System.Web.Script.Serialization.JavaScriptSerializer();
                    // Raises the serializer's default length limit so large values can be
                    // serialized.
                    serializer.MaxJsonLength = Int32.MaxValue;

                    IDictionary<string, string> properties =
                        new System.Collections.Generic.Dictionary<string, 
                        string>(headers.Count);
                    for (int i = 0; i < headers.Count; i++)
                    {
                        string key = headers.GetKey(i);
                        // Only headers whose names start with "AGS-REST-" are forwarded, compared
                        // as written. A header "AGS-REST-Foo: 1" becomes {"AGS-REST-Foo":"1"}.
                        if (key.StartsWith("AGS-REST-"))
                        {
                            properties.Add(key, headers[i]);
                        }
                    }
                    requestPropertiesString = serializer.Serialize(properties);
                }
                return requestPropertiesString;
            }
        }

        /// <summary>
        /// Serialized operation input from the SOE.
        /// </summary>
        public string OperationInput
        {
            get
            {
                // When no parameters are found, operationInput stays empty and the getter works it
                // out again on the next read.
                if (string.IsNullOrEmpty(operationInput)
                    && URLMatchResult != null)
                {
                    JavaScriptSerializer serializer =
                        new System.Web.Script.Serialization.JavaScriptSerializer();
                    serializer.MaxJsonLength = Int32.MaxValue;
                    System.Collections.Generic.IDictionary<string, object> inputParams =
                        new System.Collections.Generic.Dictionary<string, object>();
                    NameValueCollection paramsNvc;
                    // A GET reads parameters from the template match's query, and a POST reads the
                    // form. Any other method yields no input.
                    if (Context.Request.HttpMethod == "GET")
                        paramsNvc = URLMatchResult.QueryParameters;
                    else if (Context.Request.HttpMethod == "POST")
                        paramsNvc = Context.Request.Form;
                    else
                        paramsNvc = null;
                    if ((paramsNvc != null) && (paramsNvc.Count > 0))
                    {
                        foreach (string key in paramsNvc.Keys)
                        {
                            // "f" is the response format, not an input to the operation, so it is
                            // left out.
                            if (key != "f")
                                inputParams.Add(key,
                                    CoerceOperationParamValue(paramsNvc[key]));
                        }

                        operationInput = serializer.Serialize(inputParams);
                    }
                }
                return operationInput;
            }
        }

        /// <summary>
        /// Converts string of operation parameter value into an object.
        /// </summary>
        /// <param name="jsonValue">Json string of operation parameter value.</param>
        /// <returns>Object corresponding to the type.</returns>
        static object CoerceOperationParamValue(string jsonValue)
        {
            // Converts a parameter's text into a bool, a list, a dictionary, a number or a string,
            // in that order of preference. "true" becomes a bool, while "True" does not match and
            // falls through to the later checks.
            if (string.IsNullOrEmpty(jsonValue))
                return null;

            if (jsonValue == "true" || jsonValue == "false")
            {
                return Boolean.Parse(jsonValue);
            }

            if (jsonValue.StartsWith("[") && jsonValue.EndsWith("]"))
            {
                try
                {
                    // Text in square brackets is deserialized, so "[1,2]" becomes a JSON array
                    // object. If parsing fails, a warning is logged and the later checks still
                    // run.
                    object innerValue = RestUtils.DeserializeJson(jsonValue);
                    return innerValue;
                }
                catch
                {
                    Logger.Warn("Unable to coerce operation parameter to JSONObject");
                    // Fall through
                }
            }


            if (jsonValue.StartsWith("{") && jsonValue.EndsWith("}"))
            {
                try
                {
                    // If the braces hold text that deserializes but isn't an object, the "as" cast
                    // gives null.
                    var innerValues =  RestUtils.DeserializeJson(jsonValue) as System.Collections.Generic.IDictionary<string, object>;
                    return innerValues;
                }
                catch
                {
                    Logger.Warn("Unable to coerce operation parameter to JSONObject");
                    // Fall through
                }
            }

            // Values with a leading zero followed by more digits stay strings, so "007" is not
            // converted to a number.
            if (jsonValue.Length > 1 && jsonValue.StartsWith("0") && !jsonValue.StartsWith("0."))
            {
                return jsonValue;
            }

            // A value that RestUtils.IsInteger accepts is returned as Int64. A value that
            // RestUtils.IsNumber accepts, such as "0.5", is returned as a double.
            if (RestUtils.IsInteger(jsonValue))
            {
                return Int64.Parse(jsonValue);
            }

            if (RestUtils.IsNumber(jsonValue))
            {
                return double.Parse(jsonValue);
            }

            //handle other types such as "newMap" : "false"

            return jsonValue;
        }

        /// <summary>
        /// Returns the output format requested by the user from the available
        /// list.
        /// </summary>
        public string OutputFormat
        {
            get
            {
                // This is recomputed on every read. For methods other than GET and POST, the
                // previous field value is kept.
                if (Context.Request.HttpMethod == "GET")
                {
                    outputFormat = Context.Request.QueryString["f"];
                }
                else if (Context.Request.HttpMethod == "POST")
                {
                    outputFormat = Context.Request.Form["f"];
                }

                // Both "PJSON" and an absent "f" become "json".
                if (string.IsNullOrEmpty(outputFormat)
                    || string.Compare(outputFormat, "json", true) == 0
                    || string.Compare(outputFormat, "pjson", true) == 0)
                    outputFormat = "json";

                // We do not want to honor an operation format if the parameters
                // include one of the custom mime types because our formatter will
                // not know how to generate a response in the form the SOE returns
                if (!string.IsNullOrEmpty(SOEOperation))
                {
                    var operationSchema = SchemaObject.FindOperation(
                        SOEOperation);
                    // The schema lists formats in lower case, so the check lowers the format, but
                    // the value returned keeps its original case. "KMZ" is checked as "kmz" and
                    // returned as "KMZ".
                    bool formatIsSupported = operationSchema != null &&
                                          operationSchema.Formats.Contains(
                                              outputFormat.ToLower());

                    if (!formatIsSupported)
                          
                           outputFormat = "json";
                }

                return outputFormat;
            }
        }

        /// <summary>
        /// Name of the SOE operation requested by the user if any.
        /// </summary>
        public string SOEOperation
        {
            get
            {
                // The name is cached only once an operation is found. A path ending in a resource
                // returns empty each time without caching.
                if (string.IsNullOrEmpty(operationName)
                    && URLMatchResult != null)
                {
                    int index = URLMatchResult.RelativePathSegments.Count;
                    string pathSegment = URLMatchResult.RelativePathSegments[
                        index - 1];
                    // If the schema knows the last segment, the request names a resource, not an
                    // operation.
                    if (SchemaObject.Contains(pathSegment))
                        return string.Empty;

                    string secondLastPathSegment =
                        URLMatchResult.RelativePathSegments[index - 2];

                    var resourceSchema = SchemaObject.FindResource(
                        secondLastPathSegment);
                    bool isCollection = resourceSchema != null &&
                                        resourceSchema.IsCollection;

                    // After a collection name, the last segment is an item key, not an operation.
                    // So "layers/12" has no operation.
                    if (!isCollection)
                        operationName = URLMatchResult.RelativePathSegments[
                        index - 1];
                }
                return operationName;
            }
            // Lets callers set the operation directly. The getter then returns this value without
            // parsing the URL.
            set { operationName = value; }
        }

        /// <summary>
        /// Name of the resource(s) requested by the user.
        /// Ex : Layers OR Layers/12 OR Layer/12/Extract
        /// </summary>
        public string ResourceName
        {
            get
            {
                // A path that ends in the extension's own name returns empty without caching, and
                // CurrentSchema then uses the root resource.
                if (string.IsNullOrEmpty(resourceName))
                {
                    if (URLMatchResult != null)
                    {
                        int index = URLMatchResult.RelativePathSegments.Count;

                        string pathSegment = URLMatchResult.RelativePathSegments[
                            index - 1];
                        bool isSoeName = String.Compare(SOEName, pathSegment, true) == 0;
                        if (isSoeName)
                            return string.Empty;
                        bool isResource = SchemaObject.Contains(pathSegment);
                        StringBuilder s = new StringBuilder();
                        // The loop starts at index 2, skipping the first two relative segments,
                        // and stops before the last segment, which is handled below.
                        int ctr = 2;
                        for (; ctr < index - 1; ctr++)
                        {
                            s.Append('/').Append(
                                URLMatchResult.RelativePathSegments[ctr]);
                        }
                        // After the loop, ctr is index-1, so this looks up the second-last
                        // segment. For [exts, Ext, layers, 12], "layers" is a collection, so "12"
                        // is appended, giving "layers/12".
                        var resourceSchema = SchemaObject.FindResource(
                            URLMatchResult.RelativePathSegments[ctr - 1]);
                        bool isCollection = resourceSchema != null &&
                                            resourceSchema.IsCollection;
                        if (isResource || isCollection)
                        {
                            s.Append('/').Append(pathSegment);
                        }
                        else
                        {
                            // If the last segment is neither a known resource nor an item key, it
                            // is taken as the operation name. This sets operationName as a side
                            // effect, so SOEOperation may return it afterwards.
                            operationName = URLMatchResult.RelativePathSegments[index - 1];
                        }
                        resourceName = s.ToString();
                    }
                    else
                    {
                        throw new RestException(GetString("Rest_InvalidURL"),
                            null, System.Net.HttpStatusCode.InternalServerError);
                    }

                    // The loop builds the path with a leading "/", which is trimmed here, so
                    // "/layers/12" becomes "layers/12".
                    resourceName = resourceName.TrimStart('/');
                }
                return resourceName;
            }
        }

        /// <summary>
        /// Schema of the resources supported by the REST interface.
        /// </summary>
        public ResourceSchema SchemaObject
        {
            get
            {
                if (schemaObject == null)
                {
                    // The schema string is parsed once with the esriSystem JSON reader and kept
                    // for the life of the handler.
                    JSONReader jsonReader = new JSONReaderClass();
                    jsonReader.ReadFromString(Schema);
                    schemaObject = SchemaUtil.JsonToResourceSchema(jsonReader);
                }
                return schemaObject;
            }
        }

        /// <summary>
        /// Gets the schema of the resource that has been requested.
        /// </summary>
        public ResourceSchema CurrentSchema
        {
            get
            {
                // An empty resource path selects the root resource by the extension's name.
                // Otherwise it selects the last resource recorded in RequestedResourceInfo, so
                // "layers/12" gives the "layers" resource.
                return SchemaObject.FindResource(
                    string.IsNullOrEmpty(ResourceName) ? SOEName :
                    RequestedResourceInfo.Keys.Last());
            }
        }

        /// <summary>
        /// URI templates for the current request.
        /// </summary>
        public UriTemplateTable URITemplates
        {
            get
            {
                if (validURIs == null)
                {
                    // Instantiate a template table using the base address
                    string serviceURLRoot = string.Format("{0}/{1}/{2}/",
                        ServicesApplicationPath, MapServiceName, "MapServer");
                    // The base address ends with "/" so the templates resolve under
                    // ".../MapServer/". The templates themselves come from the schema, rooted at
                    // "/exts".
                    validURIs = new UriTemplateTable(new Uri(serviceURLRoot));
                    ResourceSchema rootResource = SchemaObject;
                    SchemaUtil.SchemaToURIs("/exts", rootResource, ref validURIs);
                }
                return validURIs;
            }
        }

        /// <summary>
        /// True if one of the supported operations is POST only.
        /// </summary>
        /// <returns></returns>
        public bool IsPostOnly()
        {
            bool isPostOnly = false;
            if (!string.IsNullOrEmpty(SOEOperation))
            {
                // The operation is looked up on the schema of the requested resource, not on the
                // root resource.
                isPostOnly = CurrentSchema.FindOperation(
                    SOEOperation).IsPostOnly;
            }
            return isPostOnly;
        }

        /// <summary>
        /// Gets the REST response formatter.
        /// </summary>
        /// <returns></returns>
        protected override ResponseFormatter GetFormatter()
        {
            // "schema", "json" and "pjson" get the JSON formatter, and "html" gets the HTML page.
            // Every other format returns the extension's raw response.
            if ((string.Compare(Format, "schema", true) == 0) ||
                (string.Compare(Format, "json", true) == 0 || string.Compare(Format, "pjson", true) == 0))
                return new SOERESTJsonFormatter(this);
            if (string.Compare(Format, "html", true) == 0)
                return new SOEHtmlFormatter(this);
            return new SOERESTResponseFormatter(this);
        }

        /// <summary>
        /// Checks if the request is not executable.
        /// </summary>
        /// <returns></returns>
        public override bool CanExecute()
        {
            bool isOperationRequest = !string.IsNullOrEmpty(SOEOperation);
            bool isPostOnly = IsPostOnly();
            bool isPost = (Context.Request.HttpMethod == "POST");
            bool isGet = (Context.Request.HttpMethod == "GET");

            if (isOperationRequest)
            {
                // An operation requested by GET with no query parameters is not executed.
                if (isGet && Context.Request.QueryString.Count == 0)
                {
                    return false;
                }
                // A POST-only operation reached by any other method is rejected with 405.
                if (isPostOnly && !isPost)
                {
                    throw new RestException(
                        string.Format("'{0}' operation support POST http method only.",
                        SOEOperation), null, System.Net.HttpStatusCode.MethodNotAllowed);
                }
            }
            return true;
        }

        /// <summary>
        /// Result of the REST reuest.
        /// </summary>
        public byte[] Result
        {
            get
            {
                // The extension is called at most once per handler. ResourceName is evaluated
                // before SOEOperation in the argument list, so any operation name that
                // ResourceName finds is already set.
                if (responseData == null)
                {
                    using (RestDcomProxy proxy = GetProxy())
                    {
                        responseData = proxy.GetResponse(caps, ResourceName,
                            SOEOperation, OperationInput, OutputFormat,
                            RequestProperties, out responsePropertiesString);
                    }
                }
                return responseData;
            }
        }
    }
}
