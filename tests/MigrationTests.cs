/*
 * Builds throwaway web folders that look like applications made for older versions of the web
 * controls assembly. The tests then check how Migrate classifies them and what
 * ApplicationMigration.MigrateApplication leaves on disk.
 */
using System;
using System.IO;
using ESRI.ArcGIS.ADF.Web.Migration;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Migration of an application made with an older framework, as the list page runs it.
    /// </summary>
    [Collection("In process")]
    public class MigrationTests
    {
        static string MakeOldApplication(string version)
        {
            // Each call gets its own folder under the temp directory, named with the GUID in "N"
            // format (32 hex digits, no hyphens), so tests do not share a folder.
            return MakeOldApplication(version, Path.Combine(Path.GetTempPath(), "migrate-" + Guid.NewGuid().ToString("N")));
        }

        internal static string MakeOldApplication(string version, string path)
        {
            // The same assembly reference, with only its version varied, is written into a page
            // Register directive, a theme skin and web.config; the migration test later checks
            // that the old version is gone from the page and the skin.
            string assembly = "ESRI.ArcGIS.ADF.Web.UI.WebControls, Version=" + version + ", Culture=neutral, PublicKeyToken=8fc3cc631e44ad86";
            Directory.CreateDirectory(Path.Combine(path, "App_Themes", "Blue"));
            File.WriteAllText(Path.Combine(path, "Default.aspx"), "<%@ Page Language=\"C#\" %>\r\n<%@ Register Assembly=\"" + assembly
                + "\" Namespace=\"ESRI.ArcGIS.ADF.Web.UI.WebControls\" TagPrefix=\"esri\" %>\r\n<html><body><esri:Map ID=\"Map1\" runat=\"server\" /></body></html>");
            File.WriteAllText(Path.Combine(path, "App_Themes", "Blue", "Default.skin"), "<%@ Register Assembly=\"" + assembly + "\" Namespace=\"ESRI.ArcGIS.ADF.Web.UI.WebControls\" TagPrefix=\"esri\" %>");
            File.WriteAllText(Path.Combine(path, "web.config"), "<configuration><system.web><compilation><assemblies><add assembly=\"" + assembly
                + "\" /></assemblies></compilation><pages><controls><add tagPrefix=\"esri\" namespace=\"ESRI.ArcGIS.ADF.Web.UI.WebControls\" assembly=\"" + assembly
                + "\" /></controls></pages></system.web></configuration>");
            return path;
        }

        [Fact]
        public void TellsOldApplicationsApart()
        {
            string v92 = MakeOldApplication("9.2.0.1324");
            string v93 = MakeOldApplication("9.3.0.1770");
            string v10 = MakeOldApplication("10.0.0.0");
            // A 9.2 version and a 9.3 version both count as an older application, but only 9.2
            // counts as a 9.2 migration; 10.0 is not an older application at all.
            Assert.True(Migrate.is92Application(v92));
            Assert.True(Migrate.is92Migration(v92));
            Assert.True(Migrate.is92Application(v93));
            Assert.False(Migrate.is92Migration(v93));
            Assert.False(Migrate.is92Application(v10));
        }

        [Fact]
        public void MigratesAnOldApplicationWithBackupAndLog()
        {
            string path = MakeOldApplication("9.3.0.1770");
            // The test expects WebMapApp.js to be written into this folder, beginning with a
            // placeholder comment.
            Directory.CreateDirectory(Path.Combine(path, "JavaScript"));
            string report;
            ApplicationMigration.MigrateApplication(new Site { Name = "old" }, path, out report);

            // Migration must leave a log and a copy of web.config under _93upgradebackup, and
            // afterwards the folder must no longer count as an older application.
            Assert.True(File.Exists(Path.Combine(path, "_93upgradebackup", "log.txt")));
            Assert.True(File.Exists(Path.Combine(path, "_93upgradebackup", "web.config.bak")));
            Assert.False(Migrate.is92Application(path));
            Assert.StartsWith("// Placeholder", File.ReadAllText(Path.Combine(path, "JavaScript", "WebMapApp.js")));
            string aspx = File.ReadAllText(Path.Combine(path, "Default.aspx"));
            Assert.DoesNotContain("9.3.0.1770", aspx);
            // The old version string must be replaced by the one Utility.GetADFVersion reports, in
            // the page and in the skin alike.
            Assert.Contains("Version=" + Utility.GetADFVersion(), aspx);
            Assert.DoesNotContain("9.3.0.1770", File.ReadAllText(Path.Combine(path, "App_Themes", "Blue", "Default.skin")));
            Assert.True(File.Exists(Path.Combine(path, "aspxHash")));
        }
    }
}
