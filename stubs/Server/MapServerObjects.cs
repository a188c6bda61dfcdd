// Part of the GIS server stand-in: its server object manager, the contexts it hands out, and the
// server objects they hold (map, geocode, geoprocessing and image servers of the catalog's
// services), with the geocoding, geoprocessing and raster drawing that they compute from the
// catalog. A map server object keeps the description that a client applies until its context is
// released.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Location;
using ESRI.ArcGIS.Server;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using Envelope = NetTopologySuite.Geometries.Envelope;
using IEnvelope = ESRI.ArcGIS.Geometry.IEnvelope;
using IPoint = ESRI.ArcGIS.Geometry.IPoint;
using IPointCollection = ESRI.ArcGIS.Geometry.IPointCollection;

namespace Stubs.Server
{
    public partial class GisServer : IServerObjectManager
    {
        /// <summary>The server object manager.</summary>
        public IServerObjectManager ServerObjectManager
        {
            get { return this; }
        }

        /// <summary>
        /// A new context holding a new server object of the service ("name" or "folder/name");
        /// throws for an unknown service or type.
        /// </summary>
        public IServerContext CreateServerContext(string serverObjectName, string serverObjectType)
        {
            GisService service = FindService(serverObjectName + "/" + serverObjectType);
            switch (service.Type)
            {
                case "MapServer":
                    return new ServerContext(new MapServerObject(service));
                case "GeocodeServer":
                    return new ServerContext(new GeocodeServerObject(service));
                case "GPServer":
                    return new ServerContext(new GPServerObject(service));
                case "ImageServer":
                    return new ServerContext(new ImageServerObject(service));
                default:
                    throw new ArgumentException("No server object of type " + serverObjectType);
            }
        }

        /// <summary>
        /// The geocoder's address that best matches the street, city and zip (street 60 points,
        /// city and zip 20 each, compared without case), with its score; null when nothing matches.
        /// </summary>
        public XElement Geocode(string geocoder, string street, string city, string zip, out int score)
        {
            XElement best = null;
            score = 0;
            foreach (XElement address in Catalog.Elements("geocoder").First(g => (string)g.Attribute("name") == geocoder).Elements("address"))
            {
                int s = (Same(address, "street", street) ? 60 : 0) + (Same(address, "city", city) ? 20 : 0) + (Same(address, "zip", zip) ? 20 : 0);
                if (s > score)
                {
                    score = s;
                    best = address;
                }
            }
            return best;
        }

