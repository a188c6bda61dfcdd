/*
 * Runs the manager login page. Page_Load looks up an optional admin auth helper type by name, and
 * that helper decides whether the ArcGIS server input row is shown and whether the extra checks
 * run. Login1_LoggingIn reads the server, user and password, splits a "DOMAIN\name" user, checks
 * membership in the admin group and, without a SOM name, tests the server connection under
 * impersonation, cancelling the login on any failure. Login1_LoggedIn then reuses the fields
 * filled by LoggingIn in the same request to fill the session, save the server and encoded
 * credentials to the config, and run the registered login actions. LoggingIn must run before
 * LoggedIn.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Web.Compilation;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;

public partial class Login : System.Web.UI.Page
{
    #region variable
    /// <summary>
    /// Filled by Login1_LoggingIn and read by Login1_LoggedIn within the same postback.
    /// </summary>
    string user;
    string pwd;
    string domain;
    string arcgisServer;
    /// <summary>
    /// Set on every request by Page_Load; when it stays null, only the Login control's own
    /// authentication applies.
    /// </summary>
    IAGSAdminAuthHelper agsAdminAuthHelper = null;
    /// <summary>
    /// Created in Login1_LoggingIn only once the user passes the admin-group check, so
    /// Login1_LoggedIn can count on it when the helper exists.
    /// </summary>
    ESRI.ArcGIS.ADF.Impersonation impersonation;
    #endregion variable
    #region Events
    protected void Page_Load(object sender, EventArgs e)
    {
        bool hasAuthHelper = false;

        // With throwOnError false and ignoreCase true, a missing type gives null instead of an
        // exception, and the page then runs without the helper.
        Type type = BuildManager.GetType("ESRI.ArcGIS.Manager.ServerManager.AGSAdminAuthHelper", false, true);
        if (type != null)
        {
            agsAdminAuthHelper = Activator.CreateInstance(type) as IAGSAdminAuthHelper;
            if (agsAdminAuthHelper != null)
            {
                hasAuthHelper = true;
            }
        }

        if (!IsPostBack)
        {
            // For Integrated Windows Authentication, the logged-in user is known, so we simply give focus to the password field.
            if (!String.IsNullOrEmpty(Request.ServerVariables["LOGON_USER"]) && System.Security.Principal.WindowsIdentity.GetCurrent().ImpersonationLevel == System.Security.Principal.TokenImpersonationLevel.Impersonation)
            {
                // The user name comes from the current Windows identity, so only the password
                // still has to be typed.
                Login1.UserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                System.Web.UI.WebControls.TextBox password = Login1.FindControl("Password") as System.Web.UI.WebControls.TextBox;
                if (password != null)
                {
                    password.Focus();
                }
            }
            else // Otherwise, give focus to the username field.
            {
                System.Web.UI.WebControls.TextBox username = Login1.FindControl("UserName") as System.Web.UI.WebControls.TextBox;

                // When the DefaultUserName app setting is present and not empty, it prefills the
                // user name box.
                string defaultUserName = System.Configuration.ConfigurationManager.AppSettings["DefaultUserName"];
                if (!String.IsNullOrEmpty(defaultUserName))
                    username.Text = defaultUserName;

                username.Focus();
            }

            if (hasAuthHelper)
            {
                // When a SOM name is configured, the server box is fixed to that name and disabled
                // so the user cannot change it.
                string somname = ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.SOMName;
                if (!String.IsNullOrEmpty(somname))
                {
                    System.Web.UI.WebControls.TextBox AGStextbox = Login1.FindControl("txtAGS") as System.Web.UI.WebControls.TextBox;

                    if (AGStextbox != null)
                    {
                        AGStextbox.Text = somname;
                        AGStextbox.Enabled = false;
                    }
                }
            }
        }
        // Runs on postbacks too, so the show or hide script is registered again on every response.
        EnableDisableAGSInput(hasAuthHelper);

        // The help location is prefixed with a dot, so "/help/index.htm" becomes the client
        // variable './help/index.htm'.
        string helpPageUrl = String.Format("var helpPageUrl = '.{0}';", HelpFileLocation);
        Page.ClientScript.RegisterClientScriptBlock(GetType(), "HelpPageUrl", helpPageUrl, true);

        string defaultPassword = System.Configuration.ConfigurationManager.AppSettings["DefaultPassword"];
        // The default password is set by a startup script on the element 'Login1_Password', so
        // this depends on the Login control's client id.
        if (!String.IsNullOrEmpty(defaultPassword))
            Page.ClientScript.RegisterStartupScript(GetType(), "DefaultPassword", String.Format("document.getElementById('Login1_Password').value='{0}';", defaultPassword), true);

    }

    protected void Login1_LoggedIn(object sender, EventArgs e)
    {
        Session["ArcGISServer"] = arcgisServer;
        Session["CurrentPageBeingViewed"] = null;
        // With no domain in the input, this stores "\name" because domain is empty.
        Session["LoggedInUser"] = domain + "\\" + user;

        if (agsAdminAuthHelper != null)
        {
            string somname = ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.SOMName;
            if (String.IsNullOrEmpty(somname)) // Standalone only in SOM mode we do not want to save the passwords
            {
                // Overwrites the first configured GIS server entry, so at least one entry must
                // exist.
                ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames = new string[] { arcgisServer };
                FIPSCompliantIdentity cred = new FIPSCompliantIdentity(user, pwd, domain);
                ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].Identity.EncodedString = cred.ToString();
                // The impersonation from LoggingIn was already undone there, so it is started
                // again to save the config as the logged-in user and then undone.
                if (!impersonation.IsImpersonating)
                    impersonation.Impersonate(user, pwd, domain);
                ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.SaveCurrentConfig();
                if (impersonation.IsImpersonating)
                    impersonation.UndoImpersonation();
            }
        }

        IEnumerable<ILogInActions> loginActions = ManagerApplication.GetLoginActions();
        if (loginActions != null)
        {
            ESRI.ArcGIS.ADF.Impersonation imp = null;
            try
            {
                imp = new ESRI.ArcGIS.ADF.Impersonation();
                // The login actions run only if this impersonation took effect; an exception from
                // one action is caught so the remaining actions still run.
                imp.Impersonate(user, pwd, domain, ESRI.ArcGIS.ADF.Impersonation.LogonSessionType.NewCredentials);
                if (imp.IsImpersonating)
                {
                    FIPSCompliantIdentity cred = new FIPSCompliantIdentity(user, pwd, domain);
                    foreach (ILogInActions logInAction in loginActions)
                    {
                        try
                        {
                            logInAction.PerformLogInActions(cred);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                // Undone in finally so the thread never keeps the impersonated identity, even if
                // an action throws.
                if (imp != null && imp.IsImpersonating)
                    imp.UndoImpersonation();
            }
        }
    }

    protected void Login1_LoggingIn(object sender, LoginCancelEventArgs e)
    {
        System.Web.UI.WebControls.TextBox ag = Login1.FindControl("txtAGS") as System.Web.UI.WebControls.TextBox;
        arcgisServer = ag.Text;
        System.Web.UI.WebControls.TextBox us = Login1.FindControl("UserName") as System.Web.UI.WebControls.TextBox;
        user = us.Text;
        domain = string.Empty;
        // Splits at the first backslash: "DOM\name" gives domain "DOM" and user "name"; with no
        // backslash, the domain stays empty.
        int index = user.IndexOf('\\');
        if (index > -1)
        {
            domain = user.Substring(0, index);
            user = user.Substring(index + 1);
        }

        System.Web.UI.WebControls.TextBox pass = Login1.FindControl("Password") as System.Web.UI.WebControls.TextBox;
        pwd = pass.Text;

        if (agsAdminAuthHelper != null)
        {
            bool isAdmin = agsAdminAuthHelper.IsAGSAdminGroupUser(user, domain, pwd, arcgisServer);
            if (!isAdmin)
            {
                // Cancelling stops the Login control from authenticating, so LoggedIn does not run
                // and the label shows the reason.
                e.Cancel = true;
                System.Web.UI.WebControls.Label label = Login1.FindControl("lblInstruction") as System.Web.UI.WebControls.Label;
                Console.WriteLine("User is not in agsadmin group");
                label.Text = Resources.ManagerResources.LogInInstruction2;
            }
            else
            {
                Console.WriteLine("User is in agsadmin group");
                // Kept in the field so Login1_LoggedIn can impersonate the same user again.
                impersonation = new ESRI.ArcGIS.ADF.Impersonation();
                impersonation.Impersonate(user, pwd, domain);
                if (impersonation != null && impersonation.IsImpersonating)
                {
                    string somname = ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.SOMName;
                    // The connection test runs only when no SOM name is configured.
                    if (String.IsNullOrEmpty(somname)) // Standalone accessing another machine
                    {
                        bool success = false;
                        try
                        {
                            Type type = BuildManager.GetType("ESRI.ArcGIS.Manager.ServerManager.ServerManagerFactoryHelper", false, true);
                            if (type != null)
                            {
                                IServerManagerFactoryHelper helper = Activator.CreateInstance(type) as IServerManagerFactoryHelper;
                                if (helper != null)
                                {
                                    success = helper.TryServerConnection(arcgisServer);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.Write(ex.Message + "\r\n" + ex.StackTrace);
                        }
                        // A missing helper type, a null instance, a failed test or an exception
                        // all leave success false and cancel the login.
                        if (!success)
                        {
                            e.Cancel = true;
                            System.Web.UI.WebControls.Label label = Login1.FindControl("lblInstruction") as System.Web.UI.WebControls.Label;
                            label.Text = Resources.ManagerResources.LogInInstruction1;
                            impersonation.UndoImpersonation();
                            return;
                        }
                    }
                    // Success path: impersonation ends here and is started again only when
                    // LoggedIn needs it.
                    impersonation.UndoImpersonation();
                }
            }
        }
    }
    #endregion Events

    #region Functions
    private string HelpFileLocation
    {
        get
        {
            return Utility.GetHelpFileLocation();
        }
    }

    // Don't show a ags machine input so the user can supply when the admin passwords are not provided
    private void EnableDisableAGSInput(bool enable)
    {
        // The validator is always disabled, whatever enable is; the row is shown with "" and
        // hidden with "none". If the validator is not found, no script is registered and the row
        // keeps its markup default.
        System.Web.UI.WebControls.RequiredFieldValidator reqVal = Login1.FindControl("AGSRequired") as System.Web.UI.WebControls.RequiredFieldValidator;
        if (reqVal != null)
        {
            reqVal.Enabled = false;

            Page.ClientScript.RegisterStartupScript(GetType(), "HideAGSInput", String.Format("document.getElementById('AGSInputRow').style.display='{0}';",
                enable ? "" : "none"), true);

        }
    }
    #endregion Functions
}
