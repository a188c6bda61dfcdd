/*
 * Looks up a global resource string using the resource and msgid request values and shows it in
 * lblMessage. It uses ManagerResources when no resource is given and falls back to
 * ManagerResources.InsufficientPrivileges.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.Manager.Framework;

public partial class InsufficientPrivileges : System.Web.UI.Page
{
    /// <summary>
    /// Page load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string resource = Request["resource"];
        if (String.IsNullOrEmpty(resource))
            resource = "ManagerResources";

        string messageID = Request["msgid"];
        string message = string.Empty;
        if (!String.IsNullOrEmpty(messageID))
        {
          // Through as, a non-string resource value becomes null, and a null or empty result then
          // takes the default below.
          message = HttpContext.GetGlobalResourceObject(resource, messageID) as string;
        }

        if (String.IsNullOrEmpty(message))
        {
            message = Resources.ManagerResources.InsufficientPrivileges;
        }

        lblMessage.Text = message;
    }
}
