public partial class Modules_Applications_Wizard_LocalServersStep {

    protected System.Web.UI.ScriptManager ScriptManager1;

    protected System.Web.UI.WebControls.TextBox txtUserName;

    protected System.Web.UI.WebControls.HyperLink lnkChange;

    protected System.Web.UI.WebControls.HyperLink lnkSave;

    protected System.Web.UI.WebControls.HyperLink lnkCancel;

    protected System.Web.UI.WebControls.HyperLink showLocalServerIdentityHelp;

    protected System.Web.UI.WebControls.CheckBox chkCacheLayerInfoInAppState;

    protected System.Web.UI.WebControls.HyperLink showCacheTimeOutHelp;

    protected System.Web.UI.WebControls.Button btnFinish;

    protected System.Web.UI.WebControls.Button btnCancel;
}
