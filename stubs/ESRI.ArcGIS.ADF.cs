// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF namespace: the identity that data
// sources and pages pass around, and Windows sign-in and impersonation. Sign-in checks the
// made-up accounts in Users.xml beside Stubs.dll (or the file that the appSetting or environment
// variable SIGN_IN_USERS names); impersonation itself changes nothing on this machine. Only the
// members that the project's code calls.
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// A Windows account: user name, password and domain.
    /// </summary>
    [Serializable]
    public class Identity
    {
        private string _userName;
        private string _password;
        private string _domain;

        public Identity()
        {
        }

        public Identity(string userName, string password, string domain)
        {
            _userName = userName;
            _password = password;
            _domain = domain;
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Reads an identity from its configuration text, "name=value" pairs joined by ';'
        /// (user or username, pwd or password, domain); other names are ignored.
        /// </summary>
        public static Identity FromString(string text)
        {
            Identity identity = new Identity();
            foreach (string pair in (text ?? string.Empty).Split(';'))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? string.Empty : pair.Substring(0, equals).Trim().ToLowerInvariant();
                string value = equals < 0 ? null : pair.Substring(equals + 1);
                if (name == "user" || name == "username")
                    identity.UserName = value;
                else if (name == "pwd" || name == "password")
                    identity.Password = value;
                else if (name == "domain")
                    identity.Domain = value;
            }
            return identity;
        }

        /// <summary>
        /// The account as "domain\user", or the user name alone where there is no domain.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(_domain) ? _userName : _domain + "\\" + _userName;
        }
    }

    /// <summary>
    /// Windows sign-in and impersonation of an account.
    /// </summary>
    public class Impersonation
    {
        /// <summary>
        /// Kinds of logon session.
        /// </summary>
        public enum LogonSessionType
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            Interactive = 2,
            Network = 3,
            NewCredentials = 9
        }

        private bool _isImpersonating;

        public bool IsImpersonating
        {
            get { return _isImpersonating; }
        }

        public void Impersonate(string userName, string password, string domain)
        {
            Impersonate(userName, password, domain, LogonSessionType.Interactive);
        }

        /// <summary>
        /// Signs the account in; IsImpersonating tells whether that succeeded.
        /// </summary>
        public void Impersonate(string userName, string password, string domain, LogonSessionType logonType)
        {
            IntPtr token;
            _isImpersonating = LogonUser(userName, password, domain, logonType, out token);
        }

        public void UndoImpersonation()
        {
            _isImpersonating = false;
        }

        /// <summary>
        /// Checks the account against the users file: true when a user of that name (any case) has
        /// that password, and the domain is empty, ".", this machine or the user's domain.
        /// </summary>
        public static bool LogonUser(string userName, string password, string domain, LogonSessionType logonType, out IntPtr token)
        {
            token = IntPtr.Zero;
            if (string.IsNullOrEmpty(userName))
                return false;
            XmlDocument users = new XmlDocument();
            users.Load(UsersFile);
            foreach (XmlElement user in users.SelectNodes("/Users/User"))
            {
                string userDomain = user.GetAttribute("domain");
                bool domainMatches = string.IsNullOrEmpty(domain) || domain == "."
                    || string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(domain, userDomain, StringComparison.OrdinalIgnoreCase);
                if (domainMatches && string.Equals(user.GetAttribute("name"), userName, StringComparison.OrdinalIgnoreCase)
                    && user.GetAttribute("password") == (password ?? string.Empty))
                {
                    token = new IntPtr(1);
                    return true;
                }
            }
            return false;
        }

        internal static string UsersFile
        {
            get
            {
                string file = ConfigurationManager.AppSettings["SIGN_IN_USERS"] ?? Environment.GetEnvironmentVariable("SIGN_IN_USERS");
                if (!string.IsNullOrEmpty(file))
                    return file;
                string stubs = new Uri(typeof(Impersonation).Assembly.CodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(stubs), "Users.xml");
            }
        }
    }
}
