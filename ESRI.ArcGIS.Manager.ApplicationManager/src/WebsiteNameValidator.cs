using System;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Checks the name of a new web application, which becomes its virtual directory and folder.
	/// </summary>
	public abstract class WebsiteNameValidator
	{
		private static readonly Regex ValidName = new Regex(@"^[A-Za-z0-9_][A-Za-z0-9_\-\.]*$");

		/// <summary>
		/// True for a name of letters, digits, '_', '-' and '.', not starting with '-' or '.'.
		/// </summary>
		public static bool IsValidSiteName(string name)
		{
			return !String.IsNullOrEmpty(name) && ValidName.IsMatch(name);
		}
	}
}
