using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.REST.SOE
{
    /// <summary>
    /// A resource of an extension's REST schema: its name, whether it is a collection (whose
    /// items are named by a key), its operations and its child resources.
    /// </summary>
    internal class ResourceSchema
    {
        public ResourceSchema()
        {
            Operations = new List<OperationSchema>();
            Resources = new List<ResourceSchema>();
        }

        public string Name { get; set; }

        public bool IsCollection { get; set; }

        public List<OperationSchema> Operations { get; private set; }

        public List<ResourceSchema> Resources { get; private set; }

        /// <summary>The resource with the name: this one or one below it; null when there is none.</summary>
        public ResourceSchema FindResource(string name)
        {
            if (string.Equals(Name, name, StringComparison.OrdinalIgnoreCase))
                return this;
            return Resources.Select(r => r.FindResource(name)).FirstOrDefault(r => r != null);
        }

        /// <summary>The operation with the name, of this resource or one below it; null when there is none.</summary>
        public OperationSchema FindOperation(string name)
        {
            return Operations.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? Resources.Select(r => r.FindOperation(name)).FirstOrDefault(o => o != null);
        }

        /// <summary>Whether this resource or one below it has the name.</summary>
        public bool Contains(string name)
        {
            return FindResource(name) != null;
        }
    }

    /// <summary>An operation of an extension: its parameters, output formats and whether it takes POST only.</summary>
    internal class OperationSchema
    {
        public string Name { get; set; }

        public IList<string> Parameters { get; set; }

        public ICollection<string> Formats { get; set; }

        public bool IsPostOnly { get; set; }
    }

    /// <summary>
    /// Reads an extension's schema ({name, isCollection, operations:[{name, parameters,
    /// supportedOutputFormats, postOnly}], resources:[...]}) and turns it into URI templates.
    /// </summary>
    internal static class SchemaUtil
    {
        /// <summary>The root resource of the schema that the reader holds.</summary>
        public static ResourceSchema JsonToResourceSchema(JSONReader reader)
        {
            return ToResource((IDictionary<string, object>)reader.ReadValue());
        }

        private static ResourceSchema ToResource(IDictionary<string, object> json)
        {
            ResourceSchema resource = new ResourceSchema
            {
                Name = (string)json["name"],
                IsCollection = json.ContainsKey("isCollection") && (bool)json["isCollection"]
            };
            foreach (IDictionary<string, object> operation in List(json, "operations"))
            {
                resource.Operations.Add(new OperationSchema
                {
                    Name = (string)operation["name"],
                    Parameters = List(operation, "parameters").Cast<string>().ToList(),
                    Formats = List(operation, "supportedOutputFormats").Cast<string>().Select(f => f.ToLowerInvariant()).ToList(),
                    IsPostOnly = operation.ContainsKey("postOnly") && (bool)operation["postOnly"]
                });
            }
            foreach (IDictionary<string, object> child in List(json, "resources"))
                resource.Resources.Add(ToResource(child));
            return resource;
        }

        private static IEnumerable<object> List(IDictionary<string, object> json, string name)
        {
            object value;
            return json.TryGetValue(name, out value) && value is object[] ? (object[])value : new object[0];
        }

        /// <summary>
        /// Adds the templates of a resource below the prefix: the resource, each of its operations,
        /// and its child resources; a collection adds its items ("{name}/{nameKey}") with their
        /// operations and children.
        /// </summary>
        public static void SchemaToURIs(string prefix, ResourceSchema resource, ref UriTemplateTable table)
        {
            string path = prefix + "/" + resource.Name;
            table.KeyValuePairs.Add(new KeyValuePair<UriTemplate, object>(new UriTemplate(path), resource));
            if (resource.IsCollection)
            {
                path += "/{" + resource.Name + "Key}";
                table.KeyValuePairs.Add(new KeyValuePair<UriTemplate, object>(new UriTemplate(path), resource));
            }
            foreach (OperationSchema operation in resource.Operations)
                table.KeyValuePairs.Add(new KeyValuePair<UriTemplate, object>(new UriTemplate(path + "/" + operation.Name), operation));
            foreach (ResourceSchema child in resource.Resources)
                SchemaToURIs(path, child, ref table);
        }

        /// <summary>
        /// Sets each match's relative path segments to the request's path below the base address,
        /// where the runtime (Mono) gives only the values of the template's variables.
        /// </summary>
        public static void CompleteMatches(IEnumerable<UriTemplateMatch> matches)
        {
            foreach (UriTemplateMatch match in matches)
            {
                string[] segments = match.RequestUri.AbsolutePath.Substring(match.BaseUri.AbsolutePath.TrimEnd('/').Length)
                    .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                if (match.RelativePathSegments.SequenceEqual(segments))
                    continue;
                match.RelativePathSegments.Clear();
                foreach (string segment in segments)
                    match.RelativePathSegments.Add(segment);
            }
        }
    }
}
