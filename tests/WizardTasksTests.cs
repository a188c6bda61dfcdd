/*
 * Drives the wizard's tasks step as a signed-in browser would, replaying its ASP.NET client
 * callbacks and its Configure postback over one HttpClient per test. Open signs in, loads the
 * probe's wizard page so that the wizard state holds the template's model, and then fetches the
 * step. Keep stores the form fields that every later Post copies, so any response that re-renders
 * the form must pass through Keep before the next post. Select finds a tree node's id by its
 * visible text and posts its nodeClicked callback. Save asks the probe page to write out the
 * current model, so that the generated markup can be checked.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wizard's tasks step, signed in, after the probe put the template's model into the
    /// wizard state: the task trees, the task's configurator and the geocode service's settings,
    /// driven by the callbacks and the postback that its page sends.
    /// </summary>
    [Collection("Probe site")]
    public class WizardTasksTests
    {
        private const string Step = "Modules/Applications/Wizard/SelectTasksStep.aspx";
        private readonly ProbeSite site;
        /// <summary>
        /// xUnit creates a new instance for each test, so this client and the kept fields never
        /// carry over from one test to the next.
        /// </summary>
        private HttpClient client;
        private List<KeyValuePair<string, string>> fields;
        /// <summary>
        /// The page that Post targets. Only the last test changes it, and that test restores it.
        /// </summary>
        private string step = Step;

        public WizardTasksTests(ProbeSite site)
        {
            this.site = site;
        }

        private string Open()
        {
            client = site.CreateClient();
            SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
            // Waited on, so that the probe has filled the wizard state before the step page is
            // requested.
            client.GetStringAsync("Probe/Wizard.aspx").Wait();
            return Keep(client.GetStringAsync(Step).Result);
        }

        /// <summary>
        /// Keeps the page's hidden fields and checked radio buttons, which the client posts with
        /// each request.
        /// </summary>
        private string Keep(string page)
        {
            fields = SiteHost.FormFields(page);
            return page;
        }

        private string Post(string target, string argument)
        {
            // A copy, so that the keys added below never build up in the kept fields across posts.
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>(fields);
            // A null target sends a full postback, whose response is a whole page, instead of a
            // callback.
            if (target == null)
            {
                // The Configure button's postback.
                form.Add(new KeyValuePair<string, string>("btnConfigure", "Configure"));
            }
            else
            {
                form.Add(new KeyValuePair<string, string>("__CALLBACKID", target));
                form.Add(new KeyValuePair<string, string>("__CALLBACKPARAM", argument));
            }
            return Regex.Unescape(client.PostAsync(step, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
        }

        private string Select(string tree, string html, string text)
        {
            // The tree renders each node's text in a cell whose id is tvnN_textCell. The first
            // cell whose trimmed text equals the given text, followed by '<', wins.
            Match m = Regex.Match(html, "id=\"(tvn\\d+)_textCell\"[^>]*>\\s*" + Regex.Escape(text) + "\\s*<");
            Assert.True(m.Success, text + " not listed");
            return Post(tree, "EventArg=nodeClicked&nodeID=" + m.Groups[1].Value);
        }

        private string Save(string name)
        {
            // The save parameter names each output; the call returns the markup written from the
            // current wizard state.
            return client.GetStringAsync("Probe/Wizard.aspx?save=" + name).Result;
        }

        [Fact]
        public void TasksAreArrangedConfiguredAndSaved()
        {
            string page = Open();
            Select("AvailableTasks", page, "Search Attributes");
            // g_tasksNodeCnt is the count of selected tasks that the tree script reports.
            Assert.Contains("g_tasksNodeCnt = 1", Post("btnAddTask", ""));
            string tree = Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=addFolder");
            Assert.Contains("folderNodeAdded(", tree);
            Assert.Contains("EnableDisableReArrangeSelectedTaskButtons(false,true,false,true,false)", Select("SelectedTasks", tree, "Search Attributes"));
            // Whitespace is collapsed first, so "." can span what were separate lines: after
            // moveUp the task is listed ahead of the new folder.
            Assert.Matches("Search Attributes.*New folder", Regex.Replace(Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveUp"), "\\s+", " "));
            // moveRight puts the task into the folder just above it, as the
            // NavigationPath="Finders" saved later confirms.
            tree = Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveRight");
            Assert.Contains("EnableDisableReArrangeSelectedTaskButtons(false,false,true,false,false)", tree);
            // The node ids in the earlier tree markup still work, so the tree is not fetched
            // again.
            Select("SelectedTasks", tree, "New folder");
            Post("btnEditPreviewNodeFinishCallback", "editNodeValue=Finders");
            Select("SelectedTasks", tree, "Search Attributes");

            // The Configure postback renders the configurator. Keep takes its fields so that the
            // ok and cancel callbacks carry its state.
            Assert.Contains("value=\"taskConfigurator\"", Keep(Post(null, "")));
            Assert.Contains("HideTaskConfigurator();", Post("taskConfigurator$cancel", ""));
            // Opened again, because cancel hid it.
            Keep(Post(null, ""));
            // The callback argument carries the configurator's form values, the title and the
            // search resource.
            Assert.Contains("Find parcels", Post("taskConfigurator$ok", "title=Find+parcels&resource=World"));
            Assert.Contains("TaskValidator.OnValidationSuccess();", Post("btnValidateTasks", ""));
            string saved = Save("tasks");
            // The task is saved inside the renamed folder with the configured title and resource.
            Assert.Contains("<esriTasks:SearchAttributesTask runat=\"server\" Title=\"Find parcels\" NavigationPath=\"Finders\" SearchResource=\"World\" /></esri:TaskManager>", saved);

            // moveLeft takes the task out of the folder, so it is saved with an empty
            // NavigationPath.
            tree = Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveLeft");
            Assert.Contains("EnableDisableReArrangeSelectedTaskButtons(true,false,false,false,false)", tree);
            Assert.Contains("NavigationPath=\"\"", Save("outside"));
            Select("SelectedTasks", tree, "Finders");
            // The folder can be deleted only once it is selected.
            Assert.Contains("folderNodeRemoved(", Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=deleteFolder"));
            Select("SelectedTasks", tree, "Find parcels");
            Assert.Contains("g_tasksNodeCnt = 0", Post("btnDeleteTask", ""));
            Assert.DoesNotContain("SearchAttributesTask", Save("removed"));

            // A task deleted inside a folder leaves the tree too.
            Select("AvailableTasks", page, "Search Attributes");
            Post("btnAddTask", "");
            Select("SelectedTasks", Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=addFolder"), "Search Attributes");
            Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveUp");
            // The flags match those seen when the first task was moved into its folder, so the
            // task is inside the new folder again.
            Assert.Contains("EnableDisableReArrangeSelectedTaskButtons(false,false,true,false,false)", Post("btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveRight"));
            Assert.DoesNotContain("Search Attributes", Post("btnDeleteTask", ""));
        }

        [Fact]
        public void GeocodeScoresAreCheckedSavedAndReset()
        {
            Select("SelectedServicesTree", Open(), "Addresses");
            // 150 is rejected as out of range, and a non-numeric score as invalid input.
            Assert.Contains("min candidate score out of range", Post("btnSetMinCandidateScore", "minCandidateScore=150"));
            Assert.Contains("min match score invalid input", Post("btnSetMinMatchScore", "minMatchScore=high"));
            // A valid score gets a plain result with no error text.
            Assert.Equal("0|[]", Post("btnSetMinCandidateScore", "minCandidateScore=40"));
            Post("btnSetShowAllCandidates", "showAllCandidates=true");
            Assert.Contains("MinCandidateScore=\"40\" ShowAllCandidates=\"True\"", Save("scores"));
            Post("btnResetGeocodeProperties", "");
            // Reset removes the stored scores, so the attribute no longer appears in the saved
            // markup.
            Assert.DoesNotContain("MinCandidateScore", Save("reset"));
            // A zoom factor of 0 is refused; 6 is accepted and saved.
            Assert.Contains("TaskResultsSettingsSaveFailed(", Post("btnTaskResultsSettingsFinish", "zoomToPointFactor=0"));
            Post("btnTaskResultsSettingsFinish", "zoomToPointFactor=6");
            Assert.Contains("ZoomToPointFactor=\"6\"", Save("zoom"));
        }

        [Fact]
        public void ATaskWithoutTheServiceItNeedsAsksForOne()
        {
            Open();
            // Post sends to the layers step while the World map service is removed, then goes back
            // to the tasks step.
            step = "Modules/Applications/Wizard/SelectLayersStep.aspx";
            Select("SelectedMapServicesTree", Keep(client.GetStringAsync(step).Result), "World");
            Post("btnDelete", "");
            step = Step;
            Select("AvailableTasks", Keep(client.GetStringAsync(Step).Result), "Search Attributes");
            Post("btnAddTask", "");
            string page = Post(null, "");
            // Without any map service, Configure opens the services dialog instead of the
            // configurator.
            Assert.Contains("value=\"servicesDialog\"", page);
            Assert.Contains("needs a map service", page);
        }
    }
}
