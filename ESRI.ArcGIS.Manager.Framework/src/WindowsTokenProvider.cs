/*
 * Gets a Windows access token for a user name, domain and password through the Win32 LogonUser
 * call, and closes such tokens again. Callers own the returned handle and must pass it to
 * ReleaseWindowsToken when done.
 */
using System;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Manager.Framework
{
    public abstract class WindowsTokenProvider
    {
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a logon failed.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int LogonUser(
            string lpszUserName, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern bool CloseHandle(IntPtr handle);

        const int LOGON32_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_LOGON_NETWORK = 3;

        public static IntPtr GetWindowsTokenForUser(string username, string domain, string password, out bool isValid)
        {
            IntPtr userToken = IntPtr.Zero;
            // Interactive logon is used on NT versions up to major version 5; later NT versions
            // switch to network logon.
            int logonType = LOGON32_LOGON_INTERACTIVE;

            // Newer Windows versions use network logon.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major > 5)
            {
                logonType = LOGON32_LOGON_NETWORK;
            }

            // The token is written through the out parameter, and the result code tells success
            // apart from failure.
            int logonResult = LogonUser(username, domain, password, logonType, LOGON32_PROVIDER_DEFAULT, out userToken);

            // LogonUser returns non-zero on success
            isValid = logonResult != 0;
            // The handle is returned even when isValid is false, so callers must check isValid
            // before using it.
            return userToken;
        }

        public static void ReleaseWindowsToken(IntPtr token)
        {
            // A zero handle is skipped, so a failed logon's token can be passed here without a
            // check.
            if (token != IntPtr.Zero)
            {
                WindowsTokenProvider.CloseHandle(token);
            }
        }
    }
}
