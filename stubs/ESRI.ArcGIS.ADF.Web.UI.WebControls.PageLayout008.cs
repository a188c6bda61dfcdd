// Stand-in for the vendor web framework's web-control pieces that the page-layout control (008)
// builds on (namespace ESRI.ArcGIS.ADF.Web.UI.WebControls and its Design namespace): its utility
// methods, page tool items and their event arguments, toolbar item information, callback text,
// image formats, XML reading, the table of contents' value types, and the designer placeholder.
// Only the members that the control calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>Formats of the images a web control shows.</summary>
    public enum WebImageFormat
    {
        PNG,
        PNG24,
        JPEG,
        GIF,
        BMP
    }

    /// <summary>Helpers of the web controls.</summary>
    public class Utility
    {
        /// <summary>Adds every control of the type under the collection, depth first.</summary>
        public static void FindControls(Type type, ControlCollection controls, ref ArrayList found)
        {
            foreach (Control control in controls)
            {
                if (type.IsInstanceOfType(control))
                    found.Add(control);
                FindControls(type, control.Controls, ref found);
            }
        }

        /// <summary>Whether the page's request has a session.</summary>
        public static bool IsSessionStateEnabled(Page page)
        {
            return ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(page);
        }

        public static bool IsDesignMode(ISite site)
        {
            return site != null && site.DesignMode;
        }

        /// <summary>The border width of the control: 0 without a border style, 3 when unset.</summary>
        public static double GetActualBorderWidth(System.Web.UI.WebControls.WebControl control)
        {
            System.Web.UI.WebControls.BorderStyle style = control.BorderStyle;
            if (style == System.Web.UI.WebControls.BorderStyle.None || style == System.Web.UI.WebControls.BorderStyle.NotSet)
                return 0;
            return control.BorderWidth.Value > 0 ? control.BorderWidth.Value : 3;
        }

        public static int GetAdjustedImageHeight(System.Web.UI.WebControls.WebControl control, double borderWidth)
        {
            return (int)(control.Height.Value - borderWidth * 2);
        }

        public static int GetAdjustedImageWidth(System.Web.UI.WebControls.WebControl control, double borderWidth)
        {
            return (int)(control.Width.Value - borderWidth * 2);
        }

        /// <summary>Writes to the page's trace when tracing is on.</summary>
        public static void Trace(Page page, string category, string message)
        {
            if (page != null && page.Trace.IsEnabled)
                page.Trace.Write(category, message);
        }

        /// <summary>MIME types by resource name ("MIMEContentTypePNG" gives "image/png").</summary>
        public static string GetStringResource(string name)
        {
            return name.StartsWith("MIMEContentType") ? "image/" + name.Substring(15).ToLowerInvariant() : name;
        }
    }

    /// <summary>Names under which pages keep things in the session.</summary>
    public static class PageUtility
    {
        public static string GetSessionServerContextName(string host, string serverObject)
        {
            return "servercontext_" + host + "_" + serverObject;
        }
    }

    /// <summary>The HTML of a page-layout control: a cell holding its image.</summary>
    public static class PageLayoutRenderUtility
    {
        public static string ConstructHtml(Control control, string id, string cellName, double borderWidth, int width, int height, Color toolColor, string toolTip, string browser)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "<div id=\"{0}\" style=\"position:relative;width:{2}px;height:{3}px;overflow:hidden\" title=\"{4}\"><img id=\"{0}_image\" alt=\"\" style=\"position:absolute;left:0;top:0\" width=\"{2}\" height=\"{3}\" /></div>",
                cellName, id, width, height, HttpUtility.HtmlAttributeEncode(toolTip ?? ""));
        }
    }

    /// <summary>Conversions between the web controls' and the framework's image formats.</summary>
    public static class Converter
    {
        public static ImageFormat FromWebImageFormat(WebImageFormat format)
        {
            switch (format)
            {
                case WebImageFormat.JPEG:
                    return ImageFormat.JPG;
                case WebImageFormat.GIF:
                    return ImageFormat.GIF;
                case WebImageFormat.BMP:
                    return ImageFormat.BMP;
                case WebImageFormat.PNG24:
                    return ImageFormat.PNG24;
                default:
                    return ImageFormat.PNG;
            }
        }

        /// <summary>The file extension of the format ("png", "jpg", ...).</summary>
        public static string ExtensionFromImageFormat(ImageFormat format)
        {
            return ToMicrosoftImageFormat(format) == System.Drawing.Imaging.ImageFormat.Jpeg ? "jpg" : ToMicrosoftImageFormat(format).ToString().ToLowerInvariant();
        }

        public static System.Drawing.Imaging.ImageFormat ToMicrosoftImageFormat(ImageFormat format)
        {
            return ESRI.ArcGIS.ADF.Web.DataSources.Converter.ToMicrosoftImageFormat(format);
        }
    }

    public enum LoadType
    {
        XmlText,
        File
    }

    /// <summary>Reads an XML document.</summary>
    public class XmlHelper
    {
        private readonly XmlDocument document = new XmlDocument();

        public void LoadXML(string text, LoadType type)
        {
            if (type == LoadType.File)
                document.Load(text);
            else
                document.LoadXml(text);
        }

        public XmlNodeList GetChildNodesFromRoot(string name)
        {
            return document.DocumentElement.GetElementsByTagName(name);
        }

        public ArrayList GetRecursiveChildNodesFromParent(XmlNode parent, string name)
        {
            return new ArrayList(((XmlElement)parent).GetElementsByTagName(name).Cast<XmlNode>().ToList());
        }

        public XmlNode GetFirstChildXmlNode(XmlNode parent, string name)
        {
            return parent[name];
        }

        public string GetElementValue(XmlNode node)
        {
            return node == null ? null : node.InnerText;
        }

        public double GetElementDoubleValue(XmlNode node)
        {
            return double.Parse(GetElementValue(node), CultureInfo.InvariantCulture);
        }

        public int GetElementInt32Value(XmlNode node)
        {
            return int.Parse(GetElementValue(node), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>What a page tool does on the client: the gesture it waits for.</summary>
    public enum PageClientToolAction
    {
        None,
        DragRectangle,
        DragImage,
        Point,
        MapDragRectangle,
        MapDragImage,
        MapPoint
    }

    /// <summary>A tool of a page-layout control: its name, client gesture and server action.</summary>
    public class PageToolItem
    {
        public string Name { get; set; }

        public PageClientToolAction ClientToolAction { get; set; }

        public bool ShowLoading { get; set; }

        /// <summary>An IPageServerToolAction run when the tool's gesture comes back.</summary>
        public object ServerToolAction { get; set; }
    }

    /// <summary>
    /// The tools of a page-layout control. The page sets them on every request, so no view state
    /// is kept for them.
    /// </summary>
    public class PageToolItemCollection : List<PageToolItem>, IStateManager
    {
        /// <summary>The tool of the name, or null.</summary>
        public PageToolItem Find(string name)
        {
            return this.Find(t => t.Name == name);
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return false; }
        }

        void IStateManager.LoadViewState(object state)
        {
        }

        object IStateManager.SaveViewState()
        {
            return null;
        }

        void IStateManager.TrackViewState()
        {
        }
    }

    /// <summary>Copyright text drawn on a control; none is drawn here.</summary>
    public class CopyrightText : IStateManager
    {
        bool IStateManager.IsTrackingViewState
        {
            get { return false; }
        }

        void IStateManager.LoadViewState(object state)
        {
        }

        object IStateManager.SaveViewState()
        {
            return null;
        }

        void IStateManager.TrackViewState()
        {
        }
    }

    /// <summary>A tool's gesture on a control.</summary>
    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(Control control, string toolName)
        {
            Control = control;
            ToolName = toolName;
        }

        public Control Control { get; private set; }

        public string ToolName { get; private set; }
    }

    /// <summary>A click at a point in pixels.</summary>
    public class PointEventArgs : ToolEventArgs
    {
        public PointEventArgs(Control control, string toolName, int x, int y)
            : base(control, toolName)
        {
            ScreenPoint = new System.Drawing.Point(x, y);
        }

        public System.Drawing.Point ScreenPoint { get; private set; }
    }

    /// <summary>A rectangle dragged in pixels.</summary>
    public class RectangleEventArgs : ToolEventArgs
    {
        public RectangleEventArgs(Control control, string toolName, Rectangle screenExtent)
            : base(control, toolName)
        {
            ScreenExtent = screenExtent;
        }

        public Rectangle ScreenExtent { get; private set; }
    }

    public class ExtentEventArgs : EventArgs
    {
        public ExtentEventArgs(Envelope oldExtent, Envelope newExtent)
        {
            OldExtent = oldExtent;
            NewExtent = newExtent;
        }

        public Envelope OldExtent { get; private set; }

        public Envelope NewExtent { get; private set; }
    }

    public class ScaleEventArgs : EventArgs
    {
        public ScaleEventArgs(double newScale, double oldScale)
        {
            NewScale = newScale;
            OldScale = oldScale;
        }

        public double NewScale { get; private set; }

        public double OldScale { get; private set; }
    }

    public class ResizeEventArgs : EventArgs
    {
    }

    public class RotationAngleEventArgs : EventArgs
    {
    }

    public delegate void MapScaleChangeEventHandler(object sender, ScaleEventArgs args);

    /// <summary>A server action of a toolbar item.</summary>
    public interface IServerAction
    {
    }

    /// <summary>The server action of a toolbar command on the toolbar's buddy controls.</summary>
    public interface IPageServerCommandAction : IServerAction
    {
        void ServerAction(ToolbarItemInfo info);
    }

    /// <summary>What a toolbar hands a command: the toolbar and the controls it works on.</summary>
    public class ToolbarItemInfo
    {
        public ToolbarItemInfo(Toolbar toolbar, Control[] buddyControls)
        {
            Toolbar = toolbar;
            BuddyControls = buddyControls;
        }

        public Toolbar Toolbar { get; private set; }

        public Control[] BuddyControls { get; private set; }
    }

    /// <summary>A toolbar item that may post the page back.</summary>
    [Serializable]
    public class InteractiveToolbarItem : ToolbarItem
    {
        public bool EnablePostBack { get; set; }
    }

    /// <summary>A toolbar item with a list to pick from.</summary>
    [Serializable]
    public class DropDownBox : ToolbarItem
    {
        public DropDownBox()
        {
            Items = new List<string>();
        }

        public List<string> Items { get; private set; }

        public int SelectedIndex { get; set; }
    }

    /// <summary>Warnings a control shows at design time.</summary>
    public class DesignModeWarnings
    {
        private readonly List<string> warnings = new List<string>();

        public void AddMissingPropertyWarning(string property)
        {
            warnings.Add(property);
        }
    }

    /// <summary>An image given by its bytes.</summary>
    [Serializable]
    public class CartoImage
    {
        public CartoImage(MimeData mimeData)
        {
            MimeData = mimeData;
        }

        public MimeData MimeData { get; private set; }
    }

    /// <summary>A legend swatch with its label.</summary>
    [Serializable]
    public class TocSymbol
    {
        public TocSymbol(string label, string description, CartoImage image)
        {
            Label = label;
            Description = description;
            Image = image;
        }

        public string ID { get; set; }

        public string Label { get; private set; }

        public string Description { get; private set; }

        public CartoImage Image { get; private set; }
    }

    /// <summary>The swatches of a legend group under its heading.</summary>
    [Serializable]
    public class TocSymbolGroup : List<TocSymbol>
    {
        public string Heading { get; set; }
    }

    /// <summary>A layer of a table of contents, with its swatches and sublayers.</summary>
    [Serializable]
    public class TocLayer
    {
        public TocLayer()
        {
            Layers = new List<TocLayer>();
            SymbolGroups = new List<TocSymbolGroup>();
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public string LayerName { get; set; }

        public bool Visible { get; set; }

        public bool AllowVisibilityChange { get; set; }

        public double MinimumScale { get; set; }

        public double MaximumScale { get; set; }

        public List<TocLayer> Layers { get; private set; }

        public List<TocSymbolGroup> SymbolGroups { get; private set; }

        public void AddTocLayer(TocLayer layer)
        {
            Layers.Add(layer);
        }

        public void AddTocSymbolGroup(TocSymbolGroup group)
        {
            SymbolGroups.Add(group);
        }
    }

    /// <summary>A data frame of a table of contents: its maps' layers.</summary>
    [Serializable]
    public class TocDataFrame : List<TocLayer>
    {
        public string Name { get; set; }
    }
}

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Design
{
    /// <summary>The designer of a page-layout control (design time only).</summary>
    public class PageLayoutDesigner
    {
    }
}

namespace ESRI.ArcGIS.ADF.Core
{
    /// <summary>Placeholder of a namespace that the control imports and uses nothing from.</summary>
    internal static class NamespaceCore
    {
    }
}

namespace ESRI.ArcGIS.ADF.Internal
{
    /// <summary>Placeholder of a namespace that the control imports and uses nothing from.</summary>
    internal static class NamespaceInternal
    {
    }
}

namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>Where a control's first view comes from.</summary>
    public enum InitialExtent
    {
        Default,
        FullExtent
    }

    /// <summary>Directions on the ground.</summary>
    public enum GeographicDirection
    {
        Up,
        UpRight,
        UpLeft,
        Down,
        DownRight,
        DownLeft,
        Left,
        Right
    }

    /// <summary>Directions on the screen.</summary>
    public enum DisplayDirection
    {
        Up,
        UpRight,
        UpLeft,
        Down,
        DownRight,
        DownLeft,
        Left,
        Right
    }

    public partial class Utility
    {
        /// <summary>Whether the page's request has a session.</summary>
        public static bool IsSessionStateEnabled(Page page)
        {
            return page != null && page.Session != null;
        }
    }

    public partial class MimeData
    {
        /// <summary>Bytes of the MIME type ("image/png").</summary>
        public MimeData(byte[] bytes, string mimeType)
        {
            Bytes = bytes;
            MimeType = mimeType;
        }

        public string MimeType { get; private set; }

        /// <summary>
        /// The URL, relative to the page, at which MimeDataHandler serves the session's MimeData
        /// of the key.
        /// </summary>
        public static string GetMimeUrl(string key, int cacheSeconds, bool remove, bool isTile)
        {
            return "MimeData.ashx?key=" + HttpUtility.UrlEncode(key);
        }
    }

    /// <summary>Serves the session's MimeData named by the query's "key".</summary>
    public class MimeDataHandler : IHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            MimeData data = context.Session[context.Request.QueryString["key"] ?? ""] as MimeData;
            if (data == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = data.MimeType ?? "image/png";
            context.Response.BinaryWrite(data.Bytes);
        }
    }

    public static partial class NavigationUtility
    {
        /// <summary>Moves the extent so that the point is its centre.</summary>
        public static void CenterAt(ref Envelope extent, Geometry.Point center)
        {
            double w = extent.Width / 2, h = extent.Height / 2;
            extent = new Envelope(center.X - w, center.Y - h, center.X + w, center.Y + h);
        }

        /// <summary>
        /// Zooms the extent out so that its present view shrinks into the box: it grows by its
        /// ratio to the box, about the box's centre.
        /// </summary>
        public static void ZoomOut(Envelope extent, Envelope box)
        {
            double fx = extent.Width / Math.Max(box.Width, 1e-9), fy = extent.Height / Math.Max(box.Height, 1e-9);
            double cx = (box.XMin + box.XMax) / 2, cy = (box.YMin + box.YMax) / 2;
            double w = extent.Width * fx / 2, h = extent.Height * fy / 2;
            extent.XMin = cx - w;
            extent.XMax = cx + w;
            extent.YMin = cy - h;
            extent.YMax = cy + h;
        }
    }
}

