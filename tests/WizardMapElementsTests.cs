using System.Collections.Generic;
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
        private const string Step = "Modules/Applications/Wizard/SelectMapElementsStep.aspx";
        private readonly ProbeSite site;

        public WizardMapElementsTests(ProbeSite site)
        {
            this.site = site;
        }

        [Fact]
        public void ElementsAndTheirSettingsReachTheSavedPage()
        {
            HttpClient client = site.CreateClient();
            SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
            client.GetStringAsync("Probe/Wizard.aspx").Wait();
            string page = client.GetStringAsync(Step).Result;
            Assert.Contains("$create(ESRI.ADF.UI.ScaleBarConfigurator", page);
            List<KeyValuePair<string, string>> fields = SiteHost.FormFields(page);
            System.Func<string, string, string> callback = (target, argument) =>
            {
                List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>(fields);
                form.Add(new KeyValuePair<string, string>("__CALLBACKID", target));
                form.Add(new KeyValuePair<string, string>("__CALLBACKPARAM", argument));
                return Regex.Unescape(client.PostAsync(Step, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
            };
            System.Action<string, bool> toggle = (name, visible) => Assert.Contains("true", client.PostAsync(Step + "/ToggleMapElementVisibility",
                new StringContent("{\"mapElementName\":\"" + name + "\",\"isVisible\":" + (visible ? "true" : "false") + ",\"randomNumber\":\"1\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

            toggle("ZoomLevel", true);
            toggle("Toolbar", false);
            callback("TocConfigurator", "EventArg=tocTypeChanged&value=Legend");
            callback("TocConfigurator", "EventArg=showLayerCheckboxesChanged&value=true");
            callback("ScaleBarConfigurator", "EventArg=unitConversionGroupChanged&value=British");
            callback("ScaleBarConfigurator", "EventArg=scaleBarStyleChanged&value=Scaleline");
            callback("MapCopyrightTextConfigurator", "EventArg=descriptionTextChanged&value=Data+by+the+town");
            Assert.Contains("_loadMagnifierResourcesList([\"", callback("MagnifierConfigurator", "EventArg=getMagnifierResources"));
            Assert.Contains("_onDisplayTypeChanged(", callback("NavigationConfigurator", "EventArg=navigationDisplayTypeChanged&value=false"));
            string saved = client.GetStringAsync("Probe/Wizard.aspx?save=elements").Result;
            Assert.Matches("TocType=\"Legend\"[^>]*ShowLayerCheckBoxes=\"True\"|ShowLayerCheckBoxes=\"True\"[^>]*TocType=\"Legend\"", saved);
            Assert.Contains("ScaleBarStyle=\"Scaleline\"", saved);
            Assert.Contains("CopyrightText=\"Data by the town\"", saved);
            Assert.Matches("<esri:ZoomLevel[^>]*Map=\"Map1\"", saved);
            Assert.DoesNotMatch("<esri:Toolbar[^>]*Visible=\"True\"", saved);
        }
    }
}
