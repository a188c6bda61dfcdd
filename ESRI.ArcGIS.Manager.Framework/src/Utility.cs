using System.IO;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Xml;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Helper methods shared by the manager's pages and classes.
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Returns the value of the node's attribute, or an empty string when the node does not have it.
        /// </summary>
        public static string GetXmlAttribute(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null)
                return string.Empty;
            XmlAttribute attribute = node.Attributes[attributeName];
            return attribute == null ? string.Empty : attribute.Value;
        }

        /// <summary>
        /// Returns the exception as a JSON object literal with its type and message, and its stack
        /// trace where EnableDetailedMessagesOnClient is set.
        /// </summary>
        public static string GetExceptionAsJSON(Exception ex)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["type"] = ex.GetType().FullName;
            json["message"] = ex.Message;
            if (AppSettings.EnableDetailedMessagesOnClient)
                json["stackTrace"] = ex.StackTrace ?? string.Empty;
            return new JavaScriptSerializer().Serialize(json);
        }

        /// <summary>
        /// Escapes a string so that it can stand inside a single or double quoted javascript
        /// literal within a script block.
        /// </summary>
        public static string MakeStringJavascriptSafe(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '<': sb.Append("\\x3C"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Finds a control of the page by its UniqueID.
        /// </summary>
        public static Control FindControl(string uniqueId, Page page)
        {
            return page == null || string.IsNullOrEmpty(uniqueId) ? null : page.FindControl(uniqueId);
        }

        /// <summary>
        /// The help file of the current culture as a path from the application's root, e.g.
        /// "/Help/en/index.htm".
        /// </summary>
        public static string GetHelpFileLocation()
        {
            return AppSettings.HelpFilePath.TrimStart('~');
        }

        /// <summary>
        /// The version of the web framework that the manager and its applications use.
        /// </summary>
        public static string GetADFVersion()
        {
            return typeof(ESRI.ArcGIS.ADF.Identity).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// The version (major.minor) of the web controls that a web application's page registers,
        /// from the page's Register directives or else its web.config; the manager's own version
        /// when neither names one.
        /// </summary>
        public static string GetVersionOfAdfInWebApplication(string webSitePhysicalPath, string aspxFileName)
        {
            string text = File.Exists(Path.Combine(webSitePhysicalPath, aspxFileName)) ? File.ReadAllText(Path.Combine(webSitePhysicalPath, aspxFileName)) : string.Empty;
            string webConfig = Path.Combine(webSitePhysicalPath, "web.config");
            if (File.Exists(webConfig))
                text += File.ReadAllText(webConfig);
            Match match = Regex.Match(text, @"ESRI\.ArcGIS\.ADF\.Web\.UI\.WebControls\s*,\s*Version\s*=\s*(\d+\.\d+)", RegexOptions.IgnoreCase);
            if (match.Success)
                return match.Groups[1].Value;
            Version version = new Version(GetADFVersion());
            return string.Format("{0}.{1}", version.Major, version.Minor);
        }

        /// <summary>
        /// The language of a web application's page (its Page directive), C# when it names none.
        /// </summary>
        public static string GetLanguageUsedInWebApplication(string webSitePhysicalPath, string aspxFileName)
        {
            string aspx = Path.Combine(webSitePhysicalPath, aspxFileName);
            if (File.Exists(aspx))
            {
                Match match = Regex.Match(File.ReadAllText(aspx), @"<%@\s*Page[^>]*\sLanguage\s*=\s*""([^""]*)""", RegexOptions.IgnoreCase);
                if (match.Success)
                    return match.Groups[1].Value;
            }
            return "C#";
        }

        /// <summary>
        /// The name of a web application's images folder as it is spelled on disk; "images" when
        /// it has none.
        /// </summary>
        public static string GetImagesSubFolder(string webSitePhysicalPath)
        {
            if (Directory.Exists(webSitePhysicalPath))
            {
                foreach (string folder in Directory.GetDirectories(webSitePhysicalPath))
                {
                    string name = Path.GetFileName(folder);
                    if (string.Equals(name, "images", StringComparison.OrdinalIgnoreCase))
                        return name;
                }
            }
            return "images";
        }
    }
}
