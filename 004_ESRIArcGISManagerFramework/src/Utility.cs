using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Helper methods shared by the manager's pages and classes.
    /// </summary>
    public static class Utility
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
    }
}
