// Part of the GIS server stand-in: the server object extensions of its map services. There is one,
// made up: "Calculator", on every map service. Its schema (resources, collections and operations)
// is JSON; its answers are computed from the request: the sum of two numbers, the buffer of a
// point (NetTopologySuite), and the layers of the service's map with their feature counts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using NetTopologySuite.Geometries;

namespace Stubs.Server
{
    public partial class GisServer
    {
        /// <summary>The extension with the name on a map service; throws when there is none.</summary>
        public CalculatorExtension FindExtension(GisService service, string name)
        {
            if (service.Type != "MapServer" || !string.Equals(name, CalculatorExtension.ExtensionName, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(string.Format("No extension {0} on {1}.", name, service.Name));
            return new CalculatorExtension(FindMap(service["map"]));
        }
    }

    /// <summary>The made-up extension of map services.</summary>
    public class CalculatorExtension
    {
        public const string ExtensionName = "Calculator";

        private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
        private readonly GisMap map;

        public CalculatorExtension(GisMap map)
        {
            this.map = map;
        }

        /// <summary>What the extension offers.</summary>
        public string Capabilities
        {
            get { return "Sum,Buffer,Layers"; }
        }

        /// <summary>The schema: the root resource, its operations and its resources.</summary>
        public string Schema
        {
            get
            {
                return "{\"name\":\"Calculator\",\"isCollection\":false,\"operations\":["
                    + "{\"name\":\"sum\",\"parameters\":[\"a\",\"b\"],\"supportedOutputFormats\":[\"json\"],\"postOnly\":false},"
                    + "{\"name\":\"buffer\",\"parameters\":[\"x\",\"y\",\"distance\"],\"supportedOutputFormats\":[\"json\"],\"postOnly\":true}],"
                    + "\"resources\":[{\"name\":\"layers\",\"isCollection\":true,\"operations\":[],\"resources\":[]}]}";
            }
        }

        /// <summary>
        /// Answers a request: a resource ("", "layers", "layers/{id}") or an operation of the root
        /// with its input (JSON), as JSON bytes; the response properties give the content type.
        /// </summary>
        public byte[] HandleRequest(string resourceName, string operationName, string operationInput, out string responseProperties)
        {
            responseProperties = "{\"Content-Type\":\"text/plain; charset=utf-8\"}";
            Dictionary<string, object> input = string.IsNullOrEmpty(operationInput)
                ? new Dictionary<string, object>() : serializer.Deserialize<Dictionary<string, object>>(operationInput);
            object result;
            try
            {
                result = string.IsNullOrEmpty(operationName) ? Resource(resourceName) : Operation(operationName, input);
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", 400 }, { "message", e.Message } } } };
            }
            return Encoding.UTF8.GetBytes(serializer.Serialize(result));
        }

        private object Resource(string resourceName)
        {
            string[] path = resourceName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 0)
                return new Dictionary<string, object> { { "name", ExtensionName }, { "map", map.Name }, { "layerCount", map.Tables.Count } };
            if (path[0] != "layers" || path.Length > 2)
                throw new ArgumentException("Unknown resource: " + resourceName);
            if (path.Length == 1)
                return new Dictionary<string, object> { { "layers", map.Tables.Select(t => Layer(t, false)).ToArray() } };
            int id;
            if (!int.TryParse(path[1], out id))
                throw new ArgumentException("Invalid layer ID: " + path[1]);
            return Layer(map.FindTable(id), true);
        }

        private static Dictionary<string, object> Layer(GisTable table, bool withCount)
        {
            Dictionary<string, object> layer = new Dictionary<string, object> { { "id", table.Id }, { "name", table.Name } };
            if (withCount)
                layer["featureCount"] = table.Select(null).Count;
            return layer;
        }

        private static object Operation(string operationName, Dictionary<string, object> input)
        {
            switch (operationName)
            {
                case "sum":
                    return new Dictionary<string, object> { { "sum", Number(input, "a") + Number(input, "b") } };
                case "buffer":
                    NetTopologySuite.Geometries.Geometry buffer = new GeometryFactory().CreatePoint(new Coordinate(Number(input, "x"), Number(input, "y"))).Buffer(Number(input, "distance"));
                    return new Dictionary<string, object> { { "geometry", Shapes.ToJson(buffer) }, { "area", buffer.Area } };
                default:
                    throw new ArgumentException("Unknown operation: " + operationName);
            }
        }

        private static double Number(Dictionary<string, object> input, string name)
        {
            object value;
            if (!input.TryGetValue(name, out value) || value == null)
                throw new ArgumentException(string.Format("Parameter '{0}' is required.", name));
            return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
