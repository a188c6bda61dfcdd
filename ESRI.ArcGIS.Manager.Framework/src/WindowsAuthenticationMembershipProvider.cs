/*
 * Signs users in against Windows by calling LogonUser with the typed name split into domain and
 * user. It keeps the encoded identity of each account that signed in, in a process-wide dictionary
 * keyed by that name. GetUser by name reads the dictionary; GetUser by key decodes the identity
 * into a name and looks that name up again. Both return null until ValidateUser has succeeded for
 * that name in this application. Every member that would create, list or change accounts throws
 * NotSupportedException, and the settings report no password rules.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web.Security;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Membership provider that signs users in with their Windows account ("domain\user" or
    /// "user") and password. A signed-in user's ProviderUserKey is the encoded
    /// FIPSCompliantIdentity of the account, which WindowsVistaImpersonation uses to impersonate
    /// it. Users are not created or managed here.
    /// </summary>
    public class WindowsAuthenticationMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// Shared by every instance and request and guarded by locking on itself; the shown code
        /// only adds or replaces entries, so they last as long as the application domain.
        /// </summary>
        private static readonly Dictionary<string, string> signedInIdentities = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The identity of the Windows account that the process runs as, without password.
        /// </summary>
        public static FIPSCompliantIdentity GetIdentity()
        {
            // Splits at the first backslash: "CORP\svc" gives user "svc" and domain "CORP"; a name
            // without a backslash keeps an empty domain.
            string name = WindowsIdentity.GetCurrent().Name;
            int index = name.IndexOf('\\');
            // The password is empty because the process account's password is not known here.
            return index < 0 ? new FIPSCompliantIdentity(name, string.Empty, string.Empty)
                             : new FIPSCompliantIdentity(name.Substring(index + 1), string.Empty, name.Substring(0, index));
        }

        /// <summary>
        /// Signs the account in with the password; remembers its identity for GetUser.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            // Null or empty names fail before IndexOf would be called on them.
            if (string.IsNullOrEmpty(username))
                return false;
            string domain = string.Empty;
            string user = username;
            // Only the first backslash separates: "a\b\c" gives domain "a" and user "b\c"; without
            // a backslash the domain stays empty.
            int index = username.IndexOf('\\');
            if (index > -1)
            {
                domain = username.Substring(0, index);
                user = username.Substring(index + 1);
            }
            IntPtr token;
            // An Interactive logon with the given credentials; when it fails, the user is not
            // remembered and sign-in fails.
            if (!Impersonation.LogonUser(user, password, domain, Impersonation.LogonSessionType.Interactive, out token))
                return false;
            // Keyed by the name as typed, so "CORP\ann" and "ann" are separate entries, while
            // names differing only in case share one; a later successful sign-in replaces the
            // stored identity, e.g. with a new password.
            lock (signedInIdentities)
                signedInIdentities[username] = new FIPSCompliantIdentity(user, password, domain).ToString();
            return true;
        }

        /// <summary>
        /// The signed-in user of the name, with its encoded identity as ProviderUserKey; null for
        /// a name that has not signed in.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            string identity;
            lock (signedInIdentities)
            {
                // The null check comes first because Dictionary.TryGetValue throws on a null key.
                if (username == null || !signedInIdentities.TryGetValue(username, out identity))
                    return null;
            }
            // A new object on each call; it is tied to this provider by Name, is approved and not
            // locked out, has the encoded identity as key, and shows the current time as last
            // login and activity.
            return new MembershipUser(Name, username, identity, null, null, null, true, false,
                DateTime.MinValue, DateTime.Now, DateTime.Now, DateTime.MinValue, DateTime.MinValue);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // A key that is not a string reaches FromString as null; when FromString gives null,
            // so does this method.
            FIPSCompliantIdentity identity = FIPSCompliantIdentity.FromString(providerUserKey as string);
            if (identity == null)
                return null;
            return GetUser(string.IsNullOrEmpty(identity.Domain) ? identity.UserName : identity.Domain + "\\" + identity.UserName, userIsOnline);
        }

        #region Not supported: accounts are Windows accounts

        /// <summary>
        /// Fixed to "/"; setting it has no effect.
        /// </summary>
        public override string ApplicationName
        {
            get { return "/"; }
            set { }
        }

        public override bool EnablePasswordReset { get { return false; } }

        public override bool EnablePasswordRetrieval { get { return false; } }

        /// <summary>
        /// With unlimited attempts and no attempt window, this provider itself never locks accounts
        /// out.
        /// </summary>
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }

        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }

        public override int MinRequiredPasswordLength { get { return 0; } }

        public override int PasswordAttemptWindow { get { return 0; } }

        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }

        public override string PasswordStrengthRegularExpression { get { return string.Empty; } }

        public override bool RequiresQuestionAndAnswer { get { return false; } }

        public override bool RequiresUniqueEmail { get { return false; } }

        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }

        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }

        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }

        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }

        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }

        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }

        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }

        #endregion
    }
}
