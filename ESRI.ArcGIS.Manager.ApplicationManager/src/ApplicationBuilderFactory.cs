/*
 * Builds web applications on the web server's disk. It copies template folders and files into a
 * new site's folder, checks that a site's folder exists (or, for a new name, that it does not
 * exist yet), reads and writes text files, and edits the site's web.config as XML.
 * ApplicationBuilderFactory is the single entry point and returns a new helper on each call; the
 * helpers keep no state between calls. Every site folder is found through the web server manager.
 * The config manager loads web.config from disk on each read and saves the whole document back on
 * each write, so each call works on the file as it is on disk now. The copy, write and identity
 * methods report a failure as a false result with the exception message in status, not as an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web.Configuration;
using System.Web.Management;
using System.Xml;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Hands out the helpers that build, check and configure web applications.
	/// </summary>
	public abstract class ApplicationBuilderFactory
	{
		/// <summary>
		/// The manager of the web server's sites.
		/// </summary>
		public static IWebServerManager GetWebServerManager()
		{
			// Each call returns a new instance; none of the factory methods caches its helper.
			return new WebServerManager();
		}

		/// <summary>
		/// The builder that copies template files into a web application.
		/// </summary>
		public static IApplicationBuilder GetApplicationBuilder()
		{
			return new WebApplicationBuilder();
		}

		/// <summary>
		/// The manager of a web application's web.config.
		/// </summary>
		public static IWebConfigManager GetWebConfigManager()
		{
			return new WebApplicationConfigManager();
		}

		/// <summary>
		/// The checks of a web application's page and name.
		/// </summary>
		public static IWebSiteValidator GetWebSiteValidator()
		{
			return new WebSiteValidator();
		}

		/// <summary>
		/// Reads and writes files on the disk of the web server.
		/// </summary>
		public static IDiskOperationManager GetDiskOperationManager()
		{
			return new DiskOperationManager();
		}
	}

	/// <summary>
	/// Copies a template's files into a web application's folder.
	/// </summary>
	internal class WebApplicationBuilder : IApplicationBuilder
	{
		/// <summary>
		/// Creates the target folder if needed, then copies the template folder's contents into it.
		/// On any failure it returns false with the exception message in status, and whatever was
		/// copied so far stays in place.
		/// </summary>
		public bool CopyWebsiteContentFiles(string newSitePhysicalPath, string templatePhysDir, out string status)
		{
			status = string.Empty;
			try
			{
				// CreateDirectory does nothing when the folder already exists, so building over an
				// existing folder is allowed.
				Directory.CreateDirectory(newSitePhysicalPath);
				// Trimming both kinds of separator before adding one backslash leaves exactly one
				// trailing separator: both "C:\site" and "C:\site/" become "C:\site\".
				IOHelper.CopyDirectoryContents(templatePhysDir, newSitePhysicalPath.TrimEnd('\\', '/') + "\\", true, true);
				return true;
			}
			catch (Exception e)
			{
				status = e.Message;
				return false;
			}
		}

		public bool CopyWebsiteTemplateFile(string newSitePhysicalPath, string tempFileName, string newFileName, out string status)
		{
			status = string.Empty;
			try
			{
				// The third argument lets the copy overwrite a file of the same name in the site's
				// folder; because newFileName is joined to the folder, the file can be renamed as
				// it is copied.
				File.Copy(tempFileName, Path.Combine(newSitePhysicalPath, newFileName), true);
				return true;
			}
			catch (Exception e)
			{
				status = e.Message;
				return false;
			}
		}
	}

	/// <summary>
	/// Checks a web application's page against its hash and a new site's name against the web
	/// server.
	/// </summary>
	internal class WebSiteValidator : IWebSiteValidator
	{
		public void HashWebPage(string aspxFilePath, string newSitePhysicalPath)
		{
			AspxFileVerification.HashAspxFile(aspxFilePath, newSitePhysicalPath);
		}

		/// <summary>
		/// Returns true only when the site exists, its physical path can be found and that folder
		/// is still on disk. Each failing check sets its own status message, replacing any status
		/// from the web server manager.
		/// </summary>
		public bool CanSiteBeEdited(ISite site, out string status, out string websitePhyPath)
		{
			websitePhyPath = string.Empty;
			if (site == null)
			{
				status = "Virtual Dir has been deleted";
				return false;
			}
			websitePhyPath = ApplicationBuilderFactory.GetWebServerManager().GetPhysicalPathForSite(site, true, out status);
			if (string.IsNullOrEmpty(websitePhyPath))
			{
				status = "Unable to retrieve physical path for site";
				return false;
			}
			// At this point websitePhyPath still holds the resolved path even though false is
			// returned, so a caller can report which folder is gone.
			if (!Directory.Exists(websitePhyPath))
			{
				status = "Physical Directory has been deleted";
				return false;
			}
			// Clears any message that the web server manager put in status while it resolved the
			// path.
			status = string.Empty;
			return true;
		}

		/// <summary>
		/// Used for a new site: the name is accepted only when the web server manager resolves it
		/// without a status message and no folder exists yet at that path, so an existing folder is
		/// never reused.
		/// </summary>
		public bool ValidateSiteName(ISite site, out string status)
		{
			string physicalPath = ApplicationBuilderFactory.GetWebServerManager().GetPhysicalPathForSite(site, true, out status);
			// Any message from the lookup is passed back unchanged as the reason.
			if (!string.IsNullOrEmpty(status))
				return false;
			if (Directory.Exists(physicalPath))
			{
				status = "Physical Dir Exists";
				return false;
			}
			return true;
		}

		public bool HasSiteBeenModifiedExternally(string aspxFilePath, string hashFilePath)
		{
			return AspxFileVerification.HasAspxFilesModified(aspxFilePath, hashFilePath);
		}
	}

	/// <summary>
	/// Reads and writes whole text files.
	/// </summary>
	internal class DiskOperationManager : IDiskOperationManager
	{
		/// <summary>
		/// Returns false with empty contents when the file is missing; errors while opening or
		/// reading an existing file are not caught and reach the caller.
		/// </summary>
		public bool ReadFileContentsFromDiskFile(string filePath, out string fileContents)
		{
			fileContents = string.Empty;
			if (!File.Exists(filePath))
				return false;
			// The second argument makes the reader pick the encoding from a byte order mark when
			// the file starts with one.
			using (StreamReader reader = new StreamReader(filePath, true))
				fileContents = reader.ReadToEnd();
			return true;
		}

		public bool WriteFileContentsToDiskFile(string filePath, string fileContents, out string status)
		{
			status = string.Empty;
			try
			{
				// Creates the file, or replaces its whole contents if it already exists.
				File.WriteAllText(filePath, fileContents);
				return true;
			}
			catch (Exception e)
			{
				status = e.Message;
				return false;
			}
		}
	}

	/// <summary>
	/// Reads and writes the appSettings and the identity of a web application's web.config.
	/// The security, provider and mail settings are managed by the security module, not here.
	/// </summary>
	internal class WebApplicationConfigManager : IWebConfigManager
	{
		/// <summary>
		/// Reads one appSettings value: null when no add element has the key, and the empty string
		/// when that element has no value attribute.
		/// </summary>
		public string GetAppSettingsKeyFromConfig(ISite site, string key)
		{
			XmlDocument config = LoadConfig(site);
			XmlElement add = config.SelectSingleNode(string.Format("/configuration/appSettings/add[@key='{0}']", key)) as XmlElement;
			return add == null ? null : add.GetAttribute("value");
		}

		public bool SetAppSettingsKeyInConfig(ISite site, string key, string value)
		{
			NameValueCollection keys = new NameValueCollection(1);
			keys.Add(key, value);
			SetAppSettingKeysInConfig(site, keys);
			return true;
		}

		/// <summary>
		/// Writes each key into appSettings, creating the appSettings element and any missing add
		/// elements, then saves the file once for the whole batch.
		/// </summary>
		public void SetAppSettingKeysInConfig(ISite site, NameValueCollection keys)
		{
			XmlDocument config = LoadConfig(site);
			XmlElement appSettings = GetOrAddElement(config.DocumentElement, "appSettings");
			// AllKeys lists each key once. A key added twice to the collection gives its values
			// joined by a comma: Add("a","1") then Add("a","2") writes the value "1,2".
			foreach (string key in keys.AllKeys)
			{
				XmlElement add = appSettings.SelectSingleNode(string.Format("add[@key='{0}']", key)) as XmlElement;
				// A new key's add element goes at the end of appSettings; an existing one is
				// updated in place and keeps its position and other attributes.
				if (add == null)
				{
					add = config.CreateElement("add");
					add.SetAttribute("key", key);
					appSettings.AppendChild(add);
				}
				add.SetAttribute("value", keys[key]);
			}
			config.Save(GetConfigPath(site));
		}

		/// <summary>
		/// Returns false with a status message when web.config has no identity element under
		/// system.web; missing attributes come back as empty strings.
		/// </summary>
		public bool GetIdentity(ISite site, out bool isImpersonate, out string username, out string password, out string status)
		{
			isImpersonate = false;
			username = string.Empty;
			password = string.Empty;
			status = string.Empty;
			XmlElement identity = LoadConfig(site).SelectSingleNode("/configuration/system.web/identity") as XmlElement;
			if (identity == null)
			{
				status = "No identity in web.config";
				return false;
			}
			// The comparison ignores case, so "True" and "TRUE" both count as impersonation; a
			// missing value or any other value means false.
			isImpersonate = string.Compare(identity.GetAttribute("impersonate"), "true", true) == 0;
			username = identity.GetAttribute("userName");
			password = identity.GetAttribute("password");
			return true;
		}

		public bool SetIdentity(ISite site, bool isImpersonate, string username, string password, bool encrypt, out string status)
		{
			// The identity is written in plain text: the section encryption of the web server
			// cannot be had on this host.
			status = string.Empty;
			try
			{
				XmlDocument config = LoadConfig(site);
				// Creates system.web and identity when they are absent, so this works on a
				// web.config that has neither.
				XmlElement identity = GetOrAddElement(GetOrAddElement(config.DocumentElement, "system.web"), "identity");
				identity.SetAttribute("impersonate", isImpersonate ? "true" : "false");
				// A null user name or password is written as an empty attribute rather than left
				// out.
				identity.SetAttribute("userName", username ?? string.Empty);
				identity.SetAttribute("password", password ?? string.Empty);
				config.Save(GetConfigPath(site));
				return true;
			}
			catch (Exception e)
			{
				status = e.Message;
				return false;
			}
		}

		public bool SaveLocationsAndRulesToWebConfigFile(ISite webSite, string locationSitePath, string webConfigFilePath, List<SerializableAuthorizationRule> serializedRules)
		{
			throw new NotSupportedException();
		}

		public bool CheckPermission(string principal, ISite site, string operation)
		{
			throw new NotSupportedException();
		}

		public bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, AuthorizationRuleAction action)
		{
			throw new NotSupportedException();
		}

		public void UpdatePermissions(string principal, ISite site, AuthorizationRuleAction action)
		{
			throw new NotSupportedException();
		}

		public bool SetDefaultRoleProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString)
		{
			throw new NotSupportedException();
		}

		public bool SetDefaultMembershipProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString)
		{
			throw new NotSupportedException();
		}

		public bool SetAuthenticationInConfig(ISite site, bool isWindowsAuth)
		{
			throw new NotSupportedException();
		}

		public bool SaveRulesForWebApplication(ISite site, List<SerializableAuthorizationRule> rules)
		{
			throw new NotSupportedException();
		}

		public List<SerializableAuthorizationRule> GetRulesForWebApplication(ISite site)
		{
			throw new NotSupportedException();
		}

		public List<ProviderListItem> GetCustomMembershipProviders(ISite site)
		{
			throw new NotSupportedException();
		}

		public List<ProviderListItem> GetCustomRoleProviders(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool IsRoleManagerEnabled(ISite site)
		{
			throw new NotSupportedException();
		}

		public void SetRoleManagerEnabled(ISite site, bool enabled)
		{
			throw new NotSupportedException();
		}

		public string GetDefaultProviderForRoles(ISite site)
		{
			throw new NotSupportedException();
		}

		public string GetDefaultProviderForMembership(ISite site)
		{
			throw new NotSupportedException();
		}

		public T GenerateObjectFromConfig<T>(ISite site) where T : IConfigInitializable, new()
		{
			throw new NotSupportedException();
		}

		public bool SetSmtpSettings(ISite site, SmtpInfo info)
		{
			throw new NotSupportedException();
		}

		public bool IsWindowsAuth(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool IsActiveDirectoryProvider(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool IsSqlServerProvider(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool UseWindowsRoles(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool CanEditWebConfig(ISite site)
		{
			throw new NotSupportedException();
		}

		public void RestartSite(ISite site)
		{
			// Sets web.config's last write time to now without changing its content; ASP.NET sees
			// web.config change and restarts the application.
			File.SetLastWriteTimeUtc(GetConfigPath(site), DateTime.UtcNow);
		}

		public bool RemoveAllSecuritySettings(ISite site)
		{
			throw new NotSupportedException();
		}

		public bool CopySecuritySettings(ISite fromSite, ISite toSite)
		{
			throw new NotSupportedException();
		}

		public void CreateNewDB(ConnectionStringInfo connectionString, SqlFeatures features)
		{
			throw new NotSupportedException();
		}

		public string GetPageTheme(ISite site)
		{
			throw new NotSupportedException();
		}

		public void SetPageTheme(ISite site, string themeName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Uses the physical path already held by a Site object. Any other ISite, or a Site with no
		/// path, is resolved through the web server manager, and that call's status message is not
		/// used here.
		/// </summary>
		private static string GetConfigPath(ISite site)
		{
			Site known = site as Site;
			string folder = known != null && !string.IsNullOrEmpty(known.PhysicalPath) ? known.PhysicalPath : null;
			if (folder == null)
			{
				string status;
				folder = ApplicationBuilderFactory.GetWebServerManager().GetPhysicalPathForSite(site, true, out status);
			}
			return Path.Combine(folder, "web.config");
		}

		private static XmlDocument LoadConfig(ISite site)
		{
			XmlDocument config = new XmlDocument();
			// With no resolver, loading never fetches a DTD or an external entity that web.config
			// refers to.
			config.XmlResolver = null;
			config.Load(GetConfigPath(site));
			return config;
		}

		/// <summary>
		/// Returns the direct child element with the given name, creating it when it is missing.
		/// </summary>
		private static XmlElement GetOrAddElement(XmlElement parent, string name)
		{
			XmlElement child = parent.SelectSingleNode(name) as XmlElement;
			if (child == null)
			{
				child = parent.OwnerDocument.CreateElement(name);
				// A new element is placed before the parent's existing children, so a newly added
				// appSettings or system.web becomes the first child of configuration.
				parent.PrependChild(child);
			}
			return child;
		}
	}
}
