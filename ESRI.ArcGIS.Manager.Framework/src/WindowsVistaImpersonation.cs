/*
 * Runs the current code as the logged-on membership user's Windows identity, but only on Windows
 * NT with a major version above 5. Impersonate reads the current MembershipUser, parses its
 * ProviderUserKey into a FIPSCompliantIdentity holding user name, password and domain, and logs on
 * with the chosen session type. UndoImpersonation reverts this, and Dispose calls it, so a using
 * block restores the identity on exit. The logon type is Network by default and becomes
 * Interactive when the constructor is passed true.
 */
using System.Web.Security;
using ESRI.ArcGIS.ADF;
using System;


namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Manager class for Windows Vista impersonation
    /// </summary>
    /// <remarks></remarks>
    public class WindowsVistaImpersonation : IDisposable
    {
        #region Private Member Variables

        private Impersonation impersonation = null;
        /// <summary>
        /// This is the logon type passed to Impersonation.Impersonate; it stays Network unless the
        /// bool constructor switches it.
        /// </summary>
        private Impersonation.LogonSessionType _impersonateLogonType = Impersonation.LogonSessionType.Network;
        #endregion Private Member Variables

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks></remarks>
        public WindowsVistaImpersonation()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isRemoteOperation">Operation is remote when set to true.</param>
        /// <remarks></remarks>
        public WindowsVistaImpersonation(bool isRemoteOperation)
        {
            // Passing false leaves the Network default in place, so it behaves like the
            // parameterless constructor.
            if (isRemoteOperation)
                _impersonateLogonType = Impersonation.LogonSessionType.Interactive;
        }

        #region Private Methods

        /// <summary>
        /// Gets or Sets the network impersonation mode.
        /// </summary>
        /// <remarks></remarks>
        private Impersonation.LogonSessionType ImpersonateLogonType
        {
            get { return _impersonateLogonType; }
            set { _impersonateLogonType = value; }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Impersonate the identity.
        /// </summary>
        /// <remarks></remarks>
        public void Impersonate()
        {
            // On older platforms nothing happens and the impersonation field stays null.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT &&
                Environment.OSVersion.Version.Major > 5)
            {
                // A new Impersonation replaces any earlier one each time this is called.
                impersonation = new Impersonation();
                // Outside a web request, or when there is no membership user or parsable identity,
                // the object is created but no logon happens.
                if (System.Web.HttpContext.Current != null)
                {
                    MembershipUser currentUser = Membership.GetUser();
                    if (currentUser != null)
                    {
                        // The provider key is expected to hold the user's serialized identity,
                        // which FromString turns back into credentials.
                        string secureIdentity = currentUser.ProviderUserKey.ToString();
                        FIPSCompliantIdentity currentSecureIdentity = FIPSCompliantIdentity.FromString(secureIdentity);
                        if (currentSecureIdentity != null)
                        {
                            impersonation.Impersonate(
                                currentSecureIdentity.UserName,
                                currentSecureIdentity.Password,
                                currentSecureIdentity.Domain,
                                ImpersonateLogonType
                                );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undo the impersonation of the identity.
        /// </summary>
        /// <remarks></remarks>
        public void UndoImpersonation()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT &&
                   Environment.OSVersion.Version.Major > 5)
            {
                // Undoes only when an impersonation exists and is currently active, so calling
                // this twice, or without Impersonate, does nothing.
                if (impersonation != null && impersonation.IsImpersonating)
                    impersonation.UndoImpersonation();
            }
        }

        #endregion Public Methods

        #region IDisposable Members

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <remarks></remarks>
        public void Dispose()
        {
            // Lets callers wrap Impersonate in a using block so the identity reverts even if an
            // exception is thrown.
            UndoImpersonation();
        }

        #endregion IDisposable Members
    }
}
