// Stand-in for the GIS server's service proxies (namespace ESRI.ArcGIS.ADF.ArcGISServer): each
// takes the URL of a service ("http://host/.../services/[folder/]name/Type") and hands its calls
// to the in-process server stand-in (stubs/Server), which computes the answers. Geometry operations
// go to NetTopologySuite. Only the members that are used.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using NetTopologySuite.Geometries;
using Stubs.Server;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Base of the proxies: the service URL and the service of the server that it names.
    /// </summary>
    public abstract partial class ServiceProxy : IDisposable
    {
        protected ServiceProxy(string url)
        {
            Url = url;
        }

        /// <summary>The URL of the service.</summary>
        public string Url { get; set; }

        /// <summary>The service that the URL names; throws when the server has none.</summary>
        protected GisService Service
        {
            // Unlike the real proxy, which sends each call as a SOAP request to the URL, this stub
            // resolves the URL to a service of the in-process server and answers there, so no
            // network request is made.
            get { return GisServer.Current.FindService(Url); }
        }

        /// <summary>The map of a map or feature service.</summary>
        protected GisMap Map
        {
            get { return GisServer.Current.FindMap(Service["map"]); }
        }

        /// <summary>
        /// Releases nothing in this stub; the real proxy's Dispose comes from its SOAP client base
        /// class.
        /// </summary>
        public void Dispose()
        {
        }

        internal static Fields ToFields(IEnumerable<GisField> fields)
        {
            return new Fields
            {
                FieldArray = fields.Select(f => new Field
                {
                    Name = f.Name,
                    AliasName = f.Name,
                    Type = (esriFieldType)Enum.Parse(typeof(esriFieldType), "esriFieldType" + (f.Type == "OID" ? "OID" : f.Type))
                }).ToArray()
            };
        }
    }

    /// <summary>Proxy of a geometry service.</summary>
    public class GeometryServerProxy : ServiceProxy
    {
        public GeometryServerProxy(string url) : base(url)
        {
        }

        /// <summary>
        /// Intersects each geometry with the other one; each result has the kind of its input
        /// (empty when they do not meet).
        /// </summary>
        public Geometry[] Intersect(SpatialReference sr, Geometry[] geometries, Geometry other)
        {
            GisService service = Service;
            NtsGeometry clip = Shapes.ToNts(other);
            return geometries.Select(g => Shapes.FromNts(Shapes.ToNts(g).Intersection(clip), Shapes.TypeOf(g), sr)).ToArray();
        }

        /// <summary>
        /// Replaces the part of a polyline or polygon between the first and the last place where
        /// the reshaper crosses it by the reshaper; a polygon keeps the larger of its two sides.
        /// </summary>
        public Geometry Reshape(SpatialReference sr, Geometry target, PolylineN reshaper)
        {
            GisService service = Service;
            Coordinate[] cut = Shapes.ToNts(reshaper).GetGeometryN(0).Coordinates;
            NtsGeometry shape = Shapes.ToNts(target);
            bool isPolygon = target is PolygonN;
            Coordinate[] line = isPolygon ? ((Polygon)shape.GetGeometryN(0)).Shell.Coordinates : shape.GetGeometryN(0).Coordinates;
            List<double[]> crossings = new List<double[]>();
            for (int i = 0; i < cut.Length - 1; i++)
            {
                for (int j = 0; j < line.Length - 1; j++)
                {
                    Coordinate p = new LineSegment(cut[i], cut[i + 1]).Intersection(new LineSegment(line[j], line[j + 1]));
                    if (p != null)
                        crossings.Add(new[] { i + p.Distance(cut[i]) / cut[i].Distance(cut[i + 1]), j + p.Distance(line[j]) / line[j].Distance(line[j + 1]), p.X, p.Y });
                }
            }
            if (crossings.Count < 2)
                throw new InvalidOperationException("The reshaper does not cross the geometry twice.");
            double[] a = crossings.OrderBy(c => c[0]).First(), b = crossings.OrderBy(c => c[0]).Last();
            List<Coordinate> middle = new List<Coordinate> { new Coordinate(a[2], a[3]) };
            for (int i = (int)a[0] + 1; i <= (int)b[0]; i++)
                middle.Add(cut[i]);
            middle.Add(new Coordinate(b[2], b[3]));
            GeometryFactory factory = new GeometryFactory();
            if (!isPolygon)
            {
                if (a[1] > b[1])
                {
                    middle.Reverse();
                    double[] t = a; a = b; b = t;
                }
                List<Coordinate> result = line.Take((int)a[1] + 1).Concat(middle).Concat(line.Skip((int)b[1] + 1)).ToList();
                return Shapes.FromNts(factory.CreateLineString(result.ToArray()), esriGeometryType.esriGeometryPolyline, sr);
            }
            int n = line.Length - 1, ja = (int)a[1], jb = (int)b[1];
            int forward = ja == jb && b[1] > a[1] ? n : (ja - jb + n) % n;
            int backward = ja == jb && b[1] < a[1] ? n : (jb - ja + n) % n;
            Polygon one = factory.CreatePolygon(middle.Concat(Enumerable.Range(0, forward).Select(s => line[(jb + 1 + s) % n])).Concat(new[] { middle[0] }).ToArray());
            Polygon two = factory.CreatePolygon(middle.Concat(Enumerable.Range(0, backward).Select(s => line[(jb - s + n) % n])).Concat(new[] { middle[0] }).ToArray());
            return Shapes.FromNts(one.Area >= two.Area ? one : two, esriGeometryType.esriGeometryPolygon, sr);
        }
    }

    /// <summary>Proxy of a feature service over the tables of its map.</summary>
    public class FeatureServerProxy : ServiceProxy
    {
        public FeatureServerProxy(string url) : base(url)
        {
        }

        /// <summary>The layers (tables with shapes), the other tables and what may be done.</summary>
        public FeatureServiceInfo GetServiceInfo()
        {
            GisService service = Service;
            GisMap map = Map;
            Func<GisTable, DataObjectTable, DataObjectTable> fill = (t, d) =>
            {
                d.ID = t.Id;
                d.Name = t.Name;
                d.OIDPropName = GisTable.OidField;
                d.Fields = ToFields(t.Fields);
                d.Relations = t.Relations.Select(r => new RelateInfo { RelationshipID = r.Id, RelatedTableID = r.TableId, Name = r.Name }).ToArray();
                return d;
            };
            return new FeatureServiceInfo
            {
                Description = map.Description,
                CanQuery = service.HasCapability("Query"),
                CanEdit = service.HasCapability("Create") || service.HasCapability("Update") || service.HasCapability("Delete"),
                GraphicFeatureLayers = map.Tables.Where(t => t.ShapeType != null).Select(t => (GraphicFeatureLayer)fill(t,
                    new GraphicFeatureLayer { GeometryFieldName = GisTable.ShapeField, GeometryType = Shapes.TypeOf(t.ShapeType) })).ToArray(),
                DataObjectTables = map.Tables.Where(t => t.ShapeType == null).Select(t => fill(t, new DataObjectTable())).ToArray()
            };
        }

        /// <summary>Adds rows to a table; one result for each, with the new object ID or the error.</summary>
        public EditResult[] Add(int tableId, DataObjects objects)
        {
            GisMap map = Map;
            GisTable table = map.FindTable(tableId);
            List<EditResult> results = new List<EditResult>();
            foreach (DataObject item in objects.DataObjectArray)
            {
                try
                {
                    Dictionary<string, object> values = (item.Properties.PropertyArray ?? new PropertySetProperty[0]).ToDictionary(p => p.Key, p => p.Value);
                    GraphicFeature feature = item as GraphicFeature;
                    if (feature != null && feature.Geometry != null)
                    {
                        if (table.ShapeType == null || Shapes.TypeOf(feature.Geometry) != Shapes.TypeOf(table.ShapeType))
                            throw new ArgumentException("The geometry does not fit the layer.");
                        int wkid = feature.Geometry.SpatialReference != null ? feature.Geometry.SpatialReference.WKID : 0;
                        NtsGeometry shape = Shapes.Project(Shapes.ToNts(feature.Geometry), wkid, map.Wkid);
                        shape.SRID = map.Wkid;
                        values[GisTable.ShapeField] = shape;
                    }
                    results.Add(new EditResult { OID = table.Add(values), Succeeded = true });
                }
                catch (Exception e)
                {
                    if (!(e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException))
                        throw;
                    results.Add(new EditResult { OID = -1, Succeeded = false, Code = 1000, Description = e.Message });
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// The rows of the related table that belong to each object through the relationship, that
        /// meet the where clause, with the fields asked for ("*" for all) and shapes in the output
        /// coordinate system; as objects ("Native"), as JSON bytes ("JSON") or as AMF3 bytes ("AMF").
        /// </summary>
        public ServiceData QueryRelatedObjects(int tableId, int[] objectIds, int relationshipId, string where, string outFields,
            bool returnGeometry, SpatialReference outSR, TimeReference timeReference, ServiceDataOptions options)
        {
            GisMap map = Map;
            GisTable table = map.FindTable(tableId);
            GisRelation relation = table.Relations.FirstOrDefault(r => r.Id == relationshipId);
            if (relation == null)
                throw new ArgumentException("No relationship with ID " + relationshipId);
            GisTable related = map.FindTable(relation.TableId);
            List<GisField> fields = outFields.Trim() == "*" ? related.Fields : outFields.Split(',').Select(name =>
                related.Fields.FirstOrDefault(f => string.Equals(f.Name, name.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? (GisField)Raise("Unknown field: " + name)).ToList();
            if (!returnGeometry)
                fields = fields.Where(f => f.Type != "Geometry").ToList();
            int wkid = outSR != null ? outSR.WKID : map.Wkid;
            List<Dictionary<string, object>> candidates = related.Select(where);
            var groups = objectIds.Select(oid => new { oid, row = table.Select(GisTable.OidField + " = " + oid).FirstOrDefault() })
                .Where(g => g.row != null)
                .Select(g => new { g.oid, rows = candidates.Where(r => Equals(r[relation.RelatedKey], g.row[relation.Key])).ToList() }).ToList();
            switch (options.Format)
            {
                case "Native":
                    return new ServiceData
                    {
                        Object = new DataObjectGroups
                        {
                            DataObjectGroupArray = groups.Select(g => new DataObjectGroup
                            {
                                GroupID = g.oid,
                                DataObjectArray = g.rows.Select(r => ToDataObject(r, fields, map.Wkid, wkid)).ToArray()
                            }).ToArray()
                        }
                    };
                case "JSON":
                case "AMF":
                    Dictionary<string, object> json = new Dictionary<string, object>();
                    json["fields"] = fields.Where(f => f.Type != "Geometry").Select(f => new Dictionary<string, object>
                    {
                        { "name", f.Name }, { "type", "esriFieldType" + f.Type }, { "alias", f.Name }
                    }).ToArray();
                    json["relatedRecordGroups"] = groups.Select(g => new Dictionary<string, object>
                    {
                        { "objectId", g.oid },
                        { "relatedRecords", g.rows.Select(r => RecordJson(r, fields, map.Wkid, wkid)).ToArray() }
                    }).ToArray();
                    return new ServiceData { EmbeddedData = options.Format == "AMF" ? Amf3.Encode(json) : Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(json)) };
                default:
                    throw new NotSupportedException("Unsupported result format: " + options.Format);
            }
        }

        private static object Raise(string message)
        {
            throw new ArgumentException(message);
        }

        private static DataObject ToDataObject(Dictionary<string, object> row, List<GisField> fields, int fromWkid, int toWkid)
        {
            PropertySet properties = new PropertySet
            {
                PropertyArray = fields.Where(f => f.Type != "Geometry").Select(f => new PropertySetProperty { Key = f.Name, Value = row[f.Name] }).ToArray()
            };
            GisField shapeField = fields.FirstOrDefault(f => f.Type == "Geometry");
            if (shapeField == null || row[shapeField.Name] == null)
                return new DataObject { Properties = properties };
            NtsGeometry shape = (NtsGeometry)row[shapeField.Name];
            return new GraphicFeature
            {
                Properties = properties,
                Geometry = Shapes.FromNts(Shapes.Project(shape, fromWkid, toWkid), Shapes.TypeOf(shape), Shapes.Wkid(toWkid))
            };
        }

        private static Dictionary<string, object> RecordJson(Dictionary<string, object> row, List<GisField> fields, int fromWkid, int toWkid)
        {
            Dictionary<string, object> record = new Dictionary<string, object>();
            record["attributes"] = fields.Where(f => f.Type != "Geometry").ToDictionary(f => f.Name,
                f => row[f.Name] is DateTime ? (object)(long)((DateTime)row[f.Name] - new DateTime(1970, 1, 1)).TotalMilliseconds : row[f.Name]);
            GisField shapeField = fields.FirstOrDefault(f => f.Type == "Geometry");
            if (shapeField != null && row[shapeField.Name] != null)
                record["geometry"] = Shapes.ToJson(Shapes.Project((NtsGeometry)row[shapeField.Name], fromWkid, toWkid));
            return record;
        }
    }

    /// <summary>Proxy of a map service.</summary>
    public partial class MapServerProxy : ServiceProxy
    {
        public MapServerProxy(string url) : base(url)
        {
        }

        /// <summary>The name of the service's map.</summary>
        public string GetDefaultMapName()
        {
            return Service["map"];
        }

        /// <summary>The map's extent, coordinate system and layers.</summary>
        public virtual MapServerInfo GetServerInfo(string mapName)
        {
            GisMap map = GisServer.Current.FindMap(mapName);
            return new MapServerInfo
            {
                Name = map.Name,
                SpatialReference = Shapes.Wkid(map.Wkid),
                FullExtent = new EnvelopeN { XMin = map.Extent.MinX, YMin = map.Extent.MinY, XMax = map.Extent.MaxX, YMax = map.Extent.MaxY, SpatialReference = Shapes.Wkid(map.Wkid) },
                MapLayerInfos = map.Tables.Select(t => new MapLayerInfo
                {
                    LayerID = t.Id,
                    Name = t.Name,
                    Fields = ToFields(t.Fields),
                    HTMLPopupType = (esriServerHTMLPopupType)Enum.Parse(typeof(esriServerHTMLPopupType), "esriServerHTMLPopupType" + t.PopupType)
                }).ToArray()
            };
        }

        /// <summary>The rows of a layer or table that meet the filter, with every field.</summary>
        public RecordSet QueryFeatureData(string mapName, int layerId, QueryFilter filter)
        {
            GisMap map = GisServer.Current.FindMap(mapName);
            GisTable table = map.FindTable(layerId);
            // Only the filter's where clause is applied here: every field is returned, and any
            // sub-field list or spatial part of the filter is ignored, unlike the real service,
            // which returns just the requested fields and honours a spatial filter.
            return new RecordSet
            {
                Fields = ToFields(table.Fields),
                Records = table.Select(filter == null ? null : filter.WhereClause).Select(r => new Record
                {
                    Values = table.Fields.Select(f => f.Type == "Geometry" && r[f.Name] != null
                        ? Shapes.FromNts((NtsGeometry)r[f.Name], Shapes.TypeOf(table.ShapeType), Shapes.Wkid(map.Wkid)) : r[f.Name]).ToArray()
                }).ToArray()
            };
        }

        /// <summary>
        /// The popup of each feature: a table of its attributes, or the layer's HTML template with
        /// each {FIELD} replaced by the feature's value. Throws for an unknown feature.
        /// </summary>
        public string[] QueryHTMLPopups(string mapName, int layerId, int[] featureIds)
        {
            GisTable table = GisServer.Current.FindMap(mapName).FindTable(layerId);
            return featureIds.Select(id =>
            {
                Dictionary<string, object> row = table.Select(GisTable.OidField + " = " + id).FirstOrDefault();
                if (row == null)
                    throw new ArgumentException("No feature with ID " + id);
                IEnumerable<GisField> fields = table.Fields.Where(f => f.Type != "Geometry");
                if (table.PopupType == "AsHTMLText")
                    return fields.Aggregate(table.PopupTemplate, (html, f) => html.Replace("{" + f.Name + "}", HttpUtility.HtmlEncode(row[f.Name])));
                return "<table>" + string.Concat(fields.Select(f => string.Format("<tr><td>{0}</td><td>{1}</td></tr>",
                    f.Name, HttpUtility.HtmlEncode(row[f.Name])))) + "</table>";
            }).ToArray();
        }

        /// <summary>The legend of each layer: one class whose image shows the layer's symbol.</summary>
        public MapServerLegendInfo[] QueryLegendInfo(string mapName, int[] layerIds)
        {
            GisMap map = GisServer.Current.FindMap(mapName);
            return layerIds.Select(map.FindTable).Where(t => t.ShapeType != null).Select(t => new MapServerLegendInfo
            {
                LayerID = t.Id,
                LegendClasses = new[]
                {
                    new MapServerLegendClass { Label = t.Name, SymbolImage = new ImageResult { ImageData = t.SymbolImage(20), ImageWidth = 20, ImageHeight = 20 } }
                }
            }).ToArray();
        }
    }

    /// <summary>Proxy of a geoprocessing service over the tasks of its toolbox.</summary>
    public partial class GPServerProxy : ServiceProxy
    {
        public GPServerProxy(string url) : base(url)
        {
        }

        /// <summary>How the task runs, as the catalog declares it; throws ArgumentException for an unknown task.</summary>
        public esriExecutionType GetExecutionType(string toolName)
        {
            return (string)Task(toolName).Attribute("execution") == "Asynchronous"
                ? esriExecutionType.esriExecutionTypeAsynchronous : esriExecutionType.esriExecutionTypeSynchronous;
        }

        /// <summary>The task's tool; throws ArgumentException for an unknown task.</summary>
        public GPToolInfo GetToolInfo(string toolName)
        {
            System.Xml.Linq.XElement task = Task(toolName);
            return new GPToolInfo
            {
                Name = toolName,
                DisplayName = (string)task.Attribute("displayName"),
                Category = (string)task.Attribute("category"),
                Help = (string)task.Attribute("help"),
                ParameterInfo = task.Elements("param").Select(p => new GPParameterInfo
                {
                    Name = (string)p.Attribute("name"),
                    DisplayName = (string)p.Attribute("displayName"),
                    DataType = (string)p.Attribute("dataType"),
                    Direction = (esriGPParameterDirection)Enum.Parse(typeof(esriGPParameterDirection), "esriGPParameterDirection" + (string)p.Attribute("direction")),
                    ParamType = (esriGPParameterType)Enum.Parse(typeof(esriGPParameterType), "esriGPParameterType" + (string)p.Attribute("type")),
                    Category = (string)p.Attribute("category") ?? "",
                    Value = (string)p.Attribute("value"),
                    ChoiceList = p.Attribute("choices") == null ? null : ((string)p.Attribute("choices")).Split(',')
                }).ToArray()
            };
        }

        private System.Xml.Linq.XElement Task(string toolName)
        {
            System.Xml.Linq.XElement task = Tasks.FirstOrDefault(t => (string)t.Attribute("name") == toolName);
            if (task == null)
                throw new ArgumentException("No task " + toolName);
            return task;
        }

        private IEnumerable<System.Xml.Linq.XElement> Tasks
        {
            get
            {
                string toolbox = Service["toolbox"];
                return GisServer.Current.Catalog.Elements("toolbox").First(t => (string)t.Attribute("name") == toolbox).Elements("task");
            }
        }
    }
}
