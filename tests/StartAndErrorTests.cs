/*
 * Checks through HTTP requests against the shared Manager site fixture that errors are routed end
 * to end. A request for a missing page ends on the error page, whose label and client script carry
 * the message, and the failure is written to the manager log under App_Data. A partial postback
 * instead gets the message as a script inside the delimited async response. Label pulls a span's
 * inner HTML by id, and most assertions run on that.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The site starts, routes its errors and shows the messages of its error pages.
    /// </summary>
    [Collection("Manager site")]
    public class StartAndErrorTests
    {
        /// <summary>
        /// xUnit injects the one fixture shared by every class in the "Manager site" collection.
        /// </summary>
        private readonly ManagerSite site;

        public StartAndErrorTests(ManagerSite site)
        {
            this.site = site;
        }

        private static string Label(string html, string id)
        {
            // The lazy group with Singleline takes everything up to the first closing span after
            // the id, across line breaks, so a nested span inside the label would cut it short.
            // The text is returned still HTML-encoded.
            Match m = Regex.Match(html, "<span id=\"" + id + "\">(.*?)</span>", RegexOptions.Singleline);
            // On failure the whole page goes into the message, so a missing id shows what was
            // actually served.
            Assert.True(m.Success, "no label " + id + " in " + html);
            return m.Groups[1].Value;
        }

        [Fact]
        public void SiteServesItsPagesAndScripts()
        {
            string page = site.Get("ErrorPage.aspx");
            // With no query string the error page shows only its generic message.
            Assert.Contains("See the manager's log for details.", Label(page, "lblErrorMsg"));
            Assert.Contains("Framework/javascript/ClientSideMessageDisplay.js", page);
            Assert.Contains("OnServer_ApplicationError: function", site.Get("Framework/javascript/ClientSideMessageDisplay.js"));
        }

        [Fact]
        public void MissingPageEndsOnErrorPageAndIsLogged()
        {
            string page = site.Get("Framework/missing-page.aspx");
            string label = Label(page, "lblErrorMsg");
            Assert.Contains("/Framework/missing-page.aspx", label);
            Assert.Contains("does not exist", label);
            // In the pattern, \\\\' matches a literal backslash before a quote: the page's script
            // escapes the quotes around the path. The second argument is a JSON object that starts
            // with the exception type.
            Assert.Matches("OnServer_ApplicationError\\('The file \\\\'/Framework/missing-page.aspx\\\\' does not exist.',\\{\"type\":\"System.Web.HttpException\"", page);
            // The log lives in the fixture's web root, and its entry records the full URL built
            // from BaseUri.
            string log = File.ReadAllText(Path.Combine(site.WebRoot, "App_Data", "Manager.log"));
            Assert.Contains("Error in: " + site.BaseUri + "Framework/missing-page.aspx", log);
        }

        [Fact]
        public void PartialPostBackGetsTheDelimitedMessage()
        {
            using (HttpClient client = site.CreateClient())
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "Framework/missing-page.aspx");
                // This header marks the request as an ASP.NET AJAX partial postback, so the server
                // answers in the pipe-delimited length|type|id|content| format rather than as an
                // HTML page.
                request.Headers.Add("x-microsoftajax", "Delta=true");
                request.Content = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("__EVENTTARGET", "btnSave") });
                string body = client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;

                // Group 1 is the declared length of the first record's content, which follows the
                // header directly.
                Match m = Regex.Match(body, @"^(\d+)\|dataItemJson\|btnSave\|");
                Assert.True(m.Success, body);
                // Taking exactly that many characters after the header gives the script. The
                // record's closing pipe then starts the 22 characters "|0|postBackControlIDs|",
                // which is an empty record.
                string script = body.Substring(m.Length, int.Parse(m.Groups[1].Value));
                Assert.StartsWith("var f = window.ClientSideMessageDisplay ? ClientSideMessageDisplay.OnServer_ApplicationError:alert;f('The file", script);
                // The last record is length 7, type asyncPostBackControlIDs, an empty id and the
                // content "btnSave", which is 7 characters.
                Assert.EndsWith("|7|asyncPostBackControlIDs||btnSave|", body);
                Assert.Equal("|0|postBackControlIDs|", body.Substring(m.Length + script.Length, 22));
            }
        }

        [Fact]
        public void ErrorPagesShowTheirMessages()
        {
            // aspxerrorpath is the query key that ASP.NET adds when it redirects to a custom error
            // page. The label starts with that path followed by a comma.
            Assert.Contains("/a/b.aspx, ", Label(site.Get("ErrorPage.aspx?aspxerrorpath=/a/b.aspx"), "lblErrorMsg"));
            Assert.Equal("No connection to the server object manager", Label(site.Get("NotConnected.aspx?msgid=NoSOMConnection"), "Label2"));
            Assert.Equal("Needs advanced", Label(site.Get("InsufficientLicenseLevel.aspx?message=Needs%20advanced"), "lblMessage"));
            Assert.Equal("Web applications will be created.", Label(site.Get("InsufficientPrivileges.aspx?resource=ManagerResources&msgid=UnableToCreateWebApplications"), "lblMessage"));
            // An unknown msgid falls back to the generic "Insufficient privileges" text.
            Assert.Equal("Insufficient privileges", Label(site.Get("InsufficientPrivileges.aspx?msgid=NoSuchKey"), "lblMessage"));
        }
    }
}
