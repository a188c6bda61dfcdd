/*
 * Requests probe pages from the shared probe site and checks the returned markup, status code,
 * redirect target and probe log. It covers one theory row per exception type, a licence message
 * with query characters, an expired session and an abandoned session.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Application_Error's branches by exception type, and Session_End, driven through probe
    /// pages in a copy of the web root.
    /// </summary>
    [Collection("Probe site")]
    public class ErrorRoutingTests
    {
        private readonly ProbeSite site;

        /// <summary>
        /// xUnit supplies the collection fixture through this constructor, so every test in the
        /// "Probe site" collection shares one probe site.
        /// </summary>
        public ErrorRoutingTests(ProbeSite site)
        {
            this.site = site;
        }

        [Theory]
        [InlineData("socket", "<span id=\"Label2\">The service cannot be reached.</span>")]
        [InlineData("nosom", "<span id=\"Label2\">Not connected to the server object manager: som down</span>")]
        [InlineData("version", "this web site. som down</span>")]
        [InlineData("wrapped", "<span id=\"Label2\">Not connected to the server object manager: som down</span>")]
        [InlineData("licence", "<span id=\"lblMessage\">som down</span>")]
        [InlineData("other", "<span id=\"lblErrorMsg\"> " + "{0}" + "Probe/Throw.aspx?type=other&message=som+down, <br/><br/>som down<br/><br/>")]
        public void EachErrorTypeEndsOnItsPage(string type, string expected)
        {
            string page = site.Get("Probe/Throw.aspx?type=" + type + "&message=som+down");
            // Only the "other" row holds a {0} placeholder, which string.Format fills with the
            // site's base address; the other rows have no braces and pass through unchanged.
            Assert.Contains(string.Format(expected, site.BaseUri), page);
        }

        [Fact]
        public void LicenceMessageKeepsItsQueryCharacters()
        {
            // EscapeDataString turns & into %26 and # into %23, so the whole text reaches the
            // server as the message and does not split the query or start a fragment; the page
            // then shows & HTML-encoded as &amp;.
            string page = site.Get("Probe/Throw.aspx?type=licence&message=" + Uri.EscapeDataString("basic & standard #2"));
            Assert.Contains("<span id=\"lblMessage\">basic &amp; standard #2</span>", page);
        }

        [Fact]
        public void ExpiredSessionRedirectsToLogin()
        {
            using (HttpClient client = site.CreateClient())
            {
                HttpResponseMessage response = client.GetAsync("Probe/Throw.aspx?type=session&message=x").Result;
                // A 302 status can only be seen here if the client from CreateClient does not
                // follow redirects.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("/Login.aspx", response.Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void SessionEndReleasesModulesAndDisposesEntries()
        {
            using (HttpClient client = site.CreateClient())
            {
                string sessionId = client.GetStringAsync("Probe/Session.aspx").Result;
                Assert.DoesNotContain("disposed", site.ProbeLog);
                client.GetStringAsync("Probe/Session.aspx?abandon=1").Wait();
                // Session_End may be logged only after the abandon request has returned, so the
                // loop waits up to 80 × 250 ms, about 20 s, for "disposed" before the asserts run.
                for (int i = 0; i < 80 && !site.ProbeLog.Contains("disposed"); i++)
                    Thread.Sleep(250);
                Assert.Contains("released " + sessionId, site.ProbeLog);
                Assert.Contains("disposed", site.ProbeLog);
            }
        }
    }
}
