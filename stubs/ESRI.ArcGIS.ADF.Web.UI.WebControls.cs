// Stand-in for the vendor web framework's map page controls (ESRI.ArcGIS.ADF.Web.UI.WebControls):
// the controls that the Manager parses a web application's page into and writes back. They hold
// the properties that the project's code and templates set and read, and render nothing of a map
// (the framework's renderer cannot be had here).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The definition of a resource item: data source type, definition and resource.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GISResourceItemDefinitionConverter))]
    public class GISResourceItemDefinition
    {
        public GISResourceItemDefinition()
        {
        }

        /// <summary>
        /// A definition read from its markup form (see ToString); empty for null or empty text.
        /// </summary>
        public GISResourceItemDefinition(string definition)
        {
            if (string.IsNullOrEmpty(definition))
                return;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(definition);
            System.Xml.XmlElement e = doc.DocumentElement;
            DataSourceDefinition = e.GetAttribute("DataSourceDefinition");
            DataSourceType = e.GetAttribute("DataSourceType");
            Identity = e.GetAttribute("Identity");
            ResourceDefinition = e.GetAttribute("ResourceDefinition");
            DataSourceShared = string.Equals(e.GetAttribute("DataSourceShared"), "true", StringComparison.OrdinalIgnoreCase);
        }

        public string DataSourceType { get; set; }

        public string DataSourceDefinition { get; set; }

        public string ResourceDefinition { get; set; }

        public string Identity { get; set; }

        public bool DataSourceShared { get; set; }

        /// <summary>
        /// The definition in the markup form "&lt;Definition DataSourceDefinition=... /&gt;" that
        /// the Definition attribute of a resource item holds.
        /// </summary>
        public override string ToString()
        {
            return string.Format("<Definition DataSourceDefinition=\"{0}\" DataSourceType=\"{1}\" Identity=\"{2}\" ResourceDefinition=\"{3}\" DataSourceShared=\"{4}\" />",
                Escape(DataSourceDefinition), Escape(DataSourceType), Escape(Identity), Escape(ResourceDefinition), DataSourceShared);
        }

        private static string Escape(string value)
        {
            return System.Security.SecurityElement.Escape(value ?? string.Empty);
        }

        /// <summary>
        /// Reads the markup form that ToString writes.
        /// </summary>
        public static GISResourceItemDefinition Parse(string text)
        {
            return new GISResourceItemDefinition(text);
        }
    }

    public class GISResourceItemDefinitionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = value as string;
            return text != null ? GISResourceItemDefinition.Parse(text) : base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value != null ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// An item of a resource manager: a named resource and its definition.
    /// </summary>
    [Serializable]
    public partial class GISResourceItem
    {
        private GISResourceItemDefinition definition = new GISResourceItemDefinition();

        public string Name { get; set; }

        public GISResourceItemDefinition Definition
        {
            get { return definition; }
            set { definition = value; }
        }

        /// <summary>
        /// The resource that the manager created from the definition.
        /// </summary>
        [NonSerialized]
        public IGISResource Resource;

        /// <summary>Whether the last InitializeResource failed; InitializationFailure says why.</summary>
        [Browsable(false)]
        public bool FailedToInitialize { get; private set; }

        [Browsable(false)]
        public Exception InitializationFailure { get; private set; }

        /// <summary>
        /// Creates the resource where there is none and initializes it; a failure is recorded
        /// rather than thrown.
        /// </summary>
        public void InitializeResource()
        {
            try
            {
                if (Resource == null)
                    MapResourceManager.CreateResourceOf(this);
                if (!Resource.Initialized)
                    Resource.Initialize();
                FailedToInitialize = false;
                InitializationFailure = null;
            }
            catch (Exception ex)
            {
                FailedToInitialize = true;
                InitializationFailure = ex;
            }
        }

        public void DisposeResource()
        {
            if (Resource != null)
                Resource.Dispose();
            Resource = null;
        }
    }

    [Serializable]
    public partial class MapResourceItem : GISResourceItem
    {
        private DisplaySettings displaySettings = new DisplaySettings();

        public DisplaySettings DisplaySettings
        {
            get { return displaySettings; }
            set { displaySettings = value; }
        }

        /// <summary>The layers of the resource's map, with their formats, once read.</summary>
        public LayerDefinitionCollection LayerDefinitions { get; set; }

        /// <summary>
        /// A copy with its own definition and settings, without the resource (resources belong
        /// to the manager that created them).
        /// </summary>
        public object Clone()
        {
            MapResourceItem copy = new MapResourceItem();
            copy.Name = Name;
            copy.Definition = GISResourceItemDefinition.Parse(Definition.ToString());
            copy.DisplaySettings = new DisplaySettings(DisplaySettings.ToString());
            copy.DisplaySettings.ImageDescriptor.TransparentColor = DisplaySettings.ImageDescriptor.TransparentColor;
            copy.LayerDefinitions = LayerDefinitions;
            return copy;
        }

        /// <summary>
        /// Reads the layers of the resource's map into LayerDefinitions, keeping the formats of
        /// layers already there.
        /// </summary>
        public void UpdateLayerDefinitions()
        {
            InitializeResource();
            if (FailedToInitialize)
                throw InitializationFailure;
            LayerDefinitionCollection layers = new LayerDefinitionCollection();
            ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapResourceBase map = Resource as ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapResourceBase;
            if (map != null && map.MapServerInfo.MapLayerInfos != null)
            {
                foreach (ESRI.ArcGIS.ADF.ArcGISServer.MapLayerInfo info in map.MapServerInfo.MapLayerInfos)
                {
                    TreeNode<LayerDefinition> old = LayerDefinitions == null ? null : LayerDefinitions.FindNode(info.Name);
                    LayerDefinition definition = old != null && old.Data != null ? old.Data : new LayerDefinition { LayerID = info.LayerID.ToString(), Name = info.Name };
                    layers.Nodes.Add(new TreeNode<LayerDefinition> { Text = info.Name, Data = definition });
                }
            }
            layers.Updated = true;
            LayerDefinitions = layers;
        }
    }

    [Serializable]
    public class GeocodeResourceItem : GISResourceItem
    {
        private int minCandidateScore = -1;
        private int minMatchScore = -1;

        /// <summary>The lowest score of the candidates listed; -1 leaves the service's own.</summary>
        public int MinCandidateScore
        {
            get { return minCandidateScore; }
            set { minCandidateScore = value; }
        }

        /// <summary>The lowest score of a match; -1 leaves the service's own.</summary>
        public int MinMatchScore
        {
            get { return minMatchScore; }
            set { minMatchScore = value; }
        }

        /// <summary>Whether every candidate is listed rather than the best match.</summary>
        public bool ShowAllCandidates { get; set; }
    }

    [Serializable]
    public class GeoprocessingResourceItem : GISResourceItem
    {
    }

    /// <summary>
    /// Resource items in their order; Move shifts one to another place.
    /// </summary>
    [Serializable]
    public class ResourceItemCollection<TItem> : List<TItem>
    {
        /// <summary>The manager on a page that holds the items; the maps that name it draw them.</summary>
        [NonSerialized]
        internal Control Owner;

        /// <summary>
        /// Appends the item; on a page, a map resource in another spatial reference than the
        /// primary resource of a map that draws the items is refused after it was appended.
        /// Insert does not check.
        /// </summary>
        public new void Add(TItem item)
        {
            int? wkid = WkidOf(item);
            base.Add(item);
            if (wkid != null && Owner != null && Owner.NamingContainer != null)
            {
                foreach (Map map in MapsIn(Owner.NamingContainer))
                {
                    int? primary = WkidOf(map.FindItem(map.PrimaryMapResource));
                    if (primary != null && primary != wkid)
                        throw new SpatialReferenceNotSupportedException(((GISResourceItem)(object)item).Name);
                }
            }
        }

        /// <summary>The maps under the control that name the owner as their resource manager.</summary>
        private IEnumerable<Map> MapsIn(Control control)
        {
            foreach (Control child in control.Controls)
            {
                Map map = child as Map;
                if (map != null && map.MapResourceManager == Owner.ID)
                    yield return map;
                foreach (Map inner in MapsIn(child))
                    yield return inner;
            }
        }

        /// <summary>The spatial reference of the item's initialized map resource, read from the server; else null.</summary>
        private static int? WkidOf(object item)
        {
            MapResourceItem mapItem = item as MapResourceItem;
            ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapResourceBase map = mapItem == null ? null : mapItem.Resource as ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapResourceBase;
            return map == null || !map.Initialized ? (int?)null : map.MapServerInfo.SpatialReference.WKID;
        }

        public void Move(int from, int to)
        {
            TItem item = this[from];
            RemoveAt(from);
            Insert(to, item);
        }
    }

    /// <summary>
    /// The session state of a control on a page: one value per control and page, kept across
    /// callbacks.
    /// </summary>
    public class ControlSessionState
    {
        private readonly Control control;

        public ControlSessionState(Control control)
        {
            this.control = control;
        }

        private string Key
        {
            get { return "ControlState:" + control.Page.AppRelativeVirtualPath + ":" + control.UniqueID; }
        }

        private static System.Web.SessionState.HttpSessionState Session
        {
            get { return System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session; }
        }

        /// <summary>The stored value, or the value given, which is then stored.</summary>
        public T Restore<T>(T value) where T : class
        {
            if (Session == null || control.Page == null)
                return value;
            T stored = Session[Key] as T;
            if (stored != null)
                return stored;
            Session[Key] = value;
            return value;
        }

        /// <summary>Forgets the stored value, and the resources of the items it holds.</summary>
        public void RemoveAllSessionState(bool includeChildren)
        {
            if (Session != null && control.Page != null)
            {
                System.Collections.IEnumerable items = Session[Key] as System.Collections.IEnumerable;
                if (items != null)
                    foreach (object item in items)
                        if (item is GISResourceItem)
                            ((GISResourceItem)item).Resource = null;
                Session.Remove(Key);
            }
        }
    }

    /// <summary>
    /// A control holding resource items, written in markup as &lt;ResourceItems&gt; children. On a
    /// page the items are kept in the session across requests.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ResourceManager<TItem> : WebControl where TItem : GISResourceItem
    {
        private ResourceItemCollection<TItem> resourceItems = new ResourceItemCollection<TItem>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ResourceItemCollection<TItem> ResourceItems
        {
            get { return resourceItems; }
        }

        [Browsable(false)]
        public ControlSessionState StateManager
        {
            get { return new ControlSessionState(this); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            resourceItems = StateManager.Restore(resourceItems);
            resourceItems.Owner = this;
        }

        /// <summary>
        /// Keeps the items again where the page forgot them while it ran.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            resourceItems = StateManager.Restore(resourceItems);
        }

        /// <summary>
        /// Creates the item's resource: a data source of the definition's type, over its
        /// definition and identity, that creates the named resource.
        /// </summary>
        public void CreateResource(TItem item)
        {
            MapResourceManager.CreateResourceOf(item);
        }

        /// <summary>
        /// Creates the resources of the items that have none.
        /// </summary>
        public void CreateResources()
        {
            foreach (TItem item in ResourceItems)
            {
                if (item.Resource == null)
                    CreateResource(item);
            }
        }

        /// <summary>
        /// Initializes the items' resources.
        /// </summary>
        public void Initialize()
        {
            foreach (TItem item in ResourceItems)
            {
                if (item.Resource != null && !item.Resource.Initialized)
                    item.Resource.Initialize();
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class MapResourceManager : ResourceManager<MapResourceItem>
    {
        /// <summary>
        /// The data source class of the server's connection types; the internet type reaches the
        /// same server stand-in by the host of its URL.
        /// </summary>
        private const string LocalDataSourceType = "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.GISDataSourceLocal, DataSourcesLocal";

        internal static void CreateResourceOf(GISResourceItem item)
        {
            GISResourceItemDefinition definition = item.Definition;
            string typeName = definition.DataSourceType;
            string source = definition.DataSourceDefinition;
            string resource = definition.ResourceDefinition;
            Uri url;
            if (item is MapResourceItem && typeName == "ArcGIS Server Internet" && resource != null && resource.IndexOf('@') < 0)
                resource = "(default)@" + resource;
            if (typeName == "ArcGIS Server Local" || typeName == "ArcGIS Server Internet")
                typeName = LocalDataSourceType;
            if (Uri.TryCreate(source, UriKind.Absolute, out url) && url.Scheme.StartsWith("http"))
                source = url.Host;
            IGISDataSource dataSource = (IGISDataSource)Activator.CreateInstance(Type.GetType(typeName, true));
            dataSource.Name = item.Name;
            dataSource.DataSourceDefinition = source;
            dataSource.Identity = definition.Identity;
            item.Resource = dataSource.CreateResource(resource, item.Name);
        }
    }

    public class GeocodeResourceManager : ResourceManager<GeocodeResourceItem>
    {
    }

    public class GeoprocessingResourceManager : ResourceManager<GeoprocessingResourceItem>
    {
    }

    /// <summary>
    /// A control that works on a map named by its Map property.
    /// </summary>
    public class MapBuddyControl : WebControl
    {
        public string Map { get; set; }
    }

    public class Toc : MapBuddyControl
    {
        public string BuddyControl { get; set; }

        public int ExpandDepth { get; set; }

        public bool ShowLayerCheckBoxes { get; set; }

        public bool ShowResourceCheckBoxes { get; set; }

        public TocType TocType { get; set; }
    }

    public class ScaleBar : MapBuddyControl
    {
        public System.Drawing.Color BarColor { get; set; }

        public int BarHeight { get; set; }

        public string LabelText { get; set; }

        public ScaleBarStyle ScaleBarStyle { get; set; }

        public ScaleBarUnitConversionGroup ScaleBarUnitConversionGroup { get; set; }

        public int SignificantDigits { get; set; }
    }

    public class ZoomLevel : MapBuddyControl
    {
    }

    public class MapTips : MapBuddyControl
    {
    }

    public class Magnifier : MapBuddyControl
    {
        public string MagnifierMapResource { get; set; }

        public string MapResourceManager { get; set; }
    }

    public class OverviewMap : MapBuddyControl
    {
        public string OverviewMapResource { get; set; }

        public string MapResourceManager { get; set; }

        public bool StaticMode { get; set; }
    }

    public class MapCopyrightText : MapBuddyControl
    {
        public string Text { get; set; }

        public string CalloutWindowTitleText { get; set; }

        public string CopyrightText { get; set; }
    }

    public class ZoomToScale : MapBuddyControl
    {
    }

    /// <summary>
    /// The character that the navigation control shows.
    /// </summary>
    [Serializable]
    public class DisplayCharacter
    {
        public int CharacterIndex { get; set; }

        public string FontName { get; set; }
    }

    public class Navigation : MapBuddyControl
    {
        private DisplayCharacter displayCharacter = new DisplayCharacter();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public DisplayCharacter DisplayCharacter
        {
            get { return displayCharacter; }
            set { displayCharacter = value; }
        }

        public string DisplayImageUrl { get; set; }

        public int Size { get; set; }
    }

    /// <summary>
    /// A task of a task manager.
    /// </summary>
    public interface ITask
    {
        /// <summary>The resource items of the page that the task needs.</summary>
        List<GISResourceItemDependency> GetGISResourceItemDependencies();

        /// <summary>The task's place in the task tree.</summary>
        string NavigationPath { get; set; }

        /// <summary>The task's title.</summary>
        string Title { get; set; }
    }

    /// <summary>
    /// A resource item that a task needs: the type of its manager and its name.
    /// </summary>
    public class GISResourceItemDependency
    {
        public GISResourceItemDependency(Type managerType, string itemName)
        {
            ManagerType = managerType;
            ItemName = itemName;
        }

        public Type ManagerType { get; private set; }

        public string ItemName { get; private set; }
    }

    public class TaskManager : WebControl
    {
    }

    public class TaskResults : MapBuddyControl
    {
        /// <summary>How many times a result that is a point is zoomed in to.</summary>
        public double ZoomToPointFactor { get; set; }
    }

    /// <summary>
    /// An item of a toolbar.
    /// </summary>
    [Serializable]
    public class ToolbarItem
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public string ToolTip { get; set; }
    }

    /// <summary>
    /// A toolbar item with images and a client or server action.
    /// </summary>
    [Serializable]
    public class InteractiveImageToolbarItem : ToolbarItem
    {
        public string ClientAction { get; set; }

        public string DefaultImage { get; set; }

        public string HoverImage { get; set; }

        public string SelectedImage { get; set; }

        public string DisabledImage { get; set; }

        public string ServerActionAssembly { get; set; }

        public string ServerActionClass { get; set; }

        public string BuddyItem { get; set; }

        public bool Disabled { get; set; }
    }

    [Serializable]
    public class Tool : InteractiveImageToolbarItem
    {
        public string Cursor { get; set; }
    }

    [Serializable]
    public class Command : InteractiveImageToolbarItem
    {
        public string Configuration { get; set; }
    }

    /// <summary>
    /// A control that a toolbar works on.
    /// </summary>
    [Serializable]
    public class BuddyControl
    {
        public string Name { get; set; }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Toolbar : WebControl
    {
        private readonly List<ToolbarItem> toolbarItems = new List<ToolbarItem>();
        private readonly List<BuddyControl> buddyControls = new List<BuddyControl>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<ToolbarItem> ToolbarItems
        {
            get { return toolbarItems; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<BuddyControl> BuddyControls
        {
            get { return buddyControls; }
        }
    }

    /// <summary>
    /// Docks a control at a side of another.
    /// </summary>
    public class DockExtender : Control
    {
        public System.Drawing.ContentAlignment Alignment { get; set; }

        public string DockControlId { get; set; }

        public string TargetControlID { get; set; }
    }

    /// <summary>
    /// Expands a control when the pointer is over it.
    /// </summary>
    public class HoverExpandExtender : Control
    {
        public string TargetControlID { get; set; }
    }

    /// <summary>
    /// A control that configures a task in the application builder.
    /// </summary>
    public interface IWebConfigurator
    {
        /// <summary>The other controls of the page, which the configured control may use.</summary>
        ControlCollection AdditionalControls { get; set; }

        /// <summary>The control that is configured.</summary>
        Control ControlToConfigure { get; set; }

        /// <summary>Whether the page has the resources that the control needs, with a message if not.</summary>
        bool ValidateResources(out string message);

        event WebConfigurationCompleteEventHandler WebConfigurationCompleted;

        event WebConfigurationCanceledEventHandler WebConfigurationCanceled;
    }

    public delegate void WebConfigurationCompleteEventHandler(object sender, WebConfigurationCompleteEventArgs args);

    public delegate void WebConfigurationCanceledEventHandler(object sender, EventArgs args);

    /// <summary>
    /// The configured control and the markup tag that the configuration gives it.
    /// </summary>
    public class WebConfigurationCompleteEventArgs : EventArgs
    {
        public WebConfigurationCompleteEventArgs(Control configuredWebControl, string designTimeTag)
        {
            ConfiguredWebControl = configuredWebControl;
            DesignTimeTag = designTimeTag;
        }

        public Control ConfiguredWebControl { get; private set; }

        public string DesignTimeTag { get; private set; }
    }

    /// <summary>
    /// Thrown when a control needs a service of a kind that the page does not have.
    /// </summary>
    public class SupportingServiceRequiredException : Exception
    {
        public SupportingServiceRequiredException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A task user control that can configure itself with default values.
    /// </summary>
    public interface IDefaultWebConfiguration
    {
    }

    /// <summary>
    /// Names the configurator type of a task.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WebConfiguratorAttribute : Attribute
    {
        public WebConfiguratorAttribute(Type webConfiguratorType)
        {
            WebConfiguratorType = webConfiguratorType;
        }

        public Type WebConfiguratorType { get; private set; }
    }
}
