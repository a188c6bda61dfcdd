using System;
using System.Collections.Generic;
using System.Resources;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
	/// <summary>
	/// Loads localized strings from the assembly's resources.
	/// </summary>
	[Serializable]
	internal class ResourceUtility
	{
		/// <summary>
		/// One ResourceManager per base name, shared by all callers for the life of the AppDomain.
		/// A plain Dictionary, so every access is made under a lock on it.
		/// </summary>
		private static Dictionary<string, ResourceManager> resourceMgrs = new Dictionary<string, ResourceManager>();
		
		/// <summary>
		/// Gets the resource string.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>A System.String.</returns>
		internal static string GetResourceString(string name)
		{
			// The base name is this namespace plus ".Resources.Resources", so the resource file
			// must keep that embedded name.
			return GetString(typeof(ResourceUtility).Namespace + ".Resources.Resources", name, typeof(ResourceUtility));
		}

		/// <summary>
		/// Gets the resource string.
		/// </summary>
		/// <param name="formType">Type of the form.</param>
		/// <param name="name">The name.</param>
		/// <returns>A System.String.</returns>
		internal static string GetResourceString(Type formType, string name)
		{
			// The form's full type name is the base name, but the resources are always read from
			// this assembly, not the form's.
			return GetString(formType.FullName, name, typeof(ResourceUtility));
		}

		/// <summary>
		/// GetString.
		/// </summary>
		/// <param name="baseName">Name of the base.</param>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <returns>A System.String.</returns>
		private static string GetString(string baseName, string name, Type type)
		{
			ResourceManager rm = null;
			lock (resourceMgrs)
			{
				if (resourceMgrs.ContainsKey(baseName))
					rm = resourceMgrs[baseName];
				else
				{
	                rm = new ResourceManager(baseName, type.Assembly);
					resourceMgrs[baseName] = rm;
				}
			}
            // The current UI culture picks the localized text. An unknown name returns null rather
            // than throwing.
            return rm.GetString(name);
		}
	}
}
