public partial class Default {

    /// <summary>
    /// Head1 control.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;

    /// <summary>
    /// MenuAccordion control.
    /// </summary>
    protected AjaxControlToolkit.Accordion MenuAccordion;

    /// <summary>
    /// lblDateTime control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblDateTime;

    /// <summary>
    /// AboutHelpLink control.
    /// </summary>
    protected System.Web.UI.WebControls.HyperLink AboutHelpLink;

    /// <summary>
    /// ResourceCenterLink control.
    /// </summary>
    protected System.Web.UI.WebControls.HyperLink ResourceCenterLink;

    /// <summary>
    /// ContactLink control.
    /// </summary>
    protected System.Web.UI.WebControls.HyperLink ContactLink;

    /// <summary>
    /// ServerStatusPanel control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel ServerStatusPanel;

    /// <summary>
    /// lblServer control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblServer;

    /// <summary>
    /// HelpTopicsSection control.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlGenericControl HelpTopicsSection;
}
