/*
 * Checks the Applications list page and its settings page on the shared shipped site. Callback
 * fetches the list page afresh for its form and hands it to SiteHost.Callback together with a
 * button and arguments. The list test uses it to page and sort the list, and to confirm that
 * rename and restart for an unknown site ID change nothing. The settings test posts the settings
 * form once with Cancel and once with OK. In finally it writes back both XML files the form can
 * touch, because every test in the collection shares the same web root.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Applications module's list and settings pages, with the callbacks their
    /// buttons post.
    /// </summary>
    [Collection("Manager site")]
    public class ApplicationsPagesTests
    {
        private const string ListPage = "Modules/Applications/ManageWebApplications.aspx";
        private readonly ManagerSite site;

        public ApplicationsPagesTests(ManagerSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Posts the client callback of the button with the arguments, as the page's script does.
        /// </summary>
        private static string Callback(HttpClient client, string button, string arguments)
        {
            // The page is fetched again on every call, so the posted form state is always the
            // current one.
            return SiteHost.Callback(client, ListPage, client.GetStringAsync(ListPage).Result, button, arguments);
        }

        [Fact]
        public void TheListComesByCallbackAndAnUnknownSiteIsLeftAlone()
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
                string page = client.GetStringAsync(ListPage).Result;
                // The shipped site has no old-framework applications, so the page script starts
                // with the migration flag off.
                Assert.Contains("SiteManager.HasUnMigratedSites = false;", page);

                // Asks for page 5 sorted by name descending; only the shape of the reply is
                // checked, a panel's inner content replaced with the items holder, not which items
                // came back.
                string list = Callback(client, "btnSwitchPageNumber", "pagenumber=5&sortexpression=Name,DESC");
                Assert.Contains("\"id\":\"SitesListingPanel\"", list);
                Assert.Contains("\"action\":\"innercontent\"", list);
                Assert.Contains("SiteManagerItemsHolder", list);

                // Renaming an unknown ID leaves a reply that ends with an empty array, and
                // restarting one only hides the progress bar.
                Assert.EndsWith("[]", Callback(client, "btnRenameSite", "siteID=none&newname=x"));
                Assert.Contains("SiteManager.HideProgressBar();", Callback(client, "btnRestartSite", "siteID=none"));
            }
        }

        [Fact]
        public void SettingsSaveWithDefaultPortAndCancelLeavesThem()
        {
            string file = Path.Combine(site.WebRoot, "App_Data", "ApplicationBuilder.xml");
            string original = File.ReadAllText(file);
            string templates = Path.Combine(site.WebRoot, "App_Data", "TemplatesConfig.xml");
            string originalTemplates = File.ReadAllText(templates);
            try
            {
                using (HttpClient client = site.CreateClient())
                {
                    SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
                    const string settingsPage = "Modules/Applications/Settings.aspx";
                    List<KeyValuePair<string, string>> fields = SiteHost.FormFields(client.GetStringAsync(settingsPage).Result);
                    fields.Add(new KeyValuePair<string, string>("txtHostName", "gishost"));
                    // The port is not a number; the saved file still holds port 80, so a
                    // non-numeric port is stored as 80.
                    fields.Add(new KeyValuePair<string, string>("txtPortNum", "eighty"));
                    fields.Add(new KeyValuePair<string, string>("httpScheme", "https://"));
                    fields.Add(new KeyValuePair<string, string>("txtInternetHostName", "maps.example"));
                    fields.Add(new KeyValuePair<string, string>("lstAvailableTemplates", "MapViewer"));
                    // Copied before OK is added, so the two posts differ only in which button was
                    // pressed.
                    List<KeyValuePair<string, string>> cancel = new List<KeyValuePair<string, string>>(fields);
                    cancel.Add(new KeyValuePair<string, string>("btnCancel", "Cancel"));
                    HttpResponseMessage cancelled = client.PostAsync(settingsPage, new FormUrlEncodedContent(cancel)).Result;
                    Assert.Equal(HttpStatusCode.Found, cancelled.StatusCode);
                    // Cancel redirects and must leave ApplicationBuilder.xml exactly as it was.
                    Assert.Equal(original, File.ReadAllText(file));

                    fields.Add(new KeyValuePair<string, string>("btnOK", "OK"));
                    HttpResponseMessage ok = client.PostAsync(settingsPage, new FormUrlEncodedContent(fields)).Result;
                    Assert.Equal(HttpStatusCode.Found, ok.StatusCode);
                    // OK also redirects, back to the application list.
                    Assert.EndsWith("ManageWebApplications.aspx", ok.Headers.Location.OriginalString);
                    string saved = File.ReadAllText(file);
                    Assert.Contains("<DefaultHost>gishost</DefaultHost>", saved);
                    Assert.Contains("<DefaultPort>80</DefaultPort>", saved);
                    Assert.Contains("<DefaultHttpScheme>https://</DefaultHttpScheme>", saved);
                    Assert.Contains("<DefaultInternetHost>maps.example</DefaultInternetHost>", saved);
                }
            }
            finally
            {
                // Restored even when an assertion fails, so later tests see the shipped settings.
                File.WriteAllText(file, original);
                File.WriteAllText(templates, originalTemplates);
            }
        }
    }
}
