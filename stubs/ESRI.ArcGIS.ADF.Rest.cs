// Stand-in for Windows sign-in in the vendor web framework (namespace ESRI.ArcGIS.ADF): LogonUser
// checks the made-up accounts of the GIS server stand-in (stubs/Server/users.xml) instead of
// Windows; impersonation itself changes nothing. Only the members that are used.
using System;
using Stubs.Server;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// Signs in Windows accounts.
    /// </summary>
    public class Impersonation
    {
        /// <summary>Kinds of sign-in.</summary>
        public enum LogonSessionType
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            NewCredentials = 9
        }

        /// <summary>Whether the account and password are right; the token is a handle of the sign-in.</summary>
        public static bool LogonUser(string userName, string password, string domain, LogonSessionType type, out IntPtr token)
        {
            bool valid = GisServer.Current.FindUser(userName, password) != null;
            token = valid ? new IntPtr(1) : IntPtr.Zero;
            return valid;
        }
    }
}
