/*
 * Builds the full path of the services config file from the services physical path and a
 * configured file name. It then passes loading and saving to the static cache in
 * WebPostInstall.ServicesConfig, so both members work on one shared instance.
 */
using System;
using ESRI.ArcGIS.Manager.Framework;
using WebPostInstall;

namespace ESRI.ArcGIS.ADF.Manager.Configuration
{
	public class ServicesConfig
	{
		private static string getConfigFile()
		{
			string path = AGSInstanceUtil.GetServicesPhysicalPath();
			// The separator is added only when it is missing, so "dir" and "dir\" both become
			// "dir\" followed by the file name.
			if (!path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
				path += System.IO.Path.DirectorySeparatorChar;
			string configfile = string.Format("{0}{1}", path, AppSettings.ServicesConfigFile);
			return configfile;
		}

		public static WebPostInstall.ServicesConfig Current
		{
			get
			{
				string configfile=getConfigFile();
				// The path is rebuilt on every call, but once an instance is cached that same
				// object is returned.
				return WebPostInstall.ServicesConfig.GetCurrentConfig(configfile);
			}
			
		}
		
		public static void SaveCurrentConfig()
		{
			string configfile=getConfigFile();
			WebPostInstall.ServicesConfig.SaveCurrentConfig(configfile);
		}
	
	}
}
