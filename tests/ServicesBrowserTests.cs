/*
 * Drives the services browser of a probe page through posted client callbacks, and checks both the
 * callback answers and the connections file the site writes under its web root. Each test opens a
 * Visit, which fetches the page once with a cookie-keeping client, so every later callback posts
 * that page's hidden fields within the same session. Connections are added through a definer's OK
 * callback, and tree callbacks expand, select or clear nodes whose ids are looked up in HTML by
 * their text. All tests share one served site through the collection fixture, so a connection one
 * test saves is still in the file, and in later pages, for the others.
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
    /// The services browser in the data source dialog (012) on a probe page, driven by its
    /// callbacks as the browser's script sends them.
    /// </summary>
    [Collection("Probe site")]
    public class ServicesBrowserTests
    {
        /// <summary>
        /// Prefix of the browser's control id; its child controls are addressed by appending '$'
        /// and their name, as Add and the tree callbacks do.
        /// </summary>
        private const string Browser = "Discovery$ServicesBrowser";
        /// <summary>
        /// Injected by xUnit from the Probe site collection fixture, so every test class in that
        /// collection talks to the same running site and web root.
        /// </summary>
        private readonly ProbeSite site;

        public ServicesBrowserTests(ProbeSite site)
        {
            this.site = site;
        }

        private string Connections
        {
            // Read fresh on each access, so an assertion sees the file as the site last wrote it;
            // File.ReadAllText throws if the file does not exist.
            get { return File.ReadAllText(Path.Combine(site.WebRoot, "App_Data", "Connections.xml")); }
        }

        /// <summary>One visit of the page: its hidden fields and session, and its callbacks.</summary>
        private class Visit : IDisposable
        {
            /// <summary>
            /// Owned by the visit for its whole life; its cookie container carries the session that
            /// the page's callbacks are posted in.
            /// </summary>
            private readonly HttpClient client;

            public Visit(ProbeSite site)
            {
                client = site.CreateClient();
                // The HTML is kept because every later callback posts its hidden fields.
                Page = client.GetStringAsync("Probe/Browser.aspx").Result;
            }

            public string Page { get; private set; }

            public string Callback(string target, string argument)
            {
                // Regex.Unescape undoes the backslash escapes in the answer, so assertions can
                // look for literal HTML and script text.
                return Regex.Unescape(SiteHost.Callback(client, "Probe/Browser.aspx", Page, target, argument));
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }

        private static string Add(Visit visit, string definer, string argument)
        {
            return visit.Callback(Browser + "$" + definer, "EventArg=ok&" + argument);
        }

        [Fact]
        public void AddsAConnectionOnceAndOnlyToAReachableServer()
        {
            using (Visit visit = new Visit(site))
            {
                // The values are percent-encoded because '&' and '=' separate the argument's
                // fields; %5C is the backslash of the domain account.
                string added = Add(visit, "internetDefiner", "definition=http%3A%2F%2Flocalhost%2Farcgis%2Fservices&username=GISLAB%5Cadmin&password=admin-pass");
                // NodeId asserts that the new node is listed; its text shows the whole domain
                // account, while the file keeps only the part after the backslash.
                SiteHost.NodeId(added, "http://localhost/arcgis/services - ArcGIS Server Internet (GISLAB\\admin)");
                Assert.Contains("definition=\"http://localhost/arcgis/services\" type=\"ArcGIS Server Internet\" userName=\"admin\"", Connections);
                // Adding the same definition and account again is answered with an alert script
                // instead of a new node.
                Assert.Contains("alert(\"A connection to http://localhost/arcgis/services is already listed.\")",
                    Add(visit, "internetDefiner", "definition=http%3A%2F%2Flocalhost%2Farcgis%2Fservices&username=GISLAB%5Cadmin&password=admin-pass"));
                // An unreachable host is refused with a connection error.
                Assert.Contains("Unable to connect to the remote server gis.example.com.", Add(visit, "internetDefiner", "definition=http%3A%2F%2Fgis.example.com%2Farcgis%2Fservices"));
                // A wrong password is refused with a credentials error.
                Assert.Contains("Invalid user name or password.", Add(visit, "internetDefiner", "definition=http%3A%2F%2F127.0.0.1%2Farcgis&username=admin&password=x"));
                // Neither failed add is written to the file.
                Assert.DoesNotContain("gis.example.com", Connections);
                Assert.DoesNotContain("127.0.0.1/arcgis", Connections);
            }
        }

        [Fact]
        public void SavedConnectionsComeBackWithTheirAccount()
        {
            using (Visit visit = new Visit(site))
            {
                // The node is found in the page as first served, so this connection was already in
                // the site's file; expanding it must list Sketch.
                string node = SiteHost.NodeId(visit.Page, "http://localhost/arcgis/services/ - ArcGIS Server Internet (GISLAB\\viewer)");
                Assert.Contains("Sketch", visit.Callback(Browser + "$tree", "EventArg=expanded&Value=true&nodeID=" + node));
            }
        }

        [Fact]
        public void RemovesAConnection()
        {
            // The add runs in its own visit, disposed before the removal, so the next visit
            // renders a page that already lists the new node, whose id is read from it.
            using (Visit visit = new Visit(site))
                Add(visit, "localDefiner", "definition=127.0.0.1");
            Assert.Contains("definition=\"127.0.0.1\"", Connections);
            using (Visit visit = new Visit(site))
            {
                string removed = visit.Callback(Browser + "$tree", "EventArg=clearNode&nodeID=" + SiteHost.NodeId(visit.Page, "127.0.0.1 - ArcGIS Server Local"));
                // The answer removes the node in the browser by script.
                Assert.Contains(".removeNode(true);", removed);
            }
            Assert.DoesNotContain("definition=\"127.0.0.1\"", Connections);
        }

        [Fact]
        public void ListsMapServicesShowsTheirDetailsAndPicksOne()
        {
            // Same pattern: add in one visit, then open a new one so the localhost node is in the
            // served page.
            using (Visit visit = new Visit(site))
                Add(visit, "localDefiner", "definition=localhost");
            using (Visit visit = new Visit(site))
            {
                string tree = visit.Callback(Browser + "$tree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(visit.Page, "localhost - ArcGIS Server Local"));
                // Collapsing whitespace lets one regex check the order of the listed services.
                Assert.Matches("Samples.*Towns.*World.*Sketch", Regex.Replace(tree, "\\s+", " "));
                Assert.DoesNotContain("Tools", tree);

                // The details HTML is a JavaScript string in the callback's JSON.
                string details = Regex.Unescape(visit.Callback(Browser + "$tree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(tree, "Towns")));
                Assert.Contains("<option >Towns</option><option >World</option>", details);
                Assert.Contains("<img src='data:image/png;base64,", details);
                Assert.Contains("<div id='sr' style='display:none; font-weight:normal; padding-left:20px;'>WKID=3857</div>", details);
                Assert.Contains("<div id='fe' style='display:none; font-weight:normal; padding-left:20px;'>0 0 1000 1000</div>", details);
                // The frames' details are JavaScript strings in the script that switches frames.
                Assert.Contains("if (selectedIndex == 2)contents.innerHTML = \"<img src='data:image/png;base64,", details);
                // The handler sits inside a JavaScript string within the frame script, so its
                // quote keeps one backslash even after two unescape passes.
                Assert.Contains("onclick=\\\"expandCollapseElement('srImg'", details);

                string sketch = Regex.Unescape(visit.Callback(Browser + "$tree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(tree, "Sketch")));
                Assert.Contains("id='feImg'", sketch);
                // Sketch's details have the feImg toggle but not the srImg one.
                Assert.DoesNotContain("id='srImg'", sketch);

                // pick and cancel go to the browser control itself, not to a child; ProbeLog reads
                // them back from probe.log, and the trailing newline makes each match a whole
                // line.
                visit.Callback(Browser, "EventArg=pick");
                Assert.Contains("picked (default)@Sketch Sketch localhost\n", site.ProbeLog);
                visit.Callback(Browser, "EventArg=cancel");
                Assert.Contains("cancelled\n", site.ProbeLog);
            }
        }
    }
}
