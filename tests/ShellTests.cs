/*
 * Checks sign-in, ended sessions, the shell page, the status poll and the home page through HTTP
 * against the shared Manager site. Each test makes its own client and signs in with
 * SiteHost.SignIn before reading pages. A 302 Found from Default.aspx means the client is not
 * signed in, and 200 means it is. The session test keeps the sign-in cookies but drops the session
 * cookie, so the server sees a signed-in user whose session has ended.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Signing in, the shell and the home page of the Manager as shipped.
    /// </summary>
    [Collection("Manager site")]
    public class ShellTests
    {
        private readonly ManagerSite site;

        public ShellTests(ManagerSite site)
        {
            this.site = site;
        }

        [Fact]
        public void SignInReachesTheShellAndRefusesBadCredentials()
        {
            using (HttpClient client = site.CreateClient())
            {
                // Before any sign-in the shell redirects.
                Assert.Equal(HttpStatusCode.Found, client.GetAsync("Default.aspx").Result.StatusCode);

                string wrong = SiteHost.SignIn(client, "GISLAB\\admin", "wrong").Content.ReadAsStringAsync().Result;
                Assert.Contains("Only members of the GIS server administrators group can sign in.", wrong);
                string otherDomain = SiteHost.SignIn(client, "OTHER\\admin", "admin-pass").Content.ReadAsStringAsync().Result;
                // A wrong password and a foreign domain both get the same administrators-group
                // message.
                Assert.Contains("Only members of the GIS server administrators group can sign in.", otherDomain);
                HttpResponseMessage empty = SiteHost.SignIn(client, "", "admin-pass");
                Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
                // An empty user name returns the login page again without the wrong-password
                // message, and the client stays signed out.
                Assert.DoesNotContain("The user name or password is not correct.", empty.Content.ReadAsStringAsync().Result);
                Assert.Equal(HttpStatusCode.Found, client.GetAsync("Default.aspx").Result.StatusCode);

                HttpResponseMessage good = SiteHost.SignIn(client, "admin", "admin-pass");
                Assert.Equal(HttpStatusCode.Found, good.StatusCode);
                // A good sign-in redirects to the shell at the site root.
                Assert.Equal("/Default.aspx", good.Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.OK, client.GetAsync("Default.aspx").Result.StatusCode);
            }
        }

        [Fact]
        public void EndedSessionLeadsBackToLoginAndSignInWorksAgain()
        {
            // cookies receives everything from the sign-in; kept gets all of it except the session
            // cookie.
            CookieContainer cookies = new CookieContainer(), kept = new CookieContainer();
            using (HttpClient client = site.CreateClient(cookies))
                SiteHost.SignIn(client, "admin", "admin-pass");
            foreach (Cookie cookie in cookies.GetCookies(site.BaseUri))
                if (cookie.Name != "ASP.NET_SessionId")
                    kept.Add(site.BaseUri, cookie);
            using (HttpClient client = site.CreateClient(kept))
            {
                foreach (string page in new[] { "Default.aspx", "Modules/Applications/ManageWebApplications.aspx" })
                {
                    HttpResponseMessage ended = client.GetAsync(page).Result;
                    Assert.Equal(HttpStatusCode.Found, ended.StatusCode);
                    // Both the shell and a module page redirect to the login page when the session
                    // is gone.
                    Assert.Equal("/Login.aspx", ended.Headers.Location.OriginalString);
                }
                SiteHost.SignIn(client, "admin", "admin-pass");
                // Signing in again with the same cookies restores access.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync("Default.aspx").Result.StatusCode);
            }
        }

        [Fact]
        public void ShellListsModulesMenuItemsHelpTopicsAndLinks()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
                string shell = client.GetStringAsync("Default.aspx").Result;
                // The pattern allows whitespace around the title text.
                Assert.Matches("<title>\\s*GIS server manager\\s*</title>", shell);
                // The Applications module is the second accordion pane, index 1.
                Assert.Matches("AjaxControlToolkit_Accordion_select\\(&#39;MenuAccordion&#39;, 1\\);\">\\s*Applications", shell);
                Assert.Contains("onclick=\"ManagerApplication.LoadMenuItem(&#39;Applications&#39;,&#39;ManageWebApplications&#39;);return false;\" href=\"#\">Web applications</a>", shell);
                Assert.Contains("ManagerApplication._showHelpTopic(&#39;Help/index.htm#gis&#39;)", shell);
                Assert.Contains(">Working with GIS</a>", shell);
                Assert.Contains("<a id=\"ContactLink\" href=\"about:blank\" target=\"_blank\">Contact us</a>", shell);
                // The date label must start with an English weekday name followed by a comma.
                Assert.Matches("<span id=\"lblDateTime\" class=\"date\">\\w+day, ", shell);
                Assert.Contains("\"PathFromRoot\":\"/Modules/Applications\"", shell);
            }
        }

        [Fact]
        public void StatusBoxAndItsPollShowTheServerOnline()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
                string shell = client.GetStringAsync("Default.aspx").Result;
                Assert.Contains("<span id=\"lblServer\">localhost</span>", shell);
                Assert.Contains("ManagerApplication.SetSOMServerStatus('Online');", shell);
                // The start time is a numeric date with a four-digit year, then hours and minutes.
                Assert.Matches("ManagerApplication.SetSOMStartTime\\('\\d+/\\d+/\\d{4} \\d+:\\d\\d", shell);

                // The poll is posted as a callback of the shell page, using the form fields of the
                // page already fetched.
                string poll = SiteHost.Callback(client, "Default.aspx", shell, "btnPollSOMStatus", "");
                Assert.Matches("On_SOMStatusMessageRecieved\\(true,\\\\u0027Online\\\\u0027,\\\\u0027\\d+/\\d+/\\d{4} ", poll);
            }
        }

        [Fact]
        public void HomePageListsTheModulesLinks()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "admin", "admin-pass");
                string home = client.GetStringAsync("Home/Default.aspx").Result;
                // Each module link on the home page loads its menu item through the top frame's
                // shell and shows the module's icon.
                Assert.Contains("<a href=\"#\" onclick=\"top.ManagerApplication.LoadMenuItem('Applications','ManageWebApplications');return false;\"><img alt=\"\" src=\"/Modules/Applications/images/WebApplications.gif\" />Web applications</a>", home);
                Assert.Contains("top.ManagerApplication.SetPageTitle('Welcome')", home);
            }
        }
    }
}
