/*
 * Shows an optional msg request value on the browser console by registering a startup script that
 * calls WriteInitialMessage with it after the value passes through MakeStringJavascriptSafe.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.Manager.Framework;

public partial class DebugConsole : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Request["msg"] checks the query string, form, cookies and server variables, and when
        // none has msg no script is registered.
        if (Request["msg"] != null)
        {
            string initialMessage = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(Request["msg"]);
            string startupScript = string.Format("WriteInitialMessage('{0}');", initialMessage);
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "startupScript", startupScript, true);
        }
    }
}
