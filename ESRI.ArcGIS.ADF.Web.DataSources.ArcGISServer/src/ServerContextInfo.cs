/*
 * Tracks one ArcGIS Server context shared by the resources that use a single context name, and
 * adds itself to the data source's serverContexts table when constructed. Resources raise a
 * reference count and then call Initialize, which creates the context only while the count is
 * positive. RemoveFromResourceCount lowers the count and tears the context down once it drops
 * below one. Whether the context is actually released depends on whether its server object is
 * pooled or the hosting page is in design mode.
 */
using System;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    [Serializable]
    public class ServerContextInfo
    {
        private AGSServerConnection _connection;
        private GISDataSourceLocal _datasource;
        private string _contextName;
        private string _serverObject;
        private string _serverObjectType;
        private IServerContext _context;
        private bool _initialized;
        private int _resourceCount;
        private bool _isPooled = true;

        public ServerContextInfo(GISDataSourceLocal datasource, string serverObject, string contextName, string serverObjectType)
        {
            this._connection = datasource.Connection;
            this._datasource = datasource;
            this._contextName = contextName;
            this._serverObject = serverObject;
            // Registering here lets later lookups by context name find and share this entry.
            _datasource.serverContexts[_contextName] = this;
            this._serverObjectType = serverObjectType;
        }

        public string ServerObjectName
        {
            get { return _serverObject; }
        }
        public string ServerObjectType
        {
            get { return _serverObjectType; }
        }
        public IServerContext ServerContext
        {
            get { return _context; }
        }
        public bool IsServerContextPooled
        {
            get { return _isPooled; }
        }
        public bool Initialized
        {
            get { return _initialized; }
        }
        public void Initialize()
        {
            // force cleanup of existing context
            if (_context != null)
                dispose();

            // The pooled flag is queried again on each call, so later decisions to dispose follow
            // the server's current setting.
            _isPooled = _connection.IsServerObjectPooled(this.ServerObjectName, this.ServerObjectType);
            if (_resourceCount > 0)
            {
                _context = Utility.CreateServerContext(_connection, this.ServerObjectName, this.ServerObjectType, _contextName);
                _initialized = true;
            }
        }

        public void Dispose()
        {
            dispose();
            // The count is reset after release, so a later Initialize creates nothing until a
            // resource adds itself again.
            _resourceCount = 0;
        }

        private void dispose()
        {
            if (this.ShouldDisposeServerContext())
            {
                Utility.DisposeServerContext(_context);
                _context = null;
            }
            // _initialized is cleared even when the context is kept, so a second call does not
            // release it.
            _initialized = false;
        }

        private bool ShouldDisposeServerContext()
        {
            if (!_initialized)
                return false;

            // Pooled contexts are always released, while non-pooled ones are kept unless the page
            // is in design mode.
            if (this.IsServerContextPooled)
                return true;

            if (_datasource != null && 
                _datasource.Page != null && _datasource.Page.Site != null &&
                _datasource.Page.Site.DesignMode)
                return true;

            return false;
        }

        internal void AddToResourceCount()
        {
            _resourceCount++;
        }
        internal void RemoveFromResourceCount()
        {
            _resourceCount--;
            // Example: with two sharing resources, the first removal takes the count from 2 to 1
            // and keeps the context, and the second takes it to 0 and disposes it.
            if (_resourceCount < 1)
                this.Dispose();
        }
        internal int ResourceCount
        {
            get { return _resourceCount; }
        }
    }

}
