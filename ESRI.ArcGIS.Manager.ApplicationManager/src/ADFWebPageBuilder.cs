using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Reads the map page of a web application into an ADFWebPage and writes the model back into
	/// the page, its title and its hash.
	/// </summary>
	public abstract class ADFWebPageBuilder
	{
		/// <summary>
		/// The namespace of the web controls that the map page uses.
		/// </summary>
		public const string WebControlsNamespace = "ESRI.ArcGIS.ADF.Web.UI.WebControls";

		private static readonly Regex Title = new Regex(@"(<title[^>]*>)(.*?)(</title>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// Parses the map page of the web application (Default.aspx, or else its first page),
		/// giving its file name and the prefix and namespace of its web controls.
		/// </summary>
		public static ADFWebPage GetADFWebApplicationPageFromPhysicalPath(string webSitePhysicalPath, out string aspxFileName, out string esriTagPrefix, out string esriNamespace)
		{
			aspxFileName = FindAspxFileName(webSitePhysicalPath);
			string aspxPath = Path.Combine(webSitePhysicalPath, aspxFileName);
			TagPrefixCollection webConfigTagPrefixes = GetWebConfigTagPrefixes(Path.Combine(webSitePhysicalPath, "web.config"));
			GetWebControlsTagPrefix(AspxXmlHelper.GetAspxFileContents(aspxPath), webConfigTagPrefixes, out esriTagPrefix, out esriNamespace);
			return ADFWebPageParser.BuildSiteModelFromAspxFile(aspxPath, esriTagPrefix, webConfigTagPrefixes);
		}

		/// <summary>
		/// The tag prefixes that the pages/controls section of a web.config registers.
		/// </summary>
		public static TagPrefixCollection GetWebConfigTagPrefixes(string webConfigPath)
		{
			TagPrefixCollection prefixes = new TagPrefixCollection();
			if (File.Exists(webConfigPath))
			{
				XmlDocument config = new XmlDocument();
				config.XmlResolver = null;
				config.Load(webConfigPath);
				foreach (XmlElement add in config.SelectNodes("//system.web/pages/controls/add"))
				{
					if (add.HasAttribute("tagPrefix") && add.HasAttribute("namespace"))
						prefixes.AddTagPrefix(new TagPrefix(add.GetAttribute("tagPrefix"), add.GetAttribute("namespace"), add.GetAttribute("assembly")));
				}
			}
			return prefixes;
		}

		/// <summary>
		/// Writes the model into the web application's map page.
		/// </summary>
		public static void MergeADFWebPageToPhysicalPath(ADFWebPage page, string webSitePhysicalPath)
		{
			string aspxPath = Path.Combine(webSitePhysicalPath, FindAspxFileName(webSitePhysicalPath));
			string text = AspxXmlHelper.GetAspxFileContents(aspxPath);
			TagPrefixCollection prefixes = TagPrefixHelper.GetRegisteredTagPrefixes(text);
			prefixes.IncorporateAdditionalTagPrefixes(GetWebConfigTagPrefixes(Path.Combine(webSitePhysicalPath, "web.config")));
			string esriTagPrefix;
			string esriNamespace;
			GetWebControlsTagPrefix(text, prefixes, out esriTagPrefix, out esriNamespace);

			StringBuilder leadingText = new StringBuilder();
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			doc.XmlResolver = null;
			doc.LoadXml(AspxXmlHelper.GetValidXmlStringForWebFormText(text, prefixes, "ADFWebPage", leadingText, true));
			ADFWebPageMerger.MergeADFWebPageIntoXmlDocument(page, doc, esriTagPrefix, esriNamespace, prefixes);
			WritePage(aspxPath, leadingText + AspxXmlHelper.GetWebFormTextFromXmlDocument(doc));
		}

		/// <summary>
		/// The text of the page's title element, empty when it has none.
		/// </summary>
		public static string GetBrowserWindowTitle(string webSitePhysicalPath, string aspxFileName)
		{
			Match match = Title.Match(AspxXmlHelper.GetAspxFileContents(Path.Combine(webSitePhysicalPath, aspxFileName)));
			return match.Success ? HttpUtility.HtmlDecode(match.Groups[2].Value.Trim()) : string.Empty;
		}

		/// <summary>
		/// Sets the text of the page's title element, where it has one.
		/// </summary>
		public static void SetBrowserWindowTitle(string webSitePhysicalPath, string aspxFileName, string title)
		{
			string aspxPath = Path.Combine(webSitePhysicalPath, aspxFileName);
			string text = AspxXmlHelper.GetAspxFileContents(aspxPath);
			if (title != null && Title.IsMatch(text))
				WritePage(aspxPath, Title.Replace(text, m => m.Groups[1].Value + HttpUtility.HtmlEncode(title) + m.Groups[3].Value, 1));
		}

		/// <summary>
		/// Writes the hash of the page beside it, so that later edits made outside can be told.
		/// </summary>
		public static void HashAspxFile(string webSitePhysicalPath, string aspxFileName)
		{
			AspxFileVerification.HashAspxFile(Path.Combine(webSitePhysicalPath, aspxFileName), webSitePhysicalPath);
		}

		private static string FindAspxFileName(string webSitePhysicalPath)
		{
			string[] pages = Directory.GetFiles(webSitePhysicalPath, "*.aspx");
			foreach (string page in pages)
			{
				if (string.Compare(Path.GetFileName(page), "Default.aspx", true) == 0)
					return Path.GetFileName(page);
			}
			if (pages.Length == 0)
				throw new FileNotFoundException("The web application has no page.", webSitePhysicalPath);
			return Path.GetFileName(pages[0]);
		}

		private static void GetWebControlsTagPrefix(string aspxText, TagPrefixCollection webConfigTagPrefixes, out string esriTagPrefix, out string esriNamespace)
		{
			TagPrefixCollection prefixes = TagPrefixHelper.GetRegisteredTagPrefixes(aspxText);
			prefixes.IncorporateAdditionalTagPrefixes(webConfigTagPrefixes);
			TagPrefix prefix = prefixes.GetTagPrefixByNamespace(WebControlsNamespace);
			esriTagPrefix = prefix != null ? prefix.Name : "esri";
			esriNamespace = WebControlsNamespace;
		}

		private static void WritePage(string aspxPath, string text)
		{
			string status;
			if (!ApplicationBuilderFactory.GetDiskOperationManager().WriteFileContentsToDiskFile(aspxPath, text, out status))
				throw new IOException(status);
		}
	}
}
