/*
 * Handles application-wide errors and session cleanup. Application_Error reduces the last server
 * error to its base exception, picks a message and target page by exception type, and tries to log
 * it. It then writes a script reply for AJAX partial postbacks or transfers to an error page for
 * normal requests. Session_End releases module resources and disposes any IDisposable session
 * entries.
 */
using System;
using System.Net.Sockets;
using ESRI.ArcGIS.Manager.Framework;
using Resources;

namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
        private void Application_Start(object sender, System.EventArgs e)
        {
        }

        private void Application_End(object sender, System.EventArgs e)
        {
        }

        private void Application_Error(object sender, System.EventArgs e)
        {
            Exception currentException = Server.GetLastError();
            if (currentException == null) return;

             // Unwraps wrapper exceptions to the innermost one, so the type checks below test the
             // real cause.
             currentException = currentException.GetBaseException();
            string errMessage = string.Empty;
            string messageForLog = string.Empty;
            // Fallback target for any exception type not matched below.
            string redirectUrl = "~/ErrorPage.aspx";

            if (currentException is System.Net.Sockets.SocketException)
            {
                errMessage = messageForLog = ManagerResources.NoConnectionToService;
                redirectUrl = "~/NotConnected.aspx";
            }
            else if (currentException is NoSOMConnectionException)
            {
                NoSOMConnectionException nsce = (NoSOMConnectionException)currentException;
                errMessage = string.Format(ManagerResources.NotConnectedToSOM, nsce.Message);
                redirectUrl = "~/NotConnected.aspx";
            }
            else if (currentException is SOMVersionMismatchException)
            {
                SOMVersionMismatchException somVer = (SOMVersionMismatchException)currentException;
                errMessage = string.Format(ManagerResources.SOMVersionMismatch, somVer.Message);
                redirectUrl = "~/NotConnected.aspx";
            }
            else if (currentException is InsufficientLicenseLevelException)
            {
                InsufficientLicenseLevelException ex = (InsufficientLicenseLevelException)currentException;
                // The message goes in the query string, URL-encoded, because this page gets no
                // Context.Items values.
                redirectUrl = "~/InsufficientLicenseLevel.aspx?message=" + System.Web.HttpUtility.UrlEncode(ex.Message);
            }
            else if (currentException is SessionExpiredException)
            {
                Server.ClearError();
                // Expired sessions skip logging and error pages; passing true ends the response
                // here.
                Response.Redirect("~/Login.aspx", true);
                return;
            }
            else
            {
                errMessage = currentException.Message;
                messageForLog = "Error Caught in Application_Error event\n" + "Error in: " + Request.Url.ToString() + "\nError Message:" + currentException.Message.ToString() + "\nStack Trace:" + currentException.StackTrace.ToString();
            }
            
            // A logging failure is swallowed so that it cannot stop the error reply below.
            try
            {
                LogManager.LogMessage(messageForLog, LogType.Error);
            }
            catch { }

            // ASP.NET AJAX async postbacks send this header, and their client script expects a
            // delta reply rather than a transferred HTML page.
            bool isPartialPostBack = Request != null && !String.IsNullOrEmpty(Request.Headers["x-microsoftajax"]);
            if (isPartialPostBack)
            {
                string partialMsg = GetPartialPagePostBackMessage(currentException);
                Response.Clear();
                Response.Write(partialMsg);
                Server.ClearError();
            }
            else
            {
                // Context.Items lasts for the current request, so the page reached by
                // Server.Transfer can read these values.
                Context.Items["errMsg"] = errMessage;
                Context.Items["exceptionJSON"] = Utility.GetExceptionAsJSON(currentException); 

                if (Request != null && Request.Url != null)
                    Context.Items["errSource"] = Request.Url.ToString();

                // The error is cleared first so ASP.NET does not show its own error page in place
                // of the transfer.
                Server.ClearError();
                Server.Transfer(redirectUrl);
            }
        }

        private string GetPartialPagePostBackMessage(Exception ex)
        {
            string exceptionJSON = Utility.GetExceptionAsJSON(ex);
            string postBackControlName = Request["__EVENTTARGET"] == null ? string.Empty : Request["__EVENTTARGET"];
            // A name containing '|' would break the pipe-delimited reply, so it is dropped.
            if (postBackControlName.IndexOf('|') >= 0)
                postBackControlName = string.Empty;
            string errMsg = Utility.MakeStringJavascriptSafe(ex.Message);

            // Uses ClientSideMessageDisplay's handler when the page defines it, else falls back to
            // alert.
            string script = string.Format("var f = window.ClientSideMessageDisplay ? ClientSideMessageDisplay.OnServer_ApplicationError:alert;f('{0}',{1});", errMsg, exceptionJSON);

            // Builds length|type|id|content| segments. For a 40-character script and control
            // "btnSave", the reply starts "40|dataItemJson|btnSave|" and ends with
            // "7|asyncPostBackControlIDs||btnSave|".
            return string.Format("{0}|dataItemJson|{3}|{1}|0|postBackControlIDs|||0|updatePanelIDs|||0|childUpdatePanelIDs|||0|panelsToRefreshIDs|||0|asyncPostBackTimeout|||{2}|asyncPostBackControlIDs||{3}|", script.Length, script, postBackControlName.Length, postBackControlName);
        }

        private void Session_Start(object sender, System.EventArgs e)
        {
        }

        private void Session_End(object sender, System.EventArgs e)
        {
            try
            {
                // Failures here are swallowed so the disposal loop below still runs.
                ModulesResourceManager.ReleaseAllResources(this.Session);
            }
            catch { }

            foreach (string sessionKey in Session)
            {
                object sessionEntry = Session[sessionKey];
                IDisposable resource = sessionEntry as IDisposable;
                if (resource != null)
                {
                    // release every session entry that is IDisposable
                    resource.Dispose();
                }
            }
        }
    }
}
