/*
 * Renders one site of the site list per InstantiateIn call, as two table rows. The summary row
 * holds the name, a URL link, an optional permissions lock, and edit and delete icons. The detail
 * row starts hidden and holds a preview image, the site's properties, message labels, and rename,
 * copy, restart, update and cancel buttons. A counter walks the site list, so the hosting control
 * must call InstantiateIn once per site, in list order. Element ids embed the site ID, and every
 * action is an onclick that calls a SiteManager script function with that ID.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using ESRI.ArcGIS.Manager.Framework;
using System.Drawing;
using Image = System.Web.UI.WebControls.Image;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    public class SiteManagerItemTemplate : ITemplate
    {
        private List<Site> _sites;
        /// <summary>
        /// Index of the next site to render, advanced at the end of each InstantiateIn. A call made
        /// after the last site indexes past the list and throws.
        /// </summary>
        private int ctr = 0;
        bool isArcIMSManager = false;

        /// <summary>
        /// Static, so all instances share it. Each constructor call replaces the helper that every
        /// existing instance uses.
        /// </summary>
        static ISecurityHelper _securityHelper;
        /// <summary>
        /// Recomputed for each site only outside ArcIMS mode when a helper is present. Otherwise it
        /// keeps its previous value, which starts as false.
        /// </summary>
        private bool _isSecurityEnabled = false;

        public SiteManagerItemTemplate(List<Site> sites, ISecurityHelper securityHelper)
        {
            _sites = sites;
            isArcIMSManager = AppSettings.IsArcIMSWebManager;
            _securityHelper = securityHelper;
        }
        

        public void InstantiateIn(Control container)
        {
            Site _site = _sites[ctr];

            // The same test later decides whether the permissions cell is added, so the lock image
            // always reflects the state computed here for this site.
            if (!isArcIMSManager)
            {
                if (_securityHelper != null)
                {
                    _isSecurityEnabled = _securityHelper.IsSecurityEnabled(_site);
                }
            }

            HtmlTableRow container_site_tr = new HtmlTableRow();
            // Server-side ID of the summary row. Client script reaches the row and its child
            // elements through ids built from the same site ID.
            container_site_tr.ID = string.Format("SiteRow_{0}", _site.ID);
            container_site_tr.Attributes["oncontextmenu"] = "SiteManager.ShowContextMenu(event);return false;";


            // First cell: the expand icon, the name label, and a hidden textbox holding the name
            // for in-place editing.
            HtmlTableCell container_site_tr_td = new HtmlTableCell();
            container_site_tr_td.Attributes["class"] = "list-item";
            Image toggleImage = new Image();
            toggleImage.Attributes["id"] = string.Format("SiteManager_ToggleImage_{0}",_site.ID);
            toggleImage.ImageUrl = "~/Framework/images/expand.gif";
            toggleImage.Attributes["style"] = "cursor:pointer; vertical-align:middle;";
            // Hands the clicked image and the site ID to client script. The hidden detail table it
            // relates to has an id built from the same site ID.
            toggleImage.Attributes["onclick"] = String.Format("SiteManager.ToggleSiteDetail(this,'{0}')",_site.ID);
            container_site_tr_td.Controls.Add(toggleImage);
            
            Label name = new Label();
            name.CssClass = "field";
            name.Attributes["id"] = string.Format("SiteManager_Label_{0}",_site.ID);
            name.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
            name.Text = _site.Name;
            container_site_tr_td.Controls.Add(name);
            
            // Starts hidden with the current name, like the Update and Cancel buttons in the
            // detail row. Key presses are routed to client script.
            TextBox textBox = new TextBox();
            textBox.Attributes["id"] = string.Format("SiteManager_TextBox_{0}", _site.ID);
            textBox.Style[HtmlTextWriterStyle.Display] = "none;";
            textBox.Style[HtmlTextWriterStyle.Width] = "150px";
            textBox.Style[HtmlTextWriterStyle.VerticalAlign]  = "middle";
            textBox.Attributes["onkeypress"] = "SiteManager.CaptureKeyStrokes(event);";
            textBox.Text = _site.Name;
            container_site_tr_td.Controls.Add(textBox);

            container_site_tr.Cells.Add(container_site_tr_td);

            container_site_tr_td = new HtmlTableCell();
            container_site_tr_td.Attributes["class"] = "list-item";
            HyperLink link = new HyperLink();
            // The link target adds the start page and resetSession=true. The visible text is the
            // bare site URL without a start page.
            link.NavigateUrl = string.Format("{0}{1}", GetSiteUrl(_site, true),"?resetSession=true");
            link.Target = "_blank";
            link.Attributes["id"] = string.Format("SiteManager_Link_{0}",_site.ID);
            link.Text = GetSiteUrl(_site, false);
            container_site_tr_td.Controls.Add(link);
            container_site_tr.Cells.Add(container_site_tr_td);

            // Adds a permissions cell only under the same condition as the header's Permissions
            // column, keeping the column count aligned.
            if (!isArcIMSManager)
            {
                if (_securityHelper != null)
                {
                    container_site_tr_td = new HtmlTableCell();
                    container_site_tr_td.Attributes["align"] = "center";
                    container_site_tr_td.Attributes["class"] = "list-item";
                    Image permissions = new Image();
                    permissions.ImageUrl = getLockImage(_site);
                    permissions.Attributes["id"] = string.Format("ServiceRow_EditPermissions_{0}",_site.ID);
                    permissions.ToolTip = Resources.ManagerResources.Permissions;
                    // Permission editing, like edit and delete below, passes only the site ID to
                    // client script.
                    permissions.Attributes["onclick"] = string.Format("SiteManager.EditSecurityOnSite('{0}');", _site.ID);
                    permissions.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                    container_site_tr_td.Controls.Add(permissions);
                    container_site_tr.Cells.Add(container_site_tr_td);
                }
            }
            

            container_site_tr_td = new HtmlTableCell();
            container_site_tr_td.Attributes["align"] = "center";
            container_site_tr_td.Attributes["class"] = "list-item";
            Image editImage = new Image();
            editImage.ImageUrl = "~/Framework/images/edit_16x16.gif";
            editImage.ToolTip = Resources.ManagerResources.Edit;
            editImage.Attributes["id"] = string.Format("{0}_EditBtn", _site.ID);            
            editImage.Attributes["onclick"] = string.Format("SiteManager.EditSite('{0}')", _site.ID);
            editImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
            container_site_tr_td.Controls.Add(editImage);
            container_site_tr.Cells.Add(container_site_tr_td);

            container_site_tr_td = new HtmlTableCell();
            container_site_tr_td.Attributes["align"] = "center";
            container_site_tr_td.Attributes["class"] = "list-item";
            Image deleteImage = new Image();
            deleteImage.ImageUrl = "~/Modules/Applications/images/delete_16x16.gif";
            deleteImage.ToolTip = Resources.ManagerResources.Delete;
            deleteImage.Attributes["onclick"] = string.Format("SiteManager.DeleteSite('{0}')",_site.ID);
            deleteImage.Attributes["id"] = string.Format("{0}_DeleteBtn", _site.ID);
            deleteImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
            container_site_tr_td.Controls.Add(deleteImage);
            container_site_tr.Cells.Add(container_site_tr_td);

            container_site_tr.Cells.Add(container_site_tr_td);
            container.Controls.Add(container_site_tr);


            HtmlTableRow container_site_tr_detail = new HtmlTableRow();
            // Second row for each site. Its single cell spans five columns and holds a table kept
            // hidden with display:none.
            container_site_tr_detail.ID = string.Format("Detail_SiteRow_{0}", _site.ID);
            container_site_tr_detail.Attributes["oncontextmenu"] = "SiteManager.ShowContextMenu(event);return false;";
            

            HtmlTableCell container_site_tr_detail_td = new HtmlTableCell();
            container_site_tr_detail_td.ColSpan = 5;
            HtmlTable container_site_table = new HtmlTable();
            container_site_table.Attributes["style"] = "display:none";
            container_site_table.Attributes["id"] = string.Format("SiteManager_DetailTable_{0}",_site.ID);

            HtmlTableRow container_site_tr_detail_table_tr = new HtmlTableRow();
            HtmlTableCell container_site_tr_detail_table_tr_td = new HtmlTableCell();
            
            HyperLink previewLink = new HyperLink();
            // Clicking the preview calls the same edit script as the edit icon. The link has no
            // URL of its own.
            previewLink.Attributes["onclick"] = string.Format("SiteManager.EditSite('{0}')", _site.ID);
            Image preview = new Image();
            preview.ImageUrl = GetSitePreviewImageUrl(_site);
            preview.Width=150;
            preview.ToolTip = Resources.ManagerResources.Edit;
            previewLink.Controls.Add(preview);

            container_site_tr_detail_table_tr_td.Controls.Add(previewLink);
            container_site_tr_detail_table_tr.Cells.Add(container_site_tr_detail_table_tr_td);

            container_site_tr_detail_table_tr_td = new HtmlTableCell();
            container_site_tr_detail_table_tr_td.VAlign = "top";
            // A two-column table: bold localized captions on the left and the site's values on the
            // right. It ends with two full-width message rows and a full-width button row, each
            // spanning both columns.
            HtmlTable nestedTable = new HtmlTable();
            nestedTable.Attributes["id"] = string.Format("NestedDetailTable_{0}", _site.ID);
            HtmlTableRow row = new HtmlTableRow();
            HtmlTableCell cell = new HtmlTableCell();
            Label detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.Description;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = _site.Description;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.HostPrompt;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = _site.Host;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.Author;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = _site.Author;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.DateModified;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            // Convert.ToString formats the value with the server's current culture settings.
            detailCaption.Text = Convert.ToString(_site.LastModified);
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.PortPrompt;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Convert.ToString(_site.Port);
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            detailCaption = new Label();
            detailCaption.Text = Resources.ManagerResources.PathPrompt;
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            detailCaption = new Label();
            // Unlike the other value labels, this one carries an id built from the site ID, so
            // client script can address it.
            detailCaption.Attributes["id"] = string.Format("SiteManager_Path_{0}", _site.ID);
            detailCaption.Text = _site.Path;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);

            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.ColSpan = 2;
            detailCaption = new Label();
            // An empty red label, and below it an empty green label. Their site-specific ids let
            // client script write error and status text for this site.
            detailCaption.Attributes["id"] = string.Format("SiteManager_DetailError_{0}", _site.ID);
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            detailCaption.ForeColor = Color.Red;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.ColSpan = 2;
            detailCaption = new Label();
            detailCaption.Attributes["id"] = string.Format("SiteManager_DetailInfo_{0}", _site.ID);
            detailCaption.CssClass = "caption";
            detailCaption.Font.Bold = true;
            detailCaption.ForeColor = Color.Green;
            cell.Controls.Add(detailCaption);
            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            row = new HtmlTableRow();
            
            cell = new HtmlTableCell();
            cell.ColSpan = 2;
            // Rename, Copy and Restart start visible, while Update and Cancel start hidden. Each
            // onclick ends with return false so the button element does not submit the form.
            HtmlButton renameBtn = new HtmlButton();
            renameBtn.Attributes["id"] = String.Format("SiteManager_RenameButton_{0}", _site.ID);
            renameBtn.Attributes["class"] = "button";
            renameBtn.InnerText = Resources.ManagerResources.Rename;
            renameBtn.Attributes["onclick"] = string.Format("SiteManager.RenameSite('{0}');return false;",_site.ID);
            renameBtn.Style[HtmlTextWriterStyle.Width] = "75px";
            cell.Controls.Add(renameBtn);
            cell.Controls.Add(new LiteralControl("&nbsp;"));
                        
            HtmlButton copyBtn = new HtmlButton();
            copyBtn.Attributes["id"] = String.Format("SiteManager_CopyButton_{0}", _site.ID);
            copyBtn.Attributes["class"] = "button";
            copyBtn.InnerText = Resources.ManagerResources.Copy;
            copyBtn.Attributes["onclick"] = string.Format("SiteManager.ShowCopyWebApplicationDialog('{0}');return false;", _site.ID);
            copyBtn.Style[HtmlTextWriterStyle.Width] = "75px";
            cell.Controls.Add(copyBtn);
            cell.Controls.Add(new LiteralControl("&nbsp;"));
                        
            HtmlButton restartBtn = new HtmlButton();
            restartBtn.Attributes["id"] = String.Format("SiteManager_RestartButton_{0}", _site.ID);
            restartBtn.Attributes["class"] = "button";
            restartBtn.InnerText = Resources.ManagerResources.Restart;
            restartBtn.Attributes["onclick"] = string.Format("SiteManager.RestartSite('{0}'); return false;", _site.ID);
            restartBtn.Style[HtmlTextWriterStyle.Width] = "75px";
            cell.Controls.Add(restartBtn);
            cell.Controls.Add(new LiteralControl("&nbsp;"));
                        
            HtmlButton updateBtn = new HtmlButton();
            updateBtn.Attributes["id"] = String.Format("SiteManager_UpdateButton_{0}", _site.ID);
            updateBtn.Attributes["class"] = "button";
            updateBtn.Attributes["style"] = "display:none";
            updateBtn.InnerText = Resources.ManagerResources.Update;
            updateBtn.Attributes["onclick"] = string.Format("SiteManager.UpdateSiteName('{0}'); return false;",_site.ID);
            updateBtn.Style[HtmlTextWriterStyle.Width] = "75px";
            cell.Controls.Add(updateBtn);
            cell.Controls.Add(new LiteralControl("&nbsp;"));

            HtmlButton cancelBtn = new HtmlButton();
            cancelBtn.Attributes["class"] = "button";
            cancelBtn.Attributes["style"] = "display:none";
            cancelBtn.Attributes["id"] = String.Format("SiteManager_CancelButton_{0}", _site.ID);
            cancelBtn.InnerText = Resources.ManagerResources.CancelBtn;
            cancelBtn.Attributes["onclick"] = string.Format("SiteManager.CancelRenameSite('{0}'); return false;",_site.ID); ;
            cell.Controls.Add(cancelBtn);
            

            row.Cells.Add(cell);
            nestedTable.Rows.Add(row);

            container_site_tr_detail_table_tr_td.Controls.Add(nestedTable);
            container_site_tr_detail_table_tr.Cells.Add(container_site_tr_detail_table_tr_td);

            
            container_site_table.Rows.Add(container_site_tr_detail_table_tr);
            container_site_tr_detail_td.Controls.Add(container_site_table);

            container_site_tr_detail.Cells.Add(container_site_tr_detail_td);
            
            container.Controls.Add(container_site_tr_detail);

            // Moves to the next site for the next InstantiateIn call.
            ctr++;
        }

        private string GetSiteUrl(Site site, bool addStartPage)
        {
            string host = string.IsNullOrEmpty(site.InternetHost) ? site.Host : site.InternetHost;

            int standardPort = (site.HttpScheme == "https://" ? 443 : 80);
            string port = site.Port == standardPort ? "/" : string.Format(":{0}/", site.Port);
            string startPage = string.Empty;
            if (addStartPage) startPage = string.IsNullOrEmpty(AppSettings.StartPageName) ? "default.aspx" : AppSettings.StartPageName;

            return string.Format("{0}{1}{2}{3}/{4}", site.HttpScheme, host, port, site.Name, startPage);
        }

        /// <summary>
        /// Returns the unlocked icon when security is off for the site. When security is on, it
        /// returns the locked icon if the helper reports permissions, and the problem icon
        /// otherwise. It relies on _isSecurityEnabled having been set earlier in the same
        /// InstantiateIn call.
        /// </summary>
        private string getLockImage(Site _site)
        {
            if (!_isSecurityEnabled)
            {
                return "~/Modules/Security/images/service-unlocked_16x16.gif";
            }else {
                if (_securityHelper != null && _securityHelper.HasPermissions(_site))
                {
                    return "~/Modules/Security/images/service-locked_16x16.gif";
                }
                else
                {
                    return "~/Modules/Security/images/service-problem_16x16.gif";
                }
            }
        }

        private string GetSitePreviewImageUrl(Site _site) {
            // Replaces slashes so a nested name becomes part of one file name, for example
            // "apps/map" becomes "apps_map".
            string siteName = _site.Name.Replace("/", "_");
            // The first choice includes the port: host gis1, port 80 and name apps/map give
            // gis1_80_apps_map.png under AppImagesPath. The second choice drops the port.
            string file = string.Format("{0}{1}_{2}_{3}.png", AppSettings.AppImagesPath, _site.Host, _site.Port, siteName);
            // MapPath needs a current HTTP request. The existence checks use server paths, but the
            // method returns the virtual path.
            string serverFile = HttpContext.Current.Server.MapPath(file);

            string file1 = string.Format("{0}{1}_{2}.png",AppSettings.AppImagesPath,_site.Host,siteName);
            string serverFile1 = HttpContext.Current.Server.MapPath(file1);

            if (File.Exists(serverFile))
            {
                return file;
            }
            else if (File.Exists(serverFile1))
            {
                return file1;
            }
            else
            {
                // Generic image used when neither preview file exists.
                return string.Format("~/Modules/Applications/images/MapViewer.gif");
            }
        }
    }
}
