// Stand-in for the vendor web framework's connection to the GIS server
// (namespace ESRI.ArcGIS.ADF.Connection.AGS): the members the local data source uses, answered by
// the in-process server stand-in (stubs/Server) from its catalog.
using System;
using System.Linq;
using ESRI.ArcGIS.Server;
using Stubs.Server;

namespace ESRI.ArcGIS.ADF.Connection.AGS
{
    /// <summary>A service of the server: its name and type.</summary>
    public class ServerObjectName
    {
        public string Name { get; set; }

        public string Type { get; set; }
    }

    public partial class AGSServerConnection
    {
        /// <summary>The server object manager; throws when not connected.</summary>
        public IServerObjectManager ServerObjectManager
        {
            get
            {
                if (!IsConnected)
                    throw new InvalidOperationException("Not connected to " + Host);
                return GisServer.Current.ServerObjectManager;
            }
        }

        /// <summary>
        /// The server objects of the server, as "name" or "folder/name" with their type. A feature
        /// service is a capability of its map service's server object, not a server object of its own.
        /// </summary>
        public ServerObjectName[] GetServerObjectNames()
        {
            return GisServer.Current.Services.Where(s => s.Type != "FeatureServer").Select(s => new ServerObjectName { Name = s.Folder == null ? s.Name : s.Folder + "/" + s.Name, Type = s.Type }).ToArray();
        }

        /// <summary>Whether the service ("name" or "folder/name") of the type is pooled.</summary>
        public bool IsServerObjectPooled(string serverObjectName, string serverObjectType)
        {
            return GisServer.Current.FindService(serverObjectName + "/" + serverObjectType).Pooled;
        }

        public bool IsMapServer(string serverObjectName)
        {
            return Has(serverObjectName, "MapServer");
        }

        public bool IsGeocodeServer(string serverObjectName)
        {
            return Has(serverObjectName, "GeocodeServer");
        }

        private bool Has(string serverObjectName, string type)
        {
            return GetServerObjectNames().Any(s => s.Type == type && s.Name == serverObjectName);
        }

        /// <summary>
        /// The names of the map service's data frames (maps); "(default)" alone for a service of one
        /// map when asked for.
        /// </summary>
        public string[] GetDataFramesFromMapServerObject(string serverObjectName, bool forOneDataFrameReturnNameAsDefault)
        {
            string[] maps = GisServer.Current.FindService(serverObjectName + "/MapServer").Maps;
            return forOneDataFrameReturnNameAsDefault && maps.Length == 1 ? new[] { "(default)" } : maps;
        }
    }
}
