// Stand-in for the vendor web framework's resources over the GIS server
// (namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer): the bases that the local data source's
// map, geocode, geoprocessing and image resources derive from, the map and scale bar
// functionalities, and the converter base. The resources reach the server through the proxies
// their subclasses give (stubs/ESRI.ArcGIS.ADF.ArcGISServer*.cs). Only the members that are used.
using System;
using System.Collections;
using System.Reflection;
using ESRI.ArcGIS.ADF.ArcGISServer;
using Envelope = ESRI.ArcGIS.ADF.Web.Geometry.Envelope;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    /// <summary>Base of the resources: name, data source, definition and initialization.</summary>
    [Serializable]
    public abstract class GISResourceBase : IGISResource
    {
        public string Name { get; set; }

        public IGISDataSource DataSource { get; set; }

        public string ResourceDefinition { get; set; }

        public bool Initialized { get; private set; }

        /// <summary>Checks the service (PerformValidation) and marks the resource initialized.</summary>
        public virtual void Initialize()
        {
            PerformValidation();
            Initialized = true;
        }

        /// <summary>Reaches the service; throws when it cannot be had.</summary>
        public abstract void PerformValidation();

        public virtual void SaveState()
        {
        }

        public virtual void ClearState()
        {
        }

        public virtual void Dispose()
        {
            Initialized = false;
        }

        public virtual bool SupportsFunctionality(Type functionalityType)
        {
            return false;
        }

        /// <summary>Creates a functionality of a supported type; throws for others.</summary>
        public virtual IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
        {
            throw new ArgumentException("Functionality not supported: " + functionalityType);
        }
    }

    /// <summary>
    /// Base of the map resources. The definition is "data frame@service", the data frame
    /// "(default)" for the service's default map. The resource's map description starts as a
    /// copy of the server's default one.
    /// </summary>
    [Serializable]
    public abstract partial class MapResourceBase : GISResourceBase
    {
        private string dataFrame;
        [NonSerialized]
        private MapDescription mapDescription;

        protected MapResourceBase()
        {
            Functionalities = new GISFunctionalityCollection();
        }

        /// <summary>The functionalities that the host uses on this resource.</summary>
        public GISFunctionalityCollection Functionalities { get; private set; }

        public string Service
        {
            get { return ResourceDefinition.Substring(ResourceDefinition.IndexOf('@') + 1); }
        }

        public string DataFrame
        {
            get { return dataFrame ?? ResourceDefinition.Substring(0, Math.Max(ResourceDefinition.IndexOf('@'), 0)); }
            set { dataFrame = value; }
        }

        public MapDescription MapDescription
        {
            get
            {
                if (mapDescription == null)
                    mapDescription = (MapDescription)Converter.BinaryClone(MapServerInfo.DefaultMapDescription);
                return mapDescription;
            }
            set { mapDescription = value; }
        }

        /// <summary>Names the service's default map when the data frame is empty or "(default)".</summary>
        public void EnsureDataFrame(MapServerProxy proxy)
        {
            if (string.IsNullOrEmpty(DataFrame) || DataFrame == "(default)")
                DataFrame = proxy.GetDefaultMapName();
        }

        public abstract MapServerProxy MapServerProxy { get; }

        public abstract MapServerInfo MapServerInfo { get; }

        public abstract MapServerInfo MapServerInfoReadOnly { get; }

        public abstract ESRI.ArcGIS.ADF.ArcGISServer.TileCacheInfo TileCacheInfoFromServer { get; }

        public override bool SupportsFunctionality(Type functionalityType)
        {
            return functionalityType == typeof(IMapFunctionality);
        }

        public override IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
        {
            if (functionalityType == typeof(IMapFunctionality))
                return new MapFunctionality(functionalityName, this);
            return base.CreateFunctionality(functionalityType, functionalityName);
        }

        public override void Dispose()
        {
            mapDescription = null;
            base.Dispose();
        }
    }

    /// <summary>Base of the geocode resources: the definition names the service.</summary>
    [Serializable]
    public abstract class GeocodeResourceBase : GISResourceBase
    {
        public abstract GeocodeServerProxy GeocodeServerProxy { get; }
    }

    /// <summary>Base of the geoprocessing resources: the definition names the service.</summary>
    [Serializable]
    public abstract class GeoprocessingResourceBase : GISResourceBase
    {
        public abstract GPServerProxy GPServerProxy { get; }
    }

    /// <summary>Base of the image resources: the definition names the service.</summary>
    [Serializable]
    public abstract class ImageResourceBase : GISResourceBase
    {
        public ImageResourceDefinition ImageResourceDefinition
        {
            get { return new ImageResourceDefinition(ResourceDefinition); }
        }

        public abstract ImageServerProxy ImageServerProxy { get; }
    }

    /// <summary>The definition of an image resource: its service.</summary>
    [Serializable]
    public class ImageResourceDefinition
    {
        public ImageResourceDefinition(string service)
        {
            Service = service;
        }

        public string Service { get; private set; }
    }

    /// <summary>Base of the functionalities: name, resource and initialization.</summary>
    [Serializable]
    public abstract class GISFunctionalityBase : IGISFunctionality
    {
        protected GISFunctionalityBase()
        {
        }

        protected GISFunctionalityBase(string name, IGISResource resource)
        {
            Name = name;
            Resource = resource;
        }

        public string Name { get; set; }

        public IGISResource Resource { get; set; }

        [NonSerialized]
        private System.Web.UI.WebControls.WebControl webControl;

        public System.Web.UI.WebControls.WebControl WebControl
        {
            get { return webControl; }
            set { webControl = value; }
        }

        public bool Initialized { get; private set; }

        public void Initialize()
        {
            Initialized = true;
        }

        public void LoadState()
        {
        }

        public void SaveState()
        {
        }

        public void Dispose()
        {
            Initialized = false;
        }

        public bool Supports(string operation)
        {
            return true;
        }
    }

    /// <summary>
    /// Draws a map resource. When it maintains state, its extent goes into the map description it
    /// is handed (ApplyStateToDataSourceObjects).
    /// </summary>
    [Serializable]
    public class MapFunctionality : GISFunctionalityBase, IMapFunctionality
    {
        public MapFunctionality(string name, MapResourceBase resource)
            : base(name, resource)
        {
            DisplaySettings = new DisplaySettings();
            MaintainsState = true;
        }

        public bool MaintainsState { get; set; }

        public DisplaySettings DisplaySettings { get; set; }

        /// <summary>The description that the functionality's state is applied to.</summary>
        public MapDescription MapDescription { get; set; }

        /// <summary>The extent last drawn, or null.</summary>
        public Envelope Extent { get; set; }

        /// <summary>Puts the functionality's extent into its map description.</summary>
        public void ApplyStateToDataSourceObjects()
        {
            if (MapDescription != null && Extent != null)
                MapDescription.MapArea = new MapExtent { Extent = new EnvelopeN { XMin = Extent.XMin, YMin = Extent.YMin, XMax = Extent.XMax, YMax = Extent.YMax } };
        }

        /// <summary>Draws the resource's map at the extent, at the size of the display settings' image descriptor.</summary>
        public ESRI.ArcGIS.ADF.Web.MapImage DrawExtent(Envelope extent)
        {
            MapResourceBase resource = (MapResourceBase)Resource;
            Extent = extent;
            MapDescription = (MapDescription)Converter.BinaryClone(resource.MapDescription);
            ApplyStateToDataSourceObjects();
            ImageDescriptor descriptor = DisplaySettings.ImageDescriptor;
            ImageDisplay display = new ImageDisplay { ImageWidth = descriptor.Width, ImageHeight = descriptor.Height, ImageDPI = descriptor.Dpi };
            ESRI.ArcGIS.ADF.ArcGISServer.MapImage exported = resource.MapServerProxy.ExportMapImage(MapDescription, new ImageDescription { ImageDisplay = display });
            EnvelopeN drawn = (EnvelopeN)exported.Extent;
            return new ESRI.ArcGIS.ADF.Web.MapImage(new ESRI.ArcGIS.ADF.Web.MimeData(exported.ImageData, System.Drawing.Imaging.ImageFormat.Png))
            {
                Url = exported.ImageURL,
                ImageExtent = new Envelope(drawn.XMin, drawn.YMin, drawn.XMax, drawn.YMax)
            };
        }
    }

    /// <summary>Scale bar of a map resource.</summary>
    [Serializable]
    public class ScaleBarFunctionality : GISFunctionalityBase, IScaleBarFunctionality
    {
        public ScaleBarFunctionality()
        {
        }

        public ScaleBarFunctionality(string name, MapResourceBase resource)
            : base(name, resource)
        {
        }
    }

    /// <summary>Conversions shared by the data sources over the GIS server.</summary>
    public class Converter
    {
        /// <summary>
        /// A deep copy of a value object: its public read-write properties, arrays and lists
        /// copied in turn; strings and values as they are.
        /// </summary>
        public static object BinaryClone(object o)
        {
            if (o == null || o is string || o.GetType().IsValueType)
                return o;
            if (o is Array)
            {
                Array array = (Array)((Array)o).Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(BinaryClone(array.GetValue(i)), i);
                return array;
            }
            object copy = Activator.CreateInstance(o.GetType(), true);
            foreach (PropertyInfo property in o.GetType().GetProperties())
            {
                if (property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                    property.SetValue(copy, BinaryClone(property.GetValue(o, null)), null);
            }
            return copy;
        }
    }
}
