/*
 * Checks that the choices made on the wizard's map elements step end up in the page the probe
 * saves. Open signs in, lets the probe page fill the wizard state, fetches the step and returns a
 * closure that posts callbacks with that one rendering's hidden fields; Toggle calls the step's
 * JSON page method directly. Both use the same cookie-keeping client, so one session links them,
 * and each test reads its save request last on that client.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wizard's map elements step, signed in, after the probe put the template's model into
    /// the wizard state: elements switched through the page method, set through their
    /// configurators' callbacks, and written into the saved page.
    /// </summary>
    [Collection("Probe site")]
    public class WizardMapElementsTests
    {
        /// <summary>
        /// Relative to the client's base address; it is also the page that callbacks post to and
        /// the base of the page method's URL.
        /// </summary>
        private const string Step = "Modules/Applications/Wizard/SelectMapElementsStep.aspx";
        private readonly ProbeSite site;

        public WizardMapElementsTests(ProbeSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Signs in, starts a new application's wizard state and opens the step: its HTML, and its
        /// callbacks posted with the page's hidden fields.
        /// </summary>
        private static System.Func<string, string, string> Open(HttpClient client, out string page)
        {
            // The order keeps to one session: sign in first, then the probe page that fills the
            // wizard state, then the step.
            SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
            client.GetStringAsync("Probe/Wizard.aspx").Wait();
            // The lambda captures the local html because C# forbids capturing an out parameter
            // inside a lambda; page is handed out for the caller's assertions.
            string html = page = client.GetStringAsync(Step).Result;
            return (target, argument) => Regex.Unescape(SiteHost.Callback(client, Step, html, target, argument));
        }

        private static void Toggle(HttpClient client, string name, bool visible)
        {
            // For example, ZoomLevel and true post
            // {"mapElementName":"ZoomLevel","isVisible":true,"randomNumber":"1"}, and the answer
            // must contain true.
            Assert.Contains("true", client.PostAsync(Step + "/ToggleMapElementVisibility",
                new StringContent("{\"mapElementName\":\"" + name + "\",\"isVisible\":" + (visible ? "true" : "false") + ",\"randomNumber\":\"1\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ElementsAndTheirSettingsReachTheSavedPage()
        {
            HttpClient client = site.CreateClient();
            string page;
            System.Func<string, string, string> callback = Open(client, out page);
            // The scale bar configurator's script shows that the element's setup was rendered.
            Assert.Contains("$create(ESRI.ADF.UI.ScaleBarConfigurator", page);

            Toggle(client, "ZoomLevel", true);
            Toggle(client, "Toolbar", false);
            // These configurator answers are not checked; only their effect on the saved page is.
            callback("TocConfigurator", "EventArg=tocTypeChanged&value=Legend");
            callback("TocConfigurator", "EventArg=showLayerCheckboxesChanged&value=true");
            callback("ScaleBarConfigurator", "EventArg=unitConversionGroupChanged&value=British");
            callback("ScaleBarConfigurator", "EventArg=scaleBarStyleChanged&value=Scaleline");
            callback("MapCopyrightTextConfigurator", "EventArg=descriptionTextChanged&value=Data+by+the+town");
            // These two answers are scripts and are checked for the function each calls.
            Assert.Contains("_loadMagnifierResourcesList([\"", callback("MagnifierConfigurator", "EventArg=getMagnifierResources"));
            Assert.Contains("_onDisplayTypeChanged(", callback("NavigationConfigurator", "EventArg=navigationDisplayTypeChanged&value=false"));
            // The probe writes the saved page from the wizard state this session now holds.
            string saved = client.GetStringAsync("Probe/Wizard.aspx?save=elements").Result;
            // The attribute order is not fixed, so both orders are matched.
            Assert.Matches("TocType=\"Legend\"[^>]*ShowLayerCheckBoxes=\"True\"|ShowLayerCheckBoxes=\"True\"[^>]*TocType=\"Legend\"", saved);
            Assert.Contains("ScaleBarStyle=\"Scaleline\"", saved);
            Assert.Contains("CopyrightText=\"Data by the town\"", saved);
            Assert.Matches("<esri:ZoomLevel[^>]*Map=\"Map1\"", saved);
            // The Toolbar, toggled off, must not be written as visible.
            Assert.DoesNotMatch("<esri:Toolbar[^>]*Visible=\"True\"", saved);
        }

        [Fact]
        public void ASeparateOverviewServiceGetsAManagerOfItsOwn()
        {
            HttpClient client = site.CreateClient();
            string page;
            System.Func<string, string, string> callback = Open(client, out page);
            // The overview map element is switched on before its configurator is asked for
            // resources.
            Toggle(client, "OverviewMap", true);
            // On this step the browser sits inside a control named dataSourceDiscovery, so its id
            // prefix differs from the one on the probe browser page.
            string browser = "dataSourceDiscovery$ServicesBrowser";
            string tree = callback(browser + "$tree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(page, "http://localhost/arcgis/services/ - ArcGIS Server Internet (GISLAB\\viewer)"));
            // Selects the service's node, picks it in the browser, then returns the overview
            // configurator's resource list.
            System.Func<string, string> pick = service =>
            {
                callback(browser + "$tree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(tree, service));
                callback(browser, "EventArg=pick");
                return callback("OverviewMapConfigurator", "EventArg=getOverviewMapResources");
            };
            Assert.Contains("([\"World\"],'World',true", pick("World"));
            // After Sketch is picked, the list still holds only World, and Sketch is named with
            // false.
            Assert.Contains("([\"World\"],'Sketch',false", pick("Sketch"));
            string saved = client.GetStringAsync("Probe/Wizard.aspx?save=overview").Result;
            Assert.Matches("<esri:MapResourceManager ID=\"MapResourceManager1\"[^>]*>\\s*<ResourceItems>\\s*<esri:MapResourceItem Name=\"World\"[^>]*/>\\s*</ResourceItems>", saved);
            // Sketch gets a second resource manager, which the overview map points to, leaving
            // World alone in the first.
            Assert.Matches("<esri:MapResourceManager ID=\"MapResourceManager2\"[^>]*>\\s*<ResourceItems>\\s*<esri:MapResourceItem Name=\"Sketch\"[^>]*/>\\s*</ResourceItems>", saved);
            Assert.Matches("<esri:OverviewMap[^>]*MapResourceManager=\"MapResourceManager2\"", saved);
        }
    }
}
