/*
 * Handles the login form for both the services pages and the admin pages. The constructor does one
 * of two things. If SSL is required and the request is plain http, it sets a redirect to the https
 * form of the same URL. Otherwise it reads the username, password and redirect target from the
 * posted form. Validate then checks the credentials, adds HttpOnly token cookies and sets the base
 * RedirectUrl to the target. Admin logins are checked against the GIS server's admin interface;
 * others against a configured membership provider or a Windows logon. Every redirect target read
 * from the form or from a query parameter passes through SanitizeRedirectUrl.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Security.Principal;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.TokenService;
using System.Web.Security;
using LogOnUserType = ESRI.ArcGIS.ADF.Impersonation.LogonSessionType;

namespace ESRI.ArcGIS.REST.Security
{
    internal class LoginRequestHandler : RequestHandler
    {
        /// <summary>
        /// The target to go to after a successful login. It is kept apart from base.RedirectUrl,
        /// which is set only for the https switch or once a login succeeds.
        /// </summary>
        private string _redirectUrl;
        private string _username;
        private string _password;
        private bool _isAdminLogin;
        /// <summary>
        /// Set by AuthenticateUser, on the membership path only, when a failed login belongs to a
        /// locked-out user.
        /// </summary>
        private bool _isAccountLocked;

        public LoginRequestHandler(HttpContext context, bool isAdminLogin)
            : base(context, null)
        {
            _isAdminLogin = isAdminLogin;
          // Check for SSL Connection.
            if (RestConfig.UseSslForLoginAndAdmin && context.Request.Url.Scheme != "https")
            {
                // Use specific port if configured and return as a redirect URL.
                string host = RestUtils.GetHost(context);
                int indexOf = host.IndexOf(':');
                if (indexOf > 0)
                {
                    host = host.Substring(0, indexOf);
                }
                if (RestConfig.SslPort != 443)
                {
                    host = string.Format("{0}:{1}", host, RestConfig.SslPort);
                }
                base.RedirectUrl = string.Format("https://{0}{1}", host, context.Request.Url.PathAndQuery);
            }
            else
            {
                _username = context.Request.Form["username"];
                _password = context.Request.Form["password"];
                // Without a posted redirect, admin logins end at AdminPath (their empty default
                // falls through below) and other logins at ServicesApplicationPath. A posted empty
                // value also becomes AdminPath, even for a non-admin login.
                _redirectUrl = context.Request.Form["redirect"] ?? (isAdminLogin ? "" : ServicesApplicationPath);
                if (String.IsNullOrEmpty(_redirectUrl))
                {
                    _redirectUrl = AdminPath;
                }

                SanitizeRedirectUrl(context);
            }
        }

        private void SanitizeRedirectUrl(HttpContext context)
        {
            Uri url;
            // A relative target resolves against the request URL and so keeps its host. An
            // absolute URL on another host, or text that cannot form a URI, is replaced by
            // AdminPath or ServicesPath. Only the host is compared, so the target's scheme and
            // port may differ from the request's.
            if (!Uri.TryCreate(context.Request.Url, _redirectUrl, out url) ||
                url.Host != context.Request.Url.Host)
            {
                _redirectUrl = _isAdminLogin ? AdminPath : ServicesPath;
            }
        }

        public override bool CanExecute()
        {
            return Errors.Count <= 0;
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // Both parameter names set the same target, and it is sanitized as soon as it is
            // stored.
            if(String.Compare(name, "redirect", true) == 0 ||
                String.Compare(name, "ReturnUrl", true) == 0 )
            {
                _redirectUrl = value;
                SanitizeRedirectUrl(Context);
                return;
            }

            base.ProcessQueryParameter(name, value);
        }

        public string UserName
        {
            get { return _username; }
        }

        public string RedirectUrl
        {
            get { return _redirectUrl; }
        }

        public bool IsAdminLogin
        {
            get { return _isAdminLogin; }
        }

        public bool IsAccountLocked
        {
            get { return _isAccountLocked; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            return new LoginHtmlFormatter(this);
        }

        internal bool Validate()
        {
            // A pending https redirect from the constructor means the credentials were never read,
            // so validation fails and that redirect stands.
            if (!string.IsNullOrEmpty(base.RedirectUrl))
                return false;

            if (!String.IsNullOrEmpty(_username) && !String.IsNullOrEmpty(_password))
            {
                if (_isAdminLogin)
                    return ValidateForAdminRequest();
                else
                    return ValidateNonAdminRequest();
            }

            // When the username or password is missing, the cookie for this kind of login is
            // removed from the response.
            Context.Response.Cookies.Remove(CookieName);
            return false;
        }

        private string CookieName
        {
            // Admin and services logins use different cookie names, so each kind of login has its
            // own token cookie.
            get { return _isAdminLogin ? "a" : "agstoken"; }
        }

        private string SSLCookieName
        {
            get { return "agstoken2"; }
        }

        #region PrivateMethods
        /// <summary>
        /// Validates whether a user is eligible to access the ArcGIS Manager Application
        /// </summary>
        /// <returns>true if valid user; false otherwise</returns>
        private bool ValidateForAdminRequest()
        {
            // Any exception in this block is swallowed and the method returns false. That includes
            // failures from the connection, from the admin interface and the throw below.
            try
            {
                string[] userSplit = _username.Split('\\');
                Identity identity = userSplit.Length == 2
                                        ? new Identity(userSplit[1], _password, userSplit[0])
                                        : new Identity(_username, _password, null);
                using (AGSServerConnection con = new AGSServerConnection(RestAppConfig.RestConfig.GISServer.ServerName, identity, true))
                {
                    // touch the admin interface to verify the credentials are accepted
                    var so = con.ServerObjectAdmin as IServerObjectAdmin4;
                    bool securityEnabled = so.IsSecurityEnabled;

                    // Validate that the user is a valid ADMIN user
                    AdminToken token = new AdminToken(_username, this);

                    bool isTokenValid = false;
                    try
                    {
                        isTokenValid = token.IsValid();
                    }
                    catch (RestException ex)
                    {
                        // A RestException from the token check is recorded in Errors. The token
                        // then counts as invalid and leads to the throw below.
                        Errors.Add(ex.Message);
                    }

                    if (isTokenValid)
                    {
                        HttpCookie responseCookie = new HttpCookie(CookieName, token.ToString());
                        responseCookie.HttpOnly = true;
                        Context.Response.Cookies.Add(responseCookie);
                        base.RedirectUrl = _redirectUrl;
                        return true;
                    }
                    else
                    {
                        // Thrown only to reach the shared false return through the empty catch.
                        throw new Exception();
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        private bool ValidateNonAdminRequest()
        {
            try
            {
                if (AuthenticateUser())
                {
                    // request from http or https
                    bool reqIsSSL = Context.Request.Url.Scheme == "https";

                    // redirect back to http or https (overriden by providing specific protocol it)
                    bool isRedirSSL;
                    Uri redirectUri;
                    if (Uri.TryCreate(Context.Request.Url, _redirectUrl, out redirectUri))
                    {
                        isRedirSSL = redirectUri.Scheme == "https";
                        if (redirectUri.Host != Context.Request.Url.Host)
                        {
                            // use current scheme if host differs.
                            isRedirSSL = reqIsSSL;
                            _redirectUrl = ServicesPath;
                        }
                    }
                    else
                    {
                        isRedirSSL = reqIsSSL;
                    }

                    bool isDownload = reqIsSSL && !isRedirSSL;

                    ESRI.ArcGIS.TokenService.Token agsToken;
                    if (isDownload)
                    {
                        agsToken = new ESRI.ArcGIS.TokenService.Token(_username, _password, null, null);
                    }
                    else
                    {
                        agsToken = new ESRI.ArcGIS.TokenService.Token(_username, _password, TokenClientID, null);
                    }

                    HttpCookie agsCookie = new HttpCookie(CookieName, agsToken.ToString());
                    agsCookie.HttpOnly = true;
                    Context.Response.Cookies.Add(agsCookie);

                    // Set a cookie for the https token
                    agsToken = new ESRI.ArcGIS.TokenService.Token(_username, _password, TokenClientIDSSL, null);
                    HttpCookie sslCookie = new HttpCookie(SSLCookieName, agsToken.ToString());
                    sslCookie.HttpOnly = true;
                    // The Secure flag means browsers send this cookie only over https. Its token
                    // always uses the SSL client id, whatever the redirect scheme.
                    sslCookie.Secure = true;
                    Context.Response.Cookies.Add(sslCookie);

                    base.RedirectUrl = _redirectUrl;
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private bool AuthenticateUser()
        {
            // On the membership path, a failed login also checks whether the user is locked out.
            // Errors from that lookup are ignored and leave the flag false.
            if (RestAppConfig.IsMembershipProviderConfigured)
            {
                bool validUser = Membership.ValidateUser(_username, _password);
                // Reset on every call, so a lock flag from an earlier attempt does not carry over.
                _isAccountLocked = false;

                if (!validUser)
                {
                    try
                    {
                        // Get user and check if this user is disabled or locked out.
                        MembershipUser user = Membership.GetUser(_username, false);
                        if (user != null && user.IsLockedOut)
                        {
                            _isAccountLocked = true;
                        }
                    }
                    catch { }
                }

                return validUser;
            }
            else
            {
                // Try windows login
                try
                {
                    string domain = null;
                    string userName = _username;

                    // Splits at the first backslash only, unlike the admin path. For example,
                    // a\b\c gives domain a and user b\c.
                    int pathSeparatorIndex = _username.IndexOf("\\");
                    if (pathSeparatorIndex != -1)
                    {
                        domain = _username.Substring(0, pathSeparatorIndex);
                        userName = _username.Substring(pathSeparatorIndex + 1);
                    }
                    else
                    {
                        userName = _username;
                    }

                    IntPtr token;
                    // LogonUser returns true on success.
                    bool loggedOn = Impersonation.LogonUser(userName, _password, domain, LogOnUserType.LOGON32_LOGON_INTERACTIVE, out token);

                    // if no domain is provided use the current machine.
                    if (loggedOn && pathSeparatorIndex == -1)
                    {
                        _username = string.Format("{0}\\{1}", Environment.MachineName, _username);
                    }
                    return loggedOn;
                }
                catch (Exception e)
                {
                    Logger.Error("Error authenticating user " + _username, e);
                }
            }

            return false;
        }

        private string TokenClientID
        {
            get { return string.Format("ref.{0}", ApplicationFullPath); }
        }

        private string TokenClientIDSSL
        {
            get { return string.Format("ref.{0}", SSLApplicationFullPath); }
        }
        #endregion

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                // Login responses are never cached, so the cookies and redirect are always
                // produced fresh.
                return ResponseCacheMode.NONE;
            }
        }
    }
}
