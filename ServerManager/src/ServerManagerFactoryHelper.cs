using System;
using System.Net;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ServerManager
{
    /// <summary>
    /// Reaches the GIS server: the one that the services configuration names, or one named by the
    /// user.
    /// </summary>
    public class ServerManagerFactoryHelper : IServerManagerFactoryHelper
    {
        /// <summary>
        /// Whether the server of the services configuration has machines to run services; throws
        /// NoSOMConnectionException when it does not answer.
        /// </summary>
        public bool HasSOCMachines()
        {
            using (AGSServerConnection connection = Connect())
            {
                return connection.ServerObjectAdmin.GetMachines().Next() != null;
            }
        }

        /// <summary>
        /// Whether the named server answers.
        /// </summary>
        public bool TryServerConnection(string ArcGISServer)
        {
            try
            {
                using (new AGSServerConnection(ArcGISServer, null, true))
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Connects to the server that the services configuration names, as the account saved with
        /// it (the server's own account when none is); throws NoSOMConnectionException when the
        /// server does not answer.
        /// </summary>
        internal static AGSServerConnection Connect()
        {
            WebPostInstall.ServicesConfig config = ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current;
            WebPostInstall.Identity saved = config.GISServers != null && config.GISServers.Length > 0 ? config.GISServers[0].Identity : null;
            FIPSCompliantIdentity identity = saved == null ? null : FIPSCompliantIdentity.FromString(saved.EncodedString);
            try
            {
                return new AGSServerConnection(config.SOMName, identity, true);
            }
            catch (WebException ex)
            {
                throw new NoSOMConnectionException(ex.Message);
            }
        }
    }
}
