/*
 * Runs the application manager end to end against real folders: each test makes a new site from
 * the MapViewer template under a temporary root, then drives the web server manager, the
 * application builder, migration, the action list and the page-text helpers, and checks the files
 * they leave behind. NewSite and Load are the shared setup. NewSite registers a site and fills it
 * from the template, and Load reads an application model back from a folder. Every test uses its
 * own site name, because all sites sit under the one root.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The application model and builder of 003, called as the wizard and the list page call
    /// them, on web applications made from the shipped template under a scratch root.
    /// </summary>
    [Collection("In process")]
    public class ApplicationManagerTests
    {
        /// <summary>
        /// Serves both as the copy source for new sites and as an application loaded in place by
        /// the create test.
        /// </summary>
        static readonly string Template = Path.Combine(SiteHost.RepoRoot, "web", "App_Data", "Templates", "MapViewer");
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) gives each run its own root, so
        /// leftovers from earlier runs are never read as new output.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "appmgr-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A static constructor runs once, before the first instance is made, so the variable is
        /// set before the first fact starts.
        /// </summary>
        static ApplicationManagerTests()
        {
            // The variable is process-wide. The "In process" collection keeps this class from
            // running in parallel with the other classes in that collection.
            Environment.SetEnvironmentVariable("WebApplicationsRoot", Root);
        }

        /// <summary>
        /// Each Assert passes the status text as its message, so a failure shows the manager's own
        /// reason.
        /// </summary>
        static Site NewSite(string name)
        {
            Site site = new Site { Name = name, Path = name, Host = "localhost", Port = 8080, HttpScheme = "http://" };
            string status;
            IWebServerManager manager = ApplicationBuilderFactory.GetWebServerManager();
            Assert.True(manager.CreateNewSite(site, out status), status);
            // The physical path is read back from the manager rather than built here, so later
            // steps follow the folder the manager chose.
            site.PhysicalPath = manager.GetPhysicalPathForSite(site, true, out status);
            Assert.True(ApplicationBuilderFactory.GetApplicationBuilder().CopyWebsiteContentFiles(site.PhysicalPath, Template, out status), status);
            return site;
        }

        /// <summary>
        /// The browser title is loaded by a separate call after the page, so BrowserTitle holds the
        /// value on disk.
        /// </summary>
        static ADFWebApplication Load(string path)
        {
            ADFWebApplication app = new ADFWebApplication(path);
            app.LoadWebApplicationFromPhysicalPath(false);
            app.LoadBrowserTitleForWebApp();
            return app;
        }

        [Fact]
        public void CreatesAnApplicationFromTheTemplate()
        {
            Site site = NewSite("created");
            // The model comes from the template folder itself. Website and WebsitePhysicalPath
            // then point it at the new site, so the save writes there and not into the template.
            ADFWebApplication model = Load(Template);
            Assert.Equal("10.0", model.ADFVersion);
            Assert.Equal("MapResourceManager1", model.WebPage.Map.MapResourceManagerInstance.ID);
            model.Website = site;
            model.WebsitePhysicalPath = site.PhysicalPath;
            model.BrowserTitle = "Parcels";
            model.WebPage.PrimaryMapResource = "World";
            model.WebPage.PageTitle.Text = "Parcels of the city";
            // A null Toc is saved as a commented-out element (the MAP_ELEMENT_COMMENT prefix
            // below), and reloading gives null again.
            model.WebPage.Toc = null;
            model.SaveToPhysicalPath();

            string aspx = File.ReadAllText(Path.Combine(site.PhysicalPath, "Default.aspx"));
            Assert.Contains("<title>Parcels</title>", aspx);
            Assert.Contains("MAP_ELEMENT_COMMENT<esri:Toc", aspx);
            // Besides the page, the save writes an aspxHash file and adds a LastUpdated entry to
            // web.config.
            Assert.True(File.Exists(Path.Combine(site.PhysicalPath, "aspxHash")));
            Assert.Contains("LastUpdated", File.ReadAllText(Path.Combine(site.PhysicalPath, "web.config")));
            ADFWebApplication saved = Load(site.PhysicalPath);
            Assert.Null(saved.WebPage.Toc);
            Assert.Equal("World", saved.WebPage.PrimaryMapResource);
            Assert.Equal("Parcels of the city", saved.WebPage.PageTitle.Text);
            Assert.Equal("Blue_Bridge", saved.ChosenThemeName);
            Assert.Equal(new[] { "Blue_Bridge" }, saved.Themes.ToArray());
            Assert.Equal("World", saved.WebPage.MapResourceManagers[0].ResourceItems[0].Definition.ResourceDefinition);
            // Saving the reloaded model must reproduce Default.aspx text for text, so load and
            // save lose nothing.
            saved.SaveToPhysicalPath();
            Assert.Equal(aspx, File.ReadAllText(Path.Combine(site.PhysicalPath, "Default.aspx")));
        }

        [Fact]
        public void SavesALoadedApplicationUnchangedAndTellsOutsideEdits()
        {
            Site site = NewSite("reloaded");
            string aspx = Path.Combine(site.PhysicalPath, "Default.aspx");
            // The site starts as a raw template copy. The first save sets the baseline, and a
            // further load-and-save must leave it unchanged, including the template's server
            // comments and tool attributes.
            ADFWebApplication app = Load(site.PhysicalPath);
            app.Website = site;
            app.SaveToPhysicalPath();
            string first = File.ReadAllText(aspx);
            Load(site.PhysicalPath).SaveToPhysicalPath();
            Assert.Equal(first, File.ReadAllText(aspx));
            Assert.Contains("<%-- The map page", first);
            Assert.Contains("ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapZoomIn\"", first);

            // Right after a save the validator sees no outside edit. Appending text and moving the
            // write time a minute ahead makes it report one.
            IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
            Assert.False(validator.HasSiteBeenModifiedExternally(aspx, site.PhysicalPath));
            File.AppendAllText(aspx, "<!-- edited -->");
            File.SetLastWriteTimeUtc(aspx, DateTime.UtcNow.AddMinutes(1));
            Assert.True(validator.HasSiteBeenModifiedExternally(aspx, site.PhysicalPath));

            // A page whose map is commented out loads without a map.
            File.WriteAllText(aspx, System.Text.RegularExpressions.Regex.Replace(first, "<esri:Map [^>]*/>", "<%--$0--%>"));
            // The regex wraps the self-closing Map tag ($0 is the whole match) in server-comment
            // delimiters.
            Assert.Null(Load(site.PhysicalPath).WebPage.Map);
        }

        [Fact]
        public void CopiesRenamesRestartsAndDeletesAnApplication()
        {
            Site site = NewSite("original");
            IWebServerManager manager = ApplicationBuilderFactory.GetWebServerManager();
            string status, copyPath, renamedPath;
            // The theme image deep under App_Themes shows that subfolders are copied along with
            // the top-level files.
            Assert.True(manager.CopySite(site, "copied", out copyPath, out status), status);
            Assert.True(File.Exists(Path.Combine(copyPath, "App_Themes", "Blue_Bridge", "images", "TitleBanner.jpg")));

            // A rename moves the folder: the old path is gone and the returned path holds the
            // page.
            Assert.True(manager.RenameSite(site, "original", "renamed", out renamedPath, out status), status);
            Assert.False(Directory.Exists(site.PhysicalPath));
            Assert.True(File.Exists(Path.Combine(renamedPath, "Default.aspx")));

            // A new Site object is needed because the old one still carries the name "original".
            Site renamed = new Site { Name = "renamed", Path = "renamed", Host = "localhost", Port = 8080 };
            string config = Path.Combine(renamedPath, "web.config");
            // Backdating web.config to 2000 and then seeing a later write time shows that the
            // restart touches web.config.
            File.SetLastWriteTimeUtc(config, new DateTime(2000, 1, 1));
            Assert.True(manager.RestartSite(renamed, out status), status);
            Assert.True(File.GetLastWriteTimeUtc(config).Year > 2000);

            Assert.True(manager.DeleteSite(renamed, out status), status);
            Assert.False(Directory.Exists(renamedPath));
            // Deleting a site that no longer exists returns false.
            Assert.False(manager.DeleteSite(renamed, out status));
        }

        [Fact]
        public void UpgradesAnApplicationWithTheTemplate()
        {
            Site site = NewSite("upgraded");
            // The nested sitemap node's url must come through the upgrade as a NavigateUrl in the
            // page.
            File.WriteAllText(Path.Combine(site.PhysicalPath, "web.sitemap"),
                "<siteMap><siteMapNode title=\"Home\"><siteMapNode title=\"Data\" url=\"data.htm\" /></siteMapNode></siteMap>");
            string report;
            // The report is not checked. The result is judged by the controls added from the
            // template, the .bak copy in the backup folder, and the reloaded model.
            ApplicationMigration.UpgradeApplication(site, site.PhysicalPath, Template, out report);

            string aspx = File.ReadAllText(Path.Combine(site.PhysicalPath, "Default.aspx"));
            Assert.Contains("ID=\"ZoomToScale1\"", aspx);
            Assert.Contains("ID=\"MapCopyrightText1\"", aspx);
            Assert.Contains("Alignment=\"TopRight\"", aspx);
            Assert.Contains("NavigateUrl=\"data.htm\"", aspx);
            Assert.True(File.Exists(Path.Combine(site.PhysicalPath, "92ManagerBackupUpgrade", "Default.aspx.bak")));
            ADFWebApplication upgraded = Load(site.PhysicalPath);
            Assert.Equal(2, upgraded.WebPage.MapResourceManagers.Count);
            Assert.Equal("MapZoomOut", upgraded.WebPage.Toolbar.ToolbarItems[1].Name);
        }

        [Fact]
        public void ActionsRunByCategoryWhenTheApplicationIsKeptUp()
        {
            Site site = NewSite("tasks");
            // The task source lives under the same scratch root and has an images subfolder, so
            // the copy has to carry subfolders.
            string source = Path.Combine(Root, "taskcontrol");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "Find.ascx"), "<%@ Control %>");
            Directory.CreateDirectory(Path.Combine(source, "images"));
            File.WriteAllText(Path.Combine(source, "images", "Find.gif"), "GIF89a");
            TaskControlDirectoryCopyDelete copy = new TaskControlDirectoryCopyDelete();
            copy.SetDirectoryCopy(source, "TaskControls/Find");
            ADFWebApplication app = new ADFWebApplication(site.PhysicalPath);
            // The action is filed under OnConfigureFinish, so running the DEFAULT category leaves
            // TaskControls absent, while the housekeeping call below does create it.
            app.Actions.Add(copy, ActionCategory.OnConfigureFinish);
            string error;
            Assert.True(app.Actions.ExecuteByCategory(ActionCategory.DEFAULT, site.PhysicalPath, out error));
            Assert.False(Directory.Exists(Path.Combine(site.PhysicalPath, "TaskControls")));

            app.PerformWebsiteHousekeeping();
            Assert.True(File.Exists(Path.Combine(site.PhysicalPath, "TaskControls", "Find", "Find.ascx")));
            // A task added again copies over the earlier copy, its subfolders included.
            Assert.True(copy.Execute(site.PhysicalPath, out error), error);
            // A copy from a source folder that does not exist, filed under
            // USER_CONTROL_TASKS_SYNC, makes housekeeping throw. Assert.Throws needs exactly
            // System.Exception, not a subclass.
            TaskControlDirectoryCopyDelete missing = new TaskControlDirectoryCopyDelete();
            missing.SetDirectoryCopy(Path.Combine(Root, "none"), "x");
            app.Actions.Add(missing, ActionCategory.USER_CONTROL_TASKS_SYNC);
            Assert.Throws<Exception>(() => app.PerformWebsiteHousekeeping());
        }

        [Fact]
        public void WebFormTextRoundTripsThroughItsXmlForm()
        {
            // The sample holds a directive, a doctype, a resource expression inside an attribute,
            // a data-binding block, an expression block, a server comment containing markup, and a
            // Map control.
            string text = "<%@ Page Language=\"C#\" %>\r\n<!DOCTYPE html>\r\n<div><asp:Label ID=\"L\" runat=\"server\" Text=\"<%$ Resources:Title %>\" />"
                + "<%# Eval(\"Name\") %><%= DateTime.Now %><%-- a <b>note</b> --%><esri:Map ID=\"Map1\" runat=\"server\" /></div>";
            // Receives the part of the text that the XML form leaves out. The round trip only
            // holds when it is put back in front.
            StringBuilder leading = new StringBuilder();
            // PreserveWhitespace keeps the CRLF line breaks, which the round-trip comparison
            // needs.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(AspxXmlHelper.GetValidXmlStringForWebFormText(text, null, "Page", leading, true));
            XmlNamespaceManager nsmgr = AspxXmlHelper.CreateNsMgr(doc);
            Assert.NotNull(doc.SelectSingleNode("//asp:Label[@ID='L']", nsmgr));
            Assert.NotNull(doc.SelectSingleNode("//esri:Map", nsmgr));
            // The server comment becomes an esriComment element, which the helper recognises as
            // one of its own special nodes.
            Assert.True(AspxXmlHelper.IsManagerSpecialNode(doc.SelectSingleNode("//esriComment")));
            Assert.Equal(text, leading + AspxXmlHelper.GetWebFormTextFromXmlDocument(doc));
            // A code block, whose delimiters go, does not hide the expression on the next line.
            doc.LoadXml(AspxXmlHelper.GetValidXmlStringForWebFormText("<div><% Init(); %>\r\n<%= Title %></div>", null, "Page", null, true));
            // InnerText keeps the spaces that sat inside the expression's delimiters.
            Assert.Equal(" Title ", doc.SelectSingleNode("//esriDataEvalExpression").InnerText);
        }

        [Fact]
        public void PageTagPrefixesWinOverWebConfigOnes()
        {
            // Two registrations: one by assembly and namespace, and one user control by Src.
            TagPrefixCollection page = TagPrefixHelper.GetRegisteredTagPrefixes(
                "<%@ Register Assembly=\"A\" Namespace=\"Page.Controls\" TagPrefix=\"esri\" %><%@ Register TagPrefix=\"uc\" Src=\"x.ascx\" %>");
            TagPrefixCollection config = new TagPrefixCollection();
            config.AddTagPrefix(new TagPrefix("esri", "Config.Controls", "B"));
            config.AddTagPrefix(new TagPrefix("esriTasks", "Config.Tasks", "C"));
            page.IncorporateAdditionalTagPrefixes(config);
            // Only two entries remain, the page's esri and the config's esriTasks. The Src-based
            // uc registration is not counted, and the config's esri does not replace the page's.
            Assert.Equal(2, page.GetTagPrefixCollection().Count);
            Assert.Equal("Page.Controls", page.GetTagPrefixByName("esri").Namespace);
            // The lowercase namespace still finds "Config.Tasks", so the lookup ignores case.
            Assert.Equal("esriTasks", page.GetTagPrefixByNamespace("config.tasks").Name);
        }
    }
}
