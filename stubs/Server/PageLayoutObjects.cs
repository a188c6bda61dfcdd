// Part of the GIS server stand-in: the page side of a map server object. A map service's page is
// the catalog's layout of its map (size in page units and map frames placed on it). ExportLayout
// draws the page at the asked extent and size, each frame holding its map drawn at the frame's
// extent with its visible layers; page points and pixels convert like map points (the extent
// widened to the image's aspect); a context writes a page description as XML text and reads it
// back. Also the map's layer infos and legend (one swatch per layer, in its colour).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using Envelope = NetTopologySuite.Geometries.Envelope;
using IEnvelope = ESRI.ArcGIS.Geometry.IEnvelope;
using IPointCollection = ESRI.ArcGIS.Geometry.IPointCollection;
using LayoutImage = ESRI.ArcGIS.Carto.LayoutImage;

namespace Stubs.Server
{
    public partial class MapServerObject : IMapServerLayout, IPageLayout, IActiveView, IMap
    {
        private XElement Layout
        {
            get
            {
                XElement layout = GisServer.Current.Catalog.Elements("layout").FirstOrDefault(l => (string)l.Attribute("map") == map.Name);
                if (layout == null)
                    throw new InvalidOperationException("The map " + map.Name + " has no page layout.");
                return layout;
            }
        }

        /// <summary>The page at its full extent, each frame showing its map's default description.</summary>
        public IPageDescription DefaultPageDescription
        {
            get
            {
                XElement layout = Layout;
                ElementList<IMapFrameDescription> frames = new ElementList<IMapFrameDescription>();
                foreach (XElement frame in layout.Elements("frame"))
                {
                    double x = (double)frame.Attribute("x"), y = (double)frame.Attribute("y");
                    frames.Add(new MapFrameDescription
                    {
                        MapDescription = new MapServerObject(Service, GisServer.Current.FindMap((string)frame.Attribute("map"))).DefaultDescription(),
                        PageLocation = ToEnvelope(new Envelope(x, x + (double)frame.Attribute("width"), y, y + (double)frame.Attribute("height")))
                    });
                }
                double width = (double)layout.Attribute("width"), height = (double)layout.Attribute("height");
                return new PageDescription { Width = width, Height = height, Extent = ToEnvelope(new Envelope(0, width, 0, height)), MapFrames = frames };
            }
        }

        private MapServerObject(GisService service, GisMap frameMap) : base(service)
        {
            map = frameMap;
        }

        /// <summary>
        /// Draws the page: grey around the sheet, the sheet white, each frame's map at its extent
        /// (widened to the frame's aspect) with its visible layers, framed in black. The image
        /// comes back as bytes, and as a file of the server's web server when a URL is asked for.
        /// </summary>
        public ILayoutImage ExportLayout(IPageDescription pageDescription, IImageDescription imageDescription)
        {
            IImageDisplay display = imageDescription.Display;
            Envelope page = FitEnvelope(pageDescription.Extent, display);
            Func<double, double, PointF> toPixel = (x, y) => new PointF((float)((x - page.MinX) * display.Width / page.Width), (float)((page.MaxY - y) * display.Height / page.Height));
            double dpi = display.DeviceResolution > 0 ? display.DeviceResolution : 96;
            ElementList<IMapImage> mapImages = new ElementList<IMapImage>();
            byte[] bytes;
            using (Bitmap bitmap = new Bitmap(display.Width, display.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.LightGray);
                PointF sheetTopLeft = toPixel(0, pageDescription.Height), sheetBottomRight = toPixel(pageDescription.Width, 0);
                g.FillRectangle(Brushes.White, RectangleF.FromLTRB(sheetTopLeft.X, sheetTopLeft.Y, sheetBottomRight.X, sheetBottomRight.Y));
                for (int i = 0; i < pageDescription.MapFrames.Count; i++)
                {
                    IMapFrameDescription frame = pageDescription.MapFrames.get_Element(i);
                    PointF topLeft = toPixel(frame.PageLocation.XMin, frame.PageLocation.YMax), bottomRight = toPixel(frame.PageLocation.XMax, frame.PageLocation.YMin);
                    int w = Math.Max(1, (int)Math.Round(bottomRight.X - topLeft.X)), h = Math.Max(1, (int)Math.Round(bottomRight.Y - topLeft.Y));
                    IMapDescription description = frame.MapDescription;
                    ImageDisplay frameDisplay = new ImageDisplay { Width = w, Height = h, DeviceResolution = dpi };
                    Envelope extent = Fit(description, frameDisplay);
                    int[] visible = VisibleLayers(description);
                    GisMap frameMap = GisServer.Current.FindMap(description.Name);
                    using (Image mapImage = Image.FromStream(new MemoryStream(frameMap.Draw(extent, w, h, visible))))
                        g.DrawImage(mapImage, topLeft.X, topLeft.Y, w, h);
                    g.DrawRectangle(Pens.Black, topLeft.X, topLeft.Y, w, h);
                    LongArray ids = new LongArray();
                    foreach (int id in visible)
                        ids.Add(id);
                    mapImages.Add(new MapImage { Extent = ToEnvelope(extent), MapScale = extent.Width / (w / dpi * 0.0254), VisibleLayers = ids });
                }
                bytes = GisTable.Png(bitmap);
            }
            LayoutImage image = new LayoutImage { Extent = ToEnvelope(page), MimeData = bytes, MapImages = mapImages };
            if (imageDescription.Type != null && imageDescription.Type.ReturnType == esriImageReturnType.esriImageReturnURL)
            {
                string name = "layout_" + Guid.NewGuid().ToString("N") + ".png";
                File.WriteAllBytes(Path.Combine(FileServer.Folder, name), bytes);
                image.URL = FileServer.Url(name);
            }
            return image;
        }

