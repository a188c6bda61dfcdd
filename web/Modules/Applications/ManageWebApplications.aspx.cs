/*
 * Code-behind for the page that lists the configured web applications ("sites") and runs one
 * action on one of them per callback: copy, rename, delete, restart, upgrade, migrate all,
 * validate before editing or securing, or change the listing page. A full page load binds the
 * template list and registers a startup script that fills the client-side SiteManager object. Each
 * handler reads its arguments from the CallbackButton that raised it and appends JavaScript or
 * HTML results to that same button. Site configuration is read and written under local
 * impersonation, and web-server work runs under impersonation built with a flag set when the
 * site's host is not this machine. Successful list-changing actions re-render the sorted, paged
 * list through RefreshSitesList.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using ESRI.ArcGIS.Manager.Framework;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
using CallbackResult = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult;
using CallbackResultCollection = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection;

public partial class Applications_ManageWebApplications : ManagerWebPageBase, IRequiresSessionState {
    /// <summary>
    /// ASP.NET assigns these protected fields to the page's server controls that have matching IDs;
    /// this class only uses ScriptManager1, lstAvailableTemplates, permissionDialogPlaceHolder and
    /// SitesListingPanel directly.
    /// </summary>
    protected HtmlHead Head1;
    protected ScriptManager ScriptManager1;
    protected CallbackButton btnSwitchPageNumber;
    protected CallbackButton btnRenameSite;
    protected CallbackButton btnValidateSiteBeforeEdit;
    protected CallbackButton btnValidateSiteBeforeSecuring;
    protected CallbackButton btnDeleteSite;
    protected CallbackButton btnRestartSite;
    protected CallbackButton btnCopySite;
    protected CallbackButton btnUpgradeSite;
    protected CallbackButton btnMigrateAllSites;
    protected Label Label1;
    protected Label lblErrorInfo;
    protected Button btnYes;
    protected Button btnNo;
    protected Panel WarnBeforeEditingPanel;
    protected Button btnModalWarning;
    protected ModalPopupExtender WarnAboutEditExtender;
    protected Label Label2;
    protected Label desc;
    protected Label Label15;
    protected Literal Literal2;
    protected DropDownList lstAvailableTemplates;
    protected Image imgUgradeMigrateProgressBar;
    protected Button btnUpgradeApp;
    protected Button btnIncompatibleCancel;
    protected Panel IncompatibleWebApplicacationDialog;
    protected Image Image12;
    protected Label Label10;
    protected Image Image2;
    protected Label Label7;
    protected Image Image3;
    protected Label Label8;
    protected Image Image5;
    protected Label Label3;
    protected Image imgLockIcon;
    protected Label Label11;
    protected HtmlTableRow editPermissionsRow;
    protected Image Image4;
    protected Label Label9;
    protected Panel ApplicationsContextMenu;
    protected Button btnShowIncompatibleDialog;
    protected ModalPopupExtender IncompatibleAppDialogExtender;
    protected Label Label6;
    protected Label Label4;
    protected Image copyProgressBar;
    protected Button btnCopyOk;
    protected Button btnCopyCancel;
    protected Panel CopyWebApplicationDialogPanel;
    protected Button btnCopyWebApplicationDialogLaunch;
    protected ModalPopupExtender CopyWebApplicationDialogExtender;
    protected PlaceHolder permissionDialogPlaceHolder;
    protected Label Label12;
    protected Label Label13;
    protected Label Label14;
    protected Image migrateAppsProgress;
    protected Label lnkViewMigrateReport;
    protected Button btnMigrateAllApps;
    protected Panel UnMigratedApplicationsDialog;
    protected Button btnMigrateApplicationsDialogLaunch;
    protected ModalPopupExtender MigrateApplicationsLaunch;
    protected Label lblVerifyingSite;
    protected Label lblDeletingSite;
    protected Panel ProgressBarPanel;
    protected Button btnProgressBarDialogLaunch;
    protected ModalPopupExtender ProgressBarDialogLaunch;
    protected Image Image1;
    protected HyperLink cmdCreateApplication;
    protected Repeater dtlSites;
    protected Panel SitesListingPanel;
    protected Label lblErrMsg;
    protected HtmlForm form1;
    /// <summary>
    /// Static, so one instance is shared by every request in the application domain. Page_Load
    /// creates it by reflection only while it is still null, so a lookup that fails is tried again
    /// on the next full page load. While it stays null the permissions row is hidden and the
    /// permissions dialog is never opened.
    /// </summary>
    private static ISecurityHelper _securityHelper;

    /// <summary>
    /// Typed view of the request profile; the cast fails if Context.Profile is not a
    /// DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed view of the running application object, cast the same way.
    /// </summary>
    protected ASP.global_asax ApplicationInstance {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Adds the permissions user control to its placeholder unless the manager runs in ArcIMS mode.
    /// </summary>
    protected override void CreateChildControls() {
        base.CreateChildControls();
        if (AppSettings.IsArcIMSWebManager)
            return;

        // Clearing first keeps a second call from adding a duplicate permissions control.
        permissionDialogPlaceHolder.Controls.Clear();
        string permissionsControlPath = "~/Framework/UserControls/Permissions/Permissions.ascx";
        // Any failure loading the control is swallowed, leaving the placeholder empty so the page
        // still renders without the permissions dialog.
        try {
            Control permissionsControl = Page.LoadControl(permissionsControlPath);
            if (permissionsControl != null)
                permissionDialogPlaceHolder.Controls.Add(permissionsControl);
        } catch {
        }
    }

    /// <summary>
    /// Runs only on full page requests, because callbacks and async postbacks need only their
    /// handler's results. All template and site reads happen under impersonation, which the outer
    /// finally undoes even when Response.Redirect ends the request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (IsCallback || ScriptManager1.IsInAsyncPostBack)
            return;

        WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
        impersonation.Impersonate();
        try {
            try {
                // Each list item shows the template's Name and stores its Language as the value,
                // which is the key later passed back as templateLanguage to
                // GetPhysicalDirectoryForTemplate.
                lstAvailableTemplates.DataSource = TemplateConfiguration.GetTemplates();
                lstAvailableTemplates.DataTextField = "Name";
                lstAvailableTemplates.DataValueField = "Language";
                lstAvailableTemplates.DataBind();
                // Preselects the active template by its display text, not by its value.
                Utility.SelectDropDownListItemByText(lstAvailableTemplates, TemplateConfiguration.GetActiveTemplateName());

                // The security helper type is looked up by name through BuildManager without
                // throwing; if it cannot be found or created, _securityHelper stays null and every
                // exception here is ignored.
                try {
                    if (_securityHelper == null) {
                        Type securityHelperType = BuildManager.GetType("ESRI.ArcGIS.Manager.Security.SecurityHelper", false, true);
                        if (securityHelperType != null)
                            _securityHelper = Activator.CreateInstance(securityHelperType) as ISecurityHelper;
                    }
                } catch {
                }

                string hidePermissionsScript = string.Empty;
                // Either of these strings is spliced into the startup script as a statement that
                // hides a table row on the client.
                if (AppSettings.IsArcIMSWebManager || _securityHelper == null)
                    hidePermissionsScript = "$get('editPermissionsRow').style.display = 'none';";

                string hideTemplateLanguageScript = string.Empty;
                if (!AppSettings.AllowCustomTemplates)
                    hideTemplateLanguageScript = "$get('templateLanguageRow').style.display = 'none';";

                bool hasUnmigratedSites = HasUnmigratedSites();
                // bool.ToString gives "True" or "False"; lowering it makes a valid JavaScript
                // literal.
                string hasUnmigratedSitesText = hasUnmigratedSites.ToString().ToLower();

                // Placeholders: {0} delete confirmation, {1} refresh message, {2} application
                // path, {3} and {4} the optional hide statements, {5} the unmigrated flag, {6} the
                // site array from GetSiteMappingAsJSONObject, {7} restart confirmation. Values in
                // quotes end up inside JavaScript string literals.
                string initScriptFormat = "\r\n                                                    SiteManager.CurrentPageNumber = 0;\r\n                                                    SiteManager.ConfirmDeleteMessage = '{0}';\r\n                                                    SiteManager.RefreshingSitesListMessage = '{1}';\r\n                                                    SiteManager.BaseURL = '{2}';\r\n                                                    {3};\r\n                                                    {4};\r\n                                                    SiteManager.HasUnMigratedSites = {5};\r\n                                                    SiteManager.Sites = {6};\r\n                                                    SiteManager.ConfirmRestartMessage = '{7}';\r\n                                                    ";
                string initScript = string.Format(initScriptFormat,
                    Resources.ManagerResources.ConfirmDeleteMsg,
                    Resources.ManagerResources.RefreshingSitesListMessage,
                    Request.ApplicationPath,
                    hidePermissionsScript,
                    hideTemplateLanguageScript,
                    hasUnmigratedSitesText,
                    GetSiteMappingAsJSONObject(),
                    Resources.ManagerResources.ConfirmRestartMsg);
                // Registered under a fixed key, so it is added once per page render.
                ScriptManager.RegisterStartupScript(this, GetType(), "SiteManagerInit", initScript, true);
            } catch (UnauthorizedAccessException) {
                // Lack of rights to read templates or sites sends the user to the
                // insufficient-privileges page instead of showing a partial page.
                Response.Redirect("~/InsufficientPrivileges.aspx?msgid=UnableToCreateWebApplications");
            }
        } finally {
            impersonation.UndoImpersonation();
        }
    }

    /// <summary>
    /// Migrates every site whose ADFVersion starts with "9.2" or "9.3", the same test
    /// HasUnmigratedSites uses, and builds a text report. A failure on one site sets succeeded to
    /// false but the loop moves on to the next site. Afterwards the stored version of all sites is
    /// updated, whatever the per-site results were, and a single SiteManager.MigrateApps_OnReturn
    /// call carries the outcome and the escaped report.
    /// </summary>
    protected void MigrateAllSites(object sender, EventArgs e) {
        CallbackButton button = sender as CallbackButton;
        StringBuilder report = new StringBuilder();
        bool succeeded = true;
        Site[] sites = SiteConfiguration.GetSites();
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();

        foreach (Site site in sites) {
            // Sites with no recorded version, or any other version, are left out of the report
            // entirely.
            if (site.ADFVersion == null || (!site.ADFVersion.StartsWith("9.2") && !site.ADFVersion.StartsWith("9.3")))
                continue;

            // Report entries are separated by the ":::" marker instead of newlines; the whole
            // report is escaped once for JavaScript at the end.
            report.AppendFormat("====== Updating Site {0} at {1} =====:::", site.Name, site.PhysicalPath);
            string error = string.Empty;
            // A case-insensitive host comparison, so "GIS01" and "gis01" both count as this
            // machine; the result selects the impersonation used for this site.
            bool isRemote = string.Compare(site.Host, Environment.MachineName, true) != 0;
            using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
                impersonation.Impersonate();
                // Passing true asks the web server manager for the site's physical path; a
                // non-empty error skips migration for this site and records it in the report.
                string physicalPath = webServerManager.GetPhysicalPathForSite(site, true, out error);
                if (string.IsNullOrEmpty(error)) {
                    try {
                        error = string.Empty;
                        ApplicationMigration.MigrateApplication(site, physicalPath, out error);
                        // Whatever message the migration returns through error is appended, so
                        // successful sites can add text to the report too.
                        report.Append(error);
                    } catch (UnauthorizedAccessException) {
                        succeeded = false;
                        report.Append(string.Concat(new string[] {
                            Resources.ManagerResources.InsufficientPrivilegesToMigrate, " ", site.Name, " ", site.PhysicalPath
                        }));
                    } catch (Exception ex) {
                        succeeded = false;
                        string message = Utility.MakeStringJavascriptSafe(ex.Message);
                        report.Append(message);
                    }
                } else {
                    succeeded = false;
                    report.Append(string.Format("Unable to find physical path for site {0}[{1}]", site.Name, site.ID));
                }
            }
            report.Append("================================:::");
        }

        // This runs after the loop under local impersonation, so configuration is written as the
        // local identity even when sites were on remote hosts.
        WindowsVistaImpersonation configImpersonation = new WindowsVistaImpersonation();
        try {
            try {
                configImpersonation.Impersonate();
                // Stamps the current ADF version on every configured site, including ones skipped
                // above or ones that failed to migrate.
                SiteConfiguration.UpdateVersionForAllSites(Utility.GetADFVersion());
            } catch (UnauthorizedAccessException) {
                succeeded = false;
                report.Append(Resources.ManagerResources.InsufficientPrivilegeToAccess);
            }
        } finally {
            configImpersonation.UndoImpersonation();
        }

        // Resource messages are placed unescaped in quotes; only the report goes through
        // MakeStringJavascriptSafe.
        string succeededText = succeeded ? "true" : "false";
        string resultMessage = succeeded ? Resources.ManagerResources.MigrationSucceeded : Resources.ManagerResources.MigrationFailed;
        string script = string.Format("SiteManager.MigrateApps_OnReturn({0},'{1}','{2}');", succeededText, resultMessage, Utility.MakeStringJavascriptSafe(report.ToString()));
        button.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
    }

    /// <summary>
    /// Builds a JavaScript array literal of ID and Name pairs for SiteManager.Sites. Example: two
    /// sites give [{"ID":"1","Name":"A"},{"ID":"2","Name":"B"}]; a null or empty site array gives
    /// []. The index counter puts a comma after every entry except the last.
    /// </summary>
    private string GetSiteMappingAsJSONObject() {
        StringBuilder json = new StringBuilder();
        json.Append("[");
        Site[] sites = SiteConfiguration.GetSites();
        if (sites != null) {
            int index = 0;
            int count = sites.Length;
            foreach (Site site in sites) {
                json.AppendFormat("{{\"ID\":\"{0}\",\"Name\":\"{1}\"}}", site.ID, site.Name);
                index++;
                if (index != count)
                    json.Append(",");
            }
        }
        json.Append("]");
        return json.ToString();
    }

    private static string GetPhysicalDirectoryForTemplate(string templateLanguage) {
        Template template = TemplateConfiguration.GetTemplate(templateLanguage);
        string location = template.Location;
        // A location containing no backslash is taken to be virtual and is mapped to a physical
        // path. Anything containing a backslash is used as it stands. A template language that is
        // not found is not guarded against here.
        if (location.IndexOf('\\') == -1)
            location = HttpContext.Current.Server.MapPath(location);
        return location;
    }

    /// <summary>
    /// Copies the sites into a new list so sorting never reorders the caller's array. The
    /// expression is "Field" or "Field,DESC": "Url,DESC" sorts by URL and then reverses the list. A
    /// first part other than "Name" or "Url" keeps configuration order, and a trailing "DESC" still
    /// reverses that order.
    /// </summary>
    private List<Site> GetSortedListOfSites(Site[] sites, string sortExpression) {
        List<Site> sortedList = new List<Site>();
        for (int i = 0; i < sites.Length; i++)
            sortedList.Add(sites[i]);

        string[] sortParts = sortExpression.Split(new char[] { ',' });
        switch (sortParts[0]) {
            case "Name":
                sortedList.Sort(ApplicationsComparer.ApplicationNameSorter);
                break;
            case "Url":
                sortedList.Sort(ApplicationsComparer.ApplicationUrlSorter);
                break;
        }

        if (sortParts.Length > 1 && sortParts[1] == "DESC")
            sortedList.Reverse();
        return sortedList;
    }

    /// <summary>
    /// Returns the zero-based page pageNum. Example: pageSize 10, pageNum 2 and 23 sites give start
    /// 20 and end 30, and the count check stops at index 22, so three sites come back. A page past
    /// the end gives an empty list.
    /// </summary>
    private List<Site> GetPagedListOfSites(List<Site> sortedList, int pageSize, int pageNum) {
        List<Site> pagedList = new List<Site>();
        int start = pageNum * pageSize;
        int end = start + pageSize;
        int count = sortedList.Count;
        for (int i = start; i < end && i < count; i++)
            pagedList.Add(sortedList[i]);
        return pagedList;
    }

    /// <summary>
    /// Asks the site validator whether the site can be edited and passes its physical path through
    /// on success. Known validator statuses are replaced by localized messages; any other status is
    /// returned unchanged.
    /// </summary>
    private bool ValidateSiteBeforeEditing(string siteId, out string status, out string websitePhysPath) {
        status = string.Empty;
        websitePhysPath = string.Empty;
        Site site = SiteConfiguration.FindExistingSiteByID(siteId);
        IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
        if (validator.CanSiteBeEdited(site, out status, out websitePhysPath))
            return true;

        switch (status) {
            case "Virtual Dir has been deleted":
                status = Resources.ManagerResources.VDirDeleted;
                break;
            case "Unable to retrieve physical path for site":
                status = Resources.ManagerResources.CannotEditSite;
                break;
            case "Physical Directory has been deleted":
                status = Resources.ManagerResources.PhysDirDeleted;
                break;
        }
        return false;
    }

    /// <summary>
    /// Checks a proposed name first for invalid characters, then against the target server, using a
    /// probe Site whose Name and Path are both the new name on the given host and port, with the
    /// scheme taken from the current request. Known conflicts are mapped to localized messages.
    /// Security failures and any other exception turn into a status and false, so callers never see
    /// an exception from here.
    /// </summary>
    private bool ValidateSiteName(string hostName, int port, string newSiteName, out string status) {
        status = string.Empty;
        try {
            if (!WebsiteNameValidator.IsValidSiteName(newSiteName)) {
                status = Resources.ManagerResources.SiteNameInvalidChars;
                return false;
            }

            Site site = new Site();
            site.Host = hostName;
            site.HttpScheme = FindHttpScheme();
            site.Port = port;
            site.Name = newSiteName;
            site.Path = newSiteName;
            IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
            if (!validator.ValidateSiteName(site, out status)) {
                switch (status) {
                    case "Virtual Dir Exists":
                        status = Resources.ManagerResources.VDirExists;
                        break;
                    case "Physical Dir Exists":
                        status = Resources.ManagerResources.PhysicalDirExists;
                        break;
                }
                return false;
            }
            return true;
        } catch (SecurityException) {
            status = Resources.ManagerResources.InsufficientPrivileges;
            return false;
        } catch (Exception) {
            status = Resources.ManagerResources.CannotEditSite;
            return false;
        }
    }

    private string FindHttpScheme() {
        Uri url = Request.Url;
        string scheme = url.Scheme;
        string httpScheme = "http://";
        if (scheme.ToLower() != "http")
            httpScheme = "https://";
        return httpScheme;
    }

    /// <summary>
    /// Stops at the first site whose version starts with "9.2" or "9.3"; sites with a null version
    /// are ignored.
    /// </summary>
    private bool HasUnmigratedSites() {
        bool hasUnmigrated = false;
        Site[] sites = SiteConfiguration.GetSites();
        foreach (Site site in sites) {
            if (site.ADFVersion != null && (site.ADFVersion.StartsWith("9.2") || site.ADFVersion.StartsWith("9.3"))) {
                hasUnmigrated = true;
                break;
            }
        }
        return hasUnmigrated;
    }

    /// <summary>
    /// Produces one result that replaces the inner content of SitesListingPanel with freshly
    /// rendered HTML for one page of the list. The page number goes through
    /// Utility.EnsureCorrectPagination with the total count and page size before the list is sorted
    /// and sliced. The repeater is built in code and rendered to a string, so it never joins the
    /// page's control tree.
    /// </summary>
    private CallbackResultCollection RefreshSitesList(int pageNumber, string sortExpression) {
        CallbackResultCollection results = new CallbackResultCollection();
        try {
            Site[] sites = SiteConfiguration.GetSites();
            pageNumber = Utility.EnsureCorrectPagination(sites.Length, pageSize, pageNumber);
            List<Site> sortedList = GetSortedListOfSites(sites, sortExpression);
            List<Site> pagedList = GetPagedListOfSites(sortedList, pageSize, pageNumber);

            Repeater repeater = new Repeater();
            bool hasSites = sites.Length > 0;
            int totalCount = sites.Length;
            // Rounds the page count up. Example: 23 sites and a page size of 10 give 23 / 10 = 2,
            // and the remainder 3 adds one page, so 3 pages. With no sites the count is 0. A page
            // size of zero makes this division throw.
            int pageCount = totalCount / pageSize;
            pageCount = totalCount % pageSize != 0 ? pageCount + 1 : pageCount;
            // The header and footer share one template type; the boolean true or false after
            // totalCount selects which of the two is rendered.
            repeater.ItemTemplate = new SiteManagerItemTemplate(pagedList, _securityHelper);
            repeater.HeaderTemplate = new SiteManagerHeaderFooterTemplate(hasSites, pageNumber, pageCount, pageSize, totalCount, true, _securityHelper);
            repeater.FooterTemplate = new SiteManagerHeaderFooterTemplate(hasSites, pageNumber, pageCount, pageSize, totalCount, false, _securityHelper);
            repeater.DataSource = pagedList;
            repeater.DataBind();

            StringWriter stringWriter = new StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
            repeater.RenderControl(htmlWriter);
            // The rendered rows are wrapped in the SiteManagerItemsHolder table before being sent
            // to the client.
            string html = string.Format("<table id=\"SiteManagerItemsHolder\" cellpadding=\"0\" cellspacing=\"0\" width=\"95%\">{0}</table>", stringWriter.ToString());
            stringWriter.Close();

            results.Add(new CallbackResult(SitesListingPanel, "innercontent", new object[] { html }));
        } catch (SecurityException) {
            string message = string.Format(Resources.ManagerResources.NoAccessToConfigurationFile, "Sites.xml");
            throw new ApplicationException(message);
        }
        return results;
    }

    /// <summary>
    /// Builds the client call that shows an error next to a site; both the site ID and the message
    /// are escaped for a single-quoted JavaScript string.
    /// </summary>
    private CallbackResult DisplayOperationFailure(string message, string siteID) {
        string safeMessage = Utility.MakeStringJavascriptSafe(message);
        return CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowOperationError('{0}','{1}');", Utility.MakeStringJavascriptSafe(siteID), safeMessage));
    }

    /// <summary>
    /// Same as DisplayOperationFailure but calls the informational display on the client.
    /// </summary>
    private CallbackResult DisplayOperationInfo(string message, string siteID) {
        string safeMessage = Utility.MakeStringJavascriptSafe(message);
        return CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowOperationInfo('{0}','{1}');", Utility.MakeStringJavascriptSafe(siteID), safeMessage));
    }

    /// <summary>
    /// Copies a site under a new name in three stages: validate the name on the source site's host,
    /// copy it on the web server, then register the copy in configuration and copy its preview
    /// image. Every failure goes to the client as CopyWebApplication_OnError. A site ID that is not
    /// found, or an empty new name, ends the callback with no result at all.
    /// </summary>
    protected void CopySite(object sender, EventArgs e) {
        CallbackButton button = sender as CallbackButton;
        string siteID = button.CallbackArguments["siteID"];
        Site site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site == null)
            return;

        string newName = button.CallbackArguments["newname"];
        string host = site.Host;
        int port = site.Port;
        bool isRemote = string.Compare(host, Environment.MachineName, true) != 0;
        if (string.IsNullOrEmpty(newName))
            return;

        string error = string.Empty;
        bool isValidName = false;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            isValidName = ValidateSiteName(host, port, newName, out error);
        }

        if (!isValidName) {
            button.CallbackResults.Add(DisplayCopyOperationFailure(error));
            return;
        }

        Site newSite = new Site();
        // The new entry starts as a field copy of the source; name, path and physical path are
        // replaced only after the server copy succeeds.
        newSite.CopyFromSite(site);
        string newPhysicalPath = string.Empty;
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();
        bool copied = false;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            // The web server manager returns the physical path it created; that value is stored on
            // the new configuration entry.
            copied = webServerManager.CopySite(site, newName, out newPhysicalPath, out error);
        }

        if (!copied) {
            button.CallbackResults.Add(DisplayCopyOperationFailure(error));
            return;
        }

        // Path and Name both take the new name, matching the probe built in ValidateSiteName.
        newSite.Name = newSite.Path = newName;
        newSite.PhysicalPath = newPhysicalPath;
        error = string.Empty;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            try {
                SiteConfiguration.AddSite(newSite);
            } catch (UnauthorizedAccessException) {
                error = Resources.ManagerResources.InsufficientPrivilegeToRenameSite;
            } catch (Exception ex) {
                error = ex.Message;
            }

            // The preview image is copied only when the configuration entry was added.
            if (string.IsNullOrEmpty(error)) {
                try {
                    PreviewImageHelper.UpdatePreviewImageForCopiedSite(site, newName);
                } catch (UnauthorizedAccessException) {
                    error = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                } catch (Exception ex) {
                    error = ex.Message;
                }
            }

            if (string.IsNullOrEmpty(error)) {
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.CopyWebApplication_OnSuccess('{0}','{1}');", Utility.MakeStringJavascriptSafe(newSite.ID), Utility.MakeStringJavascriptSafe(newSite.Name))));
                // Convert.ToInt32 returns 0 for a missing (null) page number, so the refreshed
                // list falls back to the first page.
                int pageNumber = Convert.ToInt32(button.CallbackArguments["pagenumber"]);
                string sortExpression = button.CallbackArguments["sortexpression"];
                button.CallbackResults.CopyFrom(RefreshSitesList(pageNumber, sortExpression));
            } else {
                button.CallbackResults.Add(DisplayCopyOperationFailure(error));
            }
        }
    }

    private CallbackResult DisplayCopyOperationFailure(string errorMessage) {
        return CallbackResult.CreateJavaScript(string.Format("SiteManager.CopyWebApplication_OnError('{0}');", Utility.MakeStringJavascriptSafe(errorMessage)));
    }

    /// <summary>
    /// Re-renders the list for the requested page and sort expression; a missing page number
    /// converts to 0.
    /// </summary>
    protected void SwitchPageNumber(object sender, EventArgs e) {
        CallbackButton button = sender as CallbackButton;
        int pageNumber = Convert.ToInt32(button.CallbackArguments["pagenumber"]);
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            string sortExpression = button.CallbackArguments["sortexpression"];
            button.CallbackResults.CopyFrom(RefreshSitesList(pageNumber, sortExpression));
        }
    }

    /// <summary>
    /// Renames a site on its web server, then updates its configuration name and physical path and
    /// renames its preview image. On success the client's row is updated in place through
    /// SiteManager.UpdateSiteDetails rather than by re-rendering the list. Every failure is
    /// reported against the site ID.
    /// </summary>
    protected void RenameSite(object sender, EventArgs e) {
        CallbackButton button = sender as CallbackButton;
        string siteID = button.CallbackArguments["siteID"];
        ISite site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        // An unknown site ID or an empty new name ends the callback without any result.
        if (site == null)
            return;

        string newName = button.CallbackArguments["newname"];
        string host = site.Host;
        int port = site.Port;
        string oldName = site.Name;
        string httpScheme = site.HttpScheme;
        if (string.IsNullOrEmpty(newName))
            return;

        string error = string.Empty;
        bool isRemote = string.Compare(host, Environment.MachineName, true) != 0;
        bool isValidName = false;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            isValidName = ValidateSiteName(host, port, newName, out error);
        }

        if (!isValidName) {
            button.CallbackResults.Add(DisplayOperationFailure(error, siteID));
            return;
        }

        // The server and the preview helper receive a minimal Site with only host, port, path and
        // name set to the current values.
        Site oldSite = new Site();
        oldSite.Host = host;
        oldSite.Port = port;
        oldSite.Path = oldName;
        oldSite.Name = oldName;
        string newPhysicalPath = string.Empty;
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();
        bool renamed = false;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            renamed = webServerManager.RenameSite(oldSite, oldName, newName, out newPhysicalPath, out error);
        }

        if (!renamed) {
            // This one server message is swapped for a localized explanation; other messages are
            // shown as returned.
            if (error == "Trying to nest folders")
                error = Resources.ManagerResources.CannotNestWebApplication;
            button.CallbackResults.Add(DisplayOperationFailure(error, siteID));
            return;
        }

        error = string.Empty;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            try {
                // The physical-path change runs only if the rename did not throw, because both
                // calls share one try block.
                SiteConfiguration.RenameSite(siteID, newName);
                SiteConfiguration.ChangeSitePhysicalPath(siteID, newPhysicalPath);
            } catch (SecurityException) {
                error = Resources.ManagerResources.InsufficientPrivilegeToRenameSite;
            } catch (Exception ex) {
                error = ex.Message;
            }

            if (string.IsNullOrEmpty(error)) {
                try {
                    PreviewImageHelper.UpdatePreviewImageForRenamedSite(oldSite, newName);
                } catch (UnauthorizedAccessException) {
                    error = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                } catch (Exception ex) {
                    error = ex.Message;
                }
            }
        }

        if (string.IsNullOrEmpty(error)) {
            string portText = port == 80 ? string.Empty : string.Format(":{0}", port);
            string siteUrl = string.Format("{0}{1}{2}/{3}/Default.aspx", httpScheme, host, portText, newName);
            // Doubles each backslash so the Windows path stays intact inside the JavaScript string
            // literal; this value is not passed through MakeStringJavascriptSafe.
            newPhysicalPath = newPhysicalPath.Replace("\\", "\\\\");
            string script = string.Format("SiteManager.UpdateSiteDetails('{0}','{1}','{2}','{3}');", Utility.MakeStringJavascriptSafe(siteID), Utility.MakeStringJavascriptSafe(newName), newPhysicalPath, Utility.MakeStringJavascriptSafe(siteUrl));
            // Built directly with the "javascript" result type and no target control, the same
            // kind of result CreateJavaScript is used for elsewhere.
            button.CallbackResults.Add(new CallbackResult((string)null, (string)null, "javascript", new object[] { script }));
        } else {
            button.CallbackResults.Add(DisplayOperationFailure(error, siteID));
        }
    }

    /// <summary>
    /// Checks a site before opening its permissions dialog. The progress bar is hidden first, so
    /// the client gets that result even on the silent early returns. A site that fails validation
    /// gets no further result. An old ADF version shows the incompatible-version dialog. Otherwise,
    /// when a security helper exists, the permissions dialog opens with a 1 or 0 for whether
    /// security is already enabled.
    /// </summary>
    protected void ValidateSiteBeforeSecuring(object sender, EventArgs args) {
        CallbackButton button = sender as CallbackButton;
        button.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));
        string siteID = button.CallbackArguments["siteID"];
        ISite site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site == null)
            return;

        string host = site.Host;
        string websitePhysPath = string.Empty;
        string status = string.Empty;
        bool isRemote = string.Compare(host, Environment.MachineName, true) != 0;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            if (!ValidateSiteBeforeEditing(siteID, out status, out websitePhysPath))
                return;

            string aspxFileName = string.Empty;
            bool isEditable = IsEditableVersionOfADF(websitePhysPath, out aspxFileName);
            if (!isEditable) {
                string language = Utility.GetLanguageUsedInWebApplication(websitePhysPath, aspxFileName);
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowIncompatibleVersionDialog('{0}', '{1}');", Utility.MakeStringJavascriptSafe(siteID), Utility.MakeStringJavascriptSafe(language))));
            } else if (_securityHelper != null) {
                bool securityEnabled = _securityHelper.IsSecurityEnabled(site);
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showPermissionsModalDialog('{0}', '{1}', 'false', '{2}');", Utility.MakeStringJavascriptSafe(site.Name), Utility.MakeStringJavascriptSafe(siteID), securityEnabled ? 1 : 0)));
            }
        }
    }

    /// <summary>
    /// Decides what the client does before editing a site. Failed validation shows the status as an
    /// error. An old ADF version shows the incompatible-version dialog. A page changed outside this
    /// manager triggers an edit warning. Otherwise the client proceeds to the editor. The progress
    /// bar is hidden first for all outcomes.
    /// </summary>
    protected void ValidateSiteBeforeEdit(object sender, EventArgs args) {
        CallbackButton button = sender as CallbackButton;
        button.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));
        string siteID = button.CallbackArguments["siteID"];
        ISite site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site == null)
            return;

        string host = site.Host;
        string websitePhysPath = string.Empty;
        string status = string.Empty;
        bool isRemote = string.Compare(host, Environment.MachineName, true) != 0;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            if (!ValidateSiteBeforeEditing(siteID, out status, out websitePhysPath)) {
                button.CallbackResults.Add(DisplayOperationFailure(status, siteID));
                return;
            }

            IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
            string aspxFileName = string.Empty;
            bool isEditable = IsEditableVersionOfADF(websitePhysPath, out aspxFileName);
            // If the ADF page name could not be read, the check for outside changes uses
            // default.aspx in the site's folder.
            if (string.IsNullOrEmpty(aspxFileName))
                aspxFileName = "default.aspx";
            string aspxFilePath = string.Format("{0}\\{1}", websitePhysPath, aspxFileName);

            if (!isEditable) {
                string language = Utility.GetLanguageUsedInWebApplication(websitePhysPath, aspxFileName);
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowIncompatibleVersionDialog('{0}', '{1}');", Utility.MakeStringJavascriptSafe(siteID), Utility.MakeStringJavascriptSafe(language))));
            } else if (validator.HasSiteBeenModifiedExternally(aspxFilePath, websitePhysPath)) {
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.WarnUserAboutEdit('{0}');", Utility.MakeStringJavascriptSafe(siteID))));
            } else {
                button.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.EditModifiedWebSiteOnSuccess();"));
            }
        }
    }

    /// <summary>
    /// Loads the site's ADF page from disk and reports whether it can be edited directly. Versions
    /// "9.2" and "9.3" and IncompatibleADFVersionException give false. Any other exception is
    /// written to the console and the log and also gives false. The ASPX file name is set before
    /// the version check, so callers receive it even when the result is false, unless loading threw
    /// first.
    /// </summary>
    private static bool IsEditableVersionOfADF(string websitePhysicalPath, out string aspxFileName) {
        aspxFileName = string.Empty;
        try {
            ADFWebApplication webApplication = new ADFWebApplication(websitePhysicalPath);
            webApplication.LoadWebPageFromPhysicalPath();
            aspxFileName = webApplication.AspxFileName;
            if (webApplication.ADFVersion == "9.2" || webApplication.ADFVersion == "9.3")
                return false;
        } catch (IncompatibleADFVersionException) {
            return false;
        } catch (Exception ex) {
            Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            LogManager.LogMessage(ex.Message + "\r\n" + ex.StackTrace, LogType.Error);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Upgrades one site using the template chosen on the client, with the template folder resolved
    /// under local impersonation before the site's own impersonation starts. When
    /// isApplyingSecurity is true, success clears the upgrade dialog and opens the permissions
    /// dialog; otherwise UpgradeOnSuccess is called. A missing site gives no result. Path lookup
    /// failures and exceptions are reported through UpgradeOnError.
    /// </summary>
    protected void UpgradeSite(object sender, EventArgs args) {
        CallbackButton button = sender as CallbackButton;
        string siteID = button.CallbackArguments["siteID"];
        string templateLanguage = button.CallbackArguments["templateLanguage"];
        string templateDirectory = string.Empty;
        bool isApplyingSecurity = Convert.ToBoolean(button.CallbackArguments["isApplyingSecurity"]);
        ISite site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
            templateDirectory = GetPhysicalDirectoryForTemplate(templateLanguage);
        }

        if (site == null)
            return;

        string error = string.Empty;
        bool isRemote = string.Compare(site.Host, Environment.MachineName, true) != 0;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();
            string physicalPath = webServerManager.GetPhysicalPathForSite(site, true, out error);
            if (string.IsNullOrEmpty(error)) {
                try {
                    error = string.Empty;
                    ApplicationMigration.UpgradeApplication(site, physicalPath, templateDirectory, out error);
                    if (isApplyingSecurity) {
                        bool securityEnabled = _securityHelper.IsSecurityEnabled(site);
                        button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager._onUpgradeClearDialog();showPermissionsModalDialog('{0}', '{1}', 'false', '{2}');", Utility.MakeStringJavascriptSafe(site.Name), Utility.MakeStringJavascriptSafe(siteID), securityEnabled ? 1 : 0)));
                    } else {
                        button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.UpgradeOnSuccess('{0}');", Utility.MakeStringJavascriptSafe(siteID))));
                    }
                } catch (UnauthorizedAccessException) {
                    button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.UpgradeOnError('{0}');", Resources.ManagerResources.InsufficientPrivilegesToMigrate)));
                } catch (Exception ex) {
                    string message = Utility.MakeStringJavascriptSafe(ex.Message);
                    button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.UpgradeOnError('{0}');", message)));
                }
            } else {
                button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.UpgradeOnError('{0}');", Utility.MakeStringJavascriptSafe(error))));
            }
        }
    }

    /// <summary>
    /// Deletes a site from its web server, then removes its configuration entry and its preview
    /// image, in that order; each step runs only if the previous one succeeded. On full success the
    /// list is re-rendered for the client's page and sort order, and the page number goes through
    /// EnsureCorrectPagination against the reduced count.
    /// </summary>
    protected void DeleteSite(object sender, EventArgs args) {
        CallbackButton button = sender as CallbackButton;
        button.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));
        string siteID = button.CallbackArguments["siteID"];
        ISite site = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        string pageNumberText = button.CallbackArguments["pageNumber"];
        // Checked explicitly because Convert.ToInt32 throws on an empty string, while a null value
        // converts to 0 anyway.
        int pageNumber = string.IsNullOrEmpty(pageNumberText) ? 0 : Convert.ToInt32(pageNumberText);
        if (site == null)
            return;

        bool isRemote = string.Compare(site.Host, Environment.MachineName, true) != 0;
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();
        bool deleted = false;
        string error;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
            impersonation.Impersonate();
            deleted = webServerManager.DeleteSite(site, out error);
        }

        if (!deleted) {
            button.CallbackResults.Add(DisplayOperationFailure(error, siteID));
            return;
        }

        error = string.Empty;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
            impersonation.Impersonate();
            try {
                SiteConfiguration.DeleteSite(siteID);
            } catch (SecurityException) {
                error = string.Format(Resources.ManagerResources.NoAccessToConfigurationFile, "Sites.xml");
            } catch (Exception ex) {
                error = ex.Message;
            }

            if (string.IsNullOrEmpty(error)) {
                try {
                    PreviewImageHelper.DeletePreviewImageForDeletedSite(site);
                } catch (SecurityException) {
                    error = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                } catch (Exception ex) {
                    error = ex.Message;
                }
            }

            if (string.IsNullOrEmpty(error)) {
                string sortExpression = button.CallbackArguments["sortexpression"];
                button.CallbackResults.CopyFrom(RefreshSitesList(pageNumber, sortExpression));
            } else {
                button.CallbackResults.Add(DisplayOperationFailure(error, siteID));
            }
        }
    }

    /// <summary>
    /// Restarts a site on its web server and reports success or failure as a message beside the
    /// site. Any exception is caught and shown with its message after the restart-failed text. The
    /// finally block appends HideProgressBar as the last result on every path, including an unknown
    /// site ID.
    /// </summary>
    protected void RestartSite(object sender, EventArgs args) {
        CallbackButton button = sender as CallbackButton;
        string siteID = button.CallbackArguments["siteID"];
        ISite site = null;
        try {
            try {
                using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation()) {
                    impersonation.Impersonate();
                    site = SiteConfiguration.FindExistingSiteByID(siteID);
                }

                if (site != null) {
                    bool isRemote = string.Compare(site.Host, Environment.MachineName, true) != 0;
                    IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();
                    bool restarted = false;
                    using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(isRemote)) {
                        impersonation.Impersonate();
                        string error;
                        // The server's error text is not used; failure is always shown with the
                        // localized restart-failed message.
                        restarted = webServerManager.RestartSite(site, out error);
                    }

                    if (restarted)
                        button.CallbackResults.Add(DisplayOperationInfo(Resources.ManagerResources.RestartSuccess, siteID));
                    else
                        button.CallbackResults.Add(DisplayOperationFailure(Resources.ManagerResources.RestartFailed, siteID));
                }
            } catch (Exception ex) {
                button.CallbackResults.Add(DisplayOperationFailure(Resources.ManagerResources.RestartFailed + ": " + ex.Message, siteID));
            }
        } finally {
            button.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));
        }
    }

    /// <summary>
    /// Sites per listing page, read from the ApplicationsPageCount app setting when it is present
    /// and 10 otherwise. It is set when the page object is constructed, so a non-numeric value
    /// makes Convert.ToInt32 throw at that point. RefreshSitesList divides by this value.
    /// </summary>
    private int pageSize = ConfigurationManager.AppSettings["ApplicationsPageCount"] != null ? Convert.ToInt32(ConfigurationManager.AppSettings["ApplicationsPageCount"]) : 10;
}
