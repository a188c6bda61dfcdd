using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    /// <summary>
    /// The links menu of the page properties step as a table: one row per link with its text and
    /// URL, and a last empty row that adds a link. Each row's commands call the page's script
    /// functions UpdateWebSiteLink, MoveWebSiteLinkUp, MoveWebSiteLinkDown and DeleteWebSiteLinkRow
    /// with the row's index (-1 for the new row).
    /// </summary>
    public class MenuLinksGrid : Control
    {
        private MenuItemCollection _menuItems;

        /// <summary>
        /// The links shown.
        /// </summary>
        public MenuItemCollection MenuItems
        {
            get { return _menuItems; }
            set { _menuItems = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table id=\"{0}\">", ClientID);
            writer.Write("<tr><th>Text</th><th>URL</th><th></th></tr>");
            int count = _menuItems == null ? 0 : _menuItems.Count;
            for (int i = 0; i < count; i++)
            {
                RenderRow(writer, i, _menuItems[i].Text, _menuItems[i].NavigateUrl);
            }
            RenderRow(writer, -1, string.Empty, string.Empty);
            writer.Write("</table>");
        }

        private void RenderRow(HtmlTextWriter writer, int index, string text, string url)
        {
            writer.Write("<tr><td><input type=\"text\" id=\"{0}_text_{1}\" value=\"{2}\" /></td>", ClientID, index, HttpUtility.HtmlAttributeEncode(text));
            writer.Write("<td><input type=\"text\" id=\"{0}_url_{1}\" value=\"{2}\" /></td><td>", ClientID, index, HttpUtility.HtmlAttributeEncode(url));
            writer.Write("<a href=\"#\" onclick=\"UpdateWebSiteLink({0});return false;\">{1}</a>", index, index < 0 ? "Add" : HttpUtility.HtmlEncode(Resources.ManagerResources.Save));
            if (index >= 0)
            {
                writer.Write(" <a href=\"#\" onclick=\"MoveWebSiteLinkUp({0});return false;\">Up</a>", index);
                writer.Write(" <a href=\"#\" onclick=\"MoveWebSiteLinkDown({0});return false;\">Down</a>", index);
                writer.Write(" <a href=\"#\" onclick=\"DeleteWebSiteLinkRow({0});return false;\">{1}</a>", index, HttpUtility.HtmlEncode(Resources.ManagerResources.Delete));
            }
            writer.Write("</td></tr>");
        }
    }
}
