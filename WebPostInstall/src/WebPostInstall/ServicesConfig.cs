/*
 * Maps an XML file with a Config root to ServicesConfig, GISServer and Identity objects through
 * XmlSerializer. It also keeps one cached instance for the whole process. GetCurrentConfig loads
 * the file on first use and returns the cached object after that. SaveCurrentConfig writes that
 * same object back, so any edits made to the returned instance are saved.
 */
using System.IO;
using System.Xml.Serialization;
namespace WebPostInstall
{
	[XmlRoot("Config")]
    public class ServicesConfig
	{	
		/// <summary>
		/// This is set only by GetCurrentConfig and never cleared. If the file is missing it stays
		/// null, and the next call tries the load again.
		/// </summary>
		private static ServicesConfig _config=null;

		
		private GISServer[] _gisServers;
		
		#region internal

		/// <summary>
		/// Load ServicesConfig from File
		/// </summary>
		public static ServicesConfig LoadServicesConfig(string fileName)
		{
			ServicesConfig config = null;
			// A missing file returns null without throwing. A malformed file lets the serializer's
			// exception propagate.
			if (File.Exists(fileName))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
				using (StreamReader reader= new StreamReader(fileName))
				{
					config = (ServicesConfig) serializer.Deserialize(reader);
				}
			}
			return config;
		}

		/// <summary>
		/// Save the given Services Config to file.
		/// </summary>
		public static void SaveServicesConfig(ServicesConfig config, string fileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
			// This overwrites any existing file at the path.
			using (StreamWriter writer = new StreamWriter(fileName))
			{
				serializer.Serialize(writer, config);
			}
		}

		/// <summary>
		/// Get ServicesConfig from currently hold config, If not, load from file.
		/// </summary>
		public static ServicesConfig GetCurrentConfig(string fileName)
		{
			if (_config == null)
				_config = LoadServicesConfig(fileName);
			
			return _config;
		}
		
		/// <summary>
		/// Save current ServicesConfig to file.
		/// </summary>
		public static void SaveCurrentConfig(string fileName)
		{
			// If no config was ever loaded, nothing is written.
			if (_config != null)
				SaveServicesConfig(_config, fileName);
		}

		#endregion internal


		#region propeties


		public GISServer[] GISServers	
		{
			get {return _gisServers;}
			set {_gisServers = value;}
		}

		public string SOMName
		{
			get
			{
				// Each level is checked for null and length, so an empty or partial config returns
				// an empty string instead of throwing.
				if (GISServers != null && GISServers.Length > 0)
				{
					if (GISServers[0] != null && GISServers[0].ServerNames != null && GISServers[0].ServerNames.Length > 0)
					{
						return GISServers[0].ServerNames[0];
					}
				}

				return string.Empty;
			}
		}
	
		#endregion properties

	} 

	
	public class GISServer
	{
		private string[] _serverNames;
		private int _maxRequestLength;
		private string _connectionMode;
		private Identity _identity;

		
		/// <summary>
		/// Each array element is written as a ServerName element.
		/// </summary>
		[XmlArrayItem("ServerName")]
		public string[] ServerNames
		{
			get { return _serverNames;}
			set { _serverNames = value;}
		}

		public string ConnectionMode
		{
			get { return _connectionMode; }
			set { _connectionMode = value; }
		}

		public int MaxRequestLength
		{
			get { return _maxRequestLength; }
			set { _maxRequestLength = value; }
		}

		public Identity Identity
		{
			get {return _identity;}
			set {_identity = value;}
		}

	}
	
	public class Identity
	{
		private string _encodedString;
		public string EncodedString
		{
			get {return _encodedString;}
			set {_encodedString = value;}
		}
	}
	}
