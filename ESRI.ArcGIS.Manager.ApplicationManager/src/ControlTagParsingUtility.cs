using System;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Edits the markup of one control tag as text.
	/// </summary>
	public abstract class ControlTagParsingUtility
	{
		/// <summary>
		/// Drops the tag prefixes of the element names, so "&lt;x:Find/&gt;" gives "&lt;Find/&gt;".
		/// </summary>
		public static string StripNamespace(string tag)
		{
			return Regex.Replace(tag, @"(</?)[A-Za-z_][\w\-\.]*:", "$1");
		}

		/// <summary>
		/// Sets an attribute of the first element of the markup, adding it when it is absent.
		/// </summary>
		public static string SetProperty(string tag, string propertyName, string value)
		{
			string encoded = System.Security.SecurityElement.Escape(value ?? string.Empty);
			Regex existing = new Regex(@"(\s" + Regex.Escape(propertyName) + @"\s*=\s*"")[^""]*("")", RegexOptions.IgnoreCase);
			int firstTagEnd = tag.IndexOf('>');
			string first = firstTagEnd < 0 ? tag : tag.Substring(0, firstTagEnd + 1);
			string rest = firstTagEnd < 0 ? string.Empty : tag.Substring(firstTagEnd + 1);
			if (existing.IsMatch(first))
				first = existing.Replace(first, "${1}" + encoded.Replace("$", "$$") + "${2}", 1);
			else
			{
				int end = first.EndsWith("/>") ? first.Length - 2 : first.Length - 1;
				first = first.Substring(0, end).TrimEnd() + String.Format(" {0}=\"{1}\"", propertyName, encoded) + first.Substring(end);
			}
			return first + rest;
		}
	}
}
