/*
 * Builds an error page from per-request state. Page_Load fills lblErrorMsg with an HTML summary
 * built from the aspxerrorpath query value or from the errSource and errMsg context items.
 * Page_PreRender passes errMsg and exceptionJSON to the client ClientSideMessageDisplay script.
 * HttpContext.Items only lives for one request, so these items have to be set earlier in the same
 * request that renders this page.
 */
using System;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;

public partial class ErrorPage : System.Web.UI.Page
{
  protected void Page_Load(object sender, EventArgs e)
  {
    lblErrorMsg.Text = GetErrorMessage();
  }

    /// <summary>
    /// Create child controls of the page.
    /// </summary>
  protected override void CreateChildControls()
  {
      base.CreateChildControls();
      // Adds the ClientSideMessageDisplay control after the base controls so the page hosts the
      // control that the startup script calls into.
      this.Controls.Add(new ClientSideMessageDisplay());
  }

    /// <summary>
    /// Setup the pre-render scripts.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        string errorMessage = (string)this.Context.Items["errMsg"];
        // A missing or empty errMsg becomes "Unknown error", so the client call always receives
        // some text.
        if (String.IsNullOrEmpty(errorMessage))
            errorMessage = "Unknown error";

        errorMessage = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(errorMessage);
        
        // exceptionJSON is inserted unquoted as the second argument, so it has to be a JavaScript
        // object literal, and it defaults to an empty object.
        string exceptionJSON = (string)this.Context.Items["exceptionJSON"];
        if (String.IsNullOrEmpty(exceptionJSON))
            exceptionJSON = "{}";

        // Doubled braces are literal braces in String.Format. The call waits for Sys.Application's
        // load event so that it runs once the client application has loaded.
        string initialErrorScripts = String.Format(
            "Sys.Application.add_load(function() {{"
            + "ClientSideMessageDisplay.OnServer_ApplicationError('{0}',{1});"
            + "}});", errorMessage, exceptionJSON);

        System.Web.UI.ScriptManager.RegisterClientScriptInclude(this, this.GetType(), "startup",
                this.Page.ResolveClientUrl("~/Framework/javascript/ClientSideMessageDisplay.js"));

        System.Web.UI.ScriptManager.RegisterStartupScript(
            this, this.GetType(), "startup", initialErrorScripts, true);
    }
    #region Private Member

    /// <summary>
    /// Gets the error message(s)
    /// </summary>
    /// <returns>Retrieves the javascript exceptions that occured during a web (auto) callback,
    /// or the server side exceptions that occured during a postback.</returns>
    /// <remarks>If there was no exception - then it returns an empty string.</remarks>
    private string GetErrorMessage()
    {        
        // The result always begins with a single space and always ends with two line breaks and
        // the CheckServerAppLog text.
        StringBuilder errorMessage = new StringBuilder(" ");
        string lastServerCondition = Request.QueryString["aspxerrorpath"];
        if (!string.IsNullOrEmpty(lastServerCondition))
        {//an unhandled exception:
          errorMessage.Append(HttpUtility.HtmlEncode(lastServerCondition));
          errorMessage.Append(", ");
        }
        else
        {      // error page with client web side javascript exceptions:
          string lastClientSourceError = (string)this.Context.Items["errSource"];
          if (!string.IsNullOrEmpty(lastClientSourceError))
          {
            errorMessage.Append(lastClientSourceError);
            errorMessage.Append(", ");
          }
        }

        // For example, errSource "grid.js" and errMsg "null ref" give " grid.js, <br/><br/>null
        // ref<br/><br/>" followed by the resource text.
        string lastClientMessage = (string)this.Context.Items["errMsg"];

        if (!string.IsNullOrEmpty(lastClientMessage))
        {//? is there a web-callback related javascript exception - show it to help debugging
            lastClientMessage = "<br/><br/>" + lastClientMessage;
            errorMessage.Append(lastClientMessage);
        }

        errorMessage.Append("<br/><br/>");
        errorMessage.Append(Resources.ManagerResources.CheckServerAppLog);

        return errorMessage.ToString();
    }
    #endregion
}
