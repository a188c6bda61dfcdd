// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF namespace: the identity that data
// sources and pages pass around. Only the members that the project's code calls.
namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// A Windows account: user name, password and domain.
    /// </summary>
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
}
