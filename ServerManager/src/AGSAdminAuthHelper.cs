using System;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Manager.Framework;
using Stubs.Server;

namespace ESRI.ArcGIS.Manager.ServerManager
{
    /// <summary>
    /// Tells the sign-in page whether an account may administer the GIS server.
    /// </summary>
    public class AGSAdminAuthHelper : IAGSAdminAuthHelper
    {
        /// <summary>
        /// True when the account signs in and holds the server's administrator role. Whether the
        /// named server answers is left to IServerManagerFactoryHelper.TryServerConnection, so that
        /// the sign-in page can tell the user which of the two failed.
        /// </summary>
        public bool IsAGSAdminGroupUser(string User, string Domain, string Password, string ArcGISServer)
        {
            IntPtr token;
            if (!Impersonation.LogonUser(User, Password, Domain, Impersonation.LogonSessionType.Interactive, out token))
                return false;
            return GisServer.Current.IsInRole(User, "admin");
        }
    }
}
