// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.Display.Graphics namespace: the
// templates that show a table's rows as text and HTML. Only the members that the project's code
// calls.
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;

namespace ESRI.ArcGIS.ADF.Web.Display.Graphics
{
    /// <summary>
    /// A layer of graphics held in a table; here only its row templates.
    /// </summary>
    public class GraphicsLayer
    {
        /// <summary>
        /// A format string that shows a row as an HTML table of column name and value, {i} standing
        /// for column i; the header row takes the given color where highlight is set.
        /// </summary>
        public static string GetContentsTemplate(DataTable table, bool includeHiddenColumns, Color headerColor, bool highlightHeader)
        {
            StringBuilder sb = new StringBuilder("<table>");
            for (int i = 0; i < table.Columns.Count; i++)
            {
                string name = HttpUtility.HtmlEncode(table.Columns[i].ColumnName).Replace("{", "{{").Replace("}", "}}");
                string style = highlightHeader && !headerColor.IsEmpty ? " style=\"background-color:" + ColorTranslator.ToHtml(headerColor) + "\"" : "";
                sb.AppendFormat("<tr><td{0}>{1}</td><td>{{{2}}}</td></tr>", style, name, i);
            }
            return sb.Append("</table>").ToString();
        }

        /// <summary>
        /// A format string that names a row by its first column.
        /// </summary>
        public static string GetTitleTemplate(DataTable table, bool includeHiddenColumns)
        {
            return table.Columns.Count > 0 ? "{0}" : string.Empty;
        }
    }
}
