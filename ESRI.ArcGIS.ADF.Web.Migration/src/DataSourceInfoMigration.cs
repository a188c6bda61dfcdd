/*
 * Reads an older XML connection file and turns each /ServerConnections/Connection element into a
 * DataSourceInfo added to a new collection. Each element's type attribute decides how the
 * definition string is built from hostName and, for non-Http ArcIMS entries, from port. Progress
 * is reported through the OnMessage event, which may have no subscribers. A missing file yields an
 * empty collection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.DataSources;
using System.IO;

namespace ESRI.ArcGIS.ADF.Web.Migration
{
    public class DataSourceInfoMigration
    {        
        public delegate void LogMessageEventHandler(string message);        
        public event LogMessageEventHandler OnMessage;

        public DataSourceInfoCollection MigrateDataSources(string old92ConnectionFilePath)
        {
            DataSourceInfoCollection collection = new DataSourceInfoCollection();
            if (File.Exists(old92ConnectionFilePath))
            {
                LogMessage(string.Format("Migrating connections in {0}.", old92ConnectionFilePath));
                XmlDocument doc = new XmlDocument();
                // With a null resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(old92ConnectionFilePath);
                XmlNodeList nodes = doc.SelectNodes("/ServerConnections/Connection");

                foreach (XmlNode node in nodes)
                {
                    string typeStr = GetXmlAttribute(node, "type");
                    string hostNameStr = GetXmlAttribute(node, "hostName");
                    string identity = GetXmlAttribute(node, "identity");
                    string definition = string.Empty;
                    // A type matching no case leaves the definition empty, but the entry is still
                    // added under that type string.
                    switch (typeStr)
                    {
                        case "ArcGIS Server Local":
                            definition = hostNameStr;
                            // Local connections drop any stored identity, so Identity.FromString
                            // receives an empty string.
                            identity = string.Empty;
                            break;
                        case "ArcGIS Server Internet":
                        case "ArcWeb Services":
                        case "OGC WMS Service":
                        case "OGC (WMS) Service":
                            definition = hostNameStr;
                            break;
                        case "ArcIMS":
                            string connectionType = GetXmlAttribute(node, "connectionType");
                            // Only an exact "Http" takes this branch. A missing connectionType
                            // reads as empty and falls to the host@port form, so hostName "map1"
                            // with port "5300" gives "map1@5300".
                            if (connectionType.CompareTo("Http") == 0)
                            {
                                definition = hostNameStr;
                            }
                            else
                            {
                                string port = GetXmlAttribute(node, "port");
                                definition = string.Format("{0}@{1}", hostNameStr, port);
                            }
                            break;
                    }
                    Identity userCredential = Identity.FromString(identity);
                    collection.Add(new DataSourceInfo(definition, userCredential, typeStr));
                    // The clone is logged without its identity attribute, which keeps credentials
                    // out of the log while leaving the source node unchanged.
                    XmlNode loggedNode = node.Clone();
                    if (loggedNode.Attributes != null && loggedNode.Attributes["identity"] != null)
                    {
                        loggedNode.Attributes.Remove(loggedNode.Attributes["identity"]);
                    }
                    LogMessage("Converted " + loggedNode.OuterXml);
                }
                LogMessage("End Migrating connections.");
            }
            return collection;
        }

        private void LogMessage(string message)
        {
            // Copying the delegate first stops an unsubscribe from nulling it between the check
            // and the call.
            LogMessageEventHandler handler = OnMessage;
            if (handler != null)
            {
                handler(message);
            }
        }

        /// <summary>
        /// Returns an empty string instead of null when the attribute is absent.
        /// </summary>
        private static string GetXmlAttribute(XmlNode node, string attribute)
        {
            if (node.Attributes[attribute] != null)
            {
                return node.Attributes[attribute].Value;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
