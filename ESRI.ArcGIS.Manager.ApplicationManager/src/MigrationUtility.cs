using System;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Tells the Manager at its start whether applications made with an older framework are
	/// listed, and migrates them (found by name by the framework's MigrationManager).
	/// </summary>
	public class MigrationUtility : IMigrationUtility
	{
		/// <summary>
		/// MigrationRequired when a listed application was made with framework 9.2 or 9.3.
		/// </summary>
		public MigrationStatus GetMigrationStatus()
		{
			foreach (Site site in SiteConfiguration.GetSites())
			{
				if (IsOldVersion(site))
					return MigrationStatus.MigrationRequired;
			}
			return MigrationStatus.None;
		}

		/// <summary>
		/// Migrates every listed 9.2 or 9.3 application in its folder and records its new version.
		/// </summary>
		public void PerformMigration()
		{
			foreach (Site site in SiteConfiguration.GetSites())
			{
				if (!IsOldVersion(site))
					continue;
				string status;
				string physicalPath = ApplicationBuilderFactory.GetWebServerManager().GetPhysicalPathForSite(site, true, out status);
				if (!string.IsNullOrEmpty(status))
				{
					LogManager.LogMessage(status, LogType.Error);
					continue;
				}
				string report;
				ApplicationMigration.MigrateApplication(site, physicalPath, out report);
				LogManager.LogMessage(report, LogType.Information);
				site.ADFVersion = Utility.GetADFVersion();
				SiteConfiguration.UpdateSiteInfo(site);
			}
		}

		private static bool IsOldVersion(Site site)
		{
			return site.ADFVersion != null && (site.ADFVersion.StartsWith("9.2") || site.ADFVersion.StartsWith("9.3"));
		}
	}
}