namespace ESRI.ArcGIS.ADF
{
    public static partial class Converter
    {
        public static System.Drawing.Image ToImage(byte[] bytes)
        {
            return System.Drawing.Image.FromStream(new System.IO.MemoryStream(bytes));
        }
    }
}

namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    /// <summary>Which way a transformation goes.</summary>
    public enum TransformationDirection
    {
        ScreenToMap,
        MapToScreen
    }

    /// <summary>An extent and an image size, for conversions between pixels and map units.</summary>
    public class TransformationParams
    {
        public TransformationParams(Envelope extent, int width, int height, double rotation, TransformationDirection direction, object transform)
        {
            Extent = extent;
            Width = width;
            Height = height;
        }

        public Envelope Extent { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }

    public partial class Point
    {
        /// <summary>The map point of a pixel, y growing downwards on the image.</summary>
        public static Point ToMapPoint(int x, int y, TransformationParams p)
        {
            Envelope e = p.Extent;
            return new Point(e.XMin + x * e.Width / p.Width, e.YMax - y * e.Height / p.Height);
        }

        public static Point ToMapPoint(System.Drawing.Point point, TransformationParams p)
        {
            return ToMapPoint(point.X, point.Y, p);
        }
    }

    public partial class Envelope
    {
        /// <summary>The envelope spanning the two points.</summary>
        public Envelope(Point a, Point b)
            : this(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y))
        {
        }

        public Envelope Clone()
        {
            return (Envelope)MemberwiseClone();
        }
    }
}
