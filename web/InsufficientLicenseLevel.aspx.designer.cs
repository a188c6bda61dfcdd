public partial class InsufficientLicenseLevel {

    /// <summary>
    /// lblMessage control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblMessage;
}
