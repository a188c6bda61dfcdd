/*
 * Splits a callback argument into a NameValueCollection. For example, "a=1&b&c=x%26y+z" gives
 * a="1", b="" and c="x&y z".
 */
using System.Collections.Specialized;
using System.Web;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// Helpers for callback arguments.
    /// </summary>
    public static class CallbackUtility
    {
        /// <summary>
        /// Parses "a=b&amp;c=d" into names and values, unescaping both.
        /// </summary>
        public static NameValueCollection ParseStringIntoNameValueCollection(string argument)
        {
            NameValueCollection values = new NameValueCollection();
            if (string.IsNullOrEmpty(argument))
                return values;
            // The split happens before decoding, so an encoded "%26" stays inside its value. Empty
            // pieces from "&&" are skipped.
            foreach (string pair in argument.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int index = pair.IndexOf('=');
                // Only the first '=' separates the name, so "x=1=2" gives x="1=2".
                string name = index < 0 ? pair : pair.Substring(0, index);
                string value = index < 0 ? string.Empty : pair.Substring(index + 1);
                // A repeated name is appended rather than replaced, and its indexer then returns
                // the values joined by commas, such as "1,2".
                values.Add(HttpUtility.UrlDecode(name), HttpUtility.UrlDecode(value));
            }
            return values;
        }
    }
}
