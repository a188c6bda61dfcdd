using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.SessionState;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    /// <summary>
    /// Data source over a local connection to a GIS server: the definition is the server's host,
    /// the identity the account ("user=...;pwd=...;domain=..."). It holds the connection and the
    /// named server contexts that its resources share (ServerContextInfo).
    /// </summary>
    [Serializable]
    public class GISDataSourceLocal : IGISDataSource
    {
        /// <summary>
        /// The shared server contexts by context name, each a ServerContextInfo.
        /// </summary>
        internal Hashtable serverContexts = new Hashtable();

        [NonSerialized]
        private AGSServerConnection _connection;
        [NonSerialized]
        private System.Web.UI.Page _page;
        private Hashtable _state;
        private GISResourceCollection _resources = new GISResourceCollection();
        private bool _initialized;

        public GISDataSourceLocal()
        {
        }

        /// <summary>
        /// Creates the data source of the given name for the server host (definition) as the
        /// account (identity).
        /// </summary>
        public GISDataSourceLocal(string name, string identity, string dataSourceDefinition)
        {
            Name = name;
            Identity = identity;
            DataSourceDefinition = dataSourceDefinition;
        }

        public string Name { get; set; }

        /// <summary>The server's host.</summary>
        public string DataSourceDefinition { get; set; }

        /// <summary>The account: "user=...;pwd=...;domain=...", or empty for the host's own.</summary>
        public string Identity { get; set; }

        public System.Web.UI.Page Page
        {
            get { return _page; }
            set { _page = value; }
        }

        public GISResourceCollection Resources
        {
            get { return _resources; }
            set { _resources = value; }
        }

        /// <summary>
        /// Whether the proxies read the XML of older servers with the current namespace.
        /// </summary>
        public bool XmlNamespaceSubstitute { get; set; }

        /// <summary>
        /// The connection to the server, opened on first use.
        /// </summary>
        public AGSServerConnection Connection
        {
            get
            {
                if (_connection == null)
                    _connection = new AGSServerConnection(DataSourceDefinition, ESRI.ArcGIS.ADF.Identity.FromString(Identity), true);
                return _connection;
            }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        public Hashtable State
        {
            get { return _state; }
        }

        public void LoadState(Hashtable state)
        {
            _state = state;
        }

        /// <summary>Opens the connection; throws when the server refuses the account.</summary>
        public void Initialize()
        {
            if (_state == null)
                _state = new Hashtable();
            _initialized = Connection.IsConnected;
        }

        public Hashtable SaveState()
        {
            foreach (IGISResource resource in _resources)
                resource.SaveState();
            return _state;
        }

        /// <summary>
        /// Disposes of the resources and of the contexts they held, then closes the connection.
        /// </summary>
        public void Dispose()
        {
            foreach (IGISResource resource in _resources)
                resource.Dispose();
            foreach (ServerContextInfo info in new ArrayList(serverContexts.Values))
                info.Dispose();
            serverContexts.Clear();
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
            _initialized = false;
        }

        /// <summary>
        /// The definitions of the server's resources of the type: "(default)@service" for map
        /// resources, the service for the others.
        /// </summary>
        public string[] GetAvailableResourceDefinitions(Type resourceType)
        {
            string serverObjectType = typeof(MapResourceLocal).IsAssignableFrom(resourceType) ? Constants.AGS_MAPSERVER_TYPE
                : typeof(GeocodeResourceLocal).IsAssignableFrom(resourceType) ? Constants.AGS_GEOCODE_TYPE
                : typeof(GeoprocessingResourceLocal).IsAssignableFrom(resourceType) ? Constants.AGS_GP_TYPE
                : typeof(ImageResourceLocal).IsAssignableFrom(resourceType) ? Constants.AGS_IMAGESERVER_TYPE : null;
            List<string> definitions = new List<string>();
            foreach (ServerObjectName serverObject in Connection.GetServerObjectNames())
            {
                if (serverObject.Type == serverObjectType)
                    definitions.Add(serverObjectType == Constants.AGS_MAPSERVER_TYPE ? Constants.DEFAULT_FOCUS_MAP + "@" + serverObject.Name : serverObject.Name);
            }
            return definitions.ToArray();
        }

        /// <summary>
        /// Creates the resource that the definition names: a map resource for
        /// "data frame@service", else a geocode, geoprocessing or image resource by the service's
        /// type. Throws for a service the server does not have.
        /// </summary>
        public IGISResource CreateResource(string resourceDefinition, string name)
        {
            string serverObjectType = null;
            foreach (ServerObjectName serverObject in Connection.GetServerObjectNames())
            {
                if (serverObject.Name == resourceDefinition)
                    serverObjectType = serverObject.Type;
            }
            GISResourceBase resource;
            if (resourceDefinition.IndexOf('@') >= 0)
                resource = new MapResourceLocal(name, this);
            else if (serverObjectType == Constants.AGS_GEOCODE_TYPE)
                resource = new GeocodeResourceLocal(name, this);
            else if (serverObjectType == Constants.AGS_GP_TYPE)
                resource = new GeoprocessingResourceLocal(name, this);
            else if (serverObjectType == Constants.AGS_IMAGESERVER_TYPE)
                resource = new ImageResourceLocal(name, this);
            else
                throw new ArgumentException("resourceDefinition");
            resource.ResourceDefinition = resourceDefinition;
            _resources.Add(resource);
            return resource;
        }

        /// <summary>
        /// Releases the server contexts of non-pooled services that the session holds (stored
        /// under "servercontext_..." by Utility.CreateServerContext) and removes them from it.
        /// </summary>
        public static void ReleaseNonPooledContexts(HttpSessionState session)
        {
            if (session == null)
                return;
            List<string> keys = new List<string>();
            foreach (string key in session.Keys)
            {
                if (key.StartsWith("servercontext_", StringComparison.Ordinal) && session[key] is IServerContext)
                    keys.Add(key);
            }
            foreach (string key in keys)
            {
                Utility.DisposeServerContext(session[key] as IServerContext);
                session.Remove(key);
            }
        }
    }
}
