/*
 * Provides the Bing Maps tile layer as a map resource. It supports three functionalities, fixed to
 * the Web Mercator auxiliary sphere reference and a world-square envelope. Its settings come from
 * a JSON resource definition. These settings are split into two cached groups kept in the data
 * source's State under per-resource keys. The init group is built lazily through InitProps: the
 * first access calls the imagery metadata service and turns the zoom range it returns into a tile
 * cache description. GetJavaScriptMapMethod then builds client-side tile URL code from that group.
 * Initialize decides whether ValidateService runs or an earlier result is reused, and SaveState,
 * ClearState and Dispose write and drop the cached groups.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    using ESRI.ArcGIS.ADF.Web;
    using ESRI.ArcGIS.ADF.Web.Geometry;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web.Script.Serialization;
    using System.Xml.Serialization;

    [Serializable]
    public class MapResource : GISResource, IMapResource, IGISResource, IValidationSettings
    {
        /// <summary>
        /// Lets SessionStartup validation run only on the first Initialize call of this instance;
        /// later calls reuse serviceValid.
        /// </summary>
        private bool firstValidationForTheSession = true;
        internal const string VirtualEarthProjection = "PROJCS[\"WGS_1984_Web_Mercator_Auxiliary_Sphere\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Mercator_Auxiliary_Sphere\"],PARAMETER[\"False_Easting\",0.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",0.0],PARAMETER[\"Standard_Parallel_1\",0.0],PARAMETER[\"Auxiliary_Sphere_Type\",0.0],UNIT[\"Meter\",1.0],AUTHORITY[\"ESRI\",102100]]";
        private const int VirtualEarthSrefID = 102100;
        private const double VirtualEarthEnvelopeXMin = -20037508.342789201;
        private const double VirtualEarthEnvelopeYMin = -20037508.342789201;
        internal const double VirtualEarthEnvelopeXMax = 20037508.342789201;
        private const double VirtualEarthEnvelopeYMax = 20037508.342789201;
        /// <summary>
        /// Lazily created by FullExtent; the constants make the extent a square, with equal X and Y
        /// bounds.
        /// </summary>
        private Envelope extent;
        private SpatialReference.SpatialReference spatialReference;
        private bool serviceValid;
        /// <summary>
        /// Display settings, style and culture: properties that need no service call, cached in
        /// State as a Hashtable via Save and Restore.
        /// </summary>
        private RequiresNoInitProps nonInitProps;
        /// <summary>
        /// Metadata from the imagery service, cached in State as the object itself, so the service
        /// is not called again for the same key.
        /// </summary>
        private RequiresInitProps initProps;
        private ValidationInterval validationInterval;
        private static Dictionary<string, string> mapTypes;

        public MapResource()
        {
            base.Name = "Bing Maps";
        }

        /// <summary>
        /// A null or empty name falls back to the default name, and an empty data source definition
        /// is filled in the same way.
        /// </summary>
        public MapResource(string name, GISDataSource service)
        {
            base.Name = name;
            base.DataSource = service;
            if (string.IsNullOrEmpty(name))
            {
                base.Name = "Bing Maps";
            }
            if ((base.DataSource != null) && string.IsNullOrEmpty(base.DataSource.DataSourceDefinition))
            {
                base.DataSource.DataSourceDefinition = "Bing Maps";
            }
        }

        internal static string DefaultMapStyle
        {
            get
            {
                return "Road";
            }
        }

        /// <summary>
        /// The envelope and its spatial reference are built once on first read and then returned as
        /// the same instance.
        /// </summary>
        internal Envelope FullExtent
        {
            get
            {
                if (this.extent == null)
                {
                    this.extent = new Envelope(VirtualEarthEnvelopeXMin, VirtualEarthEnvelopeYMin, VirtualEarthEnvelopeXMax, VirtualEarthEnvelopeYMax);
                    this.extent.SpatialReference = new SpatialReference.SpatialReference(VirtualEarthSrefID, VirtualEarthProjection);
                }
                return this.extent;
            }
        }

        private string keyInit
        {
            get
            {
                // The staging flag is part of the key ("0" for staging, "1" otherwise), so init
                // props fetched from the staging service are cached apart from production ones.
                return (((base.key + "MapResourceInit") + (base.UseStagingServer ? "0" : "1")));
            }
        }

        private string keyNonInit
        {
            get
            {
                return (base.key + "MapResourceNonInit");
            }
        }

        /// <summary>
        /// Lookup order: the instance field, then the value stored in State under keyInit, and only
        /// then a new RequiresInitProps, whose constructor calls the remote service.
        /// </summary>
        internal RequiresInitProps InitProps
        {
            get
            {
                if (this.initProps == null)
                {
                    if ((base.DataSource != null) && (base.DataSource.State != null))
                    {
                        object storedProps = base.DataSource.State[this.keyInit];
                        if (storedProps != null)
                        {
                            this.initProps = (RequiresInitProps)storedProps;
                        }
                    }
                    if (this.initProps == null)
                    {
                        this.initProps = new RequiresInitProps(this);
                    }
                }
                return this.initProps;
            }
        }

        [XmlIgnore]
        public IMapInformation MapInformation
        {
            get
            {
                return this.InitProps.MapInformation;
            }
            set
            {
                this.InitProps.MapInformation = value;
            }
        }

        /// <summary>
        /// Built on first use. The keys are the three style names accepted by
        /// FromResourceDefinition and ToResourceDefinition, and the values are localized display
        /// names.
        /// </summary>
        internal static Dictionary<string, string> MapStyles
        {
            get
            {
                if (mapTypes == null)
                {
                    mapTypes = new Dictionary<string, string>(3);
                    mapTypes.Add(DefaultMapStyle, ResourceUtility.GetResourceString("MapTypeRoad"));
                    mapTypes.Add("Aerial", ResourceUtility.GetResourceString("MapTypeAerial"));
                    mapTypes.Add("AerialWithLabels", ResourceUtility.GetResourceString("MapTypeAerialWithLabels"));
                }
                return mapTypes;
            }
        }

        private RequiresNoInitProps NonInitProps
        {
            get
            {
                if (this.nonInitProps == null)
                {
                    if ((base.DataSource != null) && (base.DataSource.State != null))
                    {
                        object storedProps = base.DataSource.State[this.keyNonInit];
                        if (storedProps != null)
                        {
                            // If the stored object is not a Hashtable, Restore returns empty props
                            // and no DisplaySettings is created here, because the field is already
                            // non-null.
                            this.nonInitProps = RequiresNoInitProps.Restore(storedProps);
                        }
                    }
                    if (this.nonInitProps == null)
                    {
                        // A fresh group parses style and culture from the resource definition and
                        // starts with default display settings.
                        this.nonInitProps = new RequiresNoInitProps(this);
                        this.nonInitProps.DisplaySettings = new DisplaySettings();
                    }
                }
                return this.nonInitProps;
            }
        }

        public DisplaySettings DisplaySettings
        {
            get
            {
                return this.NonInitProps.DisplaySettings;
            }
            set
            {
                this.NonInitProps.DisplaySettings = value;
            }
        }

        /// <summary>
        /// The getter always yields the fixed Web Mercator reference; the setter stores nothing and
        /// only rejects a reference that does not compare equal to it.
        /// </summary>
        public SpatialReference.SpatialReference SpatialReference
        {
            get
            {
                if (this.spatialReference == null)
                {
                    this.spatialReference = new SpatialReference.SpatialReference(VirtualEarthSrefID, VirtualEarthProjection);
                }
                return this.spatialReference;
            }
            set
            {
                if (!this.SpatialReference.Compare(value))
                {
                    throw new SpatialReferenceNotSupportedException(base.Name);
                }
            }
        }

        public ValidationInterval ValidationInterval
        {
            get
            {
                return this.validationInterval;
            }
            set
            {
                this.validationInterval = value;
            }
        }

        /// <summary>
        /// The type is matched by exact equality, not assignability, and covers the same three
        /// types as SupportsFunctionality; any other type gives null.
        /// </summary>
        public override IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
        {
            if (functionalityType == typeof(IMapFunctionality))
            {
                return new MapFunctionality(functionalityName, this);
            }
            if (functionalityType == typeof(IMapTocFunctionality))
            {
                return new MapTocFunctionality(functionalityName, this);
            }
            if (functionalityType == typeof(ITileFunctionality))
            {
                return new TileFunctionality(functionalityName, this);
            }
            return null;
        }

        /// <summary>
        /// ClearState runs after the base disposal, so both cached property groups are also removed
        /// from the data source's State.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.ClearState();
        }

        /// <summary>
        /// Sets base.initialized from a fresh validation or, under other intervals and after the
        /// first session validation, from the remembered result, throwing if that result was false.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if ((this.ValidationInterval == ValidationInterval.Always) || ((this.ValidationInterval == ValidationInterval.SessionStartup) && this.firstValidationForTheSession))
            {
                base.initialized = this.ValidateService();
                this.firstValidationForTheSession = false;
            }
            else
            {
                base.initialized = this.serviceValid;
                if (!this.serviceValid)
                {
                    throw new Exception(ResourceUtility.GetResourceString("MapResourceExceptionServiceWasNotValidEarlierInTheSession"));
                }
            }
        }

        public override void SaveState()
        {
            // Only groups that were actually created are written back, and base.SaveState is
            // skipped entirely when there is no State to write to.
            if ((base.DataSource != null) && (base.DataSource.State != null))
            {
                if (this.nonInitProps != null)
                {
                    base.DataSource.State[this.keyNonInit] = this.nonInitProps.Save();
                }
                if (this.initProps != null)
                {
                    base.DataSource.State[this.keyInit] = this.initProps;
                }
                base.SaveState();
            }
        }

        public override bool SupportsFunctionality(Type functionalityType)
        {
            return ((functionalityType == typeof(IMapFunctionality)) || ((functionalityType == typeof(IMapTocFunctionality)) || (functionalityType == typeof(ITileFunctionality))));
        }

        /// <summary>
        /// A non-empty token is the only check; serviceValid is never reset to false, so once
        /// valid, later calls return true even if the token changes.
        /// </summary>
        public bool ValidateService()
        {
            string token = this.Token;
            if (!string.IsNullOrEmpty(token))
            {
                this.serviceValid = true;
            }
            return this.serviceValid;
        }

        /// <summary>
        /// Parses the JSON definition; malformed JSON is ignored and yields the defaults. Example:
        /// {"MapStyle":"Aerial","Culture":"de-DE"} gives Aerial and de-DE, while
        /// {"MapStyle":"Birdseye"} gives Road and en-US, because Birdseye is not a MapStyles key.
        /// </summary>
        internal static void FromResourceDefinition(string resourceDefinition, out string MapStyle, out CultureInfo culture, out bool useStaging)
        {
            GISResource.FromResourceDefinition(resourceDefinition, out useStaging);
            Dictionary<string, object> dictionary = null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                dictionary = serializer.DeserializeObject(resourceDefinition) as Dictionary<string, object>;
            }
            catch
            {
            }
            MapStyle = DefaultMapStyle;
            culture = null;
            if (dictionary != null)
            {
                if (dictionary.ContainsKey("MapStyle"))
                {
                    string str = dictionary["MapStyle"] as string;
                    if (!string.IsNullOrEmpty(str) && MapStyles.ContainsKey(str))
                    {
                        MapStyle = str;
                    }
                }
                if (dictionary.ContainsKey("Culture"))
                {
                    string name = dictionary["Culture"] as string;
                    if (!string.IsNullOrEmpty(name))
                    {
                        // GetCultureInfo throws for an unknown culture name, so a bad Culture
                        // value fails here rather than falling back to en-US.
                        culture = CultureInfo.GetCultureInfo(name);
                    }
                }
            }
            if (culture == null)
            {
                culture = new CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Reading InitProps first makes sure the initProps field is populated before the string
        /// format below uses it directly.
        /// </summary>
        internal string GetJavaScriptMapMethod()
        {
            string name = this.InitProps.Culture.Name;
            string uriTemplate = this.InitProps.UriTemplate.Replace("{culture}", name);
            // The concatenated token, style, culture and staging flag key the client-side instance
            // table, so each distinct combination gets its own VirtualEarth object and repeat
            // calls reuse it.
            string serverID = this.Token + this.InitProps.Style + name + (base.UseStagingServer ? "0" : "1");
            // Doubled braces are literal JavaScript braces. Joining the subdomains with "\",\""
            // inside the surrounding quotes produces a JavaScript array literal, for example two
            // subdomains a and b give ["a","b"].
            return string.Format("function(l,c,r) {{ if(!ESRI.ADF.Layers._VirtualEarthInstances[\"{2}\"]) {{ ESRI.ADF.Layers._VirtualEarthInstances[\"{2}\"]=new ESRI.ADF.Layers.VirtualEarth(\"{1}\",[\"{0}\"]); }} return ESRI.ADF.Layers._VirtualEarthInstances[\"{2}\"].getTileUrl(l,c,r); }}", string.Join("\",\"", this.initProps.ImageUriSubdomains), uriTemplate, serverID);
        }

        /// <summary>
        /// Culture names the runtime cannot construct are skipped, so the list can be shorter than
        /// supportedMapLabelCultures.
        /// </summary>
        internal static List<CultureInfo> GetKnownSupportedMapLabelCultures()
        {
            List<CultureInfo> list = new List<CultureInfo>();
            foreach (string str in supportedMapLabelCultures)
            {
                try
                {
                    CultureInfo item = new CultureInfo(str);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
                catch
                {
                }
            }
            return list;
        }

        /// <summary>
        /// The inverse of FromResourceDefinition: an unknown or empty style is written as Road, and
        /// Culture and Staging are added only when set. For example ("Aerial", fr-FR, true)
        /// serializes to {"MapStyle":"Aerial","Culture":"fr-FR","Staging":true}.
        /// </summary>
        internal static string ToResourceDefinition(string mapStyle, CultureInfo culture, bool useStaging)
        {
            string key = DefaultMapStyle;
            if (!string.IsNullOrEmpty(mapStyle) && MapStyles.ContainsKey(mapStyle))
            {
                key = mapStyle;
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>(2);
            dictionary.Add("MapStyle", key);
            if (culture != null)
            {
                dictionary.Add("Culture", culture.Name);
            }
            if (useStaging)
            {
                dictionary.Add("Staging", useStaging);
            }
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(dictionary);
        }

        /// <summary>
        /// Entries are set to null rather than removed, which makes the lazy getters build fresh
        /// props on their next access.
        /// </summary>
        public override void ClearState()
        {
            base.ClearState();
            if ((base.DataSource != null) && (base.DataSource.State != null))
            {
                base.DataSource.State[this.keyNonInit] = null;
                base.DataSource.State[this.keyInit] = null;
            }
        }

        private static string[] supportedMapLabelCultures = new string[] { "en-US", "fr-CA", "fr-FR", "de-DE", "it-IT", "ja-JP", "es-MX", "es-ES" };

        [Serializable]
        private class RequiresNoInitProps
        {
            public DisplaySettings DisplaySettings;
            public string MapStyle;
            public CultureInfo Culture;

            public RequiresNoInitProps()
            {
            }

            public RequiresNoInitProps(MapResource mr)
            {
                bool useStaging;
                MapResource.FromResourceDefinition(mr.ResourceDefinition, out this.MapStyle, out this.Culture, out useStaging);
            }

            /// <summary>
            /// Rebuilds the group from the Hashtable written by Save; DisplaySettings goes through
            /// its string form, and missing or wrongly typed entries stay null.
            /// </summary>
            public static MapResource.RequiresNoInitProps Restore(object o)
            {
                MapResource.RequiresNoInitProps props = new MapResource.RequiresNoInitProps();
                if (o is Hashtable)
                {
                    Hashtable hashtable = o as Hashtable;
                    string ps = hashtable["DisplaySettings"] as string;
                    if (!string.IsNullOrEmpty(ps))
                    {
                        props.DisplaySettings = new DisplaySettings(ps);
                    }
                    props.Culture = hashtable["Culture"] as CultureInfo;
                    props.MapStyle = hashtable["MapStyle"] as string;
                }
                return props;
            }

            /// <summary>
            /// Keeps DisplaySettings only as its ToString form, which Restore passes back to the
            /// DisplaySettings string constructor.
            /// </summary>
            public object Save()
            {
                return new Hashtable { { "DisplaySettings", (this.DisplaySettings == null) ? ((string)null) : this.DisplaySettings.ToString() }, { "Culture", this.Culture }, { "MapStyle", this.MapStyle } };
            }
        }

        [Serializable]
        internal class RequiresInitProps
        {
            public CultureInfo Culture;
            public string Style;

            public RequiresInitProps(MapResource mr)
            {
                // Without a data source or a non-empty definition, no service call is made and
                // every member stays null.
                if ((mr.DataSource != null) && (mr.ResourceDefinition != null) && !string.IsNullOrEmpty(mr.ResourceDefinition))
                {
                    try
                    {
                        bool useStaging;
                        ADF.Web.DataSources.VirtualEarthService.Services.ImageryMetadataRequest request;
                        BasicHttpBinding_IImageryServiceProxy proxy;
                        ADF.Web.DataSources.VirtualEarthService.Services.ImageryMetadataResponse response;
                        ADF.Web.DataSources.VirtualEarthService.Services.ImageryMetadataResult result;
                        // The style parsed here also selects the request style; any value other
                        // than the two aerial names maps to Road.
                        MapResource.FromResourceDefinition(mr.ResourceDefinition, out this.Style, out this.Culture, out useStaging);
                        request = new ADF.Web.DataSources.VirtualEarthService.Services.ImageryMetadataRequest();
                        request.Credentials = new ADF.Web.DataSources.VirtualEarthService.Services.Credentials();
                        request.Credentials.Token = mr.Token;
                        if (this.Style.Equals("Aerial"))
                        {
                            request.Style = ADF.Web.DataSources.VirtualEarthService.Services.MapStyle.Aerial;
                        }
                        else if (this.Style.Equals("AerialWithLabels"))
                        {
                            request.Style = ADF.Web.DataSources.VirtualEarthService.Services.MapStyle.AerialWithLabels;
                        }
                        else
                        {
                            request.Style = ADF.Web.DataSources.VirtualEarthService.Services.MapStyle.Road;
                        }
                        request.StyleSpecified = true;
                        proxy = new BasicHttpBinding_IImageryServiceProxy();
                        if (mr.UseStagingServer)
                        {
                            // A staging resource points the proxy at the staging imagery endpoint;
                            // otherwise the proxy keeps its default URL.
                            proxy.Url = "http://staging.dev.virtualearth.net/webservices/v1/imageryservice/imageryservice.svc";
                        }
                        response = proxy.GetImageryMetadata(request);
                        // Only the first result is used for the URI template, subdomains, zoom
                        // range and tile size.
                        result = response.Results[0];
                        int dpi = mr.DisplaySettings.ImageDescriptor.Dpi;
                        // Tiles are counted from the top-left corner of the world envelope.
                        Point origin = new Point(VirtualEarthEnvelopeXMin, VirtualEarthEnvelopeYMax);
                        this.MapInformation = new MapInformation(mr.SpatialReference, mr.FullExtent, mr.FullExtent);
                        int scaleDenominator = 2;
                        double resolution = 0.0;
                        double circumference = 4.0075016685578399E+07;
                        // Starting scale for level 1, derived from the display DPI and the
                        // circumference. It halves at each level; at 96 DPI it is about
                        // 295,828,764 for level 1 and 147,914,382 for level 2.
                        double scale = (mr.DisplaySettings.ImageDescriptor.Dpi * circumference) / 512.0 * 39.370000000000001;
                        double scaleX = VirtualEarthEnvelopeXMax;
                        double scaleY = VirtualEarthEnvelopeYMax;
                        // One entry per level from ZoomRange.From to ZoomRange.To inclusive,
                        // stored at index i - From; for example From 1 and To 19 give 19 entries.
                        LodInfo[] lods = new LodInfo[(result.ZoomRange.To - result.ZoomRange.From) + 1];
                        this.UriTemplate = result.ImageUri.Replace("{token}", mr.Token);
                        this.ImageUriSubdomains = result.ImageUriSubdomains;
                        // The loop runs from level 1 so the scale, resolution, scaleX, scaleY and
                        // denominator values have been halved or doubled correctly by the time it
                        // reaches ZoomRange.From. Earlier levels are computed but not stored.
                        for (int i = 1; i <= result.ZoomRange.To; i++)
                        {
                            // Ground units per pixel: the circumference is split into
                            // scaleDenominator tiles of the image width. With width 256 this gives
                            // about 78271.52 at level 1 and 39135.76 at level 2.
                            resolution = (circumference / ((double)scaleDenominator)) / ((double)result.ImageSize.Width);
                            if (i >= result.ZoomRange.From)
                            {
                                lods[i - result.ZoomRange.From] = new LodInfo(i, resolution, scale, scaleDenominator, scaleDenominator, scaleX, scaleY);
                            }
                            scale *= 0.5;
                            scaleX *= 0.5;
                            scaleY *= 0.5;
                            scaleDenominator *= 2;
                        }
                        // Tile width and height come from the service, and the DPI comes from the
                        // resource's display settings.
                        TileCacheInfo info = new TileCacheInfo(result.ImageSize.Width, result.ImageSize.Height, dpi, origin, lods);
                        this.MapInformation.TileCacheInfo = info;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            /// <summary>
            /// Subdomain names returned by the service; GetJavaScriptMapMethod places them into the
            /// client tile URL code.
            /// </summary>
            public string[] ImageUriSubdomains { get; set; }

            public IMapInformation MapInformation { get; set; }

            /// <summary>
            /// The service's image URI with the token already filled in; the {culture} placeholder
            /// is replaced later, per request, in GetJavaScriptMapMethod.
            /// </summary>
            public string UriTemplate { get; set; }
        }
    }
}
