public partial class Modules_Applications_Settings {

    protected System.Web.UI.ScriptManager ScriptManager1;

    protected System.Web.UI.WebControls.TextBox txtHostName;

    protected System.Web.UI.WebControls.TextBox txtPortNum;

    protected System.Web.UI.WebControls.DropDownList httpScheme;

    protected System.Web.UI.WebControls.TextBox txtInternetHostName;

    protected System.Web.UI.WebControls.DropDownList lstAvailableTemplates;

    protected System.Web.UI.WebControls.Label lblTemplateLanguage;
}
