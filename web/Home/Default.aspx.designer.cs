public partial class ManagerHome {

    /// <summary>
    /// HomePageLinksRepeater control.
    /// </summary>
    protected System.Web.UI.WebControls.Repeater HomePageLinksRepeater;

    /// <summary>
    /// pnlNoHost control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlNoHost;

    /// <summary>
    /// pnlNormal control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlNormal;
}
