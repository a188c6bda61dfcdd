using System.Linq;
using System.Web;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Pieces of HTML forms that several pages share.
    /// </summary>
    internal static class HtmlUtils
    {
        /// <summary>Writes a form row with a localized label and a text area holding the value.</summary>
        public static void WriteTextArea(HtmlFormatter formatter, string labelKey, string name, string value, string rows, string cols)
        {
            formatter.WriteLine(string.Format("<tr valign=\"top\"><td>{0}</td><td><textarea name=\"{1}\" rows=\"{2}\" cols=\"{3}\">{4}</textarea></td></tr>",
                formatter.GetString(labelKey), name, rows, cols, RestUtils.EscapeFormat(value)));
        }
    }

    /// <summary>
    /// Writes the links from the REST home to the page: one for each level of the path.
    /// </summary>
    internal static class BreadcrumbWriter
    {
        /// <summary>Writes "Home > services > folder > service > ..." with a link on each level.</summary>
        public static void Write(RequestHandler handler)
        {
            string path = handler.ServicesPath;
            handler.Write(string.Format("<div class=\"breadcrumbs\"><a href=\"{0}\">Home</a> &gt; <a href=\"{1}\">services</a>", handler.ApplicationPath + "/", path));
            foreach (string segment in handler.RawRestUri.Split('/').Where(s => s.Length > 0))
            {
                path += "/" + HttpUtility.UrlPathEncode(segment);
                handler.Write(string.Format(" &gt; <a href=\"{0}\">{1}</a>", path, HttpUtility.HtmlEncode(segment)));
            }
            handler.Write("</div>\n");
        }

        public static void WriteGPTaskBreadcrumbs(RequestHandler handler)
        {
            Write(handler);
        }

        public static void WriteImageServerBreadcrumbs(RequestHandler handler)
        {
            Write(handler);
        }
    }
}
