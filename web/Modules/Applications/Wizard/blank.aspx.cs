/*
 * Code-behind for a page that does no work of its own. Page_Load is empty, and the two members
 * only recast the base Profile and ApplicationInstance to their typed forms, so the page shows its
 * markup as it is.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.Framework;

public partial class Modules_Applications_Wizard_blank : Page
{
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
}
