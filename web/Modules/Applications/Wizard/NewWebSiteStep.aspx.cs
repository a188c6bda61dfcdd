/*
 * Runs the wizard step where the user enters the host, port, virtual directory and template for a
 * web application. A client callback button calls ValidateWebApplication, which runs
 * IsValidWebApplication. That method first checks the input. Under impersonation for the host it
 * then checks IIS access, the web server and the site name. Under a second impersonation it
 * resolves the template folder and, unless a template is already loaded, builds a new model and
 * installs it as WizardState.Current.ApplicationModel. The result goes back to the browser's
 * ValidationOnReturn as a "prefix::message" string. LoadFromModel fills the fields in different
 * ways for new and existing applications.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;
using ESRI.ArcGIS.Manager.Framework;

public partial class Modules_Applications_Wizard_NewWebSiteStep : ApplicationBuilderWizardStepBase
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    
    protected void ValidateWebApplication(object sender, EventArgs e)
    {
        ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton button = sender as ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
        // Arguments are read by name from the client call; Convert.ToBoolean turns a missing value
        // into false and accepts "true"/"false" in any case.
        string hostName = button.CallbackArguments["hostName"];
        string portNum = button.CallbackArguments["portNum"];
        string virtualDir = button.CallbackArguments["virtualDir"];
        string templateName = button.CallbackArguments["templateLanguage"];
        bool templateLoaded = Convert.ToBoolean(button.CallbackArguments["templateLoaded"]);
        
        string returnPath = IsValidWebApplication(hostName, portNum, virtualDir, templateName, templateLoaded);
        // The result is escaped because it is placed inside a single-quoted script call.
        returnPath = Utility.MakeStringJavascriptSafe(returnPath);
        button.CallbackResults.Add(ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult.CreateJavaScript(String.Format("ValidationOnReturn('{0}')", returnPath)));
    }

    private static string GetPhysicalDirectoryForTemplate(string templateName)
    {
        Template selectedTemplate = TemplateConfiguration.GetTemplateByName(templateName);
        string templatePhysicalDir = selectedTemplate.Location;
        //if the template direcoty is not a physical path, it'll be a relative path with the first character as '~', i.e. "~/DefaultTemplate\jsapi", or "ADF/JSAPI/DefaultTemplate"
        if (templatePhysicalDir.IndexOf('\\') == -1)
        {
            templatePhysicalDir = HttpContext.Current.Server.MapPath(templatePhysicalDir);
        }
        return templatePhysicalDir;
    }

    /// <summary>
    /// Validates that the new web application the user entered can be created by the system
    /// </summary>
    /// <returns>String with a prefix indicating the error as well as the applicable error message</returns>
    private string IsValidWebApplication(string hostName, string portString, string virtualDir, 
                                         string templateName, bool templateLoaded)
    {
        int portNum;
        // The port is checked first, so "80a" gives "webServerError::" before the host or name are
        // looked at.
        if (!int.TryParse(portString, out portNum))
        {
            return String.Format("webServerError::{0}", Resources.ManagerResources.InvalidPort);
        }
        //first validate the values the user entered
        if (String.IsNullOrEmpty(hostName))
        {
            // Host and site name errors share the "appNameError" prefix; the client reads the
            // prefix before "::" to see which field failed.
            return String.Format("appNameError::{0}", Resources.ManagerResources.HostRequired);
        }
        else if (string.IsNullOrEmpty(virtualDir))
        {
            return String.Format("appNameError::{0}", Resources.ManagerResources.SiteNameRequired);
        }
        string templatePhysicalDir = string.Empty;
        // Same case-insensitive local-versus-remote test as elsewhere in the wizard.
        bool isHostRemote = (String.Compare(hostName, Environment.MachineName, true) != 0);
        WindowsVistaImpersonation hostImpersonation = new WindowsVistaImpersonation(isHostRemote);
        IWebServerManager wsMgr;
        string siteValidationResult;
        try
        {
            hostImpersonation.Impersonate();
            // Returning from inside the try still runs the finally block, so impersonation is
            // undone on every early exit.
            if (!AdminPrivilegeHelper.CanUserQueryIISServerViaActiveDirectory(hostName))
            {
                return String.Format("webServerError::{0}", Resources.ManagerResources.CannotQueryIIS);
            }
            wsMgr = ApplicationBuilderFactory.GetWebServerManager();
            if (!wsMgr.ValidateWebServerOnHost(hostName, portNum))
                return String.Format("webServerError::{0}", Resources.ManagerResources.InvalidHost);
            siteValidationResult = string.Empty;
            // On success ValidateSiteName also sets the website on the current model and outputs
            // the site's physical path, which becomes the first part of the success string.
            siteValidationResult = ValidateSiteName(hostName, portNum, virtualDir, out templatePhysicalDir);
            if (!string.IsNullOrEmpty(siteValidationResult))
                return String.Format("appNameError::{0}", siteValidationResult);
        }
        finally
        {
            hostImpersonation.UndoImpersonation();
        }

        //do all the things that involve access to the template directory with app pool credentials
        string templateDir = string.Empty;
        // The template folder is read under a second impersonation, made with the default
        // constructor, which starts only after the host impersonation has been undone.
        WindowsVistaImpersonation imp = new WindowsVistaImpersonation();
        imp.Impersonate();
        try
        {
            // The template folder is resolved even when a template is already loaded, because the
            // success string always carries it.
            templateDir = GetPhysicalDirectoryForTemplate(templateName);

            //we want to load the default template on post-back only if it hasn't been loaded yet
            if (!templateLoaded)
            {
                //load the new template
                ADFWebApplication newModel = new ADFWebApplication(templateDir);
                // Clears session state before the new model is filled, so nothing from an earlier
                // application carries over.
                newModel.ClearStateFromSession();
                Site newSite = new Site();
                newSite.Host = hostName;
                newSite.Port = portNum;
                // The virtual directory serves as both the site name and its path.
                newSite.Name = newSite.Path = virtualDir;
                newModel.Website = newSite;

                // Loads the application from the template folder; any exception here is caught
                // below as a bad template.
                newModel.LoadWebApplicationFromPhysicalPath(false);
                //Load the default web application identity from the site configuration
                newModel.WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();

                //Sets the wizard state into a state with the new application to create
                WizardState.Current.ApplicationModel = newModel;
            }
        }
        catch (System.Security.SecurityException)
        {
            // Access denied on the template folder gets its own "templateDirError" prefix.
            return String.Format("templateDirError::{0}", Resources.ManagerResources.InsufficientPrivileges);
        }
        catch (Exception ex)
        {
            LogManager.LogMessage(ex.Message + "\r\n" + ex.StackTrace);
            // Other failures are logged with a stack trace and returned as, for example,
            // "templateError::The template you chose is invalid.[Error:-msg]".
            return String.Format("templateError::{0}[Error:-{1}]", "The template you chose is invalid.", ex.Message);
        }
        finally
        {
            imp.UndoImpersonation();
        }
        // For example, "success::C:\inetpub\wwwroot\MyApp::C:\Templates\Default", with the website
        // path first and the template folder second.
        return String.Format("success::{0}::{1}", templatePhysicalDir, templateDir);
    }

    private static string ValidateSiteName(string hostName, int port, string virtualdir, out string websitePhysicalPath)
    {
        // The out value is set first, so every early return leaves it empty.
        websitePhysicalPath = string.Empty;
        if(!WebsiteNameValidator.IsValidSiteName(virtualdir))
        {
            return Resources.ManagerResources.SiteNameInvalidChars;
        }
        //now use the user's credentials without any impersonation to check if the IIS user is
        //allowed to make these changes on the web server
        Site site = new Site();
        site.Host = hostName;
        site.Port = port;
        site.Path = virtualdir;
        site.Name = virtualdir;
        string returnMessage = string.Empty;
        IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
        if (!validator.ValidateSiteName(site, out returnMessage))
        {
            // Two fixed validator messages are swapped for localized text; any other message is
            // returned as it came.
            if (returnMessage == "Virtual Dir Exists")
                returnMessage = Resources.ManagerResources.VDirExists;
            else if (returnMessage == "Physical Dir Exists")
                returnMessage = Resources.ManagerResources.PhysicalDirExists;
            return returnMessage;
        }
        returnMessage = string.Empty;
        IWebServerManager webServerMgr = ApplicationBuilderFactory.GetWebServerManager();
        // A non-empty message from this call counts as failure, whatever path is returned.
        websitePhysicalPath = webServerMgr.GetPhysicalPathForSite(site, true, out returnMessage);
        if (!string.IsNullOrEmpty(returnMessage))
        {
            return returnMessage;
        }
        // Assigns the site to the model current at this point; when no template is loaded yet,
        // IsValidWebApplication then replaces that model with a new one holding its own site.
        WizardState.Current.ApplicationModel.Website = site;
        return string.Empty;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (!IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            // The using block disposes the helper when it leaves, and the whole render setup runs
            // impersonated.
            using (WindowsVistaImpersonation imp = new WindowsVistaImpersonation())
            {
                imp.Impersonate();
                string hideTemplatesJs = string.Empty;
                //if the application is set to only use predefined templates then we should hide
                //the templates drop down at the front end
                if (!AppSettings.AllowCustomTemplates)
                {
                    // Hides the row by its element id when custom templates are not allowed;
                    // otherwise {2} below is empty and leaves a lone ";".
                    hideTemplatesJs = "$get('templatesRow').style.display = 'none';";
                }
                btnFinish.Attributes["onclick"] = FinishButtonJavascript;
                btnCancel.Attributes["onclick"] = CancelButtonJavascript;
                txtDescription.Attributes["onchange"] = String.Format("SaveChangesToDescription(this);");

                //set the show advanced options and hide advanced options to the appropriate value so that its
                //consistent with what is displayed on the dialog when it first renders to the user.

                //Note: We use "registerstartupscript" instead of OnClientClick since those attribute lines somehow cause
                //the dialog to freeze without causing any javascript error and thus being hard to diagnose.
                //It is better to explicitly register this script so that the scripts are in the expected order.
                string jsCode = @"g_ShowAdvancedOptionsText = '{0}';;
                                            g_HideAdvancedOptionsText = '{1}';
                                            {2};
						    g_DefaultHttpPort = '{3}';
						    g_DefaultHttpsPort = '{4}';
						    ";
                // Fills the five placeholders in order: the show and hide texts, the optional hide
                // statement, and the default HTTP and HTTPS ports.
                string initializationArguments = String.Format(jsCode,
                                                          Resources.ManagerResources.ShowAdvancedOptions,
                                                          Resources.ManagerResources.HideAdvancedOptions,hideTemplatesJs,
                                                          ApplicationBuilderConfiguration.ApplicationBuilderSettings.DefaultPort,
                                                          ApplicationBuilderConfiguration.ApplicationBuilderSettings.DefaultSSLPort);

                // A fixed key is used, so the script is registered once per render.
                ScriptManager.RegisterStartupScript(this, GetType(), "initial_js", initializationArguments, true);
            }
        }
    }
    
    private void LoadAvailableTemplates()
    {
        // Name serves as both text and value, so selecting by the active template's name and
        // looking it up by name later refer to the same item.
        lstAvailableTemplates.DataSource = TemplateConfiguration.GetTemplates();
        lstAvailableTemplates.DataTextField = "Name";
        lstAvailableTemplates.DataValueField = "Name";
        lstAvailableTemplates.DataBind();
        lstAvailableTemplates.Attributes["onchange"] = "OnTemplateChange();";
        //Show the currently active template.
        Utility.SelectDropDownListItemByText(lstAvailableTemplates, TemplateConfiguration.GetActiveTemplateName());
        //if we're editing an existing application, only load that application's template.
        if (WizardState.Current.WizardMode == WizardMode.EditingExistingApplication)
        {
            // In edit mode the list stays on the active template and cannot be changed.
            lstAvailableTemplates.Enabled = false;
        }
    }

    #region Wizard Step Implementation
    public override string WizardStepID
    {
        get { return "NewWebSiteStep"; }
    }

    public override void LoadFromModel(ADFWebApplication model)
    {
        //If the host is empty in web app, use the local computer name.
        using (WindowsVistaImpersonation imp = new WindowsVistaImpersonation())
        {
            imp.Impersonate();
            // For example, an empty host on machine "WEBSRV" becomes "websrv" and is written back
            // into the model.
            string hostName = model.Website.Host;
            if (String.IsNullOrEmpty(hostName))
            {
                hostName = Environment.MachineName;
            }
            //host name has to always be lower case
            hostName = hostName.ToLower();
            model.Website.Host = hostName;

            //If the port is 0 (not set), we'll set it to port 80.
            if (model.Website.Port == 0)
            {
                // The default port is written into the model, not just shown.
                model.Website.Port = 80;
            }
            txtHostName.Text = model.Website.Host;
            txtInternetHostName.Text = model.Website.Host;
            txtSiteName.Text = model.Website.Path;
            txtDescription.Text = model.Website.Description;

            if (WizardState.Current.WizardMode == WizardMode.CreatingNewApplication)
            {
                ApplicationBuilderSettings appBldrSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;
                if (!String.IsNullOrEmpty(appBldrSettings.DefaultInternetHost))
                    txtInternetHostName.Text = appBldrSettings.DefaultInternetHost;
                txtHostName.Enabled = true;
                txtSiteName.Enabled = true;
                txtPortNum.Enabled = true;
                //if it is a new app, remove whatever description comes from the template.
                txtDescription.Text = string.Empty;
                int defaultPort = appBldrSettings.DefaultHttpScheme == "http://" ? 
                                  appBldrSettings.DefaultPort : appBldrSettings.DefaultSSLPort;
                txtPortNum.Text = Convert.ToString(defaultPort);
                //initially, we don't want to show the finish button, since we haven't yet validated that the
                //website, etc., are correct
                btnFinish.Style[HtmlTextWriterStyle.Display] = "none";

                Utility.SelectDropDownListItemByValue(httpScheme, appBldrSettings.DefaultHttpScheme);
            }
            else
            {
                // Host, site name and port are locked for an existing application, and the port
                // shown is the model's own.
                txtHostName.Enabled = false;
                txtSiteName.Enabled = false;
                txtPortNum.Text = Convert.ToString(model.Website.Port);
                txtPortNum.Enabled = false;
                //when we're editing an app, we can get the description and internet host from its configuration entry.
                //Note that the site could be null, because when we're editing an app with no corresponding site, 
                //there won't be one in the sitebuilder configuration file.
                Site site = SiteConfiguration.FindExistingSiteByID(model.Website.ID);
                if (site != null)
                {
                    txtDescription.Text = site.Description;
                    txtInternetHostName.Text = site.InternetHost;
                }
                Utility.SelectDropDownListItemByValue(httpScheme, model.Website.HttpScheme);
            }
            try
            {
                // A failure to read the templates is logged with its stack trace and sends the
                // user to the insufficient-privileges page.
                LoadAvailableTemplates();
            }
            catch (System.UnauthorizedAccessException e)
            {
                string error = string.Format("{0}\r\n{1}", e.Message, e.StackTrace);
                LogManager.LogMessage(error);
                // The one-argument Redirect ends the current response, so nothing after it runs.
                Response.Redirect("~/InsufficientPrivileges.aspx?msgid=UnableToCreateWebApplications");
            }
        }
    }
    #endregion
}
