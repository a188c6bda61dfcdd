using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using System.Web.UI;
using System.Text;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The GISDataSource here enables the ADF to create MapResource and GeocodeResource from Virtual Earth REST SDK on the client using JavaScript.
    ///
    /// The <code>resourcedefinition</code> contains the name and properties of the resource to create.  The structure is as follows:
    /// <list type="bullet">
    ///   <item>MapResource:</item>
    ///     <list type="number">
    ///       <item><b>ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.MapResource</b> - Static string constant within MapResource class for type definition - Required</item>
    ///       <item><b>mapStyle</b> - Type of map styles available to use. Can only be set to one of the following:</item>
    ///         <list type="number">
    ///           <item><b>Road</b> - Default when unspecified</item>
    ///           <item><b>RoadBlues</b></item>
    ///           <item><b>RoadGrayscale</b></item>
    ///           <item><b>Aerial</b></item>
    ///           <item><b>Hybrid</b></item>
    ///         </list>
    ///       <item><b>culture</b> - Specifies culture for labels on map - Optional</item>
    ///       <item><b>isRoadStaging</b> - Boolean value to use a staging service durring development - Optional</item>
    ///     </list>
    ///   <item>GeocodeResource:</item>
    ///     <list type="number">
    ///       <item><b>ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.GeocodeResource</b> - String constant within GeocodeResource class for type definition - Required</item>
    ///       <item><b>culture</b> - Specifies culture for labels on map - Optional</item>
    ///       <item><b>isRoadStaging</b> - Boolean value to use a staging service durring development - Optional</item>
    ///     </list>
    /// </list>
    /// <para>The <code>identity</code> contains username and password information for the services.  The structure is as follows:</para>
    ///
    /// <para><b>key=YOUR-BING-MAPS-KEY;cultureSetting=en-US</b></para>
    /// </summary>
	[Serializable]
	public class GISDataSource : IGISDataSource, IDataSourceDiscovery
	{

        internal static readonly string dataSourceType = VirtualEarthDataSourceType;

        internal const string VirtualEarthDataSourceName = "Bing Maps";

        internal const string VirtualEarthDataSourceType = "Microsoft Virtual Earth";

        /// <summary>
        /// The page is excluded from serialization and is null after the source is deserialized
        /// until it is set again.
        /// </summary>
        [NonSerialized]
		private System.Web.UI.Page page;
		private Hashtable m_state;

        private bool _initialized;

        /// <summary>
        /// Constructor
        /// </summary> 
        public GISDataSource()
            : this(String.Empty, String.Empty, String.Empty)
        {
            
        }        

        /// <summary>
        /// Constructor
        /// </summary>
        public GISDataSource(string name, string dataSourceDefinition)
            : this(name, String.Empty, dataSourceDefinition)
        {
            
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Web.UI.Page Page
		{
			get 
            { 
                return page; 
            }
			
            set 
            { 
                page = value; 
            }
		}

        private string name = String.Empty;

        private string dataSourceDefinition = String.Empty;

        private string identity = String.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public GISDataSource(string name, string identity, string dataSourceDefinition)
        {
            this.name = name;
            this.identity = identity;
            this.dataSourceDefinition = dataSourceDefinition;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }        

        public string DataSourceDefinition
        {
            get { return dataSourceDefinition; }
            set { dataSourceDefinition = value; }
        }

        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        private GISResourceCollection resources = new GISResourceCollection();

        public GISResourceCollection Resources
        {
            get
            {
                return resources;
            }
            set
            {
                resources = value;
            }
        }        

        public bool Initialized
        {
            get 
            { 
                return _initialized; 
            }
        }

		public void LoadState(Hashtable state)
		{
            // The table is stored by reference, and SaveState returns that same object. Before
            // LoadState both SaveState and State return null.
            m_state = state;
		}
		
        public void Initialize()
        {
            _initialized = true;
        }

        public Hashtable SaveState()
        {
            return m_state;
        }

        public void Dispose()
        {
            _initialized = false;
        }

		[System.Xml.Serialization.XmlIgnore]    
		public Hashtable State
		{
			get 
            { 
                return m_state; 
            }
		}

        /// <summary>
        /// Attempts to get a list of resource definitions supported by this
        /// IGISDataSource of the indicated type.
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns>The list of supported resource definitions.</returns>
        public string[] GetAvailableResourceDefinitions(Type resourceType)
        {
            throw new Exception(ResourceUtility.GetResourceString("DataSourceExceptionMethodOrOperationIsNotImplemented"));
        }

        /// <summary>
        /// Attempts to create an IGISResource.
        /// </summary>
        /// <param name="resourceDefinition">The definition of the IGISResource</param>
        /// <param name="name">The name of the IGISResource</param>
        /// <returns>The new IGISResource or null if it was not successfully created.</returns>
        public IGISResource CreateResource(string resourceDefinition, string name)
        {
            throw new Exception(ResourceUtility.GetResourceString("DataSourceExceptionMethodOrOperationIsNotImplemented"));
        }

        /// <summary>
        /// Determines if the GISDataSource with the provided parameters support REST production functionality
        /// </summary>
        /// <returns>true if production is supported</returns>
        private bool SupportsProduction()
        {
            bool supportsProduction = false;

            try
            {
                // The probe is a throwaway map with the default style, no culture and staging off,
                // i.e. a production definition.
                MapResource testMap  = new GISDataSource( "vetest", DataSourceDefinition ).CreateResource(
                    new ResourceInfo( MapResource.ToResourceDefinition( MapResource.DefaultMapStyle, null, false ), ResourceType.MapResource, true, true ),
                    "vetestresource" ) as MapResource; // as opposed to staging which will return a token of "NOT NEEDED"
                // The identity is copied onto the probe's data source before Token is read. The
                // probe's own constructor chain gives it an empty identity.
                if ( !string.IsNullOrEmpty( Identity ) ) { testMap.DataSource.Identity = Identity; }

                // Production counts as supported only when the probe map yields a non-null Token.
                supportsProduction = testMap.Token != null;
            }
            catch
            {
                supportsProduction = false;
            }

            return supportsProduction;
        }

        /// <summary>
        /// An identity with a non-empty password is treated as the old staging/production
        /// credential style. An empty password means a newer single key. Unlike SupportsProduction,
        /// a failure while building the probe or parsing the identity propagates to the caller.
        /// </summary>
        private bool IsOldBingService()
        {
            MapResource testMap = new GISDataSource("vetest", DataSourceDefinition).CreateResource(
                 new ResourceInfo(MapResource.ToResourceDefinition(MapResource.DefaultMapStyle, null, false), ResourceType.MapResource, true, true),
                 "vetestresource") as MapResource;
            if ( !string.IsNullOrEmpty( Identity ) ) { testMap.DataSource.Identity = Identity; }
            ESRI.ArcGIS.ADF.Identity id = ESRI.ArcGIS.ADF.Identity.FromString(testMap.DataSource.Identity);
            if (string.IsNullOrEmpty(id.Password))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns as list of all of the available map resource definitions for the http://dev.virtualearth.net/REST/V1/Imagery/Map/ service
        /// </summary>
        /// <param name="webResourceLocation">Specifies whether the resource definition names are being passed to the ADF Control.  If this is passed as ESRI.ArcGIS.ADF.Web.UI.WebControls.WebResourceLocation.Server then any tokens in the returned paths will be replaced with real tokens.</param>
        /// <param name="error">If error information is returned, such as errors indicating the service cannot be reached.</param>
        /// <returns>The list of resource definitions available.</returns>
        public DataSourceInfoTree GetDataSourceInfo(
            ResourceType[] resourceTypes,
            WebResourceLocation webResourceLocation,
            bool populateFolders,
            out string error)
        {
            error = null;

            DataSourceInfoTree dsInfo = new DataSourceInfoTree();

            // This is probed once per call, before the loop, and shared by all map and geocode
            // nodes.
            bool supportsProduction = SupportsProduction();

            // Add map resources
            foreach (ResourceType type in resourceTypes)
            {
                if (type == ResourceType.MapResource)
                {
                    foreach (string mapStyle in MapResource.MapStyles.Keys)
                    {
                        TreeNode<ResourceInfo> node = new TreeNode<ResourceInfo>();
                        // Map styles are listed as staging exactly when the credentials cannot
                        // reach production.
                        node.Data = new ResourceInfo(MapResource.ToResourceDefinition(mapStyle, null, !supportsProduction), ResourceType.MapResource, true, true);
                        node.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Map, webResourceLocation);
                        node.ExpandedImage = node.CollapsedImage;
                        node.Text = MapResource.MapStyles[mapStyle];
                        dsInfo.Nodes.Add(node);
                        // The root Data, Text and images are reassigned with the same values for
                        // every node added. If resourceTypes is empty or holds neither map nor
                        // geocode, the tree is returned with none of them set.
                        dsInfo.Data = new DataSourceInfo(DataSourceDefinition, ESRI.ArcGIS.ADF.Identity.FromString(Identity), dataSourceType);
                        dsInfo.Text = dataSourceType;
                        dsInfo.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Folder, webResourceLocation);
                        dsInfo.ExpandedImage = dsInfo.CollapsedImage;
                    }
                }
                else if ( type == ResourceType.GeocodeResource )
                {
                    // This is evaluated separately for each geocode entry in resourceTypes. A
                    // repeated type adds repeated nodes.
                    bool oldBingSrv = IsOldBingService();
                    if ( oldBingSrv )
                    {
                        // With old credentials a staging geocode node is always listed. The
                        // production node follows only when the production probe succeeded.
                        TreeNode<ResourceInfo> node = new TreeNode<ResourceInfo>();
                        node.Data = new ResourceInfo(GeocodeResource.ToResourceDefinition(true, null), ResourceType.GeocodeResource, false, true);
                        node.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Geocode, webResourceLocation);
                        node.ExpandedImage = node.CollapsedImage;
                        node.Text = String.Format("{0} ({1})", VirtualEarthDataSourceName, ResourceUtility.GetResourceString("Staging"));
                        dsInfo.Nodes.Add(node);
                        dsInfo.Data = new DataSourceInfo(DataSourceDefinition, ESRI.ArcGIS.ADF.Identity.FromString(Identity), dataSourceType);
                        dsInfo.Text = dataSourceType;
                        dsInfo.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Folder, webResourceLocation);
                        dsInfo.ExpandedImage = dsInfo.CollapsedImage;

                        if ( supportsProduction )
                        {
                            node = new TreeNode<ResourceInfo>();
                            node.Data = new ResourceInfo( GeocodeResource.ToResourceDefinition( false, null ), ResourceType.GeocodeResource, false, true );
                            node.CollapsedImage = DataSourceDiscoveryUtility.GetImage( DataSourceDiscoveryImage.Geocode, webResourceLocation );
                            node.ExpandedImage = node.CollapsedImage;
                            node.Text = String.Format( "{0} ({1})", VirtualEarthDataSourceName, ResourceUtility.GetResourceString( "Production" ) );
                            dsInfo.Nodes.Add( node );
                            dsInfo.Data = new DataSourceInfo( DataSourceDefinition, ESRI.ArcGIS.ADF.Identity.FromString( Identity ), dataSourceType );
                            dsInfo.Text = dataSourceType;
                            dsInfo.CollapsedImage = DataSourceDiscoveryUtility.GetImage( DataSourceDiscoveryImage.Folder, webResourceLocation );
                            dsInfo.ExpandedImage = dsInfo.CollapsedImage;
                        }
                    }
                    else
                    {
                        // Newer keys get a single production-definition node with the plain name
                        // and no staging/production suffix.
                        TreeNode<ResourceInfo> node = new TreeNode<ResourceInfo>();
                        node.Data = new ResourceInfo(GeocodeResource.ToResourceDefinition(false, null), ResourceType.GeocodeResource, false, true);
                        node.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Geocode, webResourceLocation);
                        node.ExpandedImage = node.CollapsedImage;
                        node.Text = String.Format("{0}", VirtualEarthDataSourceName);
                        dsInfo.Nodes.Add(node);
                        dsInfo.Data = new DataSourceInfo(DataSourceDefinition, ESRI.ArcGIS.ADF.Identity.FromString(Identity), dataSourceType);
                        dsInfo.Text = dataSourceType;
                        dsInfo.CollapsedImage = DataSourceDiscoveryUtility.GetImage(DataSourceDiscoveryImage.Folder, webResourceLocation);
                        dsInfo.ExpandedImage = dsInfo.CollapsedImage;
                    }
                }
            }

            return dsInfo;
        }

        /// <summary>
        /// Gets the resources contained within the folder.
        /// </summary>
        /// <param name="folder">The folder to retrieve resources for</param>
        /// <param name="resourceTypes">The resource types</param>
        /// <param name="webResourceLocation">Specifies whether the resource definition names are being passed to the ADF Control.  If this is passed as ESRI.ArcGIS.ADF.Web.UI.WebControls.WebResourceLocation.Server then any tokens in the returned paths will be replaced with real tokens.</param>
        /// <param name="error">If error information is returned, such as errors indicating the service cannot be reached.</param>
        public void GetResourcesInFolder(
            FolderNode<ResourceInfo> folder,
            ResourceType[] resourceTypes,
            WebResourceLocation webResourceLocation,
            out string error)
        {
            error = null;
            
            // No child resources exist, no child folders are needed

            return;
        }

        /// <summary>
        /// Return a string of formatted html that represents any relevant details that can be shown in a UI when inspecting the resource.
        /// </summary>
        /// <param name="webResourceLocation">Specifies whether the resource definition names are being passed to the ADF Control.  If this is passed as ESRI.ArcGIS.ADF.Web.UI.WebControls.WebResourceLocation.Server then any tokens in the returned paths will be replaced with real tokens.</param>
        public virtual string GetResourceDetails(
            ResourceInfo resourceInfo,
            WebResourceLocation webResourceLocation,
            out ScriptTag[] scriptsRequiredByHtml)
        {
            scriptsRequiredByHtml = null;

            if (resourceInfo.Type == ResourceType.MapResource)
            {
                string mapStyle = null;
                System.Globalization.CultureInfo ci = null;
                bool isRoadStaging;
                MapResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out mapStyle, out ci, out isRoadStaging);

                // An unrecognized or missing style shows the default style's name and avoids a
                // missing-key lookup in MapStyles.
                if (!MapResource.MapStyles.ContainsKey(mapStyle))
                    mapStyle = MapResource.DefaultMapStyle;

                StringBuilder html = new StringBuilder();
                html.AppendFormat("<p><b>{0}</b>&nbsp;{1}</p>", ResourceUtility.GetResourceString("MapStyle"), MapResource.MapStyles[mapStyle]);
                html.AppendFormat("<p><b>{0}:</b><br/>{1}</p>", ResourceUtility.GetResourceString("SpatialReference"), MapResource.VirtualEarthProjection);
                // 20037508.3427892 is half the equator's length on the WGS 1984 sphere: pi times
                // 6378137 is about 20037508.34 m. The full extent is therefore a square of about
                // 40075016.69 m per side, centred on 0,0. AppendFormat uses the current culture,
                // so a culture with a comma decimal separator prints the number with a comma.
                html.AppendFormat("<p><b>{0}:</b><br/>XMin: -{1}, YMin: -{1},<br/>XMax: {1}, YMax: {1}</p>", ResourceUtility.GetResourceString("FullExtent"), 20037508.3427892);

                return DataSourceDiscoveryUtility.GetResourceDetails(this, resourceInfo,
                    html.ToString(), webResourceLocation, out scriptsRequiredByHtml); 
            }
            
            // Non-map resources get an empty string, and scriptsRequiredByHtml stays null.
            return String.Empty;
        }

        /// <summary>
        /// Creates a GIS resource based on the provided resource definition
        /// </summary>
        /// <param name="resourceInfo">The resource info used to create the resource</param>
        /// <param name="name">The resource name</param>
        public IGISResource CreateResource(ResourceInfo resourceInfo, string name)
        {            
            IGISResource gisResource = null;
            
            // Types other than map and geocode fall through and return null.
            switch (resourceInfo.Type)
            {
                case ResourceType.MapResource:
                    IMapResource mapResource = new MapResource(name, this);
                    // The definition is assigned after construction. The resource is built from
                    // name and source alone.
                    mapResource.ResourceDefinition = resourceInfo.ResourceDefinition;
                    gisResource = mapResource;
                    break;
                case ResourceType.GeocodeResource:
                    IGeocodeResource geocodeResource = new GeocodeResource(name, this);
                    geocodeResource.ResourceDefinition = resourceInfo.ResourceDefinition;
                    gisResource = geocodeResource;
                    break;
            }

            return gisResource;
        }

        /// <summary>
        /// Returns the names and configuration parameters that can be configured.  If no configuration 
        /// parameters exist for this resource type, then no parameters should be returned.
        /// </summary>
        /// <param name="resourceInfo">The resource info to get the configuration parameters for.</param>
        /// <returns>The configuration parameters that can be specified for this resource, or null if there are no configuration parameters.</returns>
        public Dictionary<string, UIParameter> GetResourceConfigParameters(ResourceInfo resourceInfo)
        {
            Dictionary<string, UIParameter> _configParameters = new Dictionary<string, UIParameter>();

            if (resourceInfo.Type == ResourceType.MapResource)
            {
                string mapStyle;
                System.Globalization.CultureInfo culture;
                bool isRoadStaging;
                MapResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out mapStyle, out culture, out isRoadStaging);

                // current culture
                UIParameter cultureParam = new UIParameter(true, ResourceUtility.GetResourceString("labelCulture.Text"), "", culture.DisplayName);

                // cultures
                List<System.Globalization.CultureInfo> cultures = MapResource.GetKnownSupportedMapLabelCultures();
                // The current culture is matched by Name and appended when absent. This keeps it
                // selectable even when it is not a known label culture.
                if (cultures.Find(delegate(System.Globalization.CultureInfo c) { return c.Name == culture.Name; }) == null)
                    cultures.Add(culture);

                // Sorting by DisplayName uses culture-sensitive string comparison, so the order
                // follows the current culture.
                cultures.Sort(delegate(System.Globalization.CultureInfo c1, System.Globalization.CultureInfo c2) { return c1.DisplayName.CompareTo(c2.DisplayName); });

                string[] cultureNames = new string[cultures.Count];

                for (int i = 0; i < cultures.Count; i++)
                    cultureNames[i] = cultures[i].DisplayName;

                cultureParam.Choices = cultureNames;

                _configParameters.Add("Culture", cultureParam);

                // SERVICE TYPE -- only if the current set of credentials on the source matches the old issued style
                UIParameter serviceTypeParam = new UIParameter(true, ResourceUtility.GetResourceString("ServiceType"),
                    "", isRoadStaging ? ResourceUtility.GetResourceString("Staging") : ResourceUtility.GetResourceString("Production"));

                // The service type is offered only for old credentials. Production is a choice
                // only when the probe succeeds, otherwise staging is the sole option.
                if (IsOldBingService())
                {
                    if (SupportsProduction())
                        serviceTypeParam.Choices = new string[] { ResourceUtility.GetResourceString("Production"), ResourceUtility.GetResourceString("Staging") };
                    else
                        serviceTypeParam.Choices = new string[] { ResourceUtility.GetResourceString("Staging") };
                    _configParameters.Add("ServiceType", serviceTypeParam);
                }
                                
                return _configParameters;
            }
            else if (resourceInfo.Type == ResourceType.GeocodeResource)
            {
                System.Globalization.CultureInfo culture;
                bool isRoadStaging;
                GeocodeResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out culture, out isRoadStaging);

                // current culture
                UIParameter cultureParam = new UIParameter(true, ResourceUtility.GetResourceString("labelCulture.Text"), "", culture.DisplayName);

                // cultures
                List<System.Globalization.CultureInfo> cultures = GeocodeResource.GetKnownSupportedMapLabelCultures();
                if (cultures.Find(delegate(System.Globalization.CultureInfo c) { return c.Name == culture.Name; }) == null)
                    cultures.Add(culture);

                cultures.Sort(delegate(System.Globalization.CultureInfo c1, System.Globalization.CultureInfo c2) { return c1.DisplayName.CompareTo(c2.DisplayName); });

                string[] cultureNames = new string[cultures.Count];

                for (int i = 0; i < cultures.Count; i++)
                    cultureNames[i] = cultures[i].DisplayName;

                cultureParam.Choices = cultureNames;

                _configParameters.Add("Culture", cultureParam);

                // SERVICE TYPE -- only if the current set of credentials on the source matches the old issued style
                UIParameter serviceTypeParam = null; // invalid if !IsOldBingService
                if ( IsOldBingService() )
                {
                    serviceTypeParam = new UIParameter( true, ResourceUtility.GetResourceString( "ServiceType" ),
                        "", isRoadStaging ? ResourceUtility.GetResourceString( "Staging" ) : ResourceUtility.GetResourceString( "Production" ) );

                    // Unlike the map branch, geocode always offers both choices, without probing
                    // production.
                    serviceTypeParam.Choices = new string[] { ResourceUtility.GetResourceString( "Production" ), ResourceUtility.GetResourceString( "Staging" ) };
                }
                // The "ServiceType" key is always added for geocode resources. Its value is null
                // unless the credentials are the old kind, so readers must check the value for
                // null and not just test ContainsKey.
                _configParameters.Add( "ServiceType", serviceTypeParam );

                return _configParameters;
            }

            // Resource types other than map and geocode have no configuration parameters.
            return null;
        }

        /// <summary>
        /// Returns the names and values of resource properties that can be viewed, but not configured.
        /// If no properties exist for this resource type, then no properties should be returned.
        /// </summary>
        /// <param name="resourceInfo">The resource info to get the properties for.</param>
        /// <returns>The properties that can be viewed for this resource, or null if there are no visible properties.</returns>
        public Dictionary<string, string> GetResourceProperties(ResourceInfo resourceInfo)
        {
            return null;
        }
                
        /// <summary>
        /// Configures the resource definition to have the passed in properties.  This method is called
        /// by the ADF.  This should be used to set configuration parameters on the existing 
        /// resource definition.
        /// </summary>
        /// <param name="resourceInfo">The resource info to use to configure its resource definition.</param>
        /// <param name="configParameters">The configuration parameters to use to set the resource definition, as 
        /// well as the configuration values for each of them, or null if there are no configuration parameters set. 
        /// The values are specified in the parameters, but if they are empty, the 
        /// default values of those parameters are used.</param>
        public void ApplyResourceConfiguration(ResourceInfo resourceInfo, Dictionary<string, UIParameter> configParameters)
        {
            if (resourceInfo.Type == ResourceType.MapResource)
            {
                // Old credentials need both Culture and ServiceType present and non-null.
                // Otherwise the definition is left untouched.
                if ( IsOldBingService() )
                { 
                    if (configParameters != null
                         && configParameters.ContainsKey("Culture")
                         && configParameters.ContainsKey("ServiceType"))
                    {
                        UIParameter culture = configParameters["Culture"];
                        UIParameter serviceType = configParameters["ServiceType"];

                        if (culture != null
                            && serviceType != null)
                        {
                            string mapStyle;
                            System.Globalization.CultureInfo prevCulture;
                            bool prevIsRoadStaging;
                            MapResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out mapStyle, out prevCulture, out prevIsRoadStaging);

                            // If either value is empty, the previous culture and staging flag are
                            // written back. The map style always comes from the existing
                            // definition.
                            if ( !string.IsNullOrEmpty( culture.DefaultValue ) && !string.IsNullOrEmpty( serviceType.DefaultValue ) )
                            {
                                // Staging is chosen only when the submitted text exactly equals
                                // the localized "Staging" string that GetResourceConfigParameters
                                // put in Choices. Any other non-empty text means production.
                                prevIsRoadStaging = serviceType.DefaultValue == ResourceUtility.GetResourceString("Staging");

                                resourceInfo.ResourceDefinition = MapResource.ToResourceDefinition(mapStyle,
                                    cultureDisplayNameToCulture( culture.DefaultValue ), prevIsRoadStaging);
                            }
                            else
                            {
                                resourceInfo.ResourceDefinition = MapResource.ToResourceDefinition(mapStyle, prevCulture, prevIsRoadStaging);
                            }
                        }

                    }
                }
                else // new Bing token
                {
                    if (configParameters != null && configParameters.ContainsKey("Culture"))
                    {
                        UIParameter culture = configParameters["Culture"];

                        if (culture != null )
                        {
                            string mapStyle;
                            System.Globalization.CultureInfo prevCulture;
                            bool prevIsRoadStaging;
                            MapResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out mapStyle, out prevCulture, out prevIsRoadStaging);

                            if (!string.IsNullOrEmpty(culture.DefaultValue))
                            {
                                resourceInfo.ResourceDefinition = MapResource.ToResourceDefinition(mapStyle,
                                    cultureDisplayNameToCulture(culture.DefaultValue), false);
                            }
                            else
                            {
                                // An empty culture keeps the previous one but still clears the
                                // staging flag.
                                resourceInfo.ResourceDefinition = MapResource.ToResourceDefinition(mapStyle, prevCulture, false);
                            }
                        }

                    }
                }
            }
            else if (resourceInfo.Type == ResourceType.GeocodeResource)
            {
                // This follows the same rules as the map branch: old credentials need both
                // parameters, newer keys force staging off.
                if (IsOldBingService())
                {
                    if (configParameters != null
                         && configParameters.ContainsKey("Culture")
                         && configParameters.ContainsKey("ServiceType"))
                    {
                        UIParameter serviceType = configParameters["ServiceType"];
                        UIParameter culture = configParameters["Culture"];
                        
                        if (culture != null
                            && serviceType != null)
                        {
                            bool isRoadStaging;                        
                            System.Globalization.CultureInfo prevCulture;

                            GeocodeResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out prevCulture, out isRoadStaging);

                            if (!string.IsNullOrEmpty(culture.DefaultValue) && !string.IsNullOrEmpty(serviceType.DefaultValue))
                            {
                                // This must match the localized "Staging" string used for Choices
                                // exactly. Any other non-empty value selects production.
                                isRoadStaging = serviceType.DefaultValue == ResourceUtility.GetResourceString("Staging");
                                
                                resourceInfo.ResourceDefinition = GeocodeResource.ToResourceDefinition(isRoadStaging, 
                                    cultureDisplayNameToCulture( culture.DefaultValue ) );
                            }
                            else // use previous setting, if nothing set for them
                            {
                                // Neither value changed, so the parsed staging flag and culture
                                // are written back unchanged.
                                resourceInfo.ResourceDefinition = GeocodeResource.ToResourceDefinition(isRoadStaging, prevCulture);
                            }
                        }

                    }
                }
                else
                {
                    if (configParameters != null && configParameters.ContainsKey("Culture"))
                    {
                        UIParameter culture = configParameters["Culture"];
                        
                        if (culture != null )
                        {
                            bool prevIsRoadStaging;                        
                            System.Globalization.CultureInfo prevCulture;

                            GeocodeResource.FromResourceDefinition(resourceInfo.ResourceDefinition, out prevCulture, out prevIsRoadStaging);

                            if (!string.IsNullOrEmpty(culture.DefaultValue) )
                            {
                                resourceInfo.ResourceDefinition = GeocodeResource.ToResourceDefinition( false,
                                    cultureDisplayNameToCulture( culture.DefaultValue ) );
                            }
                            else // use previous setting, if nothing set for them
                            {
                                // Newer keys always write staging as false, even when the culture
                                // is kept.
                                resourceInfo.ResourceDefinition = GeocodeResource.ToResourceDefinition( false, prevCulture );
                            }
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Converts a string name passed from the UIParameters (via UIParameter.DefaultValue, etc) to 
        /// it's proper System.Globalization.CultureInfo equivalent.  As UIParameter cannot serialize objects,
        /// those options return the DisplayName.  If the specified name isn't found the en-US culture is returned.
        /// </summary>
        private System.Globalization.CultureInfo cultureDisplayNameToCulture( string name )
        {
            // This is a linear scan over every culture, and the first DisplayName with an exact,
            // case-sensitive match wins. DisplayName depends on the thread's UI culture, so names
            // must be produced and resolved under the same UI language.
            foreach ( System.Globalization.CultureInfo ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures ) )
            {
                if ( ci.DisplayName.Equals( name ) )
                    return ci;
            }

            // An unmatched, empty or null name falls back to en-US rather than failing.
            return  new System.Globalization.CultureInfo( "en-US" );
        }
	}
}
