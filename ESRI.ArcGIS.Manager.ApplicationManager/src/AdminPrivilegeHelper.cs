using System;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Tells whether the signed-in user may ask a host's web server for its sites.
	/// </summary>
	public abstract class AdminPrivilegeHelper
	{
		/// <summary>
		/// True when the host's web server answers the manager's queries.
		/// </summary>
		public static bool CanUserQueryIISServerViaActiveDirectory(string hostName)
		{
			return ESRI.ArcGIS.ADF.IISHelper.IsIISAvailable(hostName, string.Empty);
		}
	}
}
