using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;

public partial class Modules_Applications_Wizard_LocalServersStep : ApplicationBuilderWizardStepBase
{
    /// <summary>
    /// Help topic id that the identity help link passes to the top frame's help function in
    /// Page_PreRender.
    /// </summary>
    public const string LocalServersIdentity = "Help_Applications_LocalServersIdentity";
    /// <summary>
    /// Help topic id used the same way by the cache time-out help link.
    /// </summary>
    public const string ResourceCacheTimeOut = "Help_Applications_CacheTimeOut";
    
    /// <summary>
    /// Recasts the base Profile to the typed profile; the cast throws if the context holds another
    /// profile type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Handlers are assigned only on a full page request; callbacks and async postbacks leave
        // the attributes as they are.
        if (!IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            btnFinish.Attributes["onclick"] = FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = CancelButtonJavascript;
            // Each link handler ends with "return false" so the browser neither follows the link
            // nor posts back.
            lnkChange.Attributes["onclick"] = "EnableUserIdentityEditing();return false;";
            lnkCancel.Attributes["onclick"] = "CancelIdentityChange();return false;";
            lnkSave.Attributes["onclick"] = "SaveNewApplicationIdentity();return false;";
            showCacheTimeOutHelp.Attributes["onclick"] = string.Format("top.ManagerApplication._showHelpTopicByTopicId('{0}');return false;", ResourceCacheTimeOut);
            showLocalServerIdentityHelp.Attributes["onclick"] = string.Format("top.ManagerApplication._showHelpTopicByTopicId('{0}');return false;", LocalServersIdentity);
        }
    }
    
    public override string WizardStepID
    {
        get { return "LocalServersStep"; }
    }

    public override void LoadFromModel(ADFWebApplication model)
    {
        // The comparison ignores case, so host "MYPC" on machine "mypc" counts as local; any other
        // name is passed to the impersonation helper as remote.
        bool isHostRemote = (String.Compare(model.Website.Host, Environment.MachineName, true) != 0);
        WindowsVistaImpersonation imp = new WindowsVistaImpersonation(isHostRemote);
        try
        {
            // An UnauthorizedAccessException is swallowed so the step still opens with no
            // identity, and finally always undoes the impersonation.
            imp.Impersonate();
            // An identity already chosen on this step is kept when the step is opened again.
            if (model.WebApplicationIdentity == null)
                model.LoadIdentityForWebApp();
        }
        catch (UnauthorizedAccessException) { }
        finally
        {
            imp.UndoImpersonation();
        }

        // The identity is shown only when the wizard state reports local data sources; otherwise
        // the text box keeps its rendered value.
        if (WizardState.Current.HasArcGISLocalDatasources())
        {
            if (model.WebApplicationIdentity != null && !String.IsNullOrEmpty(model.WebApplicationIdentity.ToString()))
            {
                FIPSCompliantIdentity appIdentity = model.WebApplicationIdentity;
                string identityText;
                // UserName property doesn't include the domain part, so we add it back here
                if (String.IsNullOrEmpty(appIdentity.Domain))
                    identityText = appIdentity.UserName;
                else
                    identityText = appIdentity.Domain + "\\" + appIdentity.UserName;
                // Domain "CORP" and user "svc" give "CORP\svc"; an empty domain gives just "svc".
                txtUserName.Text = identityText;
            }
        }

        // A model with no web page leaves the box unchecked.
        chkCacheLayerInfoInAppState.Checked = model.WebPage != null ? model.WebPage.IsCacheTimeOutEnabled : false;
    }
    //This is called when the user clicks Save on the new username and password
    [System.Web.Services.WebMethod()]
    public static bool ChangeApplicationIdentity(string usernameText, string password, string randomNumber)
    {
        // The text is split at the first backslash: "CORP\svc" gives domain "CORP" and user "svc",
        // and text with no backslash becomes the user name with an empty domain.
        string domain = string.Empty;
        string userName = usernameText;
        int idx = usernameText.IndexOf('\\');
        if (idx > -1)
        {
            domain = usernameText.Substring(0, idx);
            userName = usernameText.Substring(idx + 1);
        }
        FIPSCompliantIdentity identity = new FIPSCompliantIdentity(userName, password, domain);
        // Stores the new identity in the wizard state; the method always returns true once this
        // call returns.
        WizardState.Current.ChangeWebApplicationIdentity(identity);
        return true;
    }

    [System.Web.Services.WebMethod()]
    public static void EnableCacheTimeOut(bool cacheEnabled)
    {
        // Sets the flag on the shared model's web page, the same value LoadFromModel copies into
        // the checkbox.
        WizardState.Current.ApplicationModel.WebPage.IsCacheTimeOutEnabled = cacheEnabled;
    }

    
    [System.Web.Services.WebMethod()]
    public static bool HasLocalArcGISConnections(string randomNumber)
    {
        return WizardState.Current.HasArcGISLocalDatasources();
    }

    //This method gets the WebApplication identity (username) for the current application
    [System.Web.Services.WebMethod()]
    public static string GetWebApplicationUserIdentityUserName(string randomNumber)
    {
        FIPSCompliantIdentity appIdentity = WizardState.Current.ApplicationModel.WebApplicationIdentity;
        // With an empty identity, the method loads it under impersonation the same way
        // LoadFromModel does, then reads it again from the model.
        if (String.IsNullOrEmpty(appIdentity.ToString()))
        {
            bool isHostRemote = (String.Compare(WizardState.Current.ApplicationModel.Website.Host, Environment.MachineName, true) != 0);
            WindowsVistaImpersonation imp = new WindowsVistaImpersonation(isHostRemote);
            try
            {
                imp.Impersonate();
                WizardState.Current.ApplicationModel.LoadIdentityForWebApp();
            }
            catch (UnauthorizedAccessException) { }
            finally
            {
                imp.UndoImpersonation();
            }
            appIdentity = WizardState.Current.ApplicationModel.WebApplicationIdentity;
        }

        string userDomain = appIdentity.Domain;
        if (!String.IsNullOrEmpty(userDomain))
        {
            userDomain += "\\";
        }
        else
        {
            userDomain = string.Empty;
        }
        return userDomain + appIdentity.UserName;
    }
}
