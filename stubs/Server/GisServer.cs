// Stand-in for the GIS server: one in-process server that every outside class in stubs/ talks to.
// Its services, maps, tables, layouts, geocoder, geoprocessing tasks and raster come from one
// made-up catalog file (appSetting or environment variable GIS_SERVER_CATALOG, default the
// catalog.xml beside Stubs.dll). Edits live in memory for the server's life. It knows nothing of
// the callers (REST handler, data sources, page layout): they reach it through the proxies and
// server objects of stubs/.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Stubs.Server
{
    /// <summary>
    /// The GIS server: its catalog and the answers it computes.
    /// </summary>
    public partial class GisServer
    {
        private static readonly object sync = new object();
        private static GisServer current;

        /// <summary>The server, loaded from the catalog file at first use.</summary>
        public static GisServer Current
        {
            get
            {
                lock (sync)
                {
                    if (current == null)
                        current = new GisServer(XDocument.Load(CatalogPath).Root);
                    return current;
                }
            }
        }

        /// <summary>Where the catalog file is.</summary>
        public static string CatalogPath
        {
            get
            {
                string path = ConfigurationManager.AppSettings["GIS_SERVER_CATALOG"];
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetEnvironmentVariable("GIS_SERVER_CATALOG");
                if (string.IsNullOrEmpty(path))
                {
                    // The code base, not the location: hosts may run a shadow copy of the assembly.
                    string dll = new Uri(typeof(GisServer).Assembly.CodeBase).LocalPath;
                    path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dll), "catalog.xml");
                }
                return path;
            }
        }

        public List<GisService> Services { get; private set; }

        public List<GisMap> Maps { get; private set; }

        /// <summary>The catalog itself, for the parts that read layouts, geocoders, tasks and rasters.</summary>
        public XElement Catalog { get; private set; }

        public GisServer(XElement catalog)
        {
            Catalog = catalog;
            Services = catalog.Elements("service").Select(e => new GisService(e)).ToList();
            Maps = catalog.Elements("map").Select(e => new GisMap(e)).ToList();
        }

        /// <summary>
        /// The service that a URL or path names: "...[/services]/[folder/]name/Type".
        /// </summary>
        public GisService FindService(string url)
        {
            string[] parts = url.TrimEnd('/').Split('/');
            if (parts.Length < 2)
                throw new ArgumentException("Invalid service URL: " + url);
            string type = parts[parts.Length - 1];
            string name = parts[parts.Length - 2];
            string folder = parts.Length > 2 ? parts[parts.Length - 3] : null;
            GisService service = Services.FirstOrDefault(s => s.Type == type && s.Name == name && s.Folder == folder)
                ?? Services.FirstOrDefault(s => s.Type == type && s.Name == name && s.Folder == null);
            if (service == null)
                throw new InvalidOperationException(string.Format("Service {0} of type {1} not found.", name, type));
            return service;
        }

        /// <summary>The map with the name.</summary>
        public GisMap FindMap(string name)
        {
            GisMap map = Maps.FirstOrDefault(m => m.Name == name);
            if (map == null)
                throw new InvalidOperationException("Map not found: " + name);
            return map;
        }

        internal static double[] Numbers(string text)
        {
            return text.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        internal static Envelope ParseExtent(string text)
        {
            double[] n = Numbers(text);
            return new Envelope(n[0], n[2], n[1], n[3]);
        }
    }

    /// <summary>A service: its folder, name, type and pooling.</summary>
    public class GisService
    {
        public GisService(XElement e)
        {
            Element = e;
            Folder = (string)e.Attribute("folder");
            Name = (string)e.Attribute("name");
            Type = (string)e.Attribute("type");
            Pooled = (bool?)e.Attribute("pooled") ?? false;
            MinInstances = (int?)e.Attribute("minInstances") ?? 0;
            MaxInstances = (int?)e.Attribute("maxInstances") ?? 1;
            Capabilities = (string)e.Attribute("capabilities") ?? "";
        }

        public XElement Element { get; private set; }

        public string Folder { get; private set; }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public bool Pooled { get; private set; }

        public int MinInstances { get; private set; }

        public int MaxInstances { get; private set; }

        public string Capabilities { get; private set; }

        /// <summary>The value of one of the service's settings (map, raster, toolbox, geocoder).</summary>
        public string this[string setting]
        {
            get { return (string)Element.Attribute(setting); }
        }

        /// <summary>The maps (data frames) of a map service: its "maps" setting, else its one map.</summary>
        public string[] Maps
        {
            get { return (this["maps"] ?? this["map"]).Split(','); }
        }

        public bool HasCapability(string capability)
        {
            return Capabilities.Split(',').Contains(capability);
        }
    }

    /// <summary>A map: its extent, coordinate system and tables (layers have shapes).</summary>
    public class GisMap
    {
        public GisMap(XElement e)
        {
            Name = (string)e.Attribute("name");
            Description = (string)e.Attribute("description");
            Wkid = (int)e.Attribute("wkid");
            Extent = GisServer.ParseExtent((string)e.Attribute("extent"));
            Tables = e.Elements("table").Select(t => new GisTable(t, Wkid)).ToList();
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public int Wkid { get; private set; }

        public Envelope Extent { get; private set; }

        public List<GisTable> Tables { get; private set; }

        /// <summary>The table with the ID.</summary>
        public GisTable FindTable(int id)
        {
            GisTable table = Tables.FirstOrDefault(t => t.Id == id);
            if (table == null)
                throw new ArgumentException("No layer or table with ID " + id);
            return table;
        }

        /// <summary>
        /// Draws the layers (all when layerIds is null) at the extent onto a transparent image of
        /// the size, as PNG bytes.
        /// </summary>
        public byte[] Draw(Envelope extent, int width, int height, int[] layerIds)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                foreach (GisTable table in Tables.Where(t => t.ShapeType != null).Reverse())
                {
                    if (layerIds != null && !layerIds.Contains(table.Id))
                        continue;
                    foreach (Dictionary<string, object> row in table.Select(null))
                        table.DrawShape(g, (NtsGeometry)row[GisTable.ShapeField], c => new PointF(
                            (float)((c.X - extent.MinX) * width / extent.Width),
                            (float)((extent.MaxY - c.Y) * height / extent.Height)));
                }
                return GisTable.Png(bitmap);
            }
        }
    }

    /// <summary>A field of a table.</summary>
    public class GisField
    {
        public string Name { get; set; }

        /// <summary>OID, Integer, Double, String, Date or Geometry.</summary>
        public string Type { get; set; }
    }

    /// <summary>A relationship from a table's key to another table's key.</summary>
    public class GisRelation
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int TableId { get; set; }

        public string Key { get; set; }

        public string RelatedKey { get; set; }
    }

    /// <summary>
    /// A table of a map; a layer when it has a shape type. Rows are field name to value, the shape
    /// as a NetTopologySuite geometry under <see cref="ShapeField"/>.
    /// </summary>
    public class GisTable
    {
        public const string OidField = "OBJECTID";
        public const string ShapeField = "SHAPE";

        private readonly List<Dictionary<string, object>> rows;

        public GisTable(XElement e, int wkid)
        {
            Id = (int)e.Attribute("id");
            Name = (string)e.Attribute("name");
            ShapeType = (string)e.Attribute("shape");
            Color = ColorTranslator.FromHtml((string)e.Attribute("color") ?? "#808080");
            PopupType = (string)e.Attribute("popup") ?? "None";
            PopupTemplate = (string)e.Attribute("template");
            Fields = e.Elements("field").Select(f => new GisField { Name = (string)f.Attribute("name"), Type = (string)f.Attribute("type") }).ToList();
            if (ShapeType != null)
                Fields.Add(new GisField { Name = ShapeField, Type = "Geometry" });
            Relations = e.Elements("relation").Select(r => new GisRelation
            {
                Id = (int)r.Attribute("id"),
                Name = (string)r.Attribute("name"),
                TableId = (int)r.Attribute("table"),
                Key = (string)r.Attribute("key"),
                RelatedKey = (string)r.Attribute("relatedKey")
            }).ToList();
            WKTReader reader = new WKTReader();
            rows = e.Elements("row").Select(r => Fields.ToDictionary(f => f.Name, f =>
            {
                string text = (string)r.Attribute(f.Name);
                if (text == null)
                    return null;
                if (f.Type == "Geometry")
                {
                    NtsGeometry shape = reader.Read(text);
                    shape.SRID = wkid;
                    return (object)shape;
                }
                return Convert(text, f.Type);
            })).ToList();
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>Point, Polyline, Polygon, or null for a table without shapes.</summary>
        public string ShapeType { get; private set; }

        public Color Color { get; private set; }

        /// <summary>None, AsTable or AsHTMLText.</summary>
        public string PopupType { get; private set; }

        /// <summary>For AsHTMLText popups: HTML with {FIELD} placeholders.</summary>
        public string PopupTemplate { get; private set; }

        public List<GisField> Fields { get; private set; }

        public List<GisRelation> Relations { get; private set; }

        /// <summary>Turns text into a value of the field type; throws FormatException.</summary>
        public static object Convert(object value, string type)
        {
            if (value == null)
                return null;
            IFormatProvider inv = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "OID":
                case "Integer":
                    return System.Convert.ToInt32(value, inv);
                case "Double":
                    return System.Convert.ToDouble(value, inv);
                case "Date":
                    return System.Convert.ToDateTime(value, inv);
                default:
                    return System.Convert.ToString(value, inv);
            }
        }

        /// <summary>
        /// The rows that meet the where clause: empty or "1=1", or comparisons "FIELD op value"
        /// (=, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=, LIKE) joined by AND; strings in single quotes.
        /// </summary>
        public List<Dictionary<string, object>> Select(string where)
        {
            List<Func<Dictionary<string, object>, bool>> tests = new List<Func<Dictionary<string, object>, bool>>();
            if (!string.IsNullOrEmpty(where) && where.Replace(" ", "") != "1=1")
            {
                foreach (string term in System.Text.RegularExpressions.Regex.Split(where, @"\s+AND\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    tests.Add(Comparison(term));
            }
            lock (rows)
                return rows.Where(r => tests.All(t => t(r))).Select(r => new Dictionary<string, object>(r)).ToList();
        }

        private Func<Dictionary<string, object>, bool> Comparison(string term)
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(term.Trim(),
                @"^(\w+)\s*(<>|<=|>=|=|<|>|\s+LIKE\s+)\s*(.+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            GisField field = m.Success ? Fields.FirstOrDefault(f => string.Equals(f.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
            if (field == null || field.Type == "Geometry")
                throw new ArgumentException("Invalid where clause: " + term);
            string op = m.Groups[2].Value.Trim().ToUpperInvariant();
            string literal = m.Groups[3].Value.Trim();
            if (literal.StartsWith("'") && literal.EndsWith("'") && literal.Length > 1)
                literal = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            if (op == "LIKE")
            {
                string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(literal).Replace("%", ".*").Replace("_", ".") + "$";
                return r => r[field.Name] != null && System.Text.RegularExpressions.Regex.IsMatch(r[field.Name].ToString(), pattern);
            }
            object value = Convert(literal, field.Type);
            return r =>
            {
                if (r[field.Name] == null)
                    return false;
                int c = ((IComparable)r[field.Name]).CompareTo(value);
                switch (op)
                {
                    case "=": return c == 0;
                    case "<>": return c != 0;
                    case "<": return c < 0;
                    case ">": return c > 0;
                    case "<=": return c <= 0;
                    default: return c >= 0;
                }
            };
        }

        /// <summary>
        /// Adds a row from named values (the shape under <see cref="ShapeField"/>) and returns its new
        /// object ID; throws ArgumentException for an unknown field and FormatException for a value
        /// of the wrong type.
        /// </summary>
        public int Add(IDictionary<string, object> values)
        {
            Dictionary<string, object> row = Fields.ToDictionary(f => f.Name, f => (object)null);
            foreach (KeyValuePair<string, object> pair in values)
            {
                GisField field = Fields.FirstOrDefault(f => string.Equals(f.Name, pair.Key, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                    throw new ArgumentException("Unknown field: " + pair.Key);
                if (field.Type == "OID")
                    continue;
                row[field.Name] = field.Type == "Geometry" ? pair.Value : Convert(pair.Value, field.Type);
            }
            lock (rows)
            {
                int oid = rows.Count == 0 ? 1 : rows.Max(r => (int)r[OidField]) + 1;
                row[OidField] = oid;
                rows.Add(row);
                return oid;
            }
        }

        /// <summary>The PNG image of the table's symbol on a square of the size.</summary>
        public byte[] SymbolImage(int size)
        {
            using (Bitmap bitmap = new Bitmap(size, size))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                float m = size / 5f;
                NtsGeometry sample = ShapeType == "Point" ? (NtsGeometry)new NetTopologySuite.Geometries.Point(size / 2f, size / 2f)
                    : ShapeType == "Polyline" ? new LineString(new[] { new Coordinate(m, size - m), new Coordinate(size / 2f, m), new Coordinate(size - m, size - m) })
                    : (NtsGeometry)new Polygon(new LinearRing(new[] { new Coordinate(m, m), new Coordinate(size - m, m), new Coordinate(size - m, size - m), new Coordinate(m, size - m), new Coordinate(m, m) }));
                DrawShape(g, sample, c => new PointF((float)c.X, (float)c.Y));
                return Png(bitmap);
            }
        }

        /// <summary>Draws a shape in the table's symbol: a filled circle, a line or an outlined area.</summary>
        internal void DrawShape(Graphics g, NtsGeometry shape, Func<Coordinate, PointF> toScreen)
        {
            if (shape == null)
                return;
            using (Pen pen = new Pen(Color, 2f))
            using (Brush brush = new SolidBrush(Color.FromArgb(160, Color)))
            {
                for (int i = 0; i < shape.NumGeometries; i++)
                {
                    NtsGeometry part = shape.GetGeometryN(i);
                    if (part is NetTopologySuite.Geometries.Point)
                    {
                        PointF p = toScreen(part.Coordinate);
                        g.FillEllipse(new SolidBrush(Color), p.X - 4, p.Y - 4, 8, 8);
                    }
                    else if (part is LineString)
                        g.DrawLines(pen, part.Coordinates.Select(toScreen).ToArray());
                    else if (part is Polygon)
                    {
                        using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
                        {
                            Polygon polygon = (Polygon)part;
                            path.AddPolygon(polygon.ExteriorRing.Coordinates.Select(toScreen).ToArray());
                            foreach (LineString hole in polygon.InteriorRings)
                                path.AddPolygon(hole.Coordinates.Select(toScreen).ToArray());
                            g.FillPath(brush, path);
                            g.DrawPath(Pens.Black, path);
                        }
                    }
                }
            }
        }

        internal static byte[] Png(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
