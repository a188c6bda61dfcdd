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
        /// The account as "domain\user", or the user name alone where there is no domain.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(_domain) ? _userName : _domain + "\\" + _userName;
        }
    }
}