        public IPointCollection ToPagePoints(IEnvelope pageExtent, IImageDisplay imageDisplay, ILongArray screenXValues, ILongArray screenYValues)
        {
            return ToMapPoints(AsDescription(pageExtent), imageDisplay, screenXValues, screenYValues);
        }

        public void FromPagePoints(IEnvelope pageExtent, IImageDisplay imageDisplay, IPointCollection pagePoints, ref ILongArray screenXValues, ref ILongArray screenYValues)
        {
            FromMapPoints(AsDescription(pageExtent), imageDisplay, pagePoints, ref screenXValues, ref screenYValues);
        }

        /// <summary>Images come back as bytes or as URLs.</summary>
        public esriImageReturnType GetSupportedImageReturnTypes()
        {
            return esriImageReturnType.esriImageReturnURL;
        }

        /// <summary>One legend group and swatch (in the layer's colour) per layer of the map.</summary>
        public IMapServerLegendInfos GetLegendInfo(string mapName, ILongArray layerIds, IMapServerLegendPatch patch, IImageType imageType)
        {
            int size = patch != null && patch.PatchWidth > 0 ? (int)patch.PatchWidth : 10;
            ElementList<IMapServerLegendInfo> infos = new ElementList<IMapServerLegendInfo>();
            // This stub ignores layerIds and imageType and returns one legend entry for every
            // table of the map that has a shape type. ArcGIS's GetLegendInfo returns legends only
            // for the layers listed in layerIds, and for all layers only when layerIds is null.
            foreach (GisTable table in GisServer.Current.FindMap(mapName).Tables.Where(t => t.ShapeType != null))
            {
                ElementList<IMapServerLegendClass> classes = new ElementList<IMapServerLegendClass> { new MapServerLegendClass { Label = table.Name, Description = "", MimeData = table.SymbolImage(size) } };
                ElementList<IMapServerLegendGroup> groups = new ElementList<IMapServerLegendGroup> { new MapServerLegendGroup { Heading = table.Name, Classes = classes } };
                infos.Add(new MapServerLegendInfo { LayerID = table.Id, LegendGroups = groups });
            }
            return infos;
        }

        /// <summary>The page layout, which is its own active view.</summary>
        public IPageLayout PageLayout
        {
            get { return this; }
        }

        /// <summary>The page's full extent.</summary>
        public IEnvelope Extent
        {
            get { return ToEnvelope(new Envelope(0, (double)Layout.Attribute("width"), 0, (double)Layout.Attribute("height"))); }
            // Setting the extent is ignored in this stub, so the getter always returns the page's
            // full extent from the catalog. In ArcObjects, setting IActiveView.Extent changes the
            // view's visible extent.
            set { }
        }

