public partial class Modules_Applications_Wizard_NewWebSiteStep {

    protected System.Web.UI.ScriptManager ScriptManager1;

    protected System.Web.UI.WebControls.TextBox txtHostName;

    protected System.Web.UI.WebControls.TextBox txtInternetHostName;

    protected System.Web.UI.WebControls.TextBox txtPortNum;

    protected System.Web.UI.WebControls.DropDownList httpScheme;

    protected System.Web.UI.WebControls.TextBox txtSiteName;

    protected System.Web.UI.WebControls.TextBox txtDescription;

    protected System.Web.UI.WebControls.DropDownList lstAvailableTemplates;

    protected System.Web.UI.WebControls.Button btnFinish;

    protected System.Web.UI.WebControls.Button btnCancel;
}
