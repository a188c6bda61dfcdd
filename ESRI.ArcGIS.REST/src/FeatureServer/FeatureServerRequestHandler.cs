using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    /// <summary>
    /// Handler of a feature service's root (its layers and tables as JSON) and base of its
    /// layers' operations; the service's description is read when the handler is made.
    /// </summary>
    internal class FeatureServerRequestHandler : RequestHandler
    {
        private readonly string featureServiceName;
        protected FeatureServiceInfo featureServiceInfo;

        public FeatureServerRequestHandler(HttpContext context, string folder, string featureServiceName)
            : base(context, folder)
        {
            this.featureServiceName = ServiceName(folder, featureServiceName);
            try
            {
                using (FeatureServerProxy proxy = GetProxy())
                {
                    featureServiceInfo = proxy.GetServiceInfo();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Feature service not available: " + this.featureServiceName, e);
                throw new RestException(string.Format(GetString("Rest_ServiceNotAvailable"), this.featureServiceName, "FeatureServer"), null, HttpStatusCode.NotFound);
            }
        }

        /// <summary>The name of the service, with its folder.</summary>
        public string FeatureServiceName
        {
            get { return featureServiceName; }
        }

        public FeatureServiceInfo FeatureServiceInfo
        {
            get { return featureServiceInfo; }
        }

        /// <summary>A proxy of the service on the GIS server.</summary>
        protected FeatureServerProxy GetProxy()
        {
            return new FeatureServerProxy(ServiceUrl(featureServiceName, "FeatureServer"));
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "json")
                return new FeatureServerJsonFormatter(this);
            return new FeatureServerJsonFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
        }
    }

    /// <summary>
    /// Base of the operations on one layer or table of a feature service; an unknown ID gives 404.
    /// </summary>
    internal abstract class FeatureLayerRequestHandler : FeatureServerRequestHandler
    {
        protected int tableID;

        protected FeatureLayerRequestHandler(HttpContext context, string folder, string featureServiceName, int layerID)
            : base(context, folder, featureServiceName)
        {
            tableID = layerID;
            if (featureServiceInfo.GetDataObjectTable(layerID) == null)
                throw new RestException(GetString("Rest_InvalidURL"), null, HttpStatusCode.NotFound);
        }

        public int TableID
        {
            get { return tableID; }
        }

        /// <summary>
        /// Rows from [{"attributes":{...}, "geometry":{...}}, ...]; null when the JSON is not that.
        /// </summary>
        protected DataObjects GetDataObjects(string json)
        {
            try
            {
                List<DataObject> objects = new List<DataObject>();
                foreach (Dictionary<string, object> feature in (object[])RestUtils.DeserializeJson(json))
                {
                    object value;
                    PropertySet properties = new PropertySet
                    {
                        PropertyArray = (feature.TryGetValue("attributes", out value) ? (Dictionary<string, object>)value : new Dictionary<string, object>())
                            .Select(p => new PropertySetProperty { Key = p.Key, Value = p.Value }).ToArray()
                    };
                    if (feature.TryGetValue("geometry", out value) && value != null)
                    {
                        Dictionary<string, object> geometry = (Dictionary<string, object>)value;
                        esriGeometryType type = geometry.ContainsKey("x") ? esriGeometryType.esriGeometryPoint
                            : geometry.ContainsKey("points") ? esriGeometryType.esriGeometryMultipoint
                            : geometry.ContainsKey("paths") ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPolygon;
                        objects.Add(new GraphicFeature { Properties = properties, Geometry = RestUtils.GetGeometry(geometry, type, null) });
                    }
                    else
                    {
                        objects.Add(new DataObject { Properties = properties });
                    }
                }
                return new DataObjects { DataObjectArray = objects.ToArray() };
            }
            catch (Exception e)
            {
                Logger.Warn("Invalid features: " + e.Message);
                return null;
            }
        }

        /// <summary>Object IDs from "1,2,3"; an invalid list adds an error and gives null.</summary>
        protected int[] GetFeatureIDs(string value)
        {
            try
            {
                return value.Split(',').Select(id => int.Parse(id.Trim(), CultureInfo.InvariantCulture)).ToArray();
            }
            catch
            {
                Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), "objectIds"));
                return null;
            }
        }
    }

    /// <summary>
    /// Helpers of feature queries.
    /// </summary>
    internal static class QueryFeaturesRequestHandler
    {
        /// <summary>Whether a comma-separated field list names the geometry field ("*" names all).</summary>
        public static bool HasGeometryField(string outFields, string geometryField)
        {
            return outFields.Split(',').Any(f => f.Trim() == "*" || string.Compare(f.Trim(), geometryField, true) == 0);
        }
    }
}
