using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Xml;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Turns the markup of a web form into well-formed XML and back, and makes controls from the
	/// XML form of their tags. A tag prefix becomes an XML namespace prefix whose namespace is the
	/// prefix's .NET namespace; the page's directives and document type are taken off the front,
	/// and its server expressions and comments are wrapped by the AspxFileScrubber.
	/// </summary>
	public abstract class AspxXmlHelper
	{
		/// <summary>
		/// The namespace of the asp: controls.
		/// </summary>
		public const string AspNamespace = "System.Web.UI.WebControls";

		private static readonly Regex LeadingText = new Regex(@"\A(\s*(<%@.*?%>|<!DOCTYPE[^>]*>|<\?xml.*?\?>))*\s*", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		private static readonly Regex UsedPrefix = new Regex(@"</?([A-Za-z_][\w\-\.]*):[A-Za-z_]");

		/// <summary>
		/// The text of a web form.
		/// </summary>
		public static string GetAspxFileContents(string filePath)
		{
			string contents;
			if (!ApplicationBuilderFactory.GetDiskOperationManager().ReadFileContentsFromDiskFile(filePath, out contents))
				throw new FileNotFoundException("The page does not exist.", filePath);
			return contents;
		}

		/// <summary>
		/// The XML form of a web form, under a root element named ADFWebPage.
		/// </summary>
		public static string ConvertAspxFileToValidXml(string filePath, TagPrefixCollection tagPrefixes)
		{
			return GetValidXmlStringForWebFormText(GetAspxFileContents(filePath), tagPrefixes, "ADFWebPage", null, true);
		}

		/// <summary>
		/// Wraps web form text in a root element that declares every tag prefix it uses (asp, the
		/// given and the registered ones by their namespace, any other by a made-up one). The
		/// directives and document type at its front go to leadingText, when one is given, and are
		/// left out; scrub wraps the server expressions and comments.
		/// </summary>
		public static string GetValidXmlStringForWebFormText(string webFormText, TagPrefixCollection tagPrefixes, string rootName, StringBuilder leadingText, bool scrub)
		{
			Match leading = LeadingText.Match(webFormText);
			if (leadingText != null)
				leadingText.Append(leading.Value);
			string body = webFormText.Substring(leading.Length);
			if (scrub)
				body = AspxFileScrubber.ScrubWebFormText(body);

			TagPrefixCollection declared = TagPrefixHelper.GetRegisteredTagPrefixes(webFormText);
			declared.IncorporateAdditionalTagPrefixes(tagPrefixes);
			declared.AddTagPrefix(new TagPrefix("asp", AspNamespace, "System.Web"));

			StringBuilder xml = new StringBuilder();
			xml.AppendFormat("<{0}", rootName);
			List<string> names = new List<string>();
			foreach (TagPrefix prefix in declared.GetTagPrefixCollection())
			{
				names.Add(prefix.Name);
				xml.AppendFormat(" xmlns:{0}=\"{1}\"", prefix.Name, System.Security.SecurityElement.Escape(prefix.Namespace));
			}
			foreach (Match used in UsedPrefix.Matches(body))
			{
				string name = used.Groups[1].Value;
				if (!names.Contains(name) && name != "xml")
				{
					names.Add(name);
					xml.AppendFormat(" xmlns:{0}=\"urn:{0}\"", name);
				}
			}
			xml.Append(">").Append(body).AppendFormat("</{0}>", rootName);
			return xml.ToString();
		}

		/// <summary>
		/// The web form text of an XML form: the content of its root, with the wrappers of the
		/// server expressions and comments undone (the root's own namespace declarations are not
		/// repeated on its children, as the content alone would repeat them).
		/// </summary>
		public static string GetWebFormTextFromXmlDocument(XmlDocument xDoc)
		{
			string outer = xDoc.DocumentElement.OuterXml;
			if (outer.EndsWith("/>") && !xDoc.DocumentElement.HasChildNodes)
				return string.Empty;
			int start = outer.IndexOf('>') + 1;
			return AspxFileScrubber.DeScrubWebFormText(outer.Substring(start, outer.LastIndexOf("</") - start));
		}

		/// <summary>
		/// A namespace manager that knows the prefixes the document's root declares.
		/// </summary>
		public static XmlNamespaceManager CreateNsMgr(XmlDocument xDoc)
		{
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
			foreach (XmlAttribute attribute in xDoc.DocumentElement.Attributes)
			{
				if (attribute.Prefix == "xmlns")
					nsmgr.AddNamespace(attribute.LocalName, attribute.Value);
			}
			if (!nsmgr.HasNamespace("asp"))
				nsmgr.AddNamespace("asp", AspNamespace);
			return nsmgr;
		}

		/// <summary>
		/// True for the elements the scrubber wraps around expressions and comments.
		/// </summary>
		public static bool IsManagerSpecialNode(XmlNode node)
		{
			return node.NodeType == XmlNodeType.Element && node.Prefix.Length == 0 && node.LocalName.StartsWith("esri");
		}

		/// <summary>
		/// The type of the control that an element stands for: the element's name in the namespace
		/// of its prefix, from the prefix's assembly or any loaded one; null when there is none.
		/// </summary>
		public static Type GetTypeOfWebControl(XmlNode node, TagPrefixCollection tagPrefixes)
		{
			string typeName = String.Format("{0}.{1}", node.NamespaceURI, node.LocalName);
			TagPrefix prefix = tagPrefixes == null ? null : tagPrefixes.GetTagPrefixByNamespace(node.NamespaceURI);
			Type type = null;
			if (prefix != null && !String.IsNullOrEmpty(prefix.Assembly))
			{
				try { type = Type.GetType(String.Format("{0}, {1}", typeName, prefix.Assembly), false, true); }
				catch (IOException) { }
			}
			if (type == null)
			{
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(typeName, false, true);
					if (type != null)
						break;
				}
			}
			return type;
		}

		/// <summary>
		/// Makes the control of an element and sets its properties from the element's attributes
		/// ("A-B" sets B of the value of A; an attribute without a property goes to the control's
		/// attributes where it has them), recording each one set under the control's instance.
		/// </summary>
		public static object CreateInstanceOfWebControl(XmlNode node, int instance, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			Type type = GetTypeOfWebControl(node, tagPrefixes);
			if (type == null)
				return null;
			object control = Activator.CreateInstance(type);
			foreach (XmlAttribute attribute in node.Attributes)
			{
				if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns" || string.Compare(attribute.Name, "runat", true) == 0)
					continue;
				if (SetPropertyValue(control, attribute.Name, attribute.Value) && setProperties != null)
					setProperties.AddADFWebControlProperty(type, instance, attribute.Name);
			}
			return control;
		}

		/// <summary>
		/// Sets a property, or a sub-property named "A-B", from its text; false when the object has
		/// no such property.
		/// </summary>
		public static bool SetPropertyValue(object target, string propertyName, string text)
		{
			object owner = target;
			string[] path = propertyName.Split('-');
			PropertyDescriptor property = null;
			for (int i = 0; i < path.Length && owner != null; i++)
			{
				property = TypeDescriptor.GetProperties(owner).Find(path[i], true);
				if (property == null)
					break;
				if (i < path.Length - 1)
					owner = property.GetValue(owner);
			}
			if (property != null && owner != null && !property.IsReadOnly && property.Converter.CanConvertFrom(typeof(string)))
			{
				property.SetValue(owner, property.Converter.ConvertFromInvariantString(text));
				return true;
			}
			IAttributeAccessor accessor = target as IAttributeAccessor;
			if (accessor != null)
			{
				accessor.SetAttribute(propertyName, text);
				return true;
			}
			return false;
		}
	}
}
