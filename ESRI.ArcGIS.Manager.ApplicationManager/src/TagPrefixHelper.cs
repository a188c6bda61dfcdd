using System;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Reads the tag prefixes that a page registers with Register directives.
	/// </summary>
	public abstract class TagPrefixHelper
	{
		private static readonly Regex RegisterDirective = new Regex(@"<%@\s*Register\s(.*?)%>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DirectiveAttribute = new Regex(@"(\w+)\s*=\s*""([^""]*)""");

		/// <summary>
		/// The prefixes of the Register directives that name a namespace (user controls, which
		/// name a source file instead, are left out).
		/// </summary>
		public static TagPrefixCollection GetRegisteredTagPrefixes(string aspxText)
		{
			TagPrefixCollection prefixes = new TagPrefixCollection();
			foreach (Match directive in RegisterDirective.Matches(aspxText ?? string.Empty))
			{
				TagPrefix prefix = new TagPrefix();
				foreach (Match attribute in DirectiveAttribute.Matches(directive.Groups[1].Value))
				{
					string name = attribute.Groups[1].Value;
					if (string.Compare(name, "TagPrefix", true) == 0)
						prefix.Name = attribute.Groups[2].Value;
					else if (string.Compare(name, "Namespace", true) == 0)
						prefix.Namespace = attribute.Groups[2].Value;
					else if (string.Compare(name, "Assembly", true) == 0)
						prefix.Assembly = attribute.Groups[2].Value;
				}
				if (!String.IsNullOrEmpty(prefix.Name) && !String.IsNullOrEmpty(prefix.Namespace))
					prefixes.AddTagPrefix(prefix);
			}
			return prefixes;
		}
	}
}
