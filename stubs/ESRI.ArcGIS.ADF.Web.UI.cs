// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.UI namespace: text encoding for
// markup. Only the members that the project's code calls.
using System.Security;

namespace ESRI.ArcGIS.ADF.Web.UI
{
    /// <summary>
    /// Encodes text for XML and HTML.
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// Escapes the characters that XML and HTML give a meaning (&amp;, &lt;, &gt;, quotes).
        /// </summary>
        public string Encode(string text)
        {
            return text == null ? null : SecurityElement.Escape(text);
        }

        /// <summary>
        /// Turns the escapes that Encode writes back into their characters.
        /// </summary>
        public string Decode(string text)
        {
            return text == null ? null : text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
