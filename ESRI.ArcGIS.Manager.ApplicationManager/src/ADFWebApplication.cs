using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Timers;
using System.Runtime.Serialization;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;
using ESRI.ArcGIS.Manager.Framework;
using System.Collections.Specialized;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Diagnostics;
using System.Configuration;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	#region ADFWebApplication class
	/// <summary>
	/// This class represents an ADFWebApplication (an ASP.NET web application that contains 
	/// ADF WebControls). This class has methods that let you load an ADFWebApplication from
	/// a .NET WebSite. It also has methods that let you save an ADFWebApplication to a .NET
	/// WebSite (this is typically delegated to the ADF Application Builders).
	/// </summary>
	[Serializable()]
	public class ADFWebApplication : IXmlSerializable, ISerializable
	{
		#region Private Fields

		/// <summary>
		/// Every string field except the browser title and chosen theme starts with a default, so a
		/// freshly built object can be serialized without loading a site first.
		/// </summary>
		private string _websitePhysicalPath;
		private string _aspxFileName = "Default.aspx";
		private string _esriTagPrefix = "esri";
		private string _esriNamespace = "ESRI.ArcGIS.ADF.Web.UI.WebControls";
		private string _imagesSubFolder = "images";
		private string _adfVersion = "10.0";
		private string _languageUsed = "C#";

		// Delegated members
		private ADFWebPage _webPage = null;
		private Site _website = null;
		private FIPSCompliantIdentity _webApplicationIdentity = null;
		private string _browserTitle;
		private List<string> _themes = null;
		private string _chosenThemeName;
		TagPrefixCollection _webConfigTagPrefixes = null;
		ActionCollection _actions = null;

		#endregion

		#region Constructors
		/// <summary>
		/// The default constructor for the ADFWebApplication class.
		/// </summary>
		public ADFWebApplication()
		{
		}

		/// <summary>
		/// Initializes an ADFWebApplication object by associating a .NET WebSite with it. 
		/// </summary>
		/// <param name="webSitePhysicalPath">The physical path of the .NET WebSite to be associated with it.</param>
		public ADFWebApplication(string webSitePhysicalPath)
		{
			// Only the path is stored here; nothing is read from disk until one of the Load
			// methods is called.
			_websitePhysicalPath = webSitePhysicalPath;
		}

		/// <summary>
		/// Support the XML serializer for serializing objects of this type.
		/// </summary>
		/// <param name="info">The serialization info for this method.</param>
		/// <param name="context">The streaming context for this method.</param>
		public ADFWebApplication(SerializationInfo info, StreamingContext context)
		{
			// Keys read here must match the names written in GetObjectData. GetString throws when
			// a key is missing, so a key added on one side must be added on the other.
			WebsitePhysicalPath = info.GetString("WebsitePhysicalPath");
			AspxFileName = info.GetString("AspxFileName");
			esriTagPrefix = info.GetString("esriTagPrefix");
			esriNamespace = info.GetString("esriNamespace");
			ImagesSubFolder = info.GetString("ImagesSubFolder");

			// An empty string stands for "no identity", because GetObjectData writes string.Empty
			// when WebApplicationIdentity is null.
			string identityString = info.GetString("WebApplicationIdentity");
			if (!String.IsNullOrEmpty(identityString))
				WebApplicationIdentity = FIPSCompliantIdentity.FromString(identityString);

			// Themes are stored as names joined with trailing commas. For example, Blue and Green
			// give "Blue,Green,". RemoveEmptyEntries drops the empty piece after the last comma,
			// so a theme name must not contain a comma.
			string themesString = info.GetString("Themes");
			if (!String.IsNullOrEmpty(themesString))
				Themes = new List<string>(themesString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));

			// The action collection reads its own keys from the same info, so its key names must
			// not clash with the ones used here.
			Actions = new ActionCollection(info, context);

			// The Website getter never returns null, so GetObjectData always writes these keys. An
			// empty ID still leaves Website to be created lazily with defaults.
			string websiteId = info.GetString("WebSiteID");
			if (!String.IsNullOrEmpty(websiteId))
			{
				Website = new Site();
				Website.ID = websiteId;
				Website.Name = info.GetString("WebSiteName");
				Website.Host = info.GetString("WebSiteHost");
				Website.Port = info.GetInt32("WebSitePort");
				Website.HttpScheme = info.GetString("WebSiteHttpScheme");
				Website.Path = info.GetString("WebSitePath");
				Website.PhysicalPath = info.GetString("WebSitePhysicalPath");
				Website.Author = info.GetString("WebSiteAuthor");
				Website.LastModified = info.GetDateTime("WebSiteLastModified");
				Website.Description = info.GetString("WebSiteDescription");
				Website.InternetHost = info.GetString("WebSiteInternetHost");
				Website.ADFVersion = info.GetString("WebSiteADFVersion");
			}

			// The tag prefixes must be restored before the page is parsed below, since the parser
			// is given _webConfigTagPrefixes.
			WebConfigTagPrefixes = new TagPrefixCollection(info,context);
			BrowserTitle = info.GetString("BrowserTitle");
			ChosenThemeName = info.GetString("ChosenThemeName");
			// The version is stored under "ADFApplicationVersion", not "ADFVersion". This keeps it
			// apart from "WebSiteADFVersion".
			ADFVersion = info.GetString("ADFApplicationVersion");
			LanguageUsed = info.GetString("LanguageUsed");

			string adfWebPageString = info.GetString("ADFWebPage");
			XmlDocument adfWebPage = new XmlDocument();
			// A null resolver keeps LoadXml from fetching external DTDs or entities named in the
			// stored page markup.
			adfWebPage.XmlResolver = null;
			adfWebPage.LoadXml(adfWebPageString);
			// Parsing depends on esriTagPrefix having been restored above, so this must stay the
			// last step.
			WebPage = ADFWebPageParser.GetADFWebPageFromXmlDocument(adfWebPage, esriTagPrefix, _webConfigTagPrefixes);
		}

		#endregion
		/// <summary>
		/// This property exposes the physical path of the .NET WebSite that is associated with the ADFWebApplication object.
		/// </summary>
		public string WebsitePhysicalPath
		{
			get { return _websitePhysicalPath; }
			set { _websitePhysicalPath = value; }
		}
		/// <summary>
		/// This property exposes the filename of the aspx file which we load/save. This typically comes from the
		/// Site that we are operating on.
		/// </summary>
		public string AspxFileName
		{
			get { return _aspxFileName; }
			set { _aspxFileName = value; }
		}
		/// <summary>
		/// This property exposes the tagprefix of the ArcGIS ADF for Microsoft .NET used by the web application.
		/// </summary>
		public string esriTagPrefix
		{
			get { return _esriTagPrefix; }
			set { _esriTagPrefix = value; }
		}
		/// <summary>
		/// This property exposes the .NET namespace that holds the ADF controls used by the web application.
		/// </summary>
		public string esriNamespace
		{
			get { return _esriNamespace; }
			set { _esriNamespace = value; }
		}
		/// <summary>
		/// This property exposes the sub folder of the website for holding the images used by the application.
		/// Typically, this is "images"
		/// </summary>
		public string ImagesSubFolder
		{
			get { return _imagesSubFolder; }
			set { _imagesSubFolder = value; }
		}
		/// <summary>
		/// This property exposes information about the ADFWebPage (which manages the maps, toc, 
		/// and other ADF controls on the page) associated with the web application.
		/// </summary>
		public ADFWebPage WebPage
		{
			// Lazily created, so callers never see null. Assigning null only resets it to a new
			// empty page on the next get.
			get { if (_webPage == null) _webPage = new ADFWebPage(); return _webPage; }
			set { _webPage = value; }
		}
		/// <summary>
		/// This property exposes the website properties of the web application.
		/// </summary>
		public Site Website
		{
			// Lazily created like WebPage; the null checks on Website elsewhere therefore never
			// fail.
			get { if (_website == null) _website = new Site(); return _website; }
			set { _website = value; }
		}
		/// <summary>
		/// This property exposes the identity that is associated with the web application. This is used
		/// by the web application when talking to services on the server.
		/// </summary>
		public FIPSCompliantIdentity WebApplicationIdentity
		{
			get { return _webApplicationIdentity; }
			set { _webApplicationIdentity = value; }
		}
		/// <summary>
		/// This property exposes the title of the browser window that is displayed when the page is displayed.
		/// </summary>
		public string BrowserTitle
		{
			get { return _browserTitle; }
			set { _browserTitle = value; }
		}
		/// <summary>
		/// This property exposes the themes that are installed for the web application.
		/// </summary>
		public List<string> Themes
		{
			// Never returns null, so serialization always writes a Themes value, possibly an empty
			// string.
			get { if (_themes == null) _themes = new List<string>(); return _themes; }
			set { _themes = value; }
		}
		/// <summary>
		/// This property exposes the currently chosen theme for the web application.
		/// </summary>
		public string ChosenThemeName
		{
			get { return _chosenThemeName; }
			set { _chosenThemeName = value; }
		}
		/// <summary>
		/// This property exposes the version of the ADF used in the code of the web application.
		/// </summary>
		public string ADFVersion
		{
			get { return _adfVersion; }
			set { _adfVersion = value; }
		}
		/// <summary>
		/// This property exposes the language used in the code of the web application.
		/// </summary>
		public string LanguageUsed
		{
			get { return _languageUsed; }
			set { _languageUsed = value; }
		}

		public TagPrefixCollection WebConfigTagPrefixes
		{
			// Lazily created; the serialization code uses this getter, while page parsing passes
			// the raw field.
			get { if (_webConfigTagPrefixes == null) _webConfigTagPrefixes = new TagPrefixCollection(); return _webConfigTagPrefixes; }
			set { _webConfigTagPrefixes = value; }
		}

		public ActionCollection Actions
		{
			// Never returns null, so the Actions null check in housekeeping always passes.
			get { if (_actions == null) _actions = new ActionCollection();  return _actions; }
			set { _actions = value; }
		}

		#region Public Methods - Load / Save

        /// <summary>
        /// This method loads the web application from the physical path of the
        /// .NET WebSite that it is associated with.
        /// </summary>
        public void LoadWebApplicationFromPhysicalPath(bool loadIdentityInformation)
        {
            // load the page
            LoadWebPageFromPhysicalPath();
            // Themes are listed before the chosen theme is read. The chosen name from web.config
            // is not checked against this list.
            LoadThemesForWebApp();
            LoadPageThemeForWebApp();
            // Callers that only need the page can skip identity loading, which may impersonate and
            // read the builder configuration.
            if (loadIdentityInformation)
            {
                LoadIdentityForWebApp();
            }

            // Replaces any prefixes already held. The path is the site folder joined with a
            // backslash, so a trailing backslash on WebsitePhysicalPath gives a double separator.
            WebConfigTagPrefixes = ADFWebPageBuilder.GetWebConfigTagPrefixes(string.Format("{0}\\web.config", WebsitePhysicalPath));
        }


        /// <summary>
        /// This method loads the web application from the physical path of the
        /// .NET WebSite that it is associated with.
        /// </summary>
        public void LoadWebApplicationFromPhysicalPath()
        {
            // Default overload: loads identity information as well.
            LoadWebApplicationFromPhysicalPath(true);
        }

		/// <summary>
		/// This method performs website housekeeping tasks. Perform this only once 
		/// during the lifetime of a web application - when a website is being associated
		/// with it.
		/// </summary>
		public void PerformWebsiteHousekeeping()
		{
			// Perform stuff that is reliant on the webpage and executed on the
            // web application side - the one that talks to the "Create New Application Functionality"
			HousekeepUserControlTasksForWebApp();
		}

		/// <summary>
		/// This method saves the web application to the physical path of the
		/// .NET WebSite that it is associated with.
		/// </summary>
		public void SaveToPhysicalPath()
		{
			// The merge runs first. The later steps edit web.config and the aspx file that the
			// merge has just written, and the identity step relies on the merged resource
			// managers.
			ADFWebPageBuilder.MergeADFWebPageToPhysicalPath(WebPage, WebsitePhysicalPath);
			SavePageThemeForWebApp();
			SaveBrowserTitleForWebApp();
			// Rehashing after the title edit makes the next request recompile the page with every
			// change in this save.
			HashAspxFile();
			// Failures in this step are swallowed, so a save can succeed without updated app
			// settings.
			SaveApplicationSettingsKeysFromSiteDetails();

			// Save the identity only if the app makes using of ArcGISLocal datasources
			// Note: This is after merge, so that the merge code has a chance to
			// add or remove ArcGISLocal references as appropriate based on resource manager contents
			if (!SaveIdentityForWebApp())
			{
				// By this point the page, theme, title and hash have already been written to disk,
				// so a failure here leaves a partly saved site.
				throw new ApplicationException("Failed to set application identity");
			}
		}

		/// <summary>
		/// This method loads the web page from the physical path specified, which is
		/// a .NET WebSite.
		/// </summary>
		public void LoadWebPageFromPhysicalPath()
		{
			// step 1: Load the webpage
			string aspxFileName;
			// These locals shadow the properties of the same name; the this. prefix below is what
			// assigns the properties.
			string esriTagPrefix;
			string esriNamespace;
			WebPage = ADFWebPageBuilder.GetADFWebApplicationPageFromPhysicalPath(WebsitePhysicalPath,
																				 out aspxFileName,
																				 out esriTagPrefix,
																				 out esriNamespace);
			// The file name reported by the builder replaces the "Default.aspx" default, and the
			// version and language steps below read that file.
			AspxFileName = aspxFileName;
			this.esriTagPrefix = esriTagPrefix;
			this.esriNamespace = esriNamespace;

			// Step 2: Get ADF Version
			ADFVersion = ESRI.ArcGIS.Manager.Framework.Utility.GetVersionOfAdfInWebApplication(WebsitePhysicalPath, aspxFileName);

			// Step 3: Get language used
			LanguageUsed = ESRI.ArcGIS.Manager.Framework.Utility.GetLanguageUsedInWebApplication(WebsitePhysicalPath, aspxFileName);

            // Step 4: Get image folder
            ImagesSubFolder = ESRI.ArcGIS.Manager.Framework.Utility.GetImagesSubFolder(WebsitePhysicalPath);
		}

		/// <summary>
		/// This method parses the themes that are available in the web application. A theme
		/// is listed when its folder holds the thumbnail image that is displayed for it.
		/// </summary>
		public void LoadThemesForWebApp()
		{
			// The list is rebuilt from disk each time, so themes removed from the folder
			// disappear.
			Themes.Clear();
			string appthemeFolder = WebsitePhysicalPath;
			// Normalizes the path so "C:\\site" and "C:\\site\\" both give "C:\\site\\App_Themes".
			if (!appthemeFolder.EndsWith("\\")) appthemeFolder += "\\";
			appthemeFolder = String.Format("{0}App_Themes", appthemeFolder);
			if (Directory.Exists(appthemeFolder))
			{
				DirectoryInfo appthemeInfo = new DirectoryInfo(appthemeFolder);
				DirectoryInfo[] subFolders = appthemeInfo.GetDirectories();
				foreach (DirectoryInfo subFolder in subFolders)
				{
					string themeImagePath = String.Format("{0}{1}", subFolder.FullName, "\\images\\TitleBanner.jpg");
					// A subfolder counts as a theme only when it holds images\\TitleBanner.jpg.
					// Folders without that image are ignored even if they hold skins or styles.
					if (File.Exists(themeImagePath))
					{
						Themes.Add(subFolder.Name);
					}
				}
			}
		}

		/// <summary>
		/// This method finds the page theme. The webConfigPath  should be the path of the physical application
		/// with the "web.config" added on.
		/// </summary>
		public void LoadPageThemeForWebApp()
		{
			string webconfigPath = String.Format("{0}\\web.config", WebsitePhysicalPath);
			// "Blue_Bridge" is kept when web.config is missing, has no system.web/pages element,
			// or that element has no theme attribute.
			ChosenThemeName = "Blue_Bridge";
			if (File.Exists(webconfigPath))
			{
				XmlDocument doc = new XmlDocument();
				// External DTDs and entities in web.config are not resolved.
				doc.XmlResolver = null;
				doc.Load(webconfigPath);
				
				// The "//" search takes the first system.web/pages at any depth, including one
				// inside a location element.
				XmlNode pagesNode = doc.SelectSingleNode( "//system.web/pages" );
				if (pagesNode != null)
				{
					XmlAttribute themeAtt = pagesNode.Attributes[ "theme" ];
					if ( themeAtt != null )
					{
						ChosenThemeName = themeAtt.Value;
					}
				}
			}
		}

		/// <summary>
		/// This method saves the page theme to the web.config file of the application. 
		/// </summary>
		private void SavePageThemeForWebApp()
		{
			string webconfigPath = String.Format("{0}\\web.config", WebsitePhysicalPath);
			if (File.Exists(webconfigPath))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(webconfigPath);
				
				XmlNode pagesNode = doc.SelectSingleNode( "//system.web/pages" );
				// web.config is rewritten only when a pages element exists. A theme attribute is
				// never added by creating the pages element itself, so the choice is silently
				// dropped on such sites.
				bool saveToWebConfig = false;
				if (pagesNode != null)
				{
					XmlAttribute themeAtt = pagesNode.Attributes[ "theme" ];
					if ( themeAtt == null )
					{
						themeAtt = doc.CreateAttribute("theme");
						pagesNode.Attributes.Append(themeAtt);
					}
					// A null ChosenThemeName is written as an empty attribute value.
					themeAtt.Value = ChosenThemeName;
					saveToWebConfig = true;
				}

				if (saveToWebConfig) doc.Save(webconfigPath);
			}
		}

		/// <summary>
		/// This method updates the identity information relevant to the web application. This method
		/// sets the identity to the database string etc. You need to call this method to perform the actual
		/// updation of the identity relevant to the web application.
		/// </summary>
		public void LoadIdentityForWebApp()
		{
			string identityStatus = String.Empty;
			string webConfigPassword = String.Empty;
			string username = String.Empty;
			bool isImpersonate = false;
			string password = string.Empty;

			// Step 1: Get identity from web.config only if DB values are defined
			IWebConfigManager configManager = ApplicationBuilderFactory.GetWebConfigManager();
			// Any exception from the config manager is treated like a false result, so both fall
			// back to the builder configuration below.
			bool webconfigResult = false;
			try
			{
				webconfigResult = configManager.GetIdentity(Website, out isImpersonate, out username, out webConfigPassword, out identityStatus);
			} 
			catch (Exception)
			{}

            if (webconfigResult)
            {
                // Step 2: Get final identity
                if (!String.IsNullOrEmpty(username))
                {
                    // Domain is part of username when retrieving from webconfig
                    string parsedDomain = null;
                    int domainIndex = username.IndexOf('\\');
                    if (domainIndex > -1)
                    {
                        parsedDomain = username.Substring(0, domainIndex);
                        username = username.Substring(domainIndex + 1);
                    }
                    // The password read from web.config and the domain parsed from the user
                    // name are passed on.
                    WebApplicationIdentity = new FIPSCompliantIdentity(username, webConfigPassword, parsedDomain);
                }
                else
                {
                    // The builder configuration is read under impersonation, which is released
                    // when the using block ends even if loading throws.
                    using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
                    {
                        impersonation.Impersonate();
                        WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();
                    }
                }
            }
            else
            {
                using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
                {
                    impersonation.Impersonate();
                    WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();
                }
            }
		}

		/// <summary>
		/// This method saves the identity for the web application.
		/// This identity is defined in the ADF Application Builder Configuration
		/// (%AppData%\ESRI\ADF.NET\AppBuilderConfig.xml).
		/// </summary>
		public bool SaveIdentityForWebApp()
		{
			// Sites without ArcGIS Server Local resources need no identity, and the method reports
			// success without touching web.config.
			bool hasArcGISLocalDatasources = HasArcGISLocalDatasources();
			if (hasArcGISLocalDatasources)
			{
				if (WebApplicationIdentity == null)
				{
					// When no identity was loaded or restored, the builder configuration default
					// is used. An empty user name there falls back to the current Windows user.
					WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();
				}

				// If the configured identity is empty, get current windows user as identity
				if (String.IsNullOrEmpty(WebApplicationIdentity.UserName))
				{
					WebApplicationIdentity = WindowsAuthenticationMembershipProvider.GetIdentity();
				}
			
				Debug.Assert(WebApplicationIdentity != null, "No identity found to set for the application");

				string formattedIdentity;
				if (string.IsNullOrEmpty(WebApplicationIdentity.Domain))
				{
					formattedIdentity = WebApplicationIdentity.UserName;
				}
				else
				{
					formattedIdentity = WebApplicationIdentity.Domain + "\\" + WebApplicationIdentity.UserName;
				}
				
				// Save the identity to the site
				string error = string.Empty;
				IWebConfigManager configManager = ApplicationBuilderFactory.GetWebConfigManager();
				// The site is changed first. The builder configuration is updated only after
				// SetIdentity succeeds, so a failed save leaves the stored default unchanged.
				if (configManager.SetIdentity(Website, true, formattedIdentity, WebApplicationIdentity.Password, true, out error))
				{
					// Save the identity to the application config file
					using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
					{
						impersonation.Impersonate();
						// The new default is saved under impersonation so that later sites pick up
						// this identity when none is configured.
						SiteBuilderConfiguration.GetConfiguration().DefaultArcGISLocalIdentity = WebApplicationIdentity.ToString();
						SiteBuilderConfiguration.SaveConfiguration();
						return true;
					}
				}
				else
				{
					// On failure the error is only logged here; SaveToPhysicalPath turns the false
					// result into an exception.
					ESRI.ArcGIS.Manager.Framework.LogManager.LogMessage(error, LogType.Error);
					return false;
				}
			}
			else return true;
		}

		/// <summary>
		/// This method parses and returns the browser tab title of the page.
		/// </summary>
		public void LoadBrowserTitleForWebApp()
		{
			// Needs AspxFileName, so it should run after LoadWebPageFromPhysicalPath. It is not
			// called by LoadWebApplicationFromPhysicalPath.
			BrowserTitle = ADFWebPageBuilder.GetBrowserWindowTitle(WebsitePhysicalPath, AspxFileName);
		}

		/// <summary>
		/// This method sets the window's title that is displayed on the browser tab. It is important to call
		/// SaveAll to commit all the changes to the aspx page.
		/// </summary>
		private void SaveBrowserTitleForWebApp()
		{
			ADFWebPageBuilder.SetBrowserWindowTitle(WebsitePhysicalPath, AspxFileName, BrowserTitle);
		}

		/// <summary>
		/// This method performs housekeeping on website operations i.e. add a maptask resource 
		/// for a given map, add a mapservertask resource to go with a maptask, add a set of columns for identify
		/// results for a feature layer that gets added etc. These operations are performed only
		/// once - typically when a user is operating on a website.
		/// </summary>
		private void HousekeepUserControlTasksForWebApp()
		{
			string error = string.Empty;
			// Any action failure is raised as an exception carrying the action's error text.
			if (Actions != null && !Actions.ExecuteByCategory(ActionCategory.USER_CONTROL_TASKS_SYNC, WebsitePhysicalPath, out error))
				throw new Exception(error);
		}

		/// <summary>
		/// This method clears the state of the webpage from the session.
		/// </summary>
		public void ClearStateFromSession()
		{
			WebPage.ClearStateFromSession();
		}

		/// <summary>
		/// This method creates a new hash for the aspx file so that the aspx file is recompiled
		/// when the web appliation is loaded the next.
		/// </summary>
		private void HashAspxFile()
		{
			// This must run after every edit to the aspx file within a save, or those edits may
			// not trigger a recompile.
			ADFWebPageBuilder.HashAspxFile(WebsitePhysicalPath, AspxFileName);
		}

		/// <summary>
		/// Saves the following app settings to the config file of the website:
		/// LastUpdated - the time of the save
		/// RequireSSL - whether the website uses https
		/// </summary>
		private void SaveApplicationSettingsKeysFromSiteDetails() 
		{
			IWebConfigManager configManager = ApplicationBuilderFactory.GetWebConfigManager();
			NameValueCollection nvcAppSettings = new NameValueCollection(2);
			// Format "f" uses the current culture, so the stored text differs between machines.
			nvcAppSettings.Add("LastUpdated", DateTime.Now.ToString("f"));
			nvcAppSettings.Add("RequireSSL", Website.HttpScheme == "https://"? "true":"false");

			try
			{
				// Errors from the config manager are ignored; these keys are not required for the
				// save to complete.
				configManager.SetAppSettingKeysInConfig(Website, nvcAppSettings);
			}
			catch {}
		}

		/// <summary>
		/// This method checks to see if the application configurations for the tasks in the web application
		/// are valid.
		/// </summary>
		/// <returns>False if any of the tasks in the web application are configured incorrectly.</returns>
		public bool AreTaskConfigurationsValid(out string errorMessagesHtml)
		{
			return WebPage.AreTaskConfigurationsValid(out errorMessagesHtml);
		}

		/// <summary>
		/// This method returns whether or not the website has any arcgislocal datasources configured.
		/// </summary>
		public bool HasArcGISLocalDatasources()
		{
			// The search stops at the first local resource found. Map managers are checked first,
			// then geocode, then geoprocessing.
			List<MapResourceManager> mapResourceManagers = WebPage.MapResourceManagers;
			if (mapResourceManagers != null)
			{
				foreach (MapResourceManager mapResourceManager in mapResourceManagers)
				{
					if (mapResourceManager != null)
					{
						foreach (MapResourceItem resourceItem in mapResourceManager.ResourceItems)
						{
							// The data source type is matched against "ArcGIS Server Local"
							// ignoring case.
							if (resourceItem.Definition.DataSourceType.Equals("ArcGIS Server Local", StringComparison.InvariantCultureIgnoreCase))
								return true;
						}
					}
				}
			}
			GeocodeResourceManager geocodeResourceManager = WebPage.GeocodeResourceManager;
			if (geocodeResourceManager != null)
			{
				foreach (GeocodeResourceItem resourceItem in geocodeResourceManager.ResourceItems)
				{
					if (resourceItem.Definition.DataSourceType.Equals("ArcGIS Server Local", StringComparison.InvariantCultureIgnoreCase))
						return true;
				}
			}

			GeoprocessingResourceManager geoprocessingResourceManager = WebPage.GeoprocessingResourceManager;
			if (geoprocessingResourceManager != null)
			{
				foreach (GeoprocessingResourceItem resourceItem in geoprocessingResourceManager.ResourceItems)
				{
					if (resourceItem.Definition.DataSourceType.Equals("ArcGIS Server Local", StringComparison.InvariantCultureIgnoreCase))
						return true;
				}
			}

			return false;
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		/// <returns>A new XmlSchema</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Steps past the wrapper element's start tag. The element reads below must follow in
			// exactly the order WriteXml writes them.
			reader.Read();

			WebsitePhysicalPath = reader.ReadElementString("WebsitePhysicalPath");
			AspxFileName = reader.ReadElementString("AspxFileName");
			esriTagPrefix = reader.ReadElementString("esriTagPrefix");
			esriNamespace = reader.ReadElementString("esriNamespace");
			ImagesSubFolder = reader.ReadElementString("ImagesSubFolder");
			LanguageUsed = reader.ReadElementString("LanguageUsed");
			ADFVersion = reader.ReadElementString("ADFVersion");
			ChosenThemeName = reader.ReadElementString("ChosenThemeName");
			BrowserTitle = reader.ReadElementString("BrowserTitle");

			// An empty element means no identity, matching the string.Empty that WriteXml writes
			// for null.
			string identityString = reader.ReadElementString("WebApplicationIdentity");
			if (!String.IsNullOrEmpty(identityString))
				WebApplicationIdentity = FIPSCompliantIdentity.FromString(identityString);

			string themesString = reader.ReadElementString("Themes");
			if (!String.IsNullOrEmpty(themesString))
				Themes = new List<string>(themesString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));

			// Each nested reader consumes its own wrapper element, so the order Actions, Website,
			// tag prefixes must match WriteXml.
			Actions.ReadXml(reader);
			Website.ReadXml(reader);
			WebConfigTagPrefixes.ReadXml(reader);
			// The page markup was written raw with the project's tag prefixes. It is rewrapped
			// into a well-formed "ADFWebPage" document before parsing, because prefixed control
			// tags would otherwise fail as undeclared namespaces.
			string webpageData = reader.ReadInnerXml();
			string validXmlForWebForm = AspxXmlHelper.GetValidXmlStringForWebFormText(webpageData, WebConfigTagPrefixes, "ADFWebPage", null, false);
			XmlDocument webpage = new XmlDocument();
			webpage.XmlResolver = null;
			webpage.LoadXml(validXmlForWebForm);
			WebPage = ADFWebPageParser.GetADFWebPageFromXmlDocument(webpage, esriTagPrefix, _webConfigTagPrefixes);
			// Consumes the end tag of the outer element so the caller's reader is positioned after
			// this object.
			reader.Read();
		}

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString("WebsitePhysicalPath", WebsitePhysicalPath);
			writer.WriteElementString("AspxFileName", AspxFileName);
			writer.WriteElementString("esriTagPrefix", esriTagPrefix);
			writer.WriteElementString("esriNamespace", esriNamespace);
			writer.WriteElementString("ImagesSubFolder", ImagesSubFolder);
			writer.WriteElementString("LanguageUsed", LanguageUsed);
			writer.WriteElementString("ADFVersion", ADFVersion);
			writer.WriteElementString("ChosenThemeName", ChosenThemeName);
			writer.WriteElementString("BrowserTitle", BrowserTitle);

			// An empty string is written for a null identity so the element is always present for
			// ReadXml.
			writer.WriteElementString("WebApplicationIdentity", (WebApplicationIdentity == null) ? string.Empty : WebApplicationIdentity.ToString());

			if (Themes != null)
			{
				StringBuilder themes = new StringBuilder();
				foreach (string s in Themes)
					themes.AppendFormat("{0},", s);
				writer.WriteElementString("Themes", themes.ToString());
			}

			writer.WriteStartElement("ActionsCollection");
			if (Actions != null) Actions.WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("Website");
			if (Website != null) Website.WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("WebConfigTagPrefixes");
			WebConfigTagPrefixes.WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("ADFWebPage");
			TagPrefixCollection actualTagPrefixes;
			XmlDocument transportXmlDocument = ADFWebPageMerger.SerializeADFPageControlsToXmlDocument(WebPage, this.esriTagPrefix, this.esriNamespace, _webConfigTagPrefixes, out actualTagPrefixes, AspxFileName);
			// Only the inner markup of the document element is written; ReadXml supplies a new
			// "ADFWebPage" root when reading it back.
			writer.WriteRaw(transportXmlDocument.DocumentElement.InnerXml);
			writer.WriteEndElement();
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Support the XML serializer for serializing objects of this type.
		/// </summary>
		/// <param name="info">The serialization info for this method.</param>
		/// <param name="context">The streaming context for this method.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("WebsitePhysicalPath", WebsitePhysicalPath);
			info.AddValue("AspxFileName", AspxFileName);
			info.AddValue("esriTagPrefix", esriTagPrefix);
			info.AddValue("esriNamespace", esriNamespace);
			info.AddValue("ImagesSubFolder", ImagesSubFolder);
			// string.Empty is stored for a null identity; the serialization constructor skips
			// identity creation for an empty value.
			info.AddValue("WebApplicationIdentity", (WebApplicationIdentity == null) ? string.Empty : WebApplicationIdentity.ToString());

			if (Themes != null)
			{
				StringBuilder themes = new StringBuilder();
				foreach (string s in Themes)
					themes.AppendFormat("{0},", s);
				info.AddValue("Themes", themes.ToString());
			}

			Actions.GetObjectData(info, context);
			
			// Because the getter creates a Site on demand, this branch always runs and all
			// "WebSite..." keys are always present.
			if (Website != null)
			{
				info.AddValue("WebSiteID", Website.ID);
				info.AddValue("WebSiteHost", Website.Host);
				info.AddValue("WebSiteName", Website.Name);
				info.AddValue("WebSitePort", Website.Port);
				info.AddValue("WebSiteHttpScheme", Website.HttpScheme);
				info.AddValue("WebSitePath", Website.Path);
				info.AddValue("WebSitePhysicalPath", Website.PhysicalPath);
				info.AddValue("WebSiteAuthor", Website.Author);
				info.AddValue("WebSiteLastModified", Website.LastModified);
				info.AddValue("WebSiteDescription", Website.Description);
				info.AddValue("WebSiteInternetHost", Website.InternetHost);
				info.AddValue("WebSiteADFVersion", Website.ADFVersion);
			}

			WebConfigTagPrefixes.GetObjectData(info, context);

			info.AddValue("BrowserTitle", BrowserTitle);
			info.AddValue("ChosenThemeName", ChosenThemeName);
			// Stored as "ADFApplicationVersion" to match the key read in the serialization
			// constructor.
			info.AddValue("ADFApplicationVersion", ADFVersion);
			info.AddValue("LanguageUsed", LanguageUsed);

			TagPrefixCollection actualTagPrefixes;
			XmlDocument transportXmlDocument = ADFWebPageMerger.SerializeADFPageControlsToXmlDocument(WebPage, this.esriTagPrefix, this.esriNamespace, _webConfigTagPrefixes, out actualTagPrefixes, AspxFileName);
			// Unlike WriteXml, the whole document, including its root element, is stored, because
			// the serialization constructor loads it directly with LoadXml.
			string adfWebPage = transportXmlDocument.InnerXml;
			info.AddValue("ADFWebPage", adfWebPage);
		}

		#endregion
	}
	#endregion
}
