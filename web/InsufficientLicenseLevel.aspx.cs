/*
 * Shows the message request value in lblMessage, HTML-encoded; when it is absent or empty the
 * label is left unchanged.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.Manager.Framework;

public partial class InsufficientLicenseLevel : System.Web.UI.Page
{
    /// <summary>
    /// Page load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(Request["message"]))
            lblMessage.Text = HttpUtility.HtmlEncode(Request["message"]);
    }
}
