public partial class InsufficientPrivileges {

    /// <summary>
    /// lblMessage control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblMessage;
}
