/*
 * Maps help topic IDs to help URLs, read once from an XML file whose path comes from AppSettings.
 * The map is cached in a static field and reloaded on any access while it is null or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Collections;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Responsible for loading the mappings of help topic ids to help urls
    /// </summary>
    public class HelpTopicMappings
    {
        private HelpTopicMappings() { }

        /// <summary>
        /// Shared by all requests and filled without locking.
        /// </summary>
        static Dictionary<string, string> _helpTopicMappings = null;

        public static Dictionary<string, string> Instance
        {
            get
            {               
                // An empty map is reloaded, so a missing or empty file is read again on every
                // access.
                if (_helpTopicMappings == null || _helpTopicMappings.Count == 0)
                {
                    _helpTopicMappings = LoadHelpTopics();
                }
                return _helpTopicMappings;
            }
        }

        private static Dictionary<string, string> LoadHelpTopics()
        {
            Dictionary<string, string> helpTopicMappings = new Dictionary<string, string>();

            try
            {
                // Needs a current HTTP context to map the path; without one the exception is
                // caught and the map comes back empty.
                string helpTopicMappingFile = HttpContext.Current.Server.MapPath(AppSettings.HelpTopicMappingsFilePath);

                if (File.Exists(helpTopicMappingFile))
                {
                    XDocument xmlDoc = XDocument.Load(helpTopicMappingFile);

                    IEnumerable<XElement> helpTopicElements = from helpTopicMapping in xmlDoc.Descendants("HelpTopic")
                                                              select helpTopicMapping;

                    foreach (XElement helpTopicMapping in helpTopicElements)
                    {
                        // HelpTopic elements at any depth are read, and their "id" and "url"
                        // attributes are taken as strings.
                        string id = (string)helpTopicMapping.Attribute("id");
                        string url = (string)helpTopicMapping.Attribute("url");

                        // Entries with a missing or empty id or url are skipped; for a repeated id
                        // the first entry wins.
                        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(url) && !helpTopicMappings.ContainsKey(id))
                        {
                            helpTopicMappings.Add(id, url);
                        }
                    }
                }
            }
            catch { }

            // When an exception stops loading, the entries added before it are still returned.
            return helpTopicMappings;
        }
    }
}