        private static bool Same(XElement address, string part, string value)
        {
            return !string.IsNullOrEmpty(value) && string.Equals((string)address.Attribute(part), value.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs a task of the toolbox on the named inputs (a missing input takes the parameter's
        /// default) and gives its outputs: BufferPoints buffers the input geometry by the distance;
        /// CountCities counts the cities inside the named country.
        /// </summary>
        public Dictionary<string, object> RunTask(string toolbox, string taskName, IDictionary<string, object> inputs)
        {
            XElement task = Catalog.Elements("toolbox").First(t => (string)t.Attribute("name") == toolbox).Elements("task")
                .FirstOrDefault(t => (string)t.Attribute("name") == taskName);
            if (task == null)
                throw new ArgumentException("No task " + taskName);
            Func<string, object> input = name => inputs.ContainsKey(name) ? inputs[name]
                : (string)task.Elements("param").First(p => (string)p.Attribute("name") == name).Attribute("value");
            Dictionary<string, object> outputs = new Dictionary<string, object>();
            if (taskName == "BufferPoints")
            {
                ESRI.ArcGIS.ADF.ArcGISServer.Geometry points = (ESRI.ArcGIS.ADF.ArcGISServer.Geometry)input("Input_Points");
                NtsGeometry buffer = Shapes.ToNts(points).Buffer(Convert.ToDouble(input("Distance"), CultureInfo.InvariantCulture));
                outputs["Output_Polygons"] = Shapes.FromNts(buffer, ESRI.ArcGIS.ADF.ArcGISServer.esriGeometryType.esriGeometryPolygon, points.SpatialReference);
            }
            else
            {
                List<GisTable> tables = Maps.SelectMany(m => m.Tables).ToList();
                Dictionary<string, object> country = tables.First(t => t.Name == "Countries").Select(null)
                    .First(r => (string)r["NAME"] == (string)input("Country"));
                outputs["Count"] = tables.First(t => t.Name == "Cities").Select(null)
                    .Count(r => ((NtsGeometry)country[GisTable.ShapeField]).Covers((NtsGeometry)r[GisTable.ShapeField]));
            }
            return outputs;
        }

        /// <summary>
        /// Draws the raster's first band at the extent as a grey PNG of the size: each pixel takes
        /// the cell under its centre, darkest at the band's least value; no-data and cells outside
        /// are transparent.
        /// </summary>
        public byte[] DrawRaster(string rasterName, Envelope extent, int width, int height)
        {
            XElement raster = Catalog.Elements("raster").First(r => (string)r.Attribute("name") == rasterName);
            Envelope full = ParseExtent((string)raster.Attribute("extent"));
            int cols = (int)raster.Attribute("cols"), rows = (int)raster.Attribute("rows");
            double noData = (double?)raster.Attribute("noData") ?? double.NaN;
            double[] band = Numbers(raster.Element("band").Value);
            double min = band.Where(v => v != noData).Min(), max = band.Where(v => v != noData).Max();
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                for (int py = 0; py < height; py++)
                {
                    for (int px = 0; px < width; px++)
                    {
                        double x = extent.MinX + (px + 0.5) * extent.Width / width, y = extent.MaxY - (py + 0.5) * extent.Height / height;
                        int col = (int)Math.Floor((x - full.MinX) * cols / full.Width), row = (int)Math.Floor((full.MaxY - y) * rows / full.Height);
                        if (col < 0 || row < 0 || col >= cols || row >= rows || band[row * cols + col] == noData)
                            continue;
                        int grey = (int)(255 * (band[row * cols + col] - min) / Math.Max(max - min, 1));
                        bitmap.SetPixel(px, py, Color.FromArgb(grey, grey, grey));
                    }
                }
                return GisTable.Png(bitmap);
            }
        }
    }

    /// <summary>A context: one server object, and the objects the client creates in it.</summary>
    public partial class ServerContext : IServerContext
    {
        private static readonly Dictionary<string, Func<object>> classes = new Dictionary<string, Func<object>>
        {
            { "esriGeometry.Point", () => new ESRI.ArcGIS.Geometry.Point() },
            { "esriGeometry.Envelope", () => new ESRI.ArcGIS.Geometry.Envelope() },
            { "esriGeometry.Multipoint", () => new ESRI.ArcGIS.Geometry.Multipoint() },
            { "esriGeometry.PointCollection", () => new ESRI.ArcGIS.Geometry.Multipoint() },
            { "esriGeometry.Polyline", () => new ESRI.ArcGIS.Geometry.Polyline() },
            { "esriGeometry.Polygon", () => new ESRI.ArcGIS.Geometry.Polygon() },
            { "esriGeometry.SpatialReferenceEnvironment", () => new ESRI.ArcGIS.Geometry.SpatialReferenceEnvironment() },
            { "esriSystem.LongArray", () => new LongArray() },
            { "esriSystem.PropertySet", () => new PropertySet() },
            { "esriCarto.MapDescription", () => new MapDescription() },
            { "esriCarto.MapExtent", () => new MapExtent() },
            { "esriCarto.LayerDescription", () => new LayerDescription() },
            { "esriCarto.ImageDisplay", () => new ImageDisplay() },
            { "esriCarto.ImageType", () => new ImageType() },
            { "esriCarto.ImageDescription", () => new ImageDescription() },
            { "esriCarto.MapServerLegendPatch", () => new MapServerLegendPatch() },
            { "esriCarto.AreaPatch", () => new MapServerLegendPatch() },
            { "esriDisplay.RgbColor", () => new object() },
            { "esriGeometry.Line", () => new ESRI.ArcGIS.Geometry.Line() },
            { "esriSystem.XMLSerializer", () => new XMLSerializer() },
            { "esriSystem.XMLFlags", () => new XMLFlags() },
        };

        private readonly IServerObject serverObject;
        private bool released;

        public ServerContext(IServerObject serverObject)
        {
            this.serverObject = serverObject;
        }

        /// <summary>The server object; throws once the context is released.</summary>
        public IServerObject ServerObject
        {
            get
            {
                if (released)
                    throw new InvalidOperationException("The server context has been released.");
                return serverObject;
            }
        }

        /// <summary>A new object of the program ID; throws for one the server does not know.</summary>
        public object CreateObject(string progId)
        {
            Func<object> create;
            if (!classes.TryGetValue(progId, out create))
                throw new ArgumentException("Cannot create an object of " + progId);
            return create();
        }

        /// <summary>Removes the objects kept by name in the context: this server keeps none.</summary>
        public void RemoveAll()
        {
        }

        /// <summary>Gives the server object back; the context can no longer be used.</summary>
        public void ReleaseContext()
        {
            released = true;
        }
    }

    /// <summary>The server object of a service.</summary>
    public class ServerObject : IServerObject
    {
        public ServerObject(GisService service)
        {
            Service = service;
        }

        public GisService Service { get; private set; }

        /// <summary>"name" or "folder/name".</summary>
        public string ConfigurationName
        {
            get { return Service.Folder == null ? Service.Name : Service.Folder + "/" + Service.Name; }
        }

        public string TypeName
        {
            get { return Service.Type; }
        }
    }

    public class GeocodeServerObject : ServerObject, IGeocodeServer
    {
        public GeocodeServerObject(GisService service) : base(service)
        {
        }
    }

    public class GPServerObject : ServerObject, IGPServer
    {
        public GPServerObject(GisService service) : base(service)
        {
        }
    }

    public class ImageServerObject : ServerObject, IImageServer
    {
        public ImageServerObject(GisService service) : base(service)
        {
        }
    }

    /// <summary>
    /// The map server object of a map service. Its description starts as the map's full extent
    /// with every layer visible; a description a client applies (with an image display) takes its
    /// place at RefreshServerObjects. Pixels and map coordinates relate through the description's
    /// extent widened to the image's aspect, centred, with y growing downwards on the image.
    /// </summary>
    public partial class MapServerObject : ServerObject, IMapServer, IMapServerObjects
    {
        private readonly GisMap map;
        private IMapDescription current;
        private IMapDescription applied;
        private IImageDisplay appliedDisplay;
        private readonly Dictionary<string, IMapDescription> otherMaps = new Dictionary<string, IMapDescription>();

        public MapServerObject(GisService service) : base(service)
        {
            map = GisServer.Current.FindMap(service["map"]);
            current = DefaultDescription();
        }

        public string DefaultMapName
        {
            get { return map.Name; }
        }

        public int MapCount
        {
            get { return Service.Maps.Length; }
        }

        public string get_MapName(int index)
        {
            if (index < 0 || index >= MapCount)
                throw new ArgumentOutOfRangeException("index");
            return Service.Maps[index];
        }

        /// <summary>
        /// The information of one of the service's maps, with its current description: the one
        /// applied last for that map, else its default.
        /// </summary>
        public IMapServerInfo GetServerInfo(string mapName)
        {
            if (mapName != map.Name)
            {
                if (!Service.Maps.Contains(mapName))
                    throw new ArgumentException("No map " + mapName);
                MapServerObject frame = new MapServerObject(Service, GisServer.Current.FindMap(mapName));
                IMapDescription kept;
                frame.current = otherMaps.TryGetValue(mapName, out kept) ? kept : frame.DefaultDescription();
                return frame.GetServerInfo(mapName);
            }
            return new MapServerInfo { Name = map.Name, FullExtent = ToEnvelope(map.Extent), DefaultMapDescription = Copy(current), Extent = ((IMapExtent)current.MapArea).Extent, MapLayerInfos = LayerInfos() };
        }

        public IMapImage ExportMapImage(IMapDescription mapDescription, IImageDescription imageDescription)
        {
            IImageDisplay display = imageDescription.Display;
            Envelope extent = Fit(mapDescription, display);
            ILayerDescriptions layers = mapDescription.LayerDescriptions;
            int[] visible = layers == null ? null : Enumerable.Range(0, layers.Count).Select(layers.get_Element).Where(l => l.Visible).Select(l => l.ID).ToArray();
            GisMap drawn = Service.Maps.Contains(mapDescription.Name) ? GisServer.Current.FindMap(mapDescription.Name) : map;
            return new MapImage { MimeData = drawn.Draw(extent, display.Width, display.Height, visible), Extent = ToEnvelope(extent) };
        }

        public IPointCollection ToMapPoints(IMapDescription mapDescription, IImageDisplay imageDisplay, ILongArray screenXValues, ILongArray screenYValues)
        {
            Envelope e = Fit(mapDescription, imageDisplay);
            ESRI.ArcGIS.Geometry.Multipoint points = new ESRI.ArcGIS.Geometry.Multipoint();
            for (int i = 0; i < screenXValues.Count; i++)
            {
                IPoint p = new ESRI.ArcGIS.Geometry.Point
                {
                    X = e.MinX + screenXValues.get_Element(i) * e.Width / imageDisplay.Width,
                    Y = e.MaxY - screenYValues.get_Element(i) * e.Height / imageDisplay.Height
                };
                points.AddPoints(1, ref p);
            }
            return points;
        }

        public void FromMapPoints(IMapDescription mapDescription, IImageDisplay imageDisplay, IPointCollection mapPoints, ref ILongArray screenXValues, ref ILongArray screenYValues)
        {
            Envelope e = Fit(mapDescription, imageDisplay);
            for (int i = 0; i < mapPoints.PointCount; i++)
            {
                IPoint p = mapPoints.get_Point(i);
                screenXValues.Add((int)Math.Round((p.X - e.MinX) * imageDisplay.Width / e.Width));
                screenYValues.Add((int)Math.Round((e.MaxY - p.Y) * imageDisplay.Height / e.Height));
            }
        }

        public void ApplyMapDescription(IMapDescription mapDescription, IImageDisplay imageDisplay)
        {
            applied = Copy(mapDescription);
            appliedDisplay = imageDisplay;
        }

        /// <summary>Makes the applied description the server's own; needs an image display.</summary>
        public void RefreshServerObjects()
        {
            if (applied != null)
            {
                if (appliedDisplay == null)
                    throw new InvalidOperationException("An image display is needed to refresh the server objects.");
                if (applied.Name == null || applied.Name == map.Name)
                    current = applied;
                else
                    otherMaps[applied.Name] = applied;
            }
        }

        internal IMapDescription DefaultDescription()
        {
            LayerDescriptions layers = new LayerDescriptions();
            layers.AddRange(map.Tables.Where(t => t.ShapeType != null).Select(t => (ILayerDescription)new LayerDescription { ID = t.Id, Visible = true }));
            return new MapDescription { Name = map.Name, MapArea = new MapExtent { Extent = ToEnvelope(map.Extent) }, LayerDescriptions = layers };
        }

        internal static IMapDescription Copy(IMapDescription d)
        {
            IEnvelope e = ((IMapExtent)d.MapArea).Extent;
            LayerDescriptions layers = null;
            if (d.LayerDescriptions != null)
            {
                layers = new LayerDescriptions();
                for (int i = 0; i < d.LayerDescriptions.Count; i++)
                    layers.Add(new LayerDescription { ID = d.LayerDescriptions.get_Element(i).ID, Visible = d.LayerDescriptions.get_Element(i).Visible });
            }
            return new MapDescription { Name = d.Name, MapArea = new MapExtent { Extent = ToEnvelope(new Envelope(e.XMin, e.XMax, e.YMin, e.YMax)) }, LayerDescriptions = layers, MapRotation = d.MapRotation };
        }

        /// <summary>The description's extent widened about its centre to the display's aspect.</summary>
        internal static Envelope Fit(IMapDescription description, IImageDisplay display)
        {
            IEnvelope e = ((IMapExtent)description.MapArea).Extent;
            double cx = (e.XMin + e.XMax) / 2, cy = (e.YMin + e.YMax) / 2, w = e.Width, h = e.Height;
            if (w * display.Height > h * display.Width)
                h = w * display.Height / display.Width;
            else
                w = h * display.Width / display.Height;
            return new Envelope(cx - w / 2, cx + w / 2, cy - h / 2, cy + h / 2);
        }

        internal static IEnvelope ToEnvelope(Envelope e)
        {
            ESRI.ArcGIS.Geometry.Envelope envelope = new ESRI.ArcGIS.Geometry.Envelope();
            envelope.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
            return envelope;
        }

        private class MapServerInfo : IMapServerInfo
        {
            public string Name { get; set; }

            public IEnvelope FullExtent { get; set; }

            public IMapDescription DefaultMapDescription { get; set; }

            public IEnvelope Extent { get; set; }

            public IMapLayerInfos MapLayerInfos { get; set; }
        }

        internal class MapImage : IMapImage
        {
            public byte[] MimeData { get; set; }

            public IEnvelope Extent { get; set; }

            public double MapScale { get; set; }

            public ILongArray VisibleLayers { get; set; }
        }
    }
}
