// Stand-in for the vendor web framework's preview map, layer format editor, expand button and
// data-source discovery helpers (ESRI.ArcGIS.ADF.Web.UI.WebControls) that the application
// builder's map services step uses. The map draws its resources through their map
// functionality (the GIS server stand-in draws them) and keeps its extent and primary resource in
// the session across callbacks. Only the members that the project's code calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The map: it names its resource manager and primary resource and shows the resources drawn
    /// at its extent, the last resource at the bottom.
    /// </summary>
    public class Map : WebControl
    {
        [Serializable]
        private class MapState
        {
            public string PrimaryMapResource;
            public Envelope Extent;
        }

        private MapState state = new MapState();
        private MapResourceManager mapResourceManagerInstance;
        private readonly CallbackResultCollection callbackResults = new CallbackResultCollection();
        private bool changed;

        public string MapResourceManager { get; set; }

        public string PrimaryMapResource
        {
            get { return state.PrimaryMapResource; }
            set { state.PrimaryMapResource = value; changed = true; }
        }

        /// <summary>The extent shown; null shows the primary resource's default extent.</summary>
        [Browsable(false)]
        public Envelope Extent
        {
            get { return state.Extent; }
            set { state.Extent = value; changed = true; }
        }

        /// <summary>
        /// The resource manager named by MapResourceManager, found on the page.
        /// </summary>
        [Browsable(false)]
        public MapResourceManager MapResourceManagerInstance
        {
            get
            {
                if (mapResourceManagerInstance != null)
                    return mapResourceManagerInstance;
                if (string.IsNullOrEmpty(MapResourceManager) || NamingContainer == null)
                    return null;
                return NamingContainer.FindControl(MapResourceManager) as MapResourceManager;
            }
            set { mapResourceManagerInstance = value; }
        }

        /// <summary>The primary resource, initialized, or null.</summary>
        [Browsable(false)]
        public IMapResource PrimaryMapResourceInstance
        {
            get
            {
                MapResourceItem item = FindItem(PrimaryMapResource);
                if (item == null)
                    return null;
                item.InitializeResource();
                return item.FailedToInitialize ? null : item.Resource as IMapResource;
            }
        }

        /// <summary>
        /// The results that bring the client's map up to date: a new image after any change.
        /// </summary>
        [Browsable(false)]
        public CallbackResultCollection CallbackResults
        {
            get
            {
                if (changed && Page != null)
                {
                    changed = false;
                    callbackResults.Add(CallbackResult.CreateJavaScript(string.Format("var mapImage=document.getElementById('{0}_image');if(mapImage)mapImage.src='{1}';", ClientID, DrawImageUrl())));
                }
                return callbackResults;
            }
        }

        /// <summary>Draws the resource again.</summary>
        public void RefreshResource(string resourceName)
        {
            changed = true;
        }

        /// <summary>Forgets the extent, so that the primary resource's default extent is shown.</summary>
        public void Reset()
        {
            Extent = null;
        }

        /// <summary>Initializes the primary resource; an unknown primary resource is refused.</summary>
        public void InitializeFunctionalities()
        {
            if (!string.IsNullOrEmpty(PrimaryMapResource) && FindItem(PrimaryMapResource) == null)
                throw new ArgumentException("No map resource named " + PrimaryMapResource);
            IMapResource primary = PrimaryMapResourceInstance;
            changed = true;
        }

        /// <summary>The resources draw whole images here; there are no tiles to set up.</summary>
        public void InitializeTileFunctionalities()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            state = new ControlSessionState(this).Restore(state);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" style=\"width:{1}px;height:{2}px\"><img id=\"{0}_image\" alt=\"\" src=\"{3}\" /></div>", ClientID, PixelWidth, PixelHeight, DrawImageUrl());
        }

        private int PixelWidth
        {
            get { return Width.IsEmpty ? 400 : (int)Width.Value; }
        }

        private int PixelHeight
        {
            get { return Height.IsEmpty ? 300 : (int)Height.Value; }
        }

        internal MapResourceItem FindItem(string name)
        {
            MapResourceManager manager = MapResourceManagerInstance;
            if (manager == null || string.IsNullOrEmpty(name))
                return null;
            return manager.ResourceItems.Find(delegate(MapResourceItem item) { return item.Name == name; });
        }

        /// <summary>
        /// The visible resources drawn at the extent, bottom first, as a data URL; empty when
        /// nothing can be drawn.
        /// </summary>
        private string DrawImageUrl()
        {
            MapResourceManager manager = MapResourceManagerInstance;
            if (manager == null || manager.ResourceItems.Count == 0)
                return "images/blank.gif";
            Envelope extent = Extent;
            if (extent == null)
            {
                IMapResource primary = PrimaryMapResourceInstance;
                MapResourceItem first = manager.ResourceItems[0];
                first.InitializeResource();
                if (primary == null && !first.FailedToInitialize)
                    primary = first.Resource as IMapResource;
                if (primary == null || primary.MapInformation == null)
                    return "images/blank.gif";
                extent = primary.MapInformation.DefaultExtent;
            }
            using (Bitmap bitmap = new Bitmap(PixelWidth, PixelHeight))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    for (int i = manager.ResourceItems.Count - 1; i >= 0; i--)
                    {
                        MapResourceItem item = manager.ResourceItems[i];
                        item.InitializeResource();
                        IMapResource resource = item.Resource as IMapResource;
                        if (item.FailedToInitialize || resource == null || !item.DisplaySettings.Visible || !resource.SupportsFunctionality(typeof(IMapFunctionality)))
                            continue;
                        IMapFunctionality functionality = (IMapFunctionality)resource.CreateFunctionality(typeof(IMapFunctionality), ID);
                        functionality.DisplaySettings.ImageDescriptor = new ImageDescriptor(ImageFormat.PNG24, PixelWidth, PixelHeight);
                        using (System.Drawing.Image image = functionality.DrawExtent(extent).GetImage())
                        {
                            ColorMatrix matrix = new ColorMatrix();
                            matrix.Matrix33 = 1f - item.DisplaySettings.Transparency / 100f;
                            ImageAttributes attributes = new ImageAttributes();
                            attributes.SetColorMatrix(matrix);
                            if (i < manager.ResourceItems.Count - 1)
                                attributes.SetColorKey(Color.White, Color.White);
                            graphics.DrawImage(image, new Rectangle(0, 0, PixelWidth, PixelHeight), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        }
                    }
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Handles a layer format changed on the client.
    /// </summary>
    public delegate void LayerFormatChangedEventHandler(object sender, LayerFormat layerFormat);

    /// <summary>
    /// Edits a layer's format (its title and contents template): the client sends the format
    /// as JSON through a callback, which raises ApplyChanges.
    /// </summary>
    public class LayerFormatEditor : WebControl, ICallbackEventHandler
    {
        private readonly CallbackResultCollection callbackResults = new CallbackResultCollection();

        public event LayerFormatChangedEventHandler ApplyChanges;

        public CallbackResultCollection CallbackResults
        {
            get { return callbackResults; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\"><input type=\"text\" id=\"{0}_title\" /><textarea id=\"{0}_contents\" rows=\"6\" cols=\"40\"></textarea><input type=\"button\" value=\"Apply\" onclick=\"MapResourcesUIManager.ApplyLayerFormat();\" /></div>", ClientID);
            writer.Write("<script type=\"text/javascript\">function {0}_apply(argument){{{1};}}</script>", ClientID,
                Page.ClientScript.GetCallbackEventReference(this, "argument", "ESRI.ArcGIS.Manager.Framework.Controls.processCallbackResult", "null", true));
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            LayerFormat format = new LayerFormat();
            format.FromJson(new JavaScriptSerializer().DeserializeObject(eventArgument) as Dictionary<string, object>);
            if (ApplyChanges != null)
                ApplyChanges(this, format);
        }

        public string GetCallbackResult()
        {
            return callbackResults.ToString();
        }
    }

    /// <summary>
    /// A button that opens a panel to its full size.
    /// </summary>
    public class AutoExpandButton : WebControl
    {
        public string Text { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? string.Empty);
        }
    }

    /// <summary>
    /// Raised when a resource's map has a rotation that the primary resource's does not share.
    /// </summary>
    public class RotationNotSupportedException : Exception
    {
        public RotationNotSupportedException(string message, string resourceName)
            : base(message)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; private set; }
    }

    /// <summary>Where a data source definer is used.</summary>
    public enum DataSourceDiscoveryTarget
    {
        Admin,
        Application,
        Map
    }

    /// <summary>
    /// The part of the framework that defines data sources of one connection type.
    /// </summary>
    public interface IDataSourceDefiner
    {
        string DataSourceType { get; }
    }

    /// <summary>
    /// Turns discovered services into resource items and back, and lists their properties.
    /// </summary>
    public static class DataSourceDiscovery
    {
        private class Definer : IDataSourceDefiner
        {
            public string DataSourceType { get; set; }
        }

        public static IDataSourceDefiner CreateDataSourceDefiner(string dataSourceType, string target, out string warningMessage)
        {
            warningMessage = string.Empty;
            return new Definer { DataSourceType = dataSourceType };
        }

        /// <summary>
        /// A map resource item of the service, its resource created and initialized (a failure is
        /// recorded on the item).
        /// </summary>
        public static GISResourceItem ToResourceItem(IDataSourceDefiner definer, DataSourceInfo dataSource, ResourceInfo resource, string name)
        {
            MapResourceItem item = new MapResourceItem();
            item.Name = name;
            item.Definition.DataSourceType = dataSource.DataSourceType;
            item.Definition.DataSourceDefinition = dataSource.DataSourceDefinition;
            item.Definition.ResourceDefinition = resource.ResourceDefinition;
            item.Definition.DataSourceShared = true;
            Identity identity = dataSource.Identity;
            item.Definition.Identity = identity == null || string.IsNullOrEmpty(identity.UserName) ? string.Empty
                : string.Format("user={0};pwd={1};domain={2}", identity.UserName, identity.Password, identity.Domain);
            item.InitializeResource();
            return item;
        }

        /// <summary>The connection and service of an item.</summary>
        public static void FromResourceItem(MapResourceItem item, IDataSourceDefiner definer, string target, out DataSourceInfo dataSource, out ResourceInfo resource)
        {
            GISResourceItemDefinition definition = item.Definition;
            Identity identity = string.IsNullOrEmpty(definition.Identity) ? null : Identity.FromString(definition.Identity);
            dataSource = new DataSourceInfo(definition.DataSourceDefinition, identity, definition.DataSourceType);
            resource = new ResourceInfo(definition.ResourceDefinition, ResourceType.MapResource, false, true);
        }

        /// <summary>The read-only facts of a service: its server, connection type and name.</summary>
        public static Dictionary<string, string> GetResourceProperties(DataSourceInfo dataSource, ResourceInfo resource, string target)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties["Server"] = dataSource.DataSourceDefinition;
            properties["Connection"] = dataSource.DataSourceType;
            properties["Service"] = resource.ResourceDefinition;
            return properties;
        }

        /// <summary>The server's services have no configuration parameters.</summary>
        public static Dictionary<string, UIParameter> GetResourceConfigParameters(DataSourceInfo dataSource, ResourceInfo resource, string target)
        {
            return null;
        }

        /// <summary>Nothing to apply for the server's services, which have no parameters.</summary>
        public static void ApplyResourceConfiguration(DataSourceInfo dataSource, ResourceInfo resource, Dictionary<string, UIParameter> parameters, string target)
        {
        }
    }
}

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>
    /// A layer of a map resource and how its features are shown.
    /// </summary>
    [Serializable]
    public class LayerDefinition
    {
        public LayerDefinition()
        {
            LayerFormat = new LayerFormat();
        }

        public string LayerID { get; set; }

        public string Name { get; set; }

        public FeatureType FeatureType { get; set; }

        public LayerFormat LayerFormat { get; set; }
    }

    /// <summary>
    /// The layers of a map resource as a tree; Updated says that they were read again. Its text
    /// form, the markup attribute of a resource item, is the JSON of the layers' formats.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LayerDefinitionCollectionConverter))]
    public class LayerDefinitionCollection
    {
        public LayerDefinitionCollection()
        {
            Nodes = new List<TreeNode<LayerDefinition>>();
        }

        public List<TreeNode<LayerDefinition>> Nodes { get; private set; }

        public bool Updated { get; set; }

        public TreeNode<LayerDefinition> FindNode(string text)
        {
            return Nodes.Find(n => n.Text == text);
        }

        /// <summary>The formats of the layers that have one, by layer name, as JSON.</summary>
        public override string ToString()
        {
            List<object> layers = new List<object>();
            foreach (TreeNode<LayerDefinition> node in Nodes)
            {
                if (node.Data == null || (node.Data.LayerFormat.Title == null && node.Data.LayerFormat.Contents == null))
                    continue;
                Dictionary<string, object> layer = new JavaScriptSerializer().DeserializeObject(node.Data.LayerFormat.ToJson()) as Dictionary<string, object>;
                layer["name"] = node.Text;
                layer["contents"] = node.Data.LayerFormat.Contents;
                layers.Add(layer);
            }
            return new JavaScriptSerializer().Serialize(layers);
        }

        /// <summary>Reads the text that ToString gave.</summary>
        public static LayerDefinitionCollection Parse(string text)
        {
            LayerDefinitionCollection collection = new LayerDefinitionCollection();
            object[] layers = new JavaScriptSerializer().DeserializeObject(text) as object[];
            foreach (Dictionary<string, object> layer in layers ?? new object[0])
            {
                LayerDefinition definition = new LayerDefinition { Name = layer["name"] as string };
                definition.LayerFormat.FromJson(layer);
                collection.Nodes.Add(new TreeNode<LayerDefinition> { Text = definition.Name, Data = definition });
            }
            return collection;
        }
    }

    public class LayerDefinitionCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = value as string;
            return text != null ? LayerDefinitionCollection.Parse(text) : base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// The fields a layer format shows.
    /// </summary>
    [Serializable]
    public class LayerFormatFieldCollection : List<string>
    {
        /// <summary>One "name: {name}" line per field.</summary>
        public string GetDefaultContents(bool html)
        {
            List<string> lines = ConvertAll(f => f + ": {" + f + "}");
            return string.Join(html ? "<br/>" : "\n", lines.ToArray());
        }
    }

    /// <summary>
    /// How a layer's features are shown: a title and a contents template over its fields; a null
    /// Contents uses the default contents.
    /// </summary>
    [Serializable]
    public class LayerFormat
    {
        public LayerFormat()
        {
            Fields = new LayerFormatFieldCollection();
        }

        public string Title { get; set; }

        public string Contents { get; set; }

        public LayerFormatFieldCollection Fields { get; private set; }

        public string ToJson()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["title"] = Title;
            json["contents"] = Contents ?? Fields.GetDefaultContents(true);
            json["fields"] = Fields;
            return new JavaScriptSerializer().Serialize(json);
        }

        public void FromJson(Dictionary<string, object> json)
        {
            object value;
            if (json == null)
                return;
            if (json.TryGetValue("title", out value))
                Title = value as string;
            if (json.TryGetValue("contents", out value))
                Contents = value as string;
            if (json.TryGetValue("fields", out value) && value is object[])
            {
                Fields.Clear();
                foreach (object field in (object[])value)
                    Fields.Add(Convert.ToString(field));
            }
        }
    }
}