        /// <summary>The map, which is its own map object.</summary>
        public IMap get_Map(string mapName)
        {
            return new MapServerObject(Service, GisServer.Current.FindMap(mapName)) { current = current };
        }

        /// <summary>The scale of the description's extent over a frame of the page, or a 10-inch one.</summary>
        public double MapScale
        {
            get
            {
                XElement frame = GisServer.Current.Catalog.Elements("layout").Elements("frame").FirstOrDefault(f => (string)f.Attribute("map") == map.Name);
                double inches = frame == null ? 10 : (double)frame.Attribute("width");
                return ((IMapExtent)current.MapArea).Extent.Width / (inches * 0.0254);
            }
        }

        private IMapLayerInfos LayerInfos()
        {
            ElementList<IMapLayerInfo> infos = new ElementList<IMapLayerInfo>();
            infos.AddRange(map.Tables.Where(t => t.ShapeType != null).Select(t => new MapLayerInfo { ID = t.Id, Name = t.Name, ParentLayerID = -1 }));
            return infos;
        }

        private static int[] VisibleLayers(IMapDescription description)
        {
            ILayerDescriptions layers = description.LayerDescriptions;
            return Enumerable.Range(0, layers.Count).Select(layers.get_Element).Where(l => l.Visible).Select(l => l.ID).ToArray();
        }

        private static IMapDescription AsDescription(IEnvelope extent)
        {
            return new MapDescription { MapArea = new MapExtent { Extent = extent } };
        }

        private static Envelope FitEnvelope(IEnvelope extent, IImageDisplay display)
        {
            return Fit(AsDescription(extent), display);
        }
    }

    public partial class ServerContext
    {
        /// <summary>A page description as XML text; the server writes no other object.</summary>
        public string SaveObject(object obj)
        {
            IPageDescription page = obj as IPageDescription;
            if (page == null)
                throw new ArgumentException("The server cannot write an object of " + obj.GetType().Name);
            XElement e = new XElement("PageDescription", new XAttribute("width", page.Width), new XAttribute("height", page.Height), new XAttribute("extent", Text(page.Extent)));
            for (int i = 0; i < page.MapFrames.Count; i++)
            {
                IMapFrameDescription frame = page.MapFrames.get_Element(i);
                IMapDescription d = frame.MapDescription;
                XElement f = new XElement("MapFrame", new XAttribute("location", Text(frame.PageLocation)), new XAttribute("map", d.Name),
                    new XAttribute("extent", Text(((IMapExtent)d.MapArea).Extent)), new XAttribute("rotation", d.MapRotation));
                for (int j = 0; j < d.LayerDescriptions.Count; j++)
                    f.Add(new XElement("Layer", new XAttribute("id", d.LayerDescriptions.get_Element(j).ID), new XAttribute("visible", d.LayerDescriptions.get_Element(j).Visible)));
                e.Add(f);
            }
            return e.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The page description that SaveObject wrote.</summary>
        public object LoadObject(string text)
        {
            XElement e = XElement.Parse(text);
            ElementList<IMapFrameDescription> frames = new ElementList<IMapFrameDescription>();
            foreach (XElement f in e.Elements("MapFrame"))
            {
                LayerDescriptions layers = new LayerDescriptions();
                layers.AddRange(f.Elements("Layer").Select(l => (ILayerDescription)new LayerDescription { ID = (int)l.Attribute("id"), Visible = (bool)l.Attribute("visible") }));
                frames.Add(new MapFrameDescription
                {
                    PageLocation = Envelope((string)f.Attribute("location")),
                    MapDescription = new MapDescription { Name = (string)f.Attribute("map"), MapArea = new MapExtent { Extent = Envelope((string)f.Attribute("extent")) }, LayerDescriptions = layers, MapRotation = (double)f.Attribute("rotation") }
                });
            }
            return new PageDescription { Width = (double)e.Attribute("width"), Height = (double)e.Attribute("height"), Extent = Envelope((string)e.Attribute("extent")), MapFrames = frames };
        }

        private static string Text(IEnvelope e)
        {
            return string.Join(" ", new[] { e.XMin, e.YMin, e.XMax, e.YMax }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        private static IEnvelope Envelope(string text)
        {
            double[] n = text.Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return MapServerObject.ToEnvelope(new Envelope(n[0], n[2], n[1], n[3]));
        }
    }
}
