/*
 * Shows why the manager has no connection: the message comes from the request's "errMsg" context
 * item or from a global ManagerResources entry named by "msgid", and a startup script sets the top
 * frame's title.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using ESRI.ArcGIS.Manager.Framework;

public partial class NotConnected : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string errorMessage = Context.Items["errMsg"] as string;
        if (!string.IsNullOrEmpty(errorMessage))
        {
            Label2.Text = errorMessage;
        }
        // Applied after errMsg, so a msgid value takes precedence over it.
        string msgid = Request["msgid"];
        if (!String.IsNullOrEmpty(msgid))
        {
            Label2.Text = HttpContext.GetGlobalResourceObject("ManagerResources", msgid) as String;
        }

        // Sets the title only when the top window defines ManagerApplication.
        string setWindowTitle = String.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.NoSOMConnection);
        Page.ClientScript.RegisterStartupScript(GetType(), "PageTitle", setWindowTitle, true);
    }
}
