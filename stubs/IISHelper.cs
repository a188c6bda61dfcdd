// Stand-in for IIS as the vendor web framework's IISHelper reaches it: one local web server
// whose virtual directories are folders under a root folder, the appSetting (or environment
// variable) WebApplicationsRoot, by default App_Data/WebApplications of the running site. The
// virtual directories made are recorded in the file VirtualDirectories.xml in that folder.
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// Creates, finds and deletes the virtual directories of the local web server.
    /// </summary>
    public static class IISHelper
    {
        private const string SiteLocation = "IIS://{0}/W3SVC/1";
        private const string RecordFileName = "VirtualDirectories.xml";

        /// <summary>
        /// The folder that holds the web applications.
        /// </summary>
        public static string RootFolder
        {
            get
            {
                string root = ConfigurationManager.AppSettings["WebApplicationsRoot"];
                if (string.IsNullOrEmpty(root))
                    root = Environment.GetEnvironmentVariable("WebApplicationsRoot");
                if (string.IsNullOrEmpty(root))
                    root = "App_Data/WebApplications";
                string appRoot = System.Web.HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory;
                if (root.StartsWith("~"))
                    root = root.Substring(1).TrimStart('/');
                root = Path.GetFullPath(Path.Combine(appRoot, root));
                Directory.CreateDirectory(root);
                return root;
            }
        }

        /// <summary>
        /// The location of the web site that serves the port of the binding on this machine, or
        /// an empty string with the reason in status for another machine.
        /// </summary>
        public static string GetIISLocation(string host, string binding, out string status)
        {
            status = string.Empty;
            if (IsIISAvailable(host, binding))
                return string.Format(SiteLocation, host);
            status = string.Format("No web server is reachable on {0}.", host);
            return string.Empty;
        }

        /// <summary>
        /// The physical folder of a location: the root folder for the site's root.
        /// </summary>
        public static bool GetPhysicalPath(string iisPath, out string physicalPath, out string status)
        {
            status = string.Empty;
            physicalPath = RootFolder;
            int root = iisPath.IndexOf("/Root", StringComparison.OrdinalIgnoreCase);
            if (root < 0)
            {
                status = "Unknown location " + iisPath;
                return false;
            }
            string rest = iisPath.Substring(root + 5).Trim('/');
            if (rest.Length > 0)
                physicalPath = Path.Combine(physicalPath, rest);
            return true;
        }

        /// <summary>
        /// Records a virtual directory below the parent location; its folder is the given one
        /// or, when none is given, the folder of that name under the root folder.
        /// </summary>
        public static bool CreateVirtualDirectory(string parentPath, string name, string physicalPath, string host, string appPool, bool isApplication, bool allowScripts, out string status)
        {
            status = string.Empty;
            if (string.IsNullOrEmpty(name))
            {
                status = "A virtual directory needs a name.";
                return false;
            }
            if (string.IsNullOrEmpty(physicalPath))
                physicalPath = Path.Combine(RootFolder, name);
            XmlDocument record = LoadRecord();
            XmlElement entry = FindEntry(record, name);
            if (entry == null)
            {
                entry = record.CreateElement("VirtualDirectory");
                record.DocumentElement.AppendChild(entry);
            }
            entry.SetAttribute("Name", name);
            entry.SetAttribute("Path", physicalPath);
            entry.SetAttribute("ApplicationPool", appPool ?? string.Empty);
            Directory.CreateDirectory(physicalPath);
            record.Save(RecordPath);
            return true;
        }

        /// <summary>
        /// Removes the record of a virtual directory; its folder stays.
        /// </summary>
        public static bool DeleteVirtualDirectory(string parentPath, string name, out string status)
        {
            status = string.Empty;
            XmlDocument record = LoadRecord();
            XmlElement entry = FindEntry(record, name);
            if (entry == null)
            {
                status = string.Format("The virtual directory {0} does not exist.", name);
                return false;
            }
            record.DocumentElement.RemoveChild(entry);
            record.Save(RecordPath);
            return true;
        }

        /// <summary>
        /// True for this machine, whatever the port.
        /// </summary>
        public static bool IsIISAvailable(string host, string binding)
        {
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || host == "127.0.0.1";
        }

        /// <summary>
        /// The application pool recorded for the virtual directory of a folder.
        /// </summary>
        public static string GetApplicationPoolForWebDirectory(string path)
        {
            foreach (XmlElement entry in LoadRecord().DocumentElement.ChildNodes)
            {
                if (string.Equals(entry.GetAttribute("Path"), path, StringComparison.OrdinalIgnoreCase))
                    return entry.GetAttribute("ApplicationPool");
            }
            return "DefaultAppPool";
        }

        private static string RecordPath
        {
            get { return Path.Combine(RootFolder, RecordFileName); }
        }

        private static XmlDocument LoadRecord()
        {
            XmlDocument record = new XmlDocument();
            if (File.Exists(RecordPath))
                record.Load(RecordPath);
            else
                record.LoadXml("<VirtualDirectories/>");
            return record;
        }

        private static XmlElement FindEntry(XmlDocument record, string name)
        {
            foreach (XmlElement entry in record.DocumentElement.ChildNodes)
            {
                if (string.Equals(entry.GetAttribute("Name"), name, StringComparison.OrdinalIgnoreCase))
                    return entry;
            }
            return null;
        }
    }
}
