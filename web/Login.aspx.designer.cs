public partial class Login {

    /// <summary>
    /// Login1 control.
    /// </summary>
    protected System.Web.UI.WebControls.Login Login1;
}
