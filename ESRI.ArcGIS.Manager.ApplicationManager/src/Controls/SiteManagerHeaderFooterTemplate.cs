/*
 * Builds the header and footer rows of the paged site list from values fixed at construction. As a
 * header it emits a pager row and a sortable column header row when there are sites, or a two-line
 * message row when there are none. As a footer it emits only the pager row, and nothing at all
 * when there are no sites. The pager and sort cells carry onclick handlers that call client-side
 * SiteManager functions with a page index or a sort field. The permissions column appears only
 * outside ArcIMS mode and only when a security helper is present, the same test
 * SiteManagerItemTemplate uses per site.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    public class SiteManagerHeaderFooterTemplate : ITemplate {
        private bool _hasSites;
        /// <summary>
        /// Read from AppSettings in the constructor. When true, the permissions column is left out.
        /// </summary>
        private bool isArcIMSManager = false;
        /// <summary>
        /// Zero-based index of the page shown. The previous link is disabled at 0, and the next
        /// link at _PageCount - 1.
        /// </summary>
        private int _PageNumber;
        private int _PageCount;
        private int _PageSize;
        private int _TotalItems;
        private bool _isHeader;
        /// <summary>
        /// May be null. A null helper also drops the permissions column.
        /// </summary>
        ISecurityHelper _securityHelper;
                
        public SiteManagerHeaderFooterTemplate(bool hasSites, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader, ISecurityHelper securityHelper) {
            _hasSites = hasSites ;
            _PageNumber = pageNum;
            _PageCount = pageCount;
            _PageSize = pageSize;
            _TotalItems = totalItems;
            _isHeader = isHeader;
            isArcIMSManager = AppSettings.IsArcIMSWebManager;
            _securityHelper = securityHelper;
        }

        /// <summary>
        /// Adds one or two rows to the container, chosen by the header or footer role and by
        /// whether any sites exist.
        /// </summary>
        public void InstantiateIn(Control container)
        {
            // bind the template to a table row
            if (_isHeader)
            {
                if (_hasSites)
                {
                    container.Controls.Add(CreatePagerRow());
                    container.Controls.Add(CreateHeaderRow());
                }
                else
                {
                    container.Controls.Add(CreateNoSitesRow());
                }
            }
            else {
                if (_hasSites )
                {
                    container.Controls.Add(CreatePagerRow());
                }
            }
        } 

        /// <summary>
        /// Uses a header cell so the message sits in the table's header. The inner div resets the
        /// bold header font to normal, and the two localized lines are separated by a line break.
        /// </summary>
        private TableRow CreateNoSitesRow() {
            TableHeaderRow headerRow = new TableHeaderRow();
            TableHeaderCell cell = new TableHeaderCell();
            cell.HorizontalAlign = HorizontalAlign.Left;

            HtmlGenericControl parent = new HtmlGenericControl("div");
            parent.Style[HtmlTextWriterStyle.FontWeight] = "normal";

            Label label = new Label();
            label.Text = Resources.ManagerResources.NoAppsLabel1;
            parent.Controls.Add(label);

            label = new Label();
            label.Text = Resources.ManagerResources.NoAppsLabel2;
            parent.Controls.Add(new LiteralControl("<br />"));
            parent.Controls.Add(label);

            cell.Controls.Add(parent);

            headerRow.Cells.Add(cell);
            return headerRow;
        }

        /// <summary>
        /// Column order must match the cells SiteManagerItemTemplate creates for each site: name,
        /// URL, optional permissions, edit, delete.
        /// </summary>
        private TableRow CreateHeaderRow() {
            TableHeaderRow headerRow = new TableHeaderRow();
            

            TableHeaderCell cell = new TableHeaderCell();
            cell = new TableHeaderCell();
            cell.CssClass = "list-header";
            cell.Style["width"] = "150px";
            cell.Text = Resources.ManagerResources.Name;
            cell.Style[HtmlTextWriterStyle.TextDecoration] = "underline";
            cell.Style[HtmlTextWriterStyle.Cursor] = "pointer";
            // Sorting is handed to client script with the field name. Only the Name and Url
            // columns are sortable.
            cell.Attributes["onclick"] = "SiteManager.SortSites('Name');";
            headerRow.Cells.Add(cell);

            cell = new TableHeaderCell();
            cell.CssClass = "list-header";
            cell.Text = Resources.ManagerResources.URL;
            cell.Style[HtmlTextWriterStyle.TextDecoration] = "underline";
            cell.Style[HtmlTextWriterStyle.Cursor] = "pointer";
            cell.Attributes["onclick"] = "SiteManager.SortSites('Url');";
            headerRow.Cells.Add(cell);

            // Same condition the item template uses for its permissions cell, so the header and
            // the site rows keep the same column count.
            if ( !isArcIMSManager && _securityHelper != null )
            {
                cell = new TableHeaderCell();
                cell.CssClass = "list-header";
                cell.Style["width"] = "30px";
                cell.Text = Resources.ManagerResources.Permissions;
                headerRow.Cells.Add(cell);
            }
            
            cell = new TableHeaderCell();
            cell.CssClass = "list-header";
            cell.Style["width"] = "30px";
            cell.Text = Resources.ManagerResources.Edit;
            headerRow.Cells.Add(cell);

            cell = new TableHeaderCell();
            cell.CssClass = "list-header";
            cell.Style["width"] = "30px";
            cell.Text = Resources.ManagerResources.Delete;
            headerRow.Cells.Add(cell);

            return headerRow;
        }

        /// <summary>
        /// Renders "&lt;&lt;", a "start - end of total" label and "&gt;&gt;" in one right-aligned
        /// cell.
        /// </summary>
        private TableRow CreatePagerRow() {
            TableRow row = new TableRow();
            row.HorizontalAlign = HorizontalAlign.Right;

            TableCell cell = new TableCell();
            // Spans five columns, the widest layout, which is the one that includes permissions.
            cell.ColumnSpan = 5;

            HyperLink link = new HyperLink();
            // HtmlEncode turns the angle brackets into entities, so they display as text instead
            // of being read as markup.
            link.Text = HttpUtility.HtmlEncode("<<");
            if (_PageNumber == 0)
            {
                link.Enabled = false;
                link.Attributes["style"] = "cursor:default";
            }
            else
            {
                // The link has no URL, and the trailing return false stops any navigation. Client
                // script loads the page index one lower.
                link.Attributes["onclick"] = string.Format("SiteManager.GoToPage({0});return false;", _PageNumber - 1);
                link.Attributes["style"] = "cursor:pointer";
            }
            cell.Controls.Add(link);
            
            Label label = new Label();
            // Example: page 2, size 10 and 25 items give start 21 and end 30. End is then clamped
            // to 25, shown as "21 - 25 of 25".
            int start = (_PageNumber * _PageSize) + 1;
            int end = start + (_PageSize - 1);
            end = end > _TotalItems ? _TotalItems : end;
            // The placeholders are ordered so the localized "of" word sits between the end value
            // and the total.
            label.Text = string.Format("{0} - {1} {3} {2}", start, end, _TotalItems, Resources.ManagerResources.Of);
            cell.Controls.Add(label);

            link = new HyperLink();
            link.Text = HttpUtility.HtmlEncode(">>");
            // Also true when _PageCount is 0 or 1, so the next link is disabled whenever there is
            // only one page.
            if (_PageNumber >= _PageCount - 1)
            {
                link.Enabled = false;
                link.Attributes["style"] = "cursor:default";
            }
            else
            {
                link.Attributes["onclick"] = string.Format("SiteManager.GoToPage({0});return false;", _PageNumber + 1);
                link.Attributes["style"] = "cursor:pointer";
            }
            cell.Controls.Add(link);

            row.Cells.Add(cell);
            return row;
        }
    }
}
