// Stand-in for the vendor web framework's connection to the GIS server
// (namespace ESRI.ArcGIS.ADF.Connection.AGS): it connects to the in-process server stand-in
// (stubs/Server), which answers for this machine's names only. Only the members that are used.
using System;
using ESRI.ArcGIS.Server;
using Stubs.Server;

namespace ESRI.ArcGIS.ADF.Connection.AGS
{
    /// <summary>
    /// A connection to a GIS server as an account.
    /// </summary>
    public partial class AGSServerConnection : IDisposable
    {
        public AGSServerConnection(string host, Identity identity, bool connect)
        {
            Host = host;
            Identity = identity;
            if (connect)
                Connect();
        }

        public string Host { get; set; }

        public Identity Identity { get; set; }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Connects; throws WebException for a host other than this machine, and the server checks
        /// the account when it has one.
        /// </summary>
        public void Connect()
        {
            GisServer.Connect(Host, Identity);
            IsConnected = true;
        }

        /// <summary>The server's administration; throws when not connected.</summary>
        public IServerObjectAdmin ServerObjectAdmin
        {
            get
            {
                if (!IsConnected)
                    throw new InvalidOperationException("Not connected to " + Host);
                return GisServer.Current.Admin;
            }
        }

        public void Dispose()
        {
            IsConnected = false;
        }
    }
}
