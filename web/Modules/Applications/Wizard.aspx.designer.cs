public partial class Applications_WebApplicationWizard {

    protected System.Web.UI.ScriptManager ScriptManager1;

    /// <summary>
    /// TabContainer control: the steps as tabs, shown when an application is edited.
    /// </summary>
    protected AjaxControlToolkit.TabContainer TabContainer;
}
