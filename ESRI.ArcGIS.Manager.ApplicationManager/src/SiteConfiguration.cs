using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// The web applications that the Manager made, kept in the file of the appSetting
	/// SitesConfigFile: a Sites element with one Website element per application.
	/// </summary>
	public abstract class SiteConfiguration
	{
		private static readonly object _lock = new object();

		/// <summary>
		/// Every application.
		/// </summary>
		public static Site[] GetSites()
		{
			return Load().ToArray();
		}

		/// <summary>
		/// The application of the ID, null when there is none.
		/// </summary>
		public static Site FindExistingSiteByID(string siteID)
		{
			foreach (Site site in Load())
			{
				if (site.ID == siteID)
					return site;
			}
			return null;
		}

		/// <summary>
		/// Adds an application, stamped with the time it is added.
		/// </summary>
		public static void AddSite(Site site)
		{
			site.LastModified = DateTime.Now;
			Change(delegate(List<Site> sites) { sites.Add(site); });
		}

		/// <summary>
		/// Replaces the application of the same ID, stamped with the time it is saved.
		/// </summary>
		public static void UpdateSiteInfo(Site site)
		{
			site.LastModified = DateTime.Now;
			Change(delegate(List<Site> sites)
			{
				int index = sites.FindIndex(delegate(Site s) { return s.ID == site.ID; });
				if (index >= 0)
					sites[index] = site;
			});
		}

		/// <summary>
		/// Removes the application of the ID.
		/// </summary>
		public static void DeleteSite(string siteID)
		{
			Change(delegate(List<Site> sites) { sites.RemoveAll(delegate(Site s) { return s.ID == siteID; }); });
		}

		/// <summary>
		/// Gives the application of the ID a new name and virtual path.
		/// </summary>
		public static void RenameSite(string siteID, string newName)
		{
			Change(delegate(List<Site> sites)
			{
				foreach (Site s in sites)
				{
					if (s.ID == siteID)
					{
						s.Name = newName;
						s.Path = newName;
					}
				}
			});
		}

		/// <summary>
		/// Gives the application of the ID a new folder.
		/// </summary>
		public static void ChangeSitePhysicalPath(string siteID, string newPhysicalPath)
		{
			Change(delegate(List<Site> sites)
			{
				foreach (Site s in sites)
				{
					if (s.ID == siteID)
						s.PhysicalPath = newPhysicalPath;
				}
			});
		}

		/// <summary>
		/// Sets the framework version of every application.
		/// </summary>
		public static void UpdateVersionForAllSites(string version)
		{
			Change(delegate(List<Site> sites)
			{
				foreach (Site s in sites)
					s.ADFVersion = version;
			});
		}

		private static string ConfigFilePath
		{
			get { return AppSettings.MapPath(AppSettings.SitesConfigFile); }
		}

		private static List<Site> Load()
		{
			lock (_lock)
			{
				List<Site> sites = new List<Site>();
				if (!File.Exists(ConfigFilePath))
					return sites;
				using (XmlReader reader = XmlReader.Create(ConfigFilePath, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true }))
				{
					reader.MoveToContent();
					if (reader.IsEmptyElement)
						return sites;
					reader.ReadStartElement("Sites");
					while (reader.IsStartElement("Website"))
					{
						Site site = new Site();
						site.ReadXml(reader);
						sites.Add(site);
					}
				}
				return sites;
			}
		}

		private static void Change(Action<List<Site>> change)
		{
			lock (_lock)
			{
				List<Site> sites = Load();
				change(sites);
				using (XmlWriter writer = XmlWriter.Create(ConfigFilePath, new XmlWriterSettings { Indent = true }))
				{
					writer.WriteStartElement("Sites");
					foreach (Site site in sites)
					{
						writer.WriteStartElement("Website");
						site.WriteXml(writer);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
		}
	}
}
