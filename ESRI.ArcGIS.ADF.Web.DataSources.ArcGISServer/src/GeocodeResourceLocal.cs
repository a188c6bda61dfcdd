/*
 * Binds a geocoding resource to a local ArcGIS Server context, creating that context and its DCOM
 * geocode proxy lazily on first access. The nested holder looks up or creates a ServerContextInfo
 * in the data source's serverContexts table, then raises its resource count and initializes it.
 * The entry is keyed by a name built from the data source name, the resource definition and, when
 * the context is not shared, the resource name. Dispose reverses that path: it finds the same
 * entry by the same name, lowers its count, detaches the proxy and drops the holder, so the next
 * access rebuilds everything.
 */
using System;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.SpatialReference;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web;
using System.Web;
using ESRI.ArcGIS.Location;


namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    [Serializable]
    public class GeocodeResourceLocal : GeocodeResourceBase
    {
        [Serializable]
        class RequiresInitProps
        {
            /// <summary>
            /// Both fields are NonSerialized, so the live context and the proxy are not written out
            /// when the resource is serialized.
            /// </summary>
            [NonSerialized]
            public ServerContextInfo ServerContext;
            [NonSerialized]
            public GeocodeServerProxy Proxy;

            public RequiresInitProps() { }
            public RequiresInitProps(GeocodeResourceLocal mr)
            {
                GISDataSourceLocal datasource = mr.DataSource as GISDataSourceLocal;
                string contextName = mr.getContextName();
                // Resources whose settings give the same context name reuse one ServerContextInfo
                // here, and a new one adds itself to serverContexts from its constructor.
                ServerContext = datasource.serverContexts[contextName] as ServerContextInfo;

                // Create a new ServerContextInfo if it doesn't exist.
                if (ServerContext == null)
                    ServerContext = new ServerContextInfo(datasource, mr.ResourceDefinition,
                        contextName, Constants.AGS_GEOCODE_TYPE);

                // The count must rise before Initialize runs, because Initialize creates a context
                // only when the count is above zero, so a new entry still at 0 would be left
                // without one.
                ServerContext.AddToResourceCount();
                ServerContext.Initialize();
                // The proxy wraps the context that Initialize just created, so it has to come
                // after that call.
                Proxy = new GeocodeServerDcomProxy(ServerContext.ServerContext, false);
                (Proxy as GeocodeServerDcomProxy).DcomProxy.XmlNamespaceSubstitute = datasource.XmlNamespaceSubstitute;
            }
        }

        public GeocodeResourceLocal()
            : base() { }
        public GeocodeResourceLocal(string name, GISDataSourceLocal service)
            : base()
        {
            this.Name = name;
            this.DataSource = service as IGISDataSource;
        }

        public ServerContextInfo ServerContextInfo
        {
            get { return this.InitProps.ServerContext; }
        }
        public IGeocodeServer GeocodeServer
        {
            get
            {
                return this.ServerContextInfo.ServerContext.ServerObject as IGeocodeServer;
            }
        }

        bool _isShared = true;
        public bool IsServerContextShared
        {
            get { return _isShared; }
            set
            {
                // Disposing before _isShared changes keeps getContextName returning the old name,
                // so Dispose finds and lowers the entry this resource was counted against.
                if (value != _isShared)
                    if (initProps != null)
                        this.Dispose();
                _isShared = value;
            }
        }

        string getContextName()
        {
            string contextName = null;
            // Example: data source "DS", definition "Def" and name "R1" give "DS_Def_GC" when
            // shared and "DS_Def_R1_GC" when not, so all shared resources over one definition land
            // on a single count.
            if (this.IsServerContextShared)
                contextName = String.Format("{0}_{1}_GC",
                    this.DataSource.Name, this.ResourceDefinition);
            else
                contextName = String.Format("{0}_{1}_{2}_GC",
                    this.DataSource.Name, this.ResourceDefinition, this.Name);
            return contextName;
        }

        RequiresInitProps initProps = null;
        private RequiresInitProps InitProps
        {
            get
            {
                // The first access through any property builds the holder, which creates or joins
                // the server context.
                if (initProps == null)
                    initProps = new RequiresInitProps(this);
                return initProps;
            }
        }

        public override GeocodeServerProxy GeocodeServerProxy
        {
            get { return this.InitProps.Proxy; }
        }

        public override void Dispose()
        {
            if (initProps != null)
            {
                string contextName = getContextName();
                GISDataSourceLocal datasource = this.DataSource as GISDataSourceLocal;
                // When no entry exists under this name, there is no count to lower and this step
                // is skipped.
                ServerContextInfo sci = datasource.serverContexts[contextName] as ServerContextInfo;
                if (sci != null)
                    sci.RemoveFromResourceCount();

                // initProps is non-null here, so this property returns the existing proxy and does
                // not build a new holder.
                GeocodeServerDcomProxy proxy = this.GeocodeServerProxy as GeocodeServerDcomProxy;
                proxy.ServerContext = null;
                // Clearing the holder makes the next property access create or join a context
                // again.
                initProps = null;
            }
            base.Dispose();
        }

        public override void PerformValidation()
        {
            // Trigger a lazy init of the server context
            int to = this.GeocodeServerProxy.Timeout;
        }
    }
}
