// Stand-in for the GIS server's value objects and proxies (namespace ESRI.ArcGIS.ADF.ArcGISServer)
// that the local data source uses: map descriptions, image displays, drawn maps, cache
// descriptions, the geocode, geoprocessing and image proxies, the proxies over a server context
// ("DCOM" proxies: the service is the context's server object, and the map proxy draws and reads
// the map's description through it), and the conversion of value objects to the context's
// objects. Only the members that are used.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Server;
using Stubs.Server;
using IPointCollection = ESRI.ArcGIS.Geometry.IPointCollection;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    #region Value objects

    public partial class MapServerInfo
    {
        private MapDescription defaultMapDescription;

        /// <summary>How the server shows the map unless told otherwise: by default the whole map at its full extent.</summary>
        public MapDescription DefaultMapDescription
        {
            get { return defaultMapDescription ?? new MapDescription { Name = Name, MapArea = new MapExtent { Extent = FullExtent } }; }
            set { defaultMapDescription = value; }
        }
    }

    /// <summary>The part of a map to show.</summary>
    public abstract class MapArea
    {
    }

    /// <summary>A map area given by its extent.</summary>
    public class MapExtent : MapArea
    {
        public Envelope Extent { get; set; }
    }

    /// <summary>How one layer is shown.</summary>
    public class LayerDescription
    {
        public int LayerID { get; set; }

        public bool Visible { get; set; }
    }

    /// <summary>How a map is shown: its area and its layers.</summary>
    public class MapDescription
    {
        public string Name { get; set; }

        public MapArea MapArea { get; set; }

        public LayerDescription[] LayerDescriptions { get; set; }
    }

    /// <summary>The size and resolution of an image.</summary>
    public class ImageDisplay
    {
        public double ImageDPI { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }
    }

    /// <summary>What image to make, and how it comes back.</summary>
    public class ImageDescription
    {
        public ImageDisplay ImageDisplay { get; set; }

        public ImageType ImageType { get; set; }
    }

    /// <summary>A drawn map: PNG bytes, size and the extent shown.</summary>
    public class MapImage : ImageResult
    {
        public Envelope Extent { get; set; }
    }

    /// <summary>The tiling of a cached map.</summary>
    public class TileCacheInfo
    {
    }

    /// <summary>Kinds of map cache.</summary>
    public enum esriCachedMapServiceType
    {
        esriCachedMapServiceTypeNone,
        esriCachedMapServiceTypeTiled,
        esriCachedMapServiceTypeFused
    }

    /// <summary>Whether and how a map is cached.</summary>
    public class CacheDescriptionInfo
    {
        public esriCachedMapServiceType ServiceType { get; set; }

        public TileCacheInfo TileCacheInfo { get; set; }
    }

    #endregion

    #region Proxies

    public abstract partial class ServiceProxy
    {
        private int timeout = 100000;

        /// <summary>Milliseconds to wait for the server.</summary>
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>The URL of the service of a context's server object.</summary>
        internal static string UrlOf(IServerContext context)
        {
            return context.ServerObject.ConfigurationName + "/" + context.ServerObject.TypeName;
        }
    }

    public partial class MapServerProxy
    {
        /// <summary>How the map is cached: the server caches none of its maps.</summary>
        public CacheDescriptionInfo GetCacheDescriptionInfo(string mapName)
        {
            GisServer.Current.FindMap(mapName);
            return new CacheDescriptionInfo { ServiceType = esriCachedMapServiceType.esriCachedMapServiceTypeNone };
        }

        public bool HasSingleFusedMapCache(string mapName)
        {
            return GetCacheDescriptionInfo(mapName).ServiceType == esriCachedMapServiceType.esriCachedMapServiceTypeFused;
        }

        /// <summary>The tiling of a cached map; throws, as no map is cached.</summary>
        public TileCacheInfo GetTileCacheInfo(string mapName)
        {
            throw new InvalidOperationException("The map " + mapName + " is not cached.");
        }

        /// <summary>Draws the map as described at the size of the image display.</summary>
        public virtual MapImage ExportMapImage(MapDescription mapDescription, ImageDescription imageDescription)
        {
            GisService s = Service;
            return Export(GisServer.Current.CreateServerContext(s.Folder == null ? s.Name : s.Folder + "/" + s.Name, s.Type), mapDescription, imageDescription);
        }

        internal static MapImage Export(IServerContext context, MapDescription mapDescription, ImageDescription imageDescription)
        {
            IImageDescription description = (IImageDescription)context.CreateObject("esriCarto.ImageDescription");
            description.Display = (IImageDisplay)Converter.ValueObjectToComObject(imageDescription.ImageDisplay, context);
            IMapImage image = ((IMapServer)context.ServerObject).ExportMapImage((IMapDescription)Converter.ValueObjectToComObject(mapDescription, context), description);
            MapImage result = new MapImage
            {
                ImageData = image.MimeData,
                ImageWidth = description.Display.Width,
                ImageHeight = description.Display.Height,
                Extent = (Envelope)Converter.ComObjectToValueObject(image.Extent)
            };
            // An image asked for by URL comes back as a data URL, so that no output folder has to be served.
            if (imageDescription.ImageType != null && imageDescription.ImageType.ImageReturnType == esriImageReturnType.esriImageReturnURL)
                result.ImageURL = "data:image/png;base64," + Convert.ToBase64String(result.ImageData);
            return result;
        }
    }

    public partial class GPServerProxy
    {
        /// <summary>Runs the task on the named inputs and gives its named outputs.</summary>
        public PropertySet Execute(string toolName, PropertySet values)
        {
            Dictionary<string, object> inputs = (values.PropertyArray ?? new PropertySetProperty[0]).ToDictionary(p => p.Key, p => p.Value);
            return new PropertySet
            {
                PropertyArray = GisServer.Current.RunTask(Service["toolbox"], toolName, inputs)
                    .Select(o => new PropertySetProperty { Key = o.Key, Value = o.Value }).ToArray()
            };
        }
    }

    /// <summary>Proxy of a geocode service.</summary>
    public class GeocodeServerProxy : ServiceProxy
    {
        public GeocodeServerProxy(string url) : base(url)
        {
        }

        /// <summary>
        /// The location of an address (Street, City, ZIP): Shape (a point, or null when nothing
        /// matches), Status ("M" matched, "U" unmatched), Score and Match_addr.
        /// </summary>
        public PropertySet GeocodeAddress(PropertySet address, PropertySet propertyMods)
        {
            Func<string, string> part = key => (address.PropertyArray.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)) ?? new PropertySetProperty()).Value as string;
            int score;
            System.Xml.Linq.XElement match = GisServer.Current.Geocode(Service["geocoder"], part("Street"), part("City"), part("ZIP"), out score);
            PointN point = match == null ? null : new PointN { X = (double)match.Attribute("x"), Y = (double)match.Attribute("y"), SpatialReference = Shapes.Wkid((int)match.Parent.Attribute("wkid")) };
            return new PropertySet
            {
                PropertyArray = new[]
                {
                    new PropertySetProperty { Key = "Shape", Value = point },
                    new PropertySetProperty { Key = "Status", Value = match == null ? "U" : "M" },
                    new PropertySetProperty { Key = "Score", Value = score },
                    new PropertySetProperty { Key = "Match_addr", Value = match == null ? "" : string.Format("{0}, {1}, {2}", (string)match.Attribute("street"), (string)match.Attribute("city"), (string)match.Attribute("zip")) }
                }
            };
        }
    }

    public partial class ImageServerProxy
    {
        /// <summary>The raster at the extent as a PNG of the size.</summary>
        public ImageResult ExportImage(EnvelopeN extent, int width, int height)
        {
            return new ImageResult
            {
                ImageData = GisServer.Current.DrawRaster(Service["raster"], new NetTopologySuite.Geometries.Envelope(extent.XMin, extent.XMax, extent.YMin, extent.YMax), width, height),
                ImageWidth = width,
                ImageHeight = height
            };
        }
    }

    /// <summary>Settings of the connection under a proxy over a server context.</summary>
    public class DcomProxy
    {
        /// <summary>Whether the XML of older servers is read with the current namespace.</summary>
        [Obsolete("Kept for older servers.")]
        public bool XmlNamespaceSubstitute { get; set; }
    }

    /// <summary>A map service proxy over a server context: drawing and descriptions come from its map server object.</summary>
    public class MapServerDcomProxy : MapServerProxy
    {
        public MapServerDcomProxy(IServerContext serverContext, bool releaseContext) : base(UrlOf(serverContext))
        {
            ServerContext = serverContext;
            DcomProxy = new DcomProxy();
        }

        public IServerContext ServerContext { get; set; }

        public DcomProxy DcomProxy { get; private set; }

        /// <summary>The map's information with the map server object's current description.</summary>
        public override MapServerInfo GetServerInfo(string mapName)
        {
            MapServerInfo info = base.GetServerInfo(mapName);
            info.DefaultMapDescription = (MapDescription)Converter.ComObjectToValueObject(((IMapServer)ServerContext.ServerObject).GetServerInfo(mapName).DefaultMapDescription);
            return info;
        }

        public override MapImage ExportMapImage(MapDescription mapDescription, ImageDescription imageDescription)
        {
            return Export(ServerContext, mapDescription, imageDescription);
        }
    }

    /// <summary>A geocode service proxy over a server context.</summary>
    public class GeocodeServerDcomProxy : GeocodeServerProxy
    {
        public GeocodeServerDcomProxy(IServerContext serverContext, bool releaseContext) : base(UrlOf(serverContext))
        {
            ServerContext = serverContext;
            DcomProxy = new DcomProxy();
        }

        public IServerContext ServerContext { get; set; }

        public DcomProxy DcomProxy { get; private set; }
    }

    /// <summary>A geoprocessing service proxy over a server context.</summary>
    public class GPServerDcomProxy : GPServerProxy
    {
        public GPServerDcomProxy(IServerContext serverContext, bool releaseContext) : base(UrlOf(serverContext))
        {
            ServerContext = serverContext;
            DcomProxy = new DcomProxy();
        }

        public IServerContext ServerContext { get; set; }

        public DcomProxy DcomProxy { get; private set; }
    }

    /// <summary>An image service proxy over a server context.</summary>
    public class ImageServerDcomProxy : ImageServerProxy
    {
        public ImageServerDcomProxy(IServerContext serverContext, bool releaseContext) : base(UrlOf(serverContext))
        {
            ServerContext = serverContext;
            DcomProxy = new DcomProxy();
        }

        public IServerContext ServerContext { get; set; }

        public DcomProxy DcomProxy { get; private set; }
    }

    #endregion

    /// <summary>
    /// Converts between the value objects and the objects of a server context, and from the web
    /// framework's geometry to the value objects.
    /// </summary>
    public partial class Converter
    {
        public static MultipointN FromAdfMultipoint(ESRI.ArcGIS.ADF.Web.Geometry.Multipoint multipoint)
        {
            return new MultipointN { PointArray = Points(multipoint.Points), SpatialReference = Sr(multipoint) };
        }

        public static PolylineN FromAdfPolyline(ESRI.ArcGIS.ADF.Web.Geometry.Polyline polyline)
        {
            return new PolylineN { PathArray = polyline.Paths.Select(p => new Path { PointArray = Points(p.Points) }).ToArray(), SpatialReference = Sr(polyline) };
        }

        public static PolygonN FromAdfPolygon(ESRI.ArcGIS.ADF.Web.Geometry.Polygon polygon)
        {
            return new PolygonN { RingArray = polygon.Rings.Select(r => new Ring { PointArray = Points(r.Points) }).ToArray(), SpatialReference = Sr(polygon) };
        }

        private static Point[] Points(IEnumerable<ESRI.ArcGIS.ADF.Web.Geometry.Point> points)
        {
            return points.Select(p => (Point)new PointN { X = p.X, Y = p.Y }).ToArray();
        }

        private static SpatialReference Sr(ESRI.ArcGIS.ADF.Web.Geometry.Geometry g)
        {
            return g.SpatialReference == null || g.SpatialReference.WKID == 0 ? null : Shapes.Wkid(g.SpatialReference.WKID);
        }

        /// <summary>
        /// The context's object for a value object: map description, image display, envelope,
        /// point, multipoint, polyline or polygon; throws for others.
        /// </summary>
        public static object ValueObjectToComObject(object valueObject, IServerContext context)
        {
            if (valueObject is MapDescription)
            {
                MapDescription md = (MapDescription)valueObject;
                IMapDescription description = (IMapDescription)context.CreateObject("esriCarto.MapDescription");
                description.Name = md.Name;
                IMapExtent area = (IMapExtent)context.CreateObject("esriCarto.MapExtent");
                area.Extent = (ESRI.ArcGIS.Geometry.IEnvelope)ValueObjectToComObject(((MapExtent)md.MapArea).Extent, context);
                description.MapArea = area;
                if (md.LayerDescriptions != null)
                {
                    LayerDescriptions layers = new LayerDescriptions();
                    layers.AddRange(md.LayerDescriptions.Select(l => (ILayerDescription)new ESRI.ArcGIS.Carto.LayerDescription { ID = l.LayerID, Visible = l.Visible }));
                    description.LayerDescriptions = layers;
                }
                return description;
            }
            if (valueObject is ImageDisplay)
            {
                ImageDisplay d = (ImageDisplay)valueObject;
                IImageDisplay display = (IImageDisplay)context.CreateObject("esriCarto.ImageDisplay");
                display.Width = d.ImageWidth;
                display.Height = d.ImageHeight;
                display.DeviceResolution = d.ImageDPI;
                return display;
            }
            if (valueObject is EnvelopeN)
            {
                EnvelopeN e = (EnvelopeN)valueObject;
                ESRI.ArcGIS.Geometry.IEnvelope envelope = (ESRI.ArcGIS.Geometry.IEnvelope)context.CreateObject("esriGeometry.Envelope");
                envelope.PutCoords(e.XMin, e.YMin, e.XMax, e.YMax);
                return envelope;
            }
            if (valueObject is PointN)
            {
                ESRI.ArcGIS.Geometry.IPoint point = (ESRI.ArcGIS.Geometry.IPoint)context.CreateObject("esriGeometry.Point");
                point.PutCoords(((PointN)valueObject).X, ((PointN)valueObject).Y);
                return point;
            }
            if (valueObject is MultipointN)
                return Collection(((MultipointN)valueObject).PointArray, context);
            if (valueObject is PolylineN)
            {
                ESRI.ArcGIS.Geometry.Polyline polyline = (ESRI.ArcGIS.Geometry.Polyline)context.CreateObject("esriGeometry.Polyline");
                polyline.Paths.AddRange(((PolylineN)valueObject).PathArray.Select(p => Collection(p.PointArray, context)));
                return polyline;
            }
            if (valueObject is PolygonN)
            {
                ESRI.ArcGIS.Geometry.Polygon polygon = (ESRI.ArcGIS.Geometry.Polygon)context.CreateObject("esriGeometry.Polygon");
                polygon.Rings.AddRange(((PolygonN)valueObject).RingArray.Select(r => Collection(r.PointArray, context)));
                return polygon;
            }
            throw new ArgumentException("No server object for " + valueObject);
        }

        private static IPointCollection Collection(Point[] points, IServerContext context)
        {
            IPointCollection collection = (IPointCollection)context.CreateObject("esriGeometry.Multipoint");
            foreach (Point p in points)
            {
                ESRI.ArcGIS.Geometry.IPoint point = (ESRI.ArcGIS.Geometry.IPoint)ValueObjectToComObject(p, context);
                collection.AddPoints(1, ref point);
            }
            return collection;
        }

        /// <summary>The value object for a context's map description, envelope or point; throws for others.</summary>
        public static object ComObjectToValueObject(object comObject)
        {
            if (comObject is IMapDescription)
            {
                IMapDescription d = (IMapDescription)comObject;
                ILayerDescriptions layers = d.LayerDescriptions;
                return new MapDescription
                {
                    Name = d.Name,
                    MapArea = new MapExtent { Extent = (Envelope)ComObjectToValueObject(((IMapExtent)d.MapArea).Extent) },
                    LayerDescriptions = layers == null ? null : Enumerable.Range(0, layers.Count).Select(layers.get_Element)
                        .Select(l => new LayerDescription { LayerID = l.ID, Visible = l.Visible }).ToArray()
                };
            }
            if (comObject is ESRI.ArcGIS.Geometry.IEnvelope)
            {
                ESRI.ArcGIS.Geometry.IEnvelope e = (ESRI.ArcGIS.Geometry.IEnvelope)comObject;
                return new EnvelopeN { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax };
            }
            if (comObject is ESRI.ArcGIS.Geometry.IPoint)
                return new PointN { X = ((ESRI.ArcGIS.Geometry.IPoint)comObject).X, Y = ((ESRI.ArcGIS.Geometry.IPoint)comObject).Y };
            throw new ArgumentException("No value object for " + comObject);
        }
    }
}
