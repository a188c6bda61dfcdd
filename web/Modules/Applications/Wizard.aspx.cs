/*
 * Drives the wizard that builds a new web application from the active template or edits an
 * existing one. Page_Init fills WizardState.Current from an existing site (when siteID is given)
 * or from the template plus saved builder defaults, then emits a script handing mode, site JSON
 * and captions to the client ApplicationBuilderWizard. FinishWizard takes the final site JSON from
 * a callback, creates the site and copies content for new applications, saves the model, registers
 * the site and a preview image, and answers with a script. ClearSession disposes GIS resources and
 * wizard session entries, and FinishWizard always ends with it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;
using System.Security.Principal;

public partial class Applications_WebApplicationWizard : ManagerWebPageBase 
{
    /// <summary>
    /// Ties this page to the ManageWebApplications menu entry.
    /// </summary>
    protected override string MenuItemId { get { return "ManageWebApplications"; } }
    /// <summary>
    /// Only a new application (no siteID in the query string) gets a title here; edit mode returns
    /// an empty string and sets its title through a startup script in Page_Init instead.
    /// </summary>
    protected override string PageTitle
    {
        get
        {
            System.Collections.Specialized.NameValueCollection qs = Request.QueryString;
            string siteID = qs["siteID"];
            if (string.IsNullOrEmpty(siteID)) // new website.
            {
                return Resources.ManagerResources.NewWebApplication + " - " + Resources.ManagerResources.WizardStepApplicationCaption;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Clearing only on a non-postback start means every fresh visit begins with empty wizard
    /// state, while later postbacks and callbacks keep the model built here.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        // Only clear session if it's not a postback.
        if (!IsPostBack)
            ClearSession();

        // Callbacks and async postbacks skip model setup and script registration, so FinishWizard,
        // CancelWizard and the page method work on the model built by the earlier full load.
        if (!Page.IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            try
            {
                string siteID = Request["siteID"];
                string editMode = "false";
                string physicalPath = String.Empty;

                // A siteID in the request means edit mode: the model is loaded from the existing
                // site's folder and the tab container is shown.
                if (!(string.IsNullOrEmpty(siteID))) // editing an existing web application.
                {
                    editMode = "true";
                    TabContainer.Visible = true;
                    Site site = SiteConfiguration.FindExistingSiteByID(siteID);

                    // An unknown siteID raises ApplicationException, which the catch below does
                    // not handle, so it propagates out of Page_Init.
                    if (site == null)
                        throw new System.ApplicationException("Unable to find siteID = " + siteID + " in Sites.xml");

                    string sitePhysicalPath = site.PhysicalPath;
                    WizardState.Current.WizardMode = WizardMode.Edit;

                    // The build counts as remote when the site's host differs from this machine's
                    // name, compared case-insensitively; host WEBSRV on machine websrv is local.
                    // The flag is passed to the impersonation constructor.
                    bool remoteBuild = !(String.Compare(site.Host, Environment.MachineName, true) == 0);
                    using (ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonation =
                            new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation(remoteBuild))
                    {
                        impersonation.Impersonate();
                        // This fills WizardState.Current, which WebApplicationModel reads below,
                        // so it must run before the identity and Website are set.
                        WizardState.Current.LoadFromPhysicalPath(sitePhysicalPath, site);
                        physicalPath = sitePhysicalPath;
                        // A site without its own internet host uses its host name for public URLs.
                        string internetHost = String.IsNullOrEmpty(site.InternetHost) ? site.Host : site.InternetHost;

                        string identityStatus = string.Empty;
                        // The status text from GetIdentity is not used here; a failed lookup
                        // simply yields an empty identity.
                        WebApplicationModel.WebApplicationIdentity = GetIdentity(site, out identityStatus);
                        
                        WebApplicationModel.Website = site;
                        // physicalPath was captured before this trim, so the client's
                        // TemplateDirectoryPath keeps the trailing backslash while the model's
                        // Website does not; C:\sites\app\ becomes C:\sites\app.
                        if (sitePhysicalPath.EndsWith("\\")) // trailingslashes mess up URL generation. remove if any.
                        {
                            int len = sitePhysicalPath.Length;
                            sitePhysicalPath = sitePhysicalPath.Remove(len - 1, 1);
                        }
                        
                        WebApplicationModel.Website.PhysicalPath = sitePhysicalPath;
                        WebApplicationModel.Website.InternetHost = internetHost;
                    }
                    
                    string txt = Resources.ManagerResources.Editing + " " + site.Name;
                    // Braces are doubled because string.Format would otherwise read them as
                    // placeholders.
                    string script = string.Format("Sys.Application.add_init(function(){{top.ManagerApplication.SetPageTitle('{0}');}});", txt);
                    ScriptManager.RegisterStartupScript(this, GetType(), "AppBuilderpageTitle", script, true);
                }
                else // setting up a new web application.
                {
                    editMode = "false";
                    TabContainer.Visible = false;
                    WizardState.Current.WizardMode = WizardMode.New;
                    
                    using ( ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonation =
                            new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation())
		            {
		                impersonation.Impersonate();
		                // A virtual path beginning with ~ is mapped to a disk path; any other path
		                // is used as given.
		                string path = TemplateConfiguration.GetActiveTemplatePath();
                        if (path.StartsWith("~"))
                            path = Server.MapPath(path);

                        // start by setting up a base model from the template only.
                        WizardState.Current.ApplicationModel = new ADFWebApplication(path);
                        WizardState.Current.ApplicationModel.LoadWebApplicationFromPhysicalPath(false);
                        // A new application starts with the identity held in the site builder
                        // configuration rather than one read from an existing site.
                        WizardState.Current.ApplicationModel.WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();
                        // override settings with what is set in appbuilderconfig.xml as the site builder defaults.
                        ApplicationBuilderSettings appBuildSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;
                        // These overwrite the template's Website values with the saved builder
                        // defaults; unlike the settings page, an empty DefaultHost is not replaced
                        // by the machine name here.
                        WebApplicationModel.Website.Host = appBuildSettings.DefaultHost;
                        WebApplicationModel.Website.Port = appBuildSettings.DefaultPort;
                        WebApplicationModel.Website.HttpScheme = appBuildSettings.DefaultHttpScheme;
                        WebApplicationModel.Website.InternetHost = appBuildSettings.DefaultInternetHost;
                    }
                }
                // IsEditMode receives the bare word true or false and WebSite receives raw JSON,
                // so both become JavaScript values. Each backslash in the path is doubled to
                // survive the quoted literal: C:\sites\app\ becomes C:\\sites\\app\\; for a new
                // application it is empty. A trailing slash is trimmed from the application path,
                // so a root application gives BaseURL /Modules/Applications.
                string wizardInitScript =
                    String.Format(@"                                              
                                ApplicationBuilderWizard.IsEditMode = {0};                                                                  
                                ApplicationBuilderWizard.WebSite = {1}; 
                                ApplicationBuilderWizard.TemplateDirectoryPath = '{2}'; 
                                ApplicationBuilderWizard.BaseURL = '{3}/Modules/Applications';                                                                      
                                ApplicationBuilderWizard.NewWebApplication = '{4}';
                                ApplicationBuilderWizard.WizardStepApplicationCaption = '{5}';
                                ApplicationBuilderWizard.WizardStepLayersCaption = '{6}';
                                ApplicationBuilderWizard.WizardStepTasksCaption = '{7}';
                                ApplicationBuilderWizard.WizardStepLocalServersCaption = '{8}';
                                ApplicationBuilderWizard.WizardStepPagePropertiesCaption = '{9}';
                                ApplicationBuilderWizard.WizardStepMapElementsCaption = '{10}';
                                ApplicationBuilderWizard.WizardStepSummaryCaption = '{11}';                                                                   
                                ",
                    editMode, WebApplicationModel.Website.GetAsJSON(), physicalPath.Replace(@"\", @"\\"), Request.ApplicationPath.TrimEnd('/'), 
                    Resources.ManagerResources.NewWebApplication, Resources.ManagerResources.WizardStepApplicationCaption,
                    Resources.ManagerResources.WizardStepLayersCaption, Resources.ManagerResources.WizardStepTasksCaption,
                    Resources.ManagerResources.WizardStepLocalServersCaption, Resources.ManagerResources.WizardStepPagePropertiesCaption,
                    Resources.ManagerResources.WizardStepMapElementsCaption, Resources.ManagerResources.WizardStepSummaryCaption);

                // The true argument makes ASP.NET wrap the text in script tags.
                ClientScript.RegisterStartupScript(GetType(), "SiteDetails_init", wizardInitScript, true);
            }
            catch (System.UnauthorizedAccessException)
            {
                // Access failures while loading or impersonating send the user to the
                // insufficient-privileges page.
                Response.Redirect("~/InsufficientPrivileges.aspx?resource=ManagerResources&msgid=UnableToCreateWebApplications");
            }
        }
    }

    /// <summary>
    /// Handles the finish callback. The client's website JSON overwrites the model's Website, and
    /// the templateDir and opensite arguments steer content copying and the final window.open. The
    /// finally block always clears wizard state and returns one JavaScript result:
    /// OnSuccessfulPublish, optionally followed by window.open, or OnPublishFail with the message.
    /// </summary>
    protected void FinishWizard(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        ADFWebApplication webApp = WizardState.Current.ApplicationModel;
        string site = btn.CallbackArguments["website"];
        webApp.Website.GetFromJSON(site);
        Site s = webApp.Website;
        string status = string.Empty;
        string statusMsg = string.Empty;
        string hostname = s.Host;
        int port = s.Port;
        string siteUrlPath = s.Path;
        string finalPhysicalPath = s.PhysicalPath;
        // Guarantees a trailing backslash: C:\sites\app becomes C:\sites\app\ and an already
        // terminated path is unchanged.
        finalPhysicalPath = finalPhysicalPath.EndsWith("\\") ? finalPhysicalPath : finalPhysicalPath + "\\";

        IApplicationBuilder appBuilder = ApplicationBuilderFactory.GetApplicationBuilder();
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();

        // set the 'Author' of the map service to be the manager username, if we can determine it.
        MembershipUser mu = Membership.GetUser();
        // Under Windows authorization there is no membership user, so the Windows account name
        // becomes the Author.
        if (mu != null)
        {
            s.Author = mu.UserName;
        }
        else
        {   // Authorization by windows user has MembershipUser as null.
            s.Author = WindowsIdentity.GetCurrent().Name; 
        }
        // Same case-insensitive host comparison as in Page_Init, here using the host from the
        // submitted JSON.
        bool remoteBuild = !(String.Compare(hostname, Environment.MachineName, true) == 0);

        try
        {
            string siteUrl = string.Empty, actualPhysicalPath = finalPhysicalPath;
            actualPhysicalPath = actualPhysicalPath.EndsWith("\\") ? actualPhysicalPath : actualPhysicalPath + "\\";
            bool newSite = WizardState.Current.WizardMode == WizardMode.New;
            // Only a new application creates a web server site and copies template content; edit
            // mode reuses the existing folder.
            if (newSite)
            {
                s.Path = siteUrlPath;
                using (ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonate = new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation(remoteBuild))
                {
                    impersonate.Impersonate();
                    // If creation fails, whatever was created is deleted and the status text
                    // becomes the exception message that the outer catch passes to the client.
                    if (!webServerManager.CreateNewSite(s, out status))
                    {
                        string siteDeleteName = string.Empty;
                        webServerManager.DeleteSite(s, out siteDeleteName); // remove the virtual dir
                        throw new System.ApplicationException(status);
                    }
                    // The path the web server reports for the new site replaces the submitted one
                    // and is used for content, the saved model and the site record from here on.
                    actualPhysicalPath = webServerManager.GetPhysicalPathForSite(s, true, out status);
                }
                s.PhysicalPath = actualPhysicalPath;

                using (ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonation = new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation(remoteBuild))
                {
                    impersonation.Impersonate();
                    status = string.Empty;
                    string templateDir = btn.CallbackArguments["templateDir"];
                    // A failed copy deletes the new site again before raising the status as the
                    // error.
                    if (!appBuilder.CopyWebsiteContentFiles(actualPhysicalPath, templateDir, out status))
                    {
                        string siteDeleteName = string.Empty;
                        webServerManager.DeleteSite(s, out siteDeleteName); // remove the virtual dir
                        throw new System.ApplicationException(status);
                    }
                }
            }
            else
            {
                // Edit mode writes back into the folder from the submitted JSON, which replaces
                // the backslash-terminated value prepared above.
                actualPhysicalPath = s.PhysicalPath;
            }
            using (ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonation = new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation(remoteBuild))
            {
                impersonation.Impersonate();
                // The model is written into the application's folder before the site is
                // registered, so a failure here leaves no site record.
                WizardState.Current.SaveToPhysicalPath(actualPhysicalPath);
            }

            // Site registration uses the parameterless impersonation whatever remoteBuild is.
            using (ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation impersonation = new ESRI.ArcGIS.Manager.Framework.WindowsVistaImpersonation())
            {
                impersonation.Impersonate();
                if (newSite)
                {
                    // A new site gets a 32-character hexadecimal ID: the GUID's standard text with
                    // its four hyphens removed.
                    s.ID = System.Guid.NewGuid().ToString().Replace("-", "");
                    s.ADFVersion = ESRI.ArcGIS.Manager.Framework.Utility.GetADFVersion();
                    SiteConfiguration.AddSite(s);
                }
                else
                {
                    SiteConfiguration.UpdateSiteInfo(s);
                }
            }

            // CreateImage handles its own errors, so a failed thumbnail never turns a publish into
            // a failure.
            CreateImage(s);
            statusMsg = "ApplicationBuilderWizard.OnSuccessfulPublish();";

            string openOnFinish = btn.CallbackArguments["opensite"];
            // A missing opensite argument reads as false; text other than true or false throws and
            // is reported through the catch below.
            if (Convert.ToBoolean(openOnFinish) == true)
            {
                int defaultPort = (s.HttpScheme == "https://") ? 443 : 80;
                string delim = (port == defaultPort) ? "/" :string.Format(":{0}/", port);
                siteUrl = string.Format("{0}{1}{2}{3}/default.aspx", s.HttpScheme, s.InternetHost, delim, siteUrlPath); 
                statusMsg += 
                    string.Format("window.open('{0}');", siteUrl );
            }          
        }
        catch (Exception ex)
        {
            // A failure while logging is swallowed so the cleanup and client reply below still
            // run.
            try
            {
                LogManager.LogMessage(ex.Message + @"
" + ex.StackTrace + @"
" + status, LogType.Error);
            }
            catch
            {
            }
            // For a new application any failure, even after files and the model were written,
            // deletes the web server site again.
            if (WizardState.Current.WizardMode == WizardMode.New)
            {
                string siteName = string.Empty;
                webServerManager.DeleteSite(s, out siteName); // remove the virtual dir
                LogManager.LogMessage("Unable to delete site " + siteName, LogType.Error);
            }
            // An empty status is replaced so the client message always has a reason after the
            // exception text.
            status = string.IsNullOrEmpty(status) ? "Unknown error " : status;

            string statusMessage = ex.Message + " " + status;
            // The message is escaped because it is placed inside a single-quoted JavaScript
            // string.
            statusMessage = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(statusMessage);
            statusMsg = string.Format("ApplicationBuilderWizard.OnPublishFail('{0}');", statusMessage); 
        }
        finally
        {
            // Runs on success and failure alike, so wizard state never outlives a finish attempt,
            // and the chosen script is always returned.
            ClearSession();
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(statusMsg));
        }
    }

    /// <summary>
    /// statusMsg is set before ClearSession, so even if clearing throws, the cancel script is still
    /// returned whenever the sender is a CallbackButton.
    /// </summary>
    protected void CancelWizard(object sender, EventArgs e)
    {
        CallbackButton btn = null;
        string statusMsg = string.Empty;
        try
        {
           btn = sender as CallbackButton;
            statusMsg = "ApplicationBuilderWizard.CancelWizard_OnReturn();";
            ClearSession();
        }
        catch { }
        if (btn != null && !string.IsNullOrEmpty(statusMsg))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(statusMsg));
        }
    }

    /// <summary>
    /// Two independent try blocks let the session sweep run even when disposing GIS resources
    /// fails.
    /// </summary>
    private void DisposeResources()
    {
        // find all GIS resources and dispose them.
        try
        {
            // Each link is checked because the model may never have been built or may already be
            // cleared.
            if (WizardState.Current != null && WizardState.Current.ApplicationModel != null && WizardState.Current.ApplicationModel.WebPage != null)
            {
                IEnumerable<GISResourceItem> items = WizardState.Current.ApplicationModel.WebPage.GetResourceItemsEnumerator();

                if (items != null)
                {
                    foreach (GISResourceItem item in items)
                    {
                        item.DisposeResource();
                    }
                }

            }

            // dipose the GIS Context created in the session state
            ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.GISDataSourceLocal.ReleaseNonPooledContexts(Session);
        }
        catch
        {
            // ignore
        }
        try
        {
            // The index advances only when an entry stays; removing one shifts the later keys
            // down, so i stays put. Disposable entries are disposed but kept in the session. For
            // keys A (disposable), B (a wizard key) and C: A is disposed and i becomes 1, B is
            // removed so C moves to 1, C is kept and i becomes 2, ending the loop.
            int i = 0;
            while (i < Session.Keys.Count)
            {
                string keyName = Session.Keys[i];
                object sessionEntry = Session[i];
                if (sessionEntry is IDisposable)
                {
                    ((IDisposable)sessionEntry).Dispose();
                    i++;
                }
                else
                {
                    // see if there are any wizard objects that didnt implement IDisposable.
                    if (keyName != null && keyName.IndexOf("Modules/Applications/Wizard/") > -1)
                    {
                        Session.Remove(keyName);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Resources are disposed before WizardState.Clear because DisposeResources reads the model
    /// from WizardState.Current.
    /// </summary>
    private void ClearSession()
    {
        DisposeResources();
        Session.Remove("edTaskInst");
        WizardState.Clear();
    }

    /// <summary>
    /// Shorthand for the model in WizardState.Current; in new mode it is usable only after
    /// Page_Init assigns ApplicationModel.
    /// </summary>
    private ADFWebApplication WebApplicationModel
    {
        get
        {
            return WizardState.Current.ApplicationModel;
        }
    }

    /// <summary>
    /// Returns an empty FIPSCompliantIdentity when the lookup fails, throws or gives no name.
    /// Otherwise the name is split at its first backslash: DOM\svc gives domain DOM and name svc,
    /// and a name without a backslash keeps a null domain.
    /// </summary>
    private ESRI.ArcGIS.Manager.Framework.FIPSCompliantIdentity GetIdentity(ISite site, out string status)
    {
        status = string.Empty;
        string identityName = string.Empty;
        string identityPassword = string.Empty;
        bool identityDeclined = false;
        IWebConfigManager webConfigMgr = ApplicationBuilderFactory.GetWebConfigManager();
        FIPSCompliantIdentity fipsCompliantIdentity = new FIPSCompliantIdentity();
        bool retrievedIdentity = false;
        try
        {
			retrievedIdentity = webConfigMgr.GetIdentity(site, out identityDeclined, out identityName, out identityPassword, out status);
        }
        catch(System.Exception )
        {
            // ignore.
        }
        if (retrievedIdentity)
        {
            if (!string.IsNullOrEmpty(identityName))
            {
                string domain = null;
                int index = identityName.IndexOf('\\');
                if (index > -1)
                {
                    domain = identityName.Substring(0, index);
                    identityName = identityName.Substring(index + 1);
                }
                fipsCompliantIdentity = new ESRI.ArcGIS.Manager.Framework.FIPSCompliantIdentity(identityName, identityPassword, domain);
            }
        }
        return fipsCompliantIdentity;
    }

    /// <summary>
    /// Page method for client script. It returns valid, invalidmapresources when the first map
    /// resource manager has no items, or invalidtaskconfiguration::: followed by the task list; the
    /// map check runs first, so a map-less application reports only that.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static string IsWebApplicationInValidState(string randomNumber)
    {
        string webAppState = "valid";
        string taskList = "";

        if (WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0].ResourceItems.Count < 1)
        {
            webAppState = "invalidmapresources";
        }
        else if (!(WizardState.Current.ApplicationModel.AreTaskConfigurationsValid(out taskList)))
        {
            webAppState = string.Format("invalidtaskconfiguration:::{0}", taskList);          
        }

        return webAppState;
    }

    /// <summary>
    /// Chooses the thumbnail resource: the primary map resource name, else the overview map's
    /// resource. The first manager's item with exactly that name (case-sensitive) is used,
    /// otherwise its first item. The initial extent is cloned before being passed to the preview
    /// helper.
    /// </summary>
    private void CreateImage(ISite site)
    {
        // create a thumbnail.
        try
        {
            MapResourceItem item = null;
            Envelope extent = null;
            string primaryResourceName = string.Empty;
            if (!string.IsNullOrEmpty(ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.PrimaryMapResource))
            {
                primaryResourceName = ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.PrimaryMapResource;
            }
            else if (ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.OverviewMap != null &&
                        !string.IsNullOrEmpty(ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.OverviewMap.OverviewMapResource))
            {
                primaryResourceName = ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.OverviewMap.OverviewMapResource;
            }

            if (ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.MapInitialExtent != null)
                extent = (Envelope)ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.MapInitialExtent.Clone();

            if (ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.MapResourceManagers != null
                && ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.MapResourceManagers.Count > 0)
            {
                using (MapResourceManager manager = ESRI.ArcGIS.Manager.ApplicationManager.WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0])
                {
                    if (manager != null && manager.ResourceItems != null)
                    {
                        foreach (MapResourceItem mapResourceItem in manager.ResourceItems)
                        {
                            if (string.Compare(mapResourceItem.Name, primaryResourceName) == 0)
                            {
                                item = mapResourceItem;
                                break;
                            }
                        }
                        // With an empty item list this indexing throws, and the catch below
                        // records it as a failed image.
                        if (item == null)
                            item = manager.ResourceItems[0];
                    }

                    if (item != null)
                    {
                        ESRI.ArcGIS.Manager.ApplicationManager.PreviewImageHelper.CreatePreviewImageForNewSite(item, site, extent);
                    }
                }
            }
        }
        catch 
        {
            // ignore any errors.
            LogManager.LogMessage("Failed to create overview image", LogType.Error);
        }
    }

}
