/*
 * Builds a private copy of the web root holding three applications in known states, then drives
 * the application list page's client callbacks against it. It checks both the script each callback
 * returns and the files and Sites.xml records left on disk. AppsSite.Prepare runs before the host
 * starts: it points the copy's Web.config at a sibling folder, fills that folder from the template
 * or the old-framework maker, and writes the matching VirtualDirectories.xml and Sites.xml. Every
 * test goes through Callback. All tests share one fixture instance, so changes one test makes to
 * Parcels or Old93 are seen by tests that run after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using ESRI.ArcGIS.Manager.ApplicationManager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A copy of the web root whose IIS stand-in (a folder beside it) holds three made-up applications: Parcels (from
    /// the template, hashed), Roads (from the template, edited after its hash) and Old93 (made
    /// with the old framework), all listed in Sites.xml.
    /// </summary>
    public class AppsSite : SiteHost
    {
        /// <summary>
        /// Prepare is evaluated as the argument to the base constructor, so the applications and
        /// both XML files exist before the base class receives the web root.
        /// </summary>
        public AppsSite() : base(Prepare(CopyWebRoot("apps")))
        {
        }

        public string AppsRoot
        {
            // Built the same way as in Prepare, so it names the folder the applications were
            // written to and that Web.config now points at.
            get { return WebRoot + "-apps"; }
        }

        public string SitesXml
        {
            // Read from disk on every access, so a test sees whatever the last callback wrote.
            get { return File.ReadAllText(Path.Combine(WebRoot, "App_Data", "Sites.xml")); }
        }

        private static string Prepare(string webRoot)
        {
            string apps = webRoot + "-apps";
            string webConfig = Path.Combine(webRoot, "Web.config");
            // Only this exact attribute text is replaced; if Web.config lacks it, the file is
            // written back unchanged.
            File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("value=\"../App_Data/WebApplications\"", "value=\"" + apps + "\""));
            string template = Path.Combine(webRoot, "App_Data", "Templates", "MapViewer");
            string records = "", sites = "";
            // Each entry is the site ID, the folder and display name, and the framework version;
            // the version picks how the folder is built and is written as ADFVersion.
            foreach (string[] app in new[] { new[] { "p1", "Parcels", "10.0" }, new[] { "r1", "Roads", "10.0" }, new[] { "o1", "Old93", "9.3" } })
            {
                string path = Path.Combine(apps, app[1]);
                if (app[2] == "10.0")
                {
                    CopyTree(template, path);
                    // The hash is taken right after the copy, so Parcels and Roads both start out
                    // matching their recorded hash.
                    AspxFileVerification.HashAspxFile(Path.Combine(path, "Default.aspx"), path);
                }
                else
                    MigrationTests.MakeOldApplication("9.3.0.1770", path);
                // Each virtual directory's Name is the application name and its Path is the
                // physical folder; ApplicationPool stays empty.
                records += string.Format("<VirtualDirectory Name=\"{0}\" Path=\"{1}\" ApplicationPool=\"\" />", app[1], path);
                // {1} fills both Name and Path, {2} the physical folder and {3} the version; every
                // site gets host localhost on port 80.
                sites += string.Format("<Website><ID>{0}</ID><Name>{1}</Name><HttpScheme>http://</HttpScheme><Host>localhost</Host><Port>80</Port><Path>{1}</Path><PhysicalPath>{2}</PhysicalPath>"
                    + "<Author /><LastModified>2026-01-01T00:00:00</LastModified><Description /><InternetHost /><ADFVersion>{3}</ADFVersion></Website>", app[0], app[1], path, app[2]);
            }
            // Appended after Roads was hashed, so its Default.aspx no longer matches, which is why
            // the edit check warns for r1 but not for p1.
            File.AppendAllText(Path.Combine(apps, "Roads", "Default.aspx"), "<!-- edited outside -->");
            File.WriteAllText(Path.Combine(apps, "VirtualDirectories.xml"), "<VirtualDirectories>" + records + "</VirtualDirectories>");
            File.WriteAllText(Path.Combine(webRoot, "App_Data", "Sites.xml"), "<Sites>" + sites + "</Sites>");
            return webRoot;
        }
    }

    /// <summary>
    /// The jobs of the list page's callbacks: edit checks, copy, rename, delete, restart, upgrade
    /// and migration of applications.
    /// </summary>
    public class ApplicationsManageTests : IClassFixture<AppsSite>
    {
        private const string ListPage = "Modules/Applications/ManageWebApplications.aspx";
        private readonly AppsSite site;

        public ApplicationsManageTests(AppsSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each call uses a fresh client and signs in again, fetches the list page for its hidden
        /// form fields, and posts them back with the callback id and parameter, blocking on each
        /// task and returning the raw response text.
        /// </summary>
        private string Callback(string button, string arguments)
        {
            using (HttpClient client = site.CreateClient())
            {
                SiteHost.SignIn(client, "admin", "admin-pass");
                string page = client.GetStringAsync(ListPage).Result;
                List<KeyValuePair<string, string>> fields = SiteHost.FormFields(page);
                fields.Add(new KeyValuePair<string, string>("__CALLBACKID", button));
                // {0} in the arguments stands for the template picked in the upgrade dialog's list.
                string template = Regex.Match(page, "id=\"lstAvailableTemplates\">\\s*<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
                // The selected option's value is HTML-decoded from the markup and then
                // URL-escaped, because it goes into the query-style callback parameter; arguments
                // without {0} pass through unchanged, while any other brace in them would make
                // string.Format throw.
                fields.Add(new KeyValuePair<string, string>("__CALLBACKPARAM", string.Format(arguments, Uri.EscapeDataString(WebUtility.HtmlDecode(template)))));
                return client.PostAsync(ListPage, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void EditCheckTellsOutsideEditsAndOldApplications()
        {
            Assert.Contains("SiteManager.EditModifiedWebSiteOnSuccess();", Callback("btnValidateSiteBeforeEdit", "siteID=p1"));
            Assert.Contains("SiteManager.WarnUserAboutEdit(\\u0027r1\\u0027);", Callback("btnValidateSiteBeforeEdit", "siteID=r1"));
            Assert.Contains("SiteManager.ShowIncompatibleVersionDialog(\\u0027o1\\u0027", Callback("btnValidateSiteBeforeEdit", "siteID=o1"));
        }

        [Fact]
        public void CopiesRenamesRestartsAndDeletes()
        {
            // Both copies must be refused, one for reusing the existing name Roads and one for the
            // * in the name; afterwards Sites.xml must still hold exactly one Roads entry.
            Assert.Contains("SiteManager.CopyWebApplication_OnError(", Callback("btnCopySite", "siteID=p1&newname=Roads"));
            Assert.Contains("SiteManager.CopyWebApplication_OnError(", Callback("btnCopySite", "siteID=p1&newname=bad*name"));
            Assert.Single(Regex.Matches(site.SitesXml, "<Name>Roads</Name>"));

            Callback("btnCopySite", "siteID=p1&newname=Parcels2");
            Assert.True(File.Exists(Path.Combine(site.AppsRoot, "Parcels2", "Default.aspx")));
            // The copy's ID is assigned by the page, so it is read back from Sites.xml and used in
            // every later step.
            Match copy = Regex.Match(site.SitesXml, "<ID>([^<]+)</ID>\\s*<Name>Parcels2</Name>");
            Assert.True(copy.Success, site.SitesXml);
            string copyId = copy.Groups[1].Value;

            Callback("btnRenameSite", "siteID=" + copyId + "&newname=Parcels3");
            Assert.False(Directory.Exists(Path.Combine(site.AppsRoot, "Parcels2")));
            Assert.True(File.Exists(Path.Combine(site.AppsRoot, "Parcels3", "Default.aspx")));
            Assert.Contains("<Name>Parcels3</Name>", site.SitesXml);

            string webConfig = Path.Combine(site.AppsRoot, "Parcels3", "web.config");
            // Back-dating web.config by an hour lets the next assertion tell whether the restart
            // rewrote it; any write time within the last five minutes counts as rewritten.
            File.SetLastWriteTimeUtc(webConfig, DateTime.UtcNow.AddHours(-1));
            Callback("btnRestartSite", "siteID=" + copyId);
            Assert.True(File.GetLastWriteTimeUtc(webConfig) > DateTime.UtcNow.AddMinutes(-5));

            // Delete also takes the list's page number and sort expression, as the page sends them
            // to redraw the list.
            Callback("btnDeleteSite", "siteID=" + copyId + "&pageNumber=0&sortexpression=Name,ASC");
            Assert.False(Directory.Exists(Path.Combine(site.AppsRoot, "Parcels3")));
            Assert.DoesNotContain("Parcels3", site.SitesXml);
        }

        [Fact]
        public void UpgradesWithTheTemplateAndMigratesOldApplications()
        {
            // {0} becomes the template preselected in the upgrade dialog, and security is not
            // applied.
            Assert.Contains("SiteManager.UpgradeOnSuccess(\\u0027p1\\u0027);", Callback("btnUpgradeSite", "siteID=p1&templateLanguage={0}&isApplyingSecurity=false"));
            Assert.Contains("ZoomToScale1", File.ReadAllText(Path.Combine(site.AppsRoot, "Parcels", "Default.aspx")));
            Assert.True(Directory.Exists(Path.Combine(site.AppsRoot, "Parcels", "92ManagerBackupUpgrade")));

            // Migrate-all takes no arguments; its report must not say that anything does not
            // exist, and Old93's backup folder must end up with a log.
            string report = Callback("btnMigrateAllSites", "");
            string old = Path.Combine(site.AppsRoot, "Old93");
            Assert.DoesNotContain("9.3.0.1770", File.ReadAllText(Path.Combine(old, "Default.aspx")));
            Assert.DoesNotContain("9.3.0.1770", File.ReadAllText(Path.Combine(old, "web.config")));
            Assert.DoesNotContain("does not exist", report);
            Assert.True(File.Exists(Path.Combine(old, "_93upgradebackup", "log.txt")));
        }
    }
}
