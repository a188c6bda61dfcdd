public partial class ErrorPage {

    /// <summary>
    /// lblErrorMsg control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblErrorMsg;
}
