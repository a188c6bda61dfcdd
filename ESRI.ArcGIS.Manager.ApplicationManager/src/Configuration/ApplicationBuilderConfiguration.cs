/*
 * Keeps the application builder defaults (host, port, HTTP scheme, internet host and SSL port) in
 * an XML file and reads or rewrites that file with XmlSerializer. The file's path comes from a
 * configured application path mapped to a physical one. ApplicationBuilderSettings carries the
 * values. ApplicationBuilderConfiguration loads a fresh copy on every property read and writes the
 * whole object back on save. Reads and saves share one static lock, so within this process a read
 * never overlaps a save made through this class.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Web;

using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Configuration
{
    	/// <summary>
        /// Represents the application builder default settings: hosts, ports and http scheme.
        /// </summary>
        [XmlRoot("ApplicationBuilderSettings")]        
        public class ApplicationBuilderSettings
        {            
            /// <summary>
            /// These field initializers are the defaults. XmlSerializer builds the object through
            /// the parameterless constructor, so any element missing from the file keeps its
            /// initial value.
            /// </summary>
            string _DefaultHost = System.Environment.MachineName;

            [XmlElement]
            public string DefaultHost
            {
                get { return _DefaultHost; }
                set { _DefaultHost = value; }
            }

            int _DefaultPort = 80;

            [XmlElement]
            public int DefaultPort
            {
                get { return _DefaultPort; }
                set { _DefaultPort = value; }
            }

            /// <summary>
            /// The default holds the "://" separator as well as the scheme name.
            /// </summary>
            string _DefaultHttpScheme = "http://";

            [XmlElement]
            public string DefaultHttpScheme
            {
                get { return _DefaultHttpScheme; }
                set { _DefaultHttpScheme = value; }
            }

            string _DefaultInternetHost = System.Environment.MachineName;

            [XmlElement]
            public string DefaultInternetHost
            {
                get { return _DefaultInternetHost; }
                set { _DefaultInternetHost = value; }
            }

            int _DefaultSSLPort = 443;

            [XmlElement]
            public int DefaultSSLPort
            {
                get { return _DefaultSSLPort; }
                set { _DefaultSSLPort = value; }
            }
        }

        /// <summary>
        /// Handles reading and writing the application builder configuration.
        /// </summary>
        public class ApplicationBuilderConfiguration
        {
            /// <summary>
            /// Guards only this class's own reads and writes of the file, within one process.
            /// </summary>
            static object m_LockObject = new object();

            /// <summary>
            /// The file is opened with FileMode.Open, so a missing file throws
            /// FileNotFoundException to the caller. Nothing is cached between calls.
            /// </summary>
            private static ApplicationBuilderSettings GetApplicationBuilderConfiguration()
            {
                string sConfigPath = AppSettings.ApplicationBuilderConfigFile;
                string sPhyPath = AppSettings.MapPath(sConfigPath);
                ApplicationBuilderSettings settings = null;
                lock (m_LockObject)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ApplicationBuilderSettings));
                    using (FileStream oStream = new FileStream(sPhyPath, FileMode.Open))
                    {
                        settings = (ApplicationBuilderSettings)serializer.Deserialize(oStream);
                        oStream.Close();
                    }
                }
                return settings;
            }

            /// <summary>
            /// Gets the application builder settings read from the configuration file
            /// </summary>
            public static ApplicationBuilderSettings ApplicationBuilderSettings
            {
                // Each read goes to disk and returns a new object. Changes to the returned
                // instance are lost unless it is passed to SaveApplicationBuilderSettings.
                get
                {
                    return GetApplicationBuilderConfiguration();
                }
            }

            public static void SaveApplicationBuilderSettings(ApplicationBuilderSettings _appBuilderSettings)
            {
                string sConfigPath = AppSettings.ApplicationBuilderConfigFile;
                string sPhyPath = AppSettings.MapPath(sConfigPath);

                XmlSerializer serializer = new XmlSerializer(typeof(ApplicationBuilderSettings));
                XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
                // Mapping the empty prefix to an empty namespace stops the serializer from writing
                // the xsi and xsd declarations on the root element.
                xsn.Add("", "");

                lock (m_LockObject)
                {
                    // StreamWriter on a path creates the file or truncates an existing one, so the
                    // saved object replaces the whole file.
                    using (StreamWriter oStream = new StreamWriter(sPhyPath))
                    {
                        serializer.Serialize(oStream, _appBuilderSettings, xsn);
                        oStream.Close();
                    }
                }
            }
        }
}
