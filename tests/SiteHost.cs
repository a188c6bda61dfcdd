using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Serves a web root with start.sh (nginx and fastcgi-mono-server4) on free ports, as a user
    /// starts the site, and stops it when disposed.
    /// </summary>
    public class SiteHost : IDisposable
    {
        public static readonly string RepoRoot = FindRepoRoot();

        private readonly Process process;

        public string WebRoot { get; private set; }

        public Uri BaseUri { get; private set; }

        public SiteHost(string webRoot)
        {
            WebRoot = webRoot;
            int port = FreePort(), fcgiPort = FreePort();
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            ProcessStartInfo info = new ProcessStartInfo("bash", "start.sh")
            {
                WorkingDirectory = RepoRoot,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["FCGI_PORT"] = fcgiPort.ToString();
            info.EnvironmentVariables["WEB_ROOT"] = webRoot;
            info.EnvironmentVariables["SKIP_BUILD"] = "1";
            // Several sites run at once; Mono's own file watcher polls instead of taking inotify
            // instances, of which a user has 128.
            info.EnvironmentVariables["MONO_MANAGED_WATCHER"] = "enabled";
            process = Process.Start(info);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            try
            {
                WaitUntilServing();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// A client that keeps cookies (in the given container, if any) and does not follow redirects.
        /// </summary>
        public HttpClient CreateClient(CookieContainer cookies = null)
        {
            HttpClientHandler handler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = cookies ?? new CookieContainer() };
            return new HttpClient(handler) { BaseAddress = BaseUri, Timeout = TimeSpan.FromSeconds(120) };
        }

        public string Get(string path)
        {
            using (HttpClient client = CreateClient())
                return client.GetStringAsync(path).Result;
        }

        /// <summary>
        /// The fields a browser posts with the page's form: its hidden inputs and checked radio
        /// buttons.
        /// </summary>
        public static List<KeyValuePair<string, string>> FormFields(string html)
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields.Add(new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
            foreach (Match m in Regex.Matches(html, "<input id=\"[^\"]*\" type=\"radio\" name=\"([^\"]+)\" value=\"([^\"]*)\" checked"))
                fields.Add(new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value));
            return fields;
        }

        /// <summary>
        /// Posts a client callback of the control to the page, with the fields of its form (html),
        /// as the page's script does; returns the answer.
        /// </summary>
        public static string Callback(HttpClient client, string page, string html, string control, string arguments)
        {
            List<KeyValuePair<string, string>> fields = FormFields(html);
            fields.Add(new KeyValuePair<string, string>("__CALLBACKID", control));
            fields.Add(new KeyValuePair<string, string>("__CALLBACKPARAM", arguments));
            return client.PostAsync(page, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The id of the tree node with the text in the HTML.</summary>
        public static string NodeId(string html, string text)
        {
            Match m = Regex.Match(html, "id=\"(tvn\\d+)_textCell\"[^>]*>\\s*" + Regex.Escape(text) + "\\s*<");
            Assert.True(m.Success, text + " not listed");
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Posts the sign-in form of Login.aspx with the user, password and GIS server, as a
        /// browser does.
        /// </summary>
        public static HttpResponseMessage SignIn(HttpClient client, string user, string password, string server = "localhost")
        {
            List<KeyValuePair<string, string>> fields = FormFields(client.GetStringAsync("Login.aspx").Result);
            fields.Add(new KeyValuePair<string, string>("Login1$UserName", user));
            fields.Add(new KeyValuePair<string, string>("Login1$Password", password));
            fields.Add(new KeyValuePair<string, string>("Login1$txtAGS", server));
            fields.Add(new KeyValuePair<string, string>("Login1$LoginButton", "Sign in"));
            return client.PostAsync("Login.aspx", new FormUrlEncodedContent(fields)).Result;
        }

        /// <summary>
        /// Copies the Manager's web root, with the services configuration beside it, and lays the
        /// files of tests/data/NAME, if any, over it.
        /// </summary>
        public static string CopyWebRoot(string name)
        {
            string parent = Path.Combine(Path.GetTempPath(), "site-" + name + "-" + Guid.NewGuid().ToString("N"));
            string target = Path.Combine(parent, "web");
            CopyTree(Path.Combine(RepoRoot, "services"), Path.Combine(parent, "services"));
            CopyTree(Path.Combine(RepoRoot, "web"), target);
            if (Directory.Exists(Path.Combine(RepoRoot, "tests", "data", name)))
                CopyTree(Path.Combine(RepoRoot, "tests", "data", name), target);
            return target;
        }

        protected static void CopyTree(string source, string target)
        {
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(source, target));
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(source, target), true);
        }

        private void WaitUntilServing()
        {
            DateTime end = DateTime.Now.AddSeconds(180);
            while (true)
            {
                try
                {
                    using (HttpClient client = CreateClient())
                    {
                        HttpResponseMessage response = client.GetAsync("ErrorPage.aspx").Result;
                        if (response.StatusCode == HttpStatusCode.OK)
                            return;
                    }
                }
                catch (AggregateException)
                {
                }
                if (process.HasExited || DateTime.Now > end)
                    throw new InvalidOperationException("The site did not start at " + BaseUri);
                Thread.Sleep(500);
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "start.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                process.WaitForExit(20000);
            }
        }
    }

    /// <summary>
    /// The test classes that share one served copy of a web root: one runtime per folder, since
    /// two on the same folder share its compilation folder.
    /// </summary>
    [CollectionDefinition("Manager site")]
    public class ManagerSiteCollection : Xunit.ICollectionFixture<ManagerSite> { }

    [CollectionDefinition("Probe site")]
    public class ProbeSiteCollection : Xunit.ICollectionFixture<ProbeSite> { }

    /// <summary>
    /// The test classes that run the libraries in the test process. One at a time: Mono's first
    /// initialization of System.Web and its configuration can deadlock on two threads at once.
    /// </summary>
    [CollectionDefinition("In process")]
    public class InProcessCollection { }

    /// <summary>
    /// A copy of the Manager's web root (signing in writes the services configuration beside it).
    /// </summary>
    public class ManagerSite : SiteHost
    {
        public ManagerSite() : base(CopyWebRoot("manager")) { }
    }

    /// <summary>
    /// A copy of the Manager's web root with tests/data/probe laid over it: pages that throw
    /// chosen exceptions and a module that records how the session ends.
    /// </summary>
    public class ProbeSite : SiteHost
    {
        public ProbeSite() : base(CopyWebRoot("probe"))
        {
        }

        public string ProbeLog
        {
            get
            {
                string file = Path.Combine(WebRoot, "App_Data", "probe.log");
                return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
            }
        }
    }
}
