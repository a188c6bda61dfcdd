/*
 * Checks the shell's module loading, help topics, login actions and module page base on the shared
 * probe site. That site's web root carries a Probe module and a probe log. Each test opens its own
 * client and signs in first. The login test then reads site.ProbeLog for the lines the login
 * actions wrote.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shell's rules, through the probe copy of the web root: module loading, help topic
    /// mapping, login actions, resuming the remembered page and the module page base.
    /// </summary>
    [Collection("Probe site")]
    public class ModuleTests
    {
        private readonly ProbeSite site;

        public ModuleTests(ProbeSite site)
        {
            this.site = site;
        }

        [Fact]
        public void ModulesLoadByNamedAndAnyAssemblyAndMissingFoldersAreSkipped()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "admin", "admin-pass");
                string shell = client.GetStringAsync("Default.aspx").Result;
                Assert.Contains("id=\"MenuAccordion_Applications\"", shell);
                Assert.Contains("id=\"MenuAccordion_Probe\"", shell);
                // A module whose folder is missing gets no menu entry, and the page still renders.
                Assert.DoesNotContain("MenuAccordion_Missing", shell);
                // The help link is attribute-encoded; &#39; is an apostrophe.
                Assert.Contains("ManagerApplication._showHelpTopic(&#39;Help/index.htm#gis&#39;)", shell);
                // A topic marked hidden still appears in the script's topic list with Visible
                // false, but no link to its page is rendered.
                Assert.Contains("\"TopicID\":\"Hidden\",\"DisplayText\":\"NoSuchKey\",\"HelpLinkUrl\":\"Help/hidden.htm\",\"Visible\":false", shell);
                Assert.DoesNotContain("hidden.htm&#39;", shell);
            }
        }

        [Fact]
        public void SignInRunsTheLoginActions()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "GISLAB\\gisadmin", "Admin#2010");
                Assert.Contains("login action GISLAB\\gisadmin", site.ProbeLog);
                // The site-wide action gets the domain-qualified name, the module's action only
                // the bare user name.
                Assert.Contains("module login action gisadmin", site.ProbeLog);
            }
        }

        [Fact]
        public void ModulePagesGetTheFrameGuardThemeAndHighlightAndAreResumed()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "admin", "admin-pass");
                string page = client.GetStringAsync("Modules/Probe/Page.aspx").Result;
                Assert.Contains("if(top.location == self.location)", page);
                Assert.Contains("var homePageUrl = '../../Default.aspx';", page);
                Assert.Contains("top.ManagerApplication.HighlightMenuItem('Probe','Page');", page);
                Assert.Contains("App_Themes/Default/Default.css", page);

                // After a module page has been visited, the home page redirects back to it;
                // userclick=1 skips that and serves the home page itself.
                HttpResponseMessage home = client.GetAsync("Home/Default.aspx").Result;
                Assert.Equal(HttpStatusCode.Found, home.StatusCode);
                Assert.Equal("/Modules/Probe/Page.aspx", home.Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.OK, client.GetAsync("Home/Default.aspx?userclick=1").Result.StatusCode);
            }
        }
    }
}
