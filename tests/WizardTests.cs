/*
 * Drives the application wizard over HTTP as a signed-in admin against the shared AppsSite
 * fixture, then checks both the replies and the files the wizard writes under the fixture's apps
 * root and its sites XML. The helpers cover three ways of reaching a page: plain GETs for HTML,
 * ASP.NET callbacks through SiteHost.Callback for button and tree events, and JSON POSTs to page
 * methods. Each test opens the shell first, fetches a step page before posting to that step, and
 * ends with Finish, which posts the application JSON to the shell's finish callback. The Cancel
 * test shows that wizard state is held on the server between requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The application wizard (steps 4 and 5) on a copy of the web root with made-up applications
    /// (AppsSite): the shell, the first steps' callbacks and page methods, Finish and Cancel.
    /// </summary>
    public class WizardTests : IClassFixture<AppsSite>
    {
        /// <summary>
        /// Path of the wizard shell, which owns the Finish and Cancel callbacks and the
        /// IsWebApplicationInValidState page method.
        /// </summary>
        private const string Wizard = "Modules/Applications/Wizard.aspx";
        /// <summary>
        /// Prefix for the step pages and for the relative links found in their HTML, such as the
        /// MimeData.ashx link.
        /// </summary>
        private const string Steps = "Modules/Applications/Wizard/";
        /// <summary>
        /// A single fixture instance is shared by every test in the class, so folders and sites XML
        /// entries persist across tests; each test therefore uses its own application name (Wz0,
        /// Wz1, Wz2) or an existing one.
        /// </summary>
        private readonly AppsSite site;

        public WizardTests(AppsSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each call returns a new client signed in as admin, so the second using block in the
        /// service test starts the wizard again, this time in edit mode.
        /// </summary>
        private HttpClient SignedIn()
        {
            HttpClient client = site.CreateClient();
            SiteHost.SignIn(client, "admin", "admin-pass");
            return client;
        }

        /// <summary>
        /// Posts the JSON body to "page/method" and blocks on the result; the response is returned
        /// unchecked so callers can assert on its status or read its body.
        /// </summary>
        private static HttpResponseMessage PageMethod(HttpClient client, string page, string method, string json)
        {
            return client.PostAsync(page + "/" + method, new StringContent(json, Encoding.UTF8, "application/json")).Result;
        }

        private static string Validate(HttpClient client, string host, string port, string name)
        {
            // Only the application name is URL-escaped; host and port go in raw. For example,
            // ("localhost", "8080", "Wz0") gives
            // "hostName=localhost&portNum=8080&virtualDir=Wz0&templateLanguage=MapViewer&templateLoaded=false".
            string args = string.Format("hostName={0}&portNum={1}&virtualDir={2}&templateLanguage=MapViewer&templateLoaded=false", host, port, Uri.EscapeDataString(name));
            string page = Steps + "NewWebSiteStep.aspx";
            // The step page is fetched again on every call, so each callback is posted with that
            // page's current HTML.
            return SiteHost.Callback(client, page, client.GetStringAsync(page).Result, "btnValidate", args);
        }

        /// <summary>The application that the wizard's shell edits, as the JSON its script holds.</summary>
        private static string WebSite(string shell)
        {
            // Without Singleline the JSON has to sit on one line, and the lazy match stops at the
            // first "};". If nothing matches, the result is an empty string.
            return Regex.Match(shell, "ApplicationBuilderWizard.WebSite = (\\{.*?\\});").Groups[1].Value;
        }

        private static string Finish(HttpClient client, string shell, string siteJson, string templateDir)
        {
            // With opensite=true, a successful reply also carries a window.open of the new site's
            // default page, which the second test asserts.
            return SiteHost.Callback(client, Wizard, shell, "btnFinishWizard", "website=" + Uri.EscapeDataString(siteJson) + "&templateDir=" + Uri.EscapeDataString(templateDir) + "&opensite=true");
        }

        [Fact]
        public void NewApplicationIsValidatedAndCancelClearsTheWizard()
        {
            // The folder already exists before validation, so the name "Taken" is rejected with
            // appNameError below.
            Directory.CreateDirectory(Path.Combine(site.AppsRoot, "Taken"));
            using (HttpClient client = SignedIn())
            {
                string shell = client.GetStringAsync(Wizard).Result;
                Assert.Contains("ApplicationBuilderWizard.IsEditMode = false;", shell);
                // A new application's port field is prefilled with 8080.
                Assert.Contains("value=\"8080\"", client.GetStringAsync(Steps + "NewWebSiteStep.aspx").Result);
                Assert.Contains("ValidationOnReturn(\\u0027webServerError::", Validate(client, "localhost", "x", "Wz0"));
                Assert.Contains("ValidationOnReturn(\\u0027webServerError::", Validate(client, "elsewhere", "8080", "Wz0"));
                Assert.Contains("ValidationOnReturn(\\u0027appNameError::", Validate(client, "localhost", "8080", ""));
                Assert.Contains("ValidationOnReturn(\\u0027appNameError::", Validate(client, "localhost", "8080", "Wz0/Inner"));
                Assert.Contains("ValidationOnReturn(\\u0027appNameError::", Validate(client, "localhost", "8080", "Taken"));
                Assert.Contains("ValidationOnReturn(\\u0027success::", Validate(client, "localhost", "8080", "Wz0"));
                // While the wizard is open, the page method answers OK. After the Cancel callback,
                // the same request no longer does, which shows that Cancel cleared the wizard's
                // server-side state.
                Assert.Equal(HttpStatusCode.OK, PageMethod(client, Wizard, "IsWebApplicationInValidState", "{\"randomNumber\":\"1\"}").StatusCode);

                Assert.Contains("ApplicationBuilderWizard.CancelWizard_OnReturn();", SiteHost.Callback(client, Wizard, shell, "btnCancelWizard", ""));
                Assert.NotEqual(HttpStatusCode.OK, PageMethod(client, Wizard, "IsWebApplicationInValidState", "{\"randomNumber\":\"1\"}").StatusCode);
            }
        }

        [Fact]
        public void CreatesAnApplicationWithItsIdentityTitleThemeAndLinks()
        {
            using (HttpClient client = SignedIn())
            {
                string shell = client.GetStringAsync(Wizard).Result;
                // The success reply carries two values between "::" separators: group 1 is the
                // physical path and group 2 is the template directory, which is passed to Finish
                // later.
                Match ok = Regex.Match(Validate(client, "localhost", "8080", "Wz1"), "success::(.*?)::(.*?)\\\\u0027");
                Assert.True(ok.Success);
                // The reply doubles each backslash, so every "\\\\" pair is collapsed back to one
                // before the paths are reused.
                string physical = ok.Groups[1].Value.Replace("\\\\", "\\"), template = ok.Groups[2].Value.Replace("\\\\", "\\");

                string local = Steps + "LocalServersStep.aspx";
                client.GetStringAsync(local).Wait();
                // In the JSON the user name is "GISLAB\\svc", which is GISLAB\svc as a value. The
                // reply at the next line encodes it back with a doubled backslash.
                PageMethod(client, local, "ChangeApplicationIdentity", "{\"usernameText\":\"GISLAB\\\\svc\",\"password\":\"pw\",\"randomNumber\":\"1\"}");
                Assert.Contains("GISLAB\\\\svc", PageMethod(client, local, "GetWebApplicationUserIdentityUserName", "{\"randomNumber\":\"1\"}").Content.ReadAsStringAsync().Result);
                PageMethod(client, local, "EnableCacheTimeOut", "{\"cacheEnabled\":true}");
                // After the cache timeout is enabled, the reloaded step shows its checkbox as
                // checked.
                Assert.Contains("checked=\"checked\"", client.GetStringAsync(local).Result);

                string props = Steps + "SelectPagePropertiesStep.aspx";
                string html = client.GetStringAsync(props).Result;
                // Single quotes are turned into &#39; first, so the check passes whether or not
                // the page encodes them. The default theme offered is Blue_Bridge.
                Assert.Contains("SetWebSiteTheme(&#39;Blue_Bridge&#39;", html.Replace("'", "&#39;"));
                // The first MimeData.ashx link in the page is resolved relative to the steps
                // folder and must be served.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync(Steps + Regex.Match(html, "MimeData\\.ashx\\?key=[^\"]+").Value).Result.StatusCode);
                PageMethod(client, props, "SetWebApplicationPageTitle", "{\"titleText\":\"Wizard Title\",\"randomNumber\":\"1\"}");
                // The theme name ".." is refused, and the reply contains false; the theme stays
                // Blue_Bridge, as the web.config check shows.
                Assert.Contains("false", PageMethod(client, props, "SetWebApplicationTheme", "{\"themeName\":\"..\",\"randomNumber\":\"1\"}").Content.ReadAsStringAsync().Result);
                // This sequence of link edits must leave the page with Home before Help and no
                // "Gone" link, as the checks on Default.aspx below confirm.
                PageMethod(client, props, "UpdateWebSiteLink", "{\"index\":-1,\"newText\":\"Gone\",\"newUrl\":\"http://gone.example/\",\"randomNumber\":\"1\"}");
                PageMethod(client, props, "UpdateWebSiteLink", "{\"index\":1,\"newText\":\"Home\",\"newUrl\":\"http://example.org/\",\"randomNumber\":\"1\"}");
                PageMethod(client, props, "UpdateWebSiteLink", "{\"index\":-1,\"newText\":\"Gone\",\"newUrl\":\"http://gone.example/\",\"randomNumber\":\"1\"}");
                PageMethod(client, props, "DeleteWebSiteLinkRow", "{\"index\":2,\"randomNumber\":\"1\"}");
                PageMethod(client, props, "MoveWebSiteLinkUp", "{\"index\":1,\"randomNumber\":\"1\"}");
                Assert.Contains("value=\"Home\"", client.GetStringAsync(props).Result);

                // The application JSON is built by hand; Json escapes the physical path taken from
                // the validation reply.
                string json = "{\"Name\":\"Wz1\",\"HttpScheme\":\"http://\",\"Host\":\"localhost\",\"Port\":8080,\"Path\":\"Wz1\",\"PhysicalPath\":" + Json(physical) + ",\"Description\":\"First\",\"InternetHost\":\"localhost\"}";
                string done = Finish(client, shell, json, template);
                Assert.Contains("ApplicationBuilderWizard.OnSuccessfulPublish();window.open(\\u0027http://localhost:8080/Wz1/default.aspx\\u0027);", done);
                string list = "Modules/Applications/ManageWebApplications.aspx";
                // The list callback asks for page 0 sorted by Name descending. The new entry's
                // thumbnail is named host_port_name.png.
                Assert.Contains("images/localhost_8080_Wz1.png", SiteHost.Callback(client, list, client.GetStringAsync(list).Result, "btnSwitchPageNumber", "pagenumber=0&sortexpression=Name,DESC"));
            }
            // These checks run after the client is disposed and read the generated files directly.
            string page = File.ReadAllText(Path.Combine(site.AppsRoot, "Wz1", "Default.aspx"));
            Assert.Contains("<title>Wizard Title</title>", page);
            Assert.Contains("Text=\"Home\" NavigateUrl=\"http://example.org/\"", page);
            Assert.Contains("Text=\"Help\" NavigateUrl=\"~/Help.htm\"", page);
            Assert.True(page.IndexOf("Text=\"Home\"") < page.IndexOf("Text=\"Help\""));
            Assert.DoesNotContain("Gone", page);
            Assert.Contains("theme=\"Blue_Bridge\"", File.ReadAllText(Path.Combine(site.AppsRoot, "Wz1", "web.config")));
            // The north arrow image is copied into the new site's images folder as a GIF.
            Assert.StartsWith("GIF89a", File.ReadAllText(Path.Combine(site.AppsRoot, "Wz1", "images", "NorthArrow.gif")));
            Assert.Contains("<Name>Wz1</Name>", site.SitesXml);
            Assert.Contains("<Description>First</Description>", site.SitesXml);
            // LastModified must have been set, not left at the default minimum date.
            Assert.DoesNotContain("<LastModified>0001-01-01", site.SitesXml);
        }

        [Fact]
        public void CreatesAnApplicationWithAServiceAndAUserControlTask()
        {
            using (HttpClient client = SignedIn())
            {
                string shell = client.GetStringAsync(Wizard).Result;
                Match ok = Regex.Match(Validate(client, "localhost", "8080", "Wz2"), "success::(.*?)::(.*?)\\\\u0027");
                string physical = ok.Groups[1].Value.Replace("\\\\", "\\"), template = ok.Groups[2].Value.Replace("\\\\", "\\");
                string layers = Steps + "SelectLayersStep.aspx", browser = "dataSourceDiscovery$ServicesBrowser";
                string html = client.GetStringAsync(layers).Result;
                Func<string, string, string> pick = (target, arguments) => Regex.Unescape(SiteHost.Callback(client, layers, html, target, arguments));
                // The reply is prepended to the page so that NodeId can search the new connection
                // node as well as the original tree.
                string connections = pick(browser + "$localDefiner", "EventArg=ok&definition=localhost") + html;
                // Expanding the server connection returns the tree of its services, which the loop
                // below searches.
                string tree = pick(browser + "$tree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(connections, "localhost - ArcGIS Server Local"));
                // World is found in the selected-services tree of the first page and removed, so
                // it can be added again in order after Towns.
                pick("SelectedMapServicesTree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(html, "World"));
                Assert.Contains("onMapResourceRemoved", pick("btnDelete", ""));
                foreach (string service in new[] { "Towns", "World", "Sketch" })
                {
                    pick(browser + "$tree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(tree, service));
                    // Services are added in this order, and the page later lists them as Towns,
                    // World, Sketch.
                    Assert.Contains("onMapResourceAdded", pick(browser, "EventArg=pick"));
                }
                pick("btnSetPrimaryMapResource", "primarymapresource=Towns");

                string local = Steps + "LocalServersStep.aspx";
                client.GetStringAsync(local).Wait();
                PageMethod(client, local, "ChangeApplicationIdentity", "{\"usernameText\":\"GISLAB\\\\publisher\",\"password\":\"pub-pass\",\"randomNumber\":\"1\"}");
                // The step is reloaded before the identity is read back.
                client.GetStringAsync(local).Wait();
                Assert.Contains("GISLAB\\\\publisher", PageMethod(client, local, "GetWebApplicationUserIdentityUserName", "{\"randomNumber\":\"1\"}").Content.ReadAsStringAsync().Result);

                string tasks = Steps + "SelectTasksStep.aspx";
                html = client.GetStringAsync(tasks).Result;
                // The node ID is taken from the tree cell whose text is "Find Place".
                SiteHost.Callback(client, tasks, html, "AvailableTasks", "EventArg=nodeClicked&nodeID=" + Regex.Match(html, "id=\"(tvn\\d+)_textCell\"[^>]*>\\s*Find Place\\s*<").Groups[1].Value);
                SiteHost.Callback(client, tasks, html, "btnAddTask", "");
                // Configure is a full form postback rather than a callback, so all form fields are
                // re-posted with the button's name added. The returned HTML holds the configurator
                // used next.
                List<KeyValuePair<string, string>> fields = SiteHost.FormFields(html);
                fields.Add(new KeyValuePair<string, string>("btnConfigure", "Configure"));
                html = client.PostAsync(tasks, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("Where is", SiteHost.Callback(client, tasks, html, "taskConfigurator$ok", "title=Where+is"));

                string json = "{\"Name\":\"Wz2\",\"HttpScheme\":\"http://\",\"Host\":\"localhost\",\"Port\":8080,\"Path\":\"Wz2\",\"PhysicalPath\":" + Json(physical) + ",\"Description\":\"\",\"InternetHost\":\"localhost\"}";
                Assert.Contains("OnSuccessfulPublish", Finish(client, shell, json, template));
            }
            Assert.Contains("<esriTasks:UserControlTask runat=\"server\" TaskControl=\"~/UserControlTasks/FindPlace/FindPlace.ascx\" Title=\"Where is\"",
                File.ReadAllText(Path.Combine(site.AppsRoot, "Wz2", "Default.aspx")));
            Assert.True(File.Exists(Path.Combine(site.AppsRoot, "Wz2", "UserControlTasks", "FindPlace", "FindPlace.ascx")));
            string page = File.ReadAllText(Path.Combine(site.AppsRoot, "Wz2", "Default.aspx"));
            Assert.Matches(new Regex("Name=\"Towns\".*Name=\"World\".*Name=\"Sketch\"", RegexOptions.Singleline), page);
            // In web.config the identity is written with a single backslash.
            Assert.Contains("userName=\"GISLAB\\publisher\" password=\"pub-pass\"", File.ReadAllText(Path.Combine(site.AppsRoot, "Wz2", "web.config")));

            // Edit: the Tasks tab first, then the Map services tab lists the saved services as available.
            using (HttpClient client = SignedIn())
            {
                // The site ID is the <ID> that comes just before <Name>Wz2< in the sites XML.
                string shell = client.GetStringAsync(Wizard + "?siteID=" + Regex.Match(site.SitesXml, "<ID>([^<]*)</ID>\\s*<Name>Wz2<").Groups[1].Value).Result;
                client.GetStringAsync(Steps + "SelectTasksStep.aspx").Wait();
                string layers = client.GetStringAsync(Steps + "SelectLayersStep.aspx").Result;
                foreach (string service in new[] { "Towns", "World", "Sketch" })
                    Assert.Matches("<option [^>]*value=\"" + service + "\">", layers);
                // Finishing again with the shell's own JSON and an empty template directory keeps
                // the saved service order.
                Assert.Contains("OnSuccessfulPublish", Finish(client, shell, WebSite(shell), ""));
            }
            Assert.Matches(new Regex("Name=\"Towns\".*Name=\"World\".*Name=\"Sketch\"", RegexOptions.Singleline), File.ReadAllText(Path.Combine(site.AppsRoot, "Wz2", "Default.aspx")));
        }

        [Fact]
        public void EditsAnApplicationAndUploadsAnImage()
        {
            using (HttpClient client = SignedIn())
            {
                // siteID p1 opens an existing application whose folder is Parcels, in edit mode.
                string shell = client.GetStringAsync(Wizard + "?siteID=p1").Result;
                Assert.Contains("ApplicationBuilderWizard.IsEditMode = true;", shell);
                string json = WebSite(shell);
                // In edit mode the new-application fields are disabled.
                Assert.Contains("disabled=\"disabled\"", client.GetStringAsync(Steps + "NewWebSiteStep.aspx").Result);
                client.GetStringAsync(Steps + "SelectPagePropertiesStep.aspx").Wait();
                PageMethod(client, Steps + "SelectPagePropertiesStep.aspx", "SetWebApplicationPageTitle", "{\"titleText\":\"Edited Title\",\"randomNumber\":\"1\"}");
                client.GetStringAsync(Steps + "SelectMapElementsStep.aspx").Wait();
                // Hiding the toolbar leaves it in Default.aspx wrapped in a MAP_ELEMENT_COMMENT
                // server comment, as checked at the end.
                PageMethod(client, Steps + "SelectMapElementsStep.aspx", "ToggleMapElementVisibility", "{\"mapElementName\":\"Toolbar\",\"isVisible\":false,\"randomNumber\":\"1\"}");
                string upload = Steps + "MapPageElements/ImageUpload.aspx";
                string folder = Path.Combine(site.AppsRoot, "Parcels");
                // Upload returns page HTML rather than callback JSON, so the expected quote is a
                // literal one. The .png is saved under images, and the .txt is rejected and not
                // written.
                Assert.Contains("UploadSuccess(\\u0027arrow.png\\u0027);".Replace("\\u0027", "'"), Upload(client, upload, folder, "arrow.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC")));
                Assert.True(File.Exists(Path.Combine(folder, "images", "arrow.png")));
                Assert.Contains("UploadFailure(", Upload(client, upload, folder, "notes.txt", Encoding.ASCII.GetBytes("text")));
                Assert.False(File.Exists(Path.Combine(folder, "images", "notes.txt")));
                // The shell may give Description as null or as an empty string; either form is
                // replaced.
                json = Regex.Replace(json, "\"Description\":(null|\"\")", "\"Description\":\"Edited\"");
                Assert.Contains("OnSuccessfulPublish", Finish(client, shell, json, ""));
                // Reopening the same application after a finish is still edit mode, and a second
                // finish with the same JSON also succeeds.
                shell = client.GetStringAsync(Wizard + "?siteID=p1").Result;
                Assert.Contains("ApplicationBuilderWizard.IsEditMode = true;", shell);
                Assert.Contains("OnSuccessfulPublish", Finish(client, shell, json, ""));
            }
            Assert.Contains("<title>Edited Title</title>", File.ReadAllText(Path.Combine(site.AppsRoot, "Parcels", "Default.aspx")));
            Assert.Contains("<%--MAP_ELEMENT_COMMENT<esri:Toolbar", File.ReadAllText(Path.Combine(site.AppsRoot, "Parcels", "Default.aspx")));
            Assert.Contains("<Description>Edited</Description>", site.SitesXml);
        }

        /// <summary>
        /// Posts a multipart form to the upload page, naming the target folder and images subfolder
        /// and attaching the bytes under the given file name.
        /// </summary>
        private static string Upload(HttpClient client, string page, string folder, string fileName, byte[] bytes)
        {
            string html = client.GetStringAsync(page).Result;
            MultipartFormDataContent form = new MultipartFormDataContent();
            // The page's hidden fields whose names start with "__" are copied HTML-decoded, so the
            // post matches the page just fetched.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(__[^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            form.Add(new StringContent(folder), "directoryPhysicalPath");
            form.Add(new StringContent("images"), "imagesSubFolder");
            form.Add(new StringContent("Upload"), "btnUpload");
            form.Add(new ByteArrayContent(bytes), "uploadImage", fileName);
            return client.PostAsync(page, form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Quotes a value for JSON by escaping only backslashes and double quotes.
        /// </summary>
        private static string Json(string value)
        {
            // Backslashes are escaped first; doing the quotes first would double the backslashes
            // they add. For example, a\"b with one backslash becomes "a\\\"b".
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
