namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// A web site or web application on the web server: where it is reached and where it lies on disk.
    /// </summary>
    public class Site : ISite
    {
        private string _name;
        private string _httpScheme;
        private string _host;
        private int _port;
        private string _path;
        private string _physicalPath;
        private string _id;

        /// <summary>
        /// Name that identifies the site.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Scheme with its separator, e.g. "http://".
        /// </summary>
        public string HttpScheme
        {
            get { return _httpScheme; }
            set { _httpScheme = value; }
        }

        /// <summary>
        /// Host name of the web server.
        /// </summary>
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Port of the web server.
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Virtual path of the site.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Folder of the site on disk.
        /// </summary>
        public string PhysicalPath
        {
            get { return _physicalPath; }
            set { _physicalPath = value; }
        }

        /// <summary>
        /// Id of the site on the web server.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
