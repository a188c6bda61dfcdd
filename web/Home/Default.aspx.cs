/*
 * Builds the manager home page. It first tries to load a server-manager helper by type name, to
 * learn whether host machines exist and whether the server object manager can be reached. It then
 * collects home page links from the user's modules, filters them, binds them to a repeater and
 * chooses which panel to show. A client script sets the browser title. On a visit that is not a
 * user click, the page named in session is restored by redirecting to that module page. When the
 * connection check failed, a startup script opens a not-connected dialog.
 */
using System;
using System.Collections.Generic;
using System.Web.Compilation;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.Framework;

public partial class ManagerHome : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both flags start true, so when the helper type cannot be loaded or created the page acts
        // as if it is connected and host machines exist.
        bool somConnected = true;
        bool hasSOCMachines = true;
        try
        {
            // The type is looked up by name with throwOnError false and ignoreCase true, so a
            // missing type gives null instead of an exception.
            Type type = BuildManager.GetType("ESRI.ArcGIS.Manager.ServerManager.ServerManagerFactoryHelper", false, true);
            if (type != null)
            {
                IServerManagerFactoryHelper helper = Activator.CreateInstance(type) as IServerManagerFactoryHelper;
                if (helper != null)
                {
                    hasSOCMachines = helper.HasSOCMachines();
                }
            }
        }
        catch (Exception ex)
        {
            // Only the two connection exceptions clear somConnected; any other exception is
            // swallowed and leaves both flags unchanged.
            if (ex is NoSOMConnectionException)
            {
                somConnected = false;
            }
            else if (ex is SOMVersionMismatchException)
            {
                somConnected = false;
            }
        }

        List<IManagerModule> modulesForUser = ManagerApplication.GetModulesForUser();
        List<IHomePageLink> homePageLinks = new List<IHomePageLink>();
        foreach (IManagerModule mod in modulesForUser)
        {
            foreach (IHomePageLink link in mod.HomePageLinks)
            {
                // Links marked SOMDependent are dropped only when the connection check failed.
                if (!somConnected && link.SOMDependent)
                    continue;
                // With no host machines no link is added, so the repeater binds an empty list and
                // only the no-host panel shows.
                if (hasSOCMachines)
                {
                    homePageLinks.Add(link);
                }
            }
        }
        // The order comes from the link type's default comparer.
        homePageLinks.Sort();
        HomePageLinksRepeater.DataSource = homePageLinks;
        HomePageLinksRepeater.DataBind();

        if (hasSOCMachines)
        {
            pnlNoHost.Visible = false;
            pnlNormal.Visible = true;
        }
        else
        {
            pnlNoHost.Visible = true;
            pnlNormal.Visible = false;
        }

        string setWindowTitle = String.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.DefaultWelcome);
        Page.ClientScript.RegisterStartupScript(GetType(), "SetPageTitle", setWindowTitle, true);

        // Session holds either "Home" or a "module:menuItem" pair; restoring only happens when the
        // request has no userclick parameter.
        string frameName = Session["CurrentPageBeingViewed"] as String;
        if (!String.IsNullOrEmpty(frameName) && !isUserClick)
        {
            if (frameName.CompareTo("Home") != 0)
            {
                // For example, "Services:Manage" gives moduleName "Services" and menuItemName
                // "Manage".
                int colon = frameName.IndexOf(':');
                string moduleName = frameName.Substring(0, colon);
                string menuItemName = frameName.Substring(colon + 1);
                string pageUrl = null;

                List<IManagerModule> modules = ManagerApplication.GetModulesForUser();
                bool foundMenuItem = false;
                foreach (IManagerModule mod in modules)
                {
                    if (string.Compare(mod.ID, moduleName) == 0)
                    {
                        // pageUrl is set as soon as a module ID matches, so a module with no
                        // matching menu item still produces a redirect to its folder path.
                        pageUrl = "~" + mod.PathFromRoot + "/";
                        foreach (IManagerMenuItem menuItem in mod.MenuItems)
                        {
                            if (string.Compare(menuItemName, menuItem.ID) == 0)
                            {
                                pageUrl += menuItem.PageToLoad;
                                foundMenuItem = true;
                                break;
                            }
                        }

                        if (foundMenuItem)
                            break;
                    }
                }
                if (!String.IsNullOrEmpty(pageUrl))
                {
                    // Redirect with one argument ends the response here, so nothing below runs for
                    // a restored page.
                    Response.Redirect(pageUrl);
                }
            }
        }
        else
        {
            // An empty session value or a user click records Home as the current page.
            Session["CurrentPageBeingViewed"] = "Home";
        }

        if (!somConnected && !isUserClick)
        {
            // The dialog is opened only after the client application has loaded, so that $find can
            // locate the dialog component.
            string script = @"Sys.Application.add_load(function(){{top.ManagerApplication.StartModalPopUp();$find('LaunchNotConnectedToSOMDialog').show();}});";
            ScriptManager.RegisterStartupScript(this, GetType(), "warningDialog", script, true);
        }
    }

    private bool isUserClick
    {
        get
        {
            // Any value, even an empty one, counts as a click; only a missing parameter gives
            // false.
            return Request["userclick"] != null;
        }
    }

    protected string HomePageUrl
    {
        get
        {
            return Page.ResolveClientUrl("~/Default.aspx");
        }
    }
}
