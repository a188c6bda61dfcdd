using System;
using System.IO;
using System.Xml.Serialization;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// The settings of the site builder, kept in the file of the appSetting SiteBuilderConfigFile:
	/// the identity that new applications with local server resources run under.
	/// </summary>
	[Serializable]
	[XmlRoot("SiteBuilderConfiguration")]
	public class SiteBuilderConfiguration
	{
		private static SiteBuilderConfiguration _configuration;
		private string _defaultArcGISLocalIdentity = string.Empty;

		/// <summary>
		/// The identity, as FIPSCompliantIdentity.ToString gives it.
		/// </summary>
		public string DefaultArcGISLocalIdentity
		{
			get { return _defaultArcGISLocalIdentity; }
			set { _defaultArcGISLocalIdentity = value; }
		}

		/// <summary>
		/// The settings, read from the file the first time (defaults where there is none).
		/// </summary>
		public static SiteBuilderConfiguration GetConfiguration()
		{
			if (_configuration == null)
			{
				string file = ConfigFilePath;
				if (File.Exists(file))
				{
					using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
						_configuration = (SiteBuilderConfiguration)new XmlSerializer(typeof(SiteBuilderConfiguration)).Deserialize(stream);
				}
				else
					_configuration = new SiteBuilderConfiguration();
			}
			return _configuration;
		}

		/// <summary>
		/// Writes the settings to the file.
		/// </summary>
		public static void SaveConfiguration()
		{
			using (FileStream stream = new FileStream(ConfigFilePath, FileMode.Create, FileAccess.Write))
				new XmlSerializer(typeof(SiteBuilderConfiguration)).Serialize(stream, GetConfiguration());
		}

		/// <summary>
		/// The configured identity; an empty one when none is configured.
		/// </summary>
		public static FIPSCompliantIdentity LoadIdentityFromConfig()
		{
			string identity = GetConfiguration().DefaultArcGISLocalIdentity;
			return String.IsNullOrEmpty(identity) ? new FIPSCompliantIdentity() : FIPSCompliantIdentity.FromString(identity);
		}

		private static string ConfigFilePath
		{
			get { return AppSettings.MapPath(AppSettings.SiteBuilderConfigFile); }
		}
	}
}
