/*
 * Signs in against a copy of the web root whose services configuration names no GIS server yet.
 * The test checks that the login form then asks for a server, and that refused or unreachable
 * sign-ins are reported. Only a good administrator sign-in to a reachable server writes the server
 * and encoded credentials into ServicesConfig.xml. StandaloneSite reads that file from the
 * services folder beside the web root on each access, so every check sees the current file.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using ESRI.ArcGIS.Manager.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A copy of the web root whose services configuration names no GIS server yet.
    /// </summary>
    public class StandaloneSite : SiteHost
    {
        public StandaloneSite() : base(CopyWebRoot("probe"))
        {
        }

        public string ServicesConfig
        {
            get { return File.ReadAllText(Path.Combine(Path.GetDirectoryName(WebRoot), "services", "ServicesConfig.xml")); }
        }
    }

    /// <summary>
    /// Signing in through the GIS server helpers, with no server configured yet.
    /// </summary>
    public class ServerManagerTests : IClassFixture<StandaloneSite>
    {
        private readonly StandaloneSite site;

        public ServerManagerTests(StandaloneSite site)
        {
            this.site = site;
        }

        [Fact]
        public void SignInChecksTheAccountAndServerAndSavesTheServer()
        {
            using (HttpClient client = site.CreateClient())
            {
                // With no server configured, the login page shows the server input row.
                Assert.Contains("document.getElementById('AGSInputRow').style.display='';", client.GetStringAsync("Login.aspx").Result);
                string publisher = SiteHost.SignIn(client, "GISLAB\\publisher", "publisher-pass").Content.ReadAsStringAsync().Result;
                Assert.Contains("Only members of the GIS server administrators group can sign in.", publisher);
                // The fourth argument names the server to reach.
                string elsewhere = SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass", "gishost.invalid").Content.ReadAsStringAsync().Result;
                Assert.Contains("The GIS server cannot be reached. Check the machine name and try again.", elsewhere);

                Assert.Equal(HttpStatusCode.Found, SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass").StatusCode);
                Assert.Contains("<ServerName>localhost</ServerName>", site.ServicesConfig);
                // The stored credential must equal the string form of an identity built from the
                // same user, password and domain.
                Assert.Contains("<EncodedString>" + new FIPSCompliantIdentity("admin", "admin-pass", "GISLAB") + "</EncodedString>", site.ServicesConfig);
                // Once a server is saved, the login page shows it in a disabled field.
                Assert.Contains("<input type=\"text\" value=\"localhost\" name=\"Login1$txtAGS\" disabled=\"disabled\"", client.GetStringAsync("Login.aspx").Result);
            }
        }
    }
}
