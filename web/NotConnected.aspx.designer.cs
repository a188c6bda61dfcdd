public partial class NotConnected {

    /// <summary>
    /// Label2 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label2;
}
