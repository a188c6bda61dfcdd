using System.Net;
using ESRI.ArcGIS.TokenService;
using Stubs.Server;

namespace ESRI.ArcGIS.REST.Security
{
    /// <summary>
    /// The login page: a POST is validated first (a valid one sets the token cookies and the
    /// redirect); the form shows again, with the error, when it fails.
    /// </summary>
    internal class LoginHtmlFormatter : HtmlFormatter
    {
        private readonly LoginRequestHandler handler;
        private bool failed;

        public LoginHtmlFormatter(LoginRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            emptyBodyIfErrors = false;
        }

        public override void Init()
        {
            base.Init();
            if (handler.Context.Request.HttpMethod == "POST" && handler.CanExecute())
            {
                failed = !handler.Validate() && handler.UserName != null;
                if (failed)
                    Errors.Add(GetString(handler.IsAccountLocked ? "Rest_AccountLocked" : "Rest_InvalidLogin"));
            }
        }

        protected override string Header
        {
            get { return GetString(handler.IsAdminLogin ? "Rest_AdminLoginHeader" : "Rest_LoginHeader"); }
        }

        protected override void WriteBreadcrumbs()
        {
        }

        protected override void WriteBody()
        {
            WriteLine("<form method=\"post\">");
            WriteLine("<table class='formTable'>");
            WriteTextInput("Rest_UserName", "username", handler.UserName, "30");
            WriteLine(string.Format("<tr><td>{0}:</td><td><input type=\"password\" name=\"password\" size=\"30\" /></td></tr>", GetString("Rest_Password")));
            WriteLine(string.Format("<tr><td colspan='2'><input type=\"hidden\" name=\"redirect\" value=\"{0}\" /><input type=\"submit\" value=\"{1}\" /></td></tr>",
                RestUtils.EscapeFormat(handler.RedirectUrl), GetString("Rest_Login")));
            WriteLine("</table>");
            WriteLine("</form>");
        }
    }

    /// <summary>
    /// A token for the administration pages, given only to users with the server's admin role.
    /// </summary>
    internal class AdminToken
    {
        private readonly string userName;
        private readonly RequestHandler handler;

        public AdminToken(string userName, RequestHandler handler)
        {
            this.userName = userName;
            this.handler = handler;
        }

        /// <summary>Whether the user may administer the server; throws RestException (403) when not.</summary>
        public bool IsValid()
        {
            if (!GisServer.Current.IsInRole(userName, "admin"))
                throw new RestException(string.Format(handler.GetString("Rest_NotAdministrator"), userName), null, HttpStatusCode.Forbidden);
            return true;
        }

        /// <summary>The token, bound to the administration path.</summary>
        public override string ToString()
        {
            return new Token(userName, null, "ref." + handler.ApplicationFullPath + "/admin", null).ToString();
        }
    }
}
