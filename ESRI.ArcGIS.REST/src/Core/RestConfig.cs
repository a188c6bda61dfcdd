using System;
using System.Configuration;
using System.Web.Configuration;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// The REST settings, read once from the appSettings of the REST application's Web.config.
    /// </summary>
    internal class RestConfig
    {
        /// <summary>The version that service descriptions give.</summary>
        public const string CurrentVersion = "10.01";

        public RestConfig()
        {
            UseSslForLoginAndAdmin = Setting("UseSslForLoginAndAdmin", "false") == "true";
            SslPort = int.Parse(Setting("SslPort", "443"));
            SoapUrl = Setting("SoapUrl", "http://localhost/arcgis/services").TrimEnd('/');
            LogLevel = (LogPriority)Enum.Parse(typeof(LogPriority), Setting("LogLevel", "WARN"));
            GISServer = new GISServerConfig();
            Help = new HelpConfig();
            JsApi = new JsApiConfig();
        }

        public bool UseSslForLoginAndAdmin { get; private set; }

        public int SslPort { get; private set; }

        /// <summary>The SOAP services root of the GIS server.</summary>
        public string SoapUrl { get; private set; }

        public LogPriority LogLevel { get; private set; }

        public GISServerConfig GISServer { get; private set; }

        public HelpConfig Help { get; private set; }

        public JsApiConfig JsApi { get; private set; }

        internal static string Setting(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        /// <summary>The GIS server and the account to use with it.</summary>
        internal class GISServerConfig
        {
            public string ServerName = Setting("GISServer.ServerName", "localhost");

            /// <summary>The account (GISServer.Identity: "domain\user:password"), or null for the host's.</summary>
            public Identity Identity
            {
                get
                {
                    string value = Setting("GISServer.Identity", "");
                    if (value.Length == 0)
                        return null;
                    string[] account = value.Split(new[] { ':' }, 2);
                    string[] user = account[0].Split('\\');
                    return user.Length == 2 ? new Identity(user[1], account[1], user[0]) : new Identity(user[0], account[1], null);
                }
            }
        }

        /// <summary>Help page URLs (Help.Root followed by the page).</summary>
        internal class HelpConfig
        {
            public GeometryServiceHelp GeometryService = new GeometryServiceHelp();
            public FeatureServiceHelp FeatureService = new FeatureServiceHelp();
            public MapServiceHelp MapService = new MapServiceHelp();

            internal static string Page(string page)
            {
                string root = Setting("Help.Root", "");
                return root.Length == 0 ? null : root + page;
            }

            internal class GeometryServiceHelp
            {
                public string Intersect = Page("intersect.html");
                public string Reshape = Page("reshape.html");
            }

            internal class FeatureServiceHelp
            {
                public string AddFeatures = Page("fsadd.html");
                public string QueryRelatedRecords = Page("fsqueryrelated.html");
            }

            internal class MapServiceHelp
            {
                public string Feature = Page("feature.html");
                public string MapLayer = Page("layer.html");
            }
        }

        /// <summary>Where the JavaScript viewers are.</summary>
        internal class JsApiConfig
        {
            public string ArcGIS = Setting("JsApi.ArcGIS", "");
            public string ArcGISDotCOM = Setting("JsApi.ArcGISDotCOM", "");
        }
    }

    /// <summary>
    /// The application's settings.
    /// </summary>
    internal static class RestAppConfig
    {
        private static readonly Lazy<RestConfig> config = new Lazy<RestConfig>(() => new RestConfig());

        public static RestConfig RestConfig
        {
            get { return config.Value; }
        }

        /// <summary>Whether Web.config names a default membership provider, which then checks logins.</summary>
        public static bool IsMembershipProviderConfigured
        {
            get
            {
                MembershipSection section = (MembershipSection)ConfigurationManager.GetSection("system.web/membership");
                // The machine-wide default provider needs a database that this application does not name.
                return section != null && section.Providers[section.DefaultProvider] != null
                    && section.DefaultProvider != "AspNetSqlMembershipProvider";
            }
        }
    }
}
