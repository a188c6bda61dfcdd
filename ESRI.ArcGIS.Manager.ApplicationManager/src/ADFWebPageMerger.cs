/*
 * Serializes an ADFWebPage model into ASPX markup held as XML and merges it into an existing page
 * document. SerializeADFPageControlsToXmlDocument builds one tag per control through
 * CreateControlElement, which writes only set or non-default properties, and Add attaches
 * page-level attributes and task tags. MergeADFWebPageIntoXmlDocument pairs each top-level tag
 * with a page tag through FindTarget, reshapes it with UpdateElement or imports it into the form,
 * then wraps unclaimed managed tags in comment elements. The matched list is the shared state that
 * stops a page tag being claimed twice and protects tags nested inside claimed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Writes the controls of an ADFWebPage as tags, into a document of their own (root
	/// ADFWebControls) or into the XML form of the page they came from: tags found there by name
	/// and ID are updated in place, new ones go at the end of the form, and tags of controls the
	/// model no longer has are commented out.
	/// </summary>
	public abstract class ADFWebPageMerger
	{
		/// <summary>
		/// These are the tag names swept after a merge: a page tag with one of these names under
		/// the esri prefix that no model control claimed is commented out. Controls not listed,
		/// such as PageTitle, are never commented out.
		/// </summary>
		private static readonly string[] ManagedControls = { "Map", "Magnifier", "MapTips", "OverviewMap", "ScaleBar", "Toc", "ZoomLevel",
			"MapCopyrightText", "ZoomToScale", "Navigation", "MapResourceManager", "GeocodeResourceManager", "GeoprocessingResourceManager",
			"Toolbar", "TaskManager", "TaskResults", "DockExtender", "HoverExpandExtender" };

		/// <summary>
		/// The page's controls as tags under a root named ADFWebControls that declares their
		/// prefixes; actualTagPrefixes gives the prefixes the tags use.
		/// </summary>
		public static XmlDocument SerializeADFPageControlsToXmlDocument(ADFWebPage page, string esriTagPrefix, string esriNamespace,
			TagPrefixCollection webConfigTagPrefixes, out TagPrefixCollection actualTagPrefixes, string aspxFileName)
		{
			// The esri and asp prefixes always come first; a task's prefix is added only when
			// web.config declares it, and any remaining web.config prefixes are merged in
			// afterward.
			actualTagPrefixes = new TagPrefixCollection();
			actualTagPrefixes.AddTagPrefix(new TagPrefix(esriTagPrefix, esriNamespace, typeof(Map).Assembly.FullName));
			actualTagPrefixes.AddTagPrefix(new TagPrefix("asp", AspxXmlHelper.AspNamespace, typeof(Label).Assembly.FullName));
			foreach (TaskInfo task in page.TaskInfos)
			{
				if (!String.IsNullOrEmpty(task.TagPrefix) && webConfigTagPrefixes != null && webConfigTagPrefixes.GetTagPrefixByName(task.TagPrefix) != null)
					actualTagPrefixes.AddTagPrefix(webConfigTagPrefixes.GetTagPrefixByName(task.TagPrefix));
			}
			actualTagPrefixes.IncorporateAdditionalTagPrefixes(webConfigTagPrefixes);

			XmlDocument doc = new XmlDocument();
			// Parsing empty form text yields just the root, which declares every prefix;
			// CreateControlElement looks prefixes up from it by namespace, so the declarations
			// must exist before any control is created.
			doc.LoadXml(AspxXmlHelper.GetValidXmlStringForWebFormText(string.Empty, actualTagPrefixes, "ADFWebControls", null, false));
			XmlElement root = doc.DocumentElement;
			ControlPropertiesCollection set = page.SetProperties;

			// Tags are appended in this order. Single controls use instance 0, while list controls
			// pass their index so that set properties are looked up per instance.
			Add(root, CreateControlElement(root, page.Map, 0, set), page);
			Add(root, CreateControlElement(root, page.Magnifier, 0, set), page);
			Add(root, CreateControlElement(root, page.MapTips, 0, set), page);
			Add(root, CreateControlElement(root, page.OverviewMap, 0, set), page);
			Add(root, CreateControlElement(root, page.ScaleBar, 0, set), page);
			Add(root, CreateControlElement(root, page.Toc, 0, set), page);
			Add(root, CreateControlElement(root, page.ZoomLevel, 0, set), page);
			Add(root, CreateControlElement(root, page.MapCopyrightText, 0, set), page);
			Add(root, CreateControlElement(root, page.ZoomToScale, 0, set), page);
			Add(root, CreateControlElement(root, page.PageTitle, 0, set), page);
			Add(root, CreateControlElement(root, page.Navigation, 0, set), page);
			for (int i = 0; i < page.MapResourceManagers.Count; i++)
				Add(root, CreateControlElement(root, page.MapResourceManagers[i], i, set), page);
			Add(root, CreateControlElement(root, page.GeocodeResourceManager, 0, set), page);
			Add(root, CreateControlElement(root, page.GeoprocessingResourceManager, 0, set), page);
			Add(root, CreateControlElement(root, page.Toolbar, 0, set), page);
			Add(root, CreateControlElement(root, page.TaskManager, 0, set), page);
			Add(root, CreateControlElement(root, page.TaskResults, 0, set), page);
			Add(root, CreateControlElement(root, page.WebMapAppLinksMenu, 0, set), page);
			for (int i = 0; i < page.HoverExpandExtenders.Count; i++)
				Add(root, CreateControlElement(root, page.HoverExpandExtenders[i], i, set), page);
			for (int i = 0; i < page.DockExtenders.Count; i++)
				Add(root, CreateControlElement(root, page.DockExtenders[i], i, set), page);
			return doc;
		}

		/// <summary>
		/// Writes the page's controls into the XML form of the page.
		/// </summary>
		public static void MergeADFWebPageIntoXmlDocument(ADFWebPage page, XmlDocument pageDocument, string esriTagPrefix, string esriNamespace,
			TagPrefixCollection tagPrefixes)
		{
			TagPrefixCollection actual;
			// The temporary document's prefixes come from the page's own list; its element
			// children are the tags to place.
			XmlDocument controls = SerializeADFPageControlsToXmlDocument(page, esriTagPrefix, esriNamespace, tagPrefixes, out actual, null);
			List<XmlElement> matched = new List<XmlElement>();
			XmlNamespaceManager nsmgr = AspxXmlHelper.CreateNsMgr(pageDocument);
			foreach (XmlNode node in controls.DocumentElement.ChildNodes)
			{
				XmlElement source = node as XmlElement;
				if (source == null)
					continue;
				// A found tag is reshaped in place, and a tag that had been commented out is
				// restored.
				XmlElement target = FindTarget(pageDocument, source, matched);
				if (target != null)
				{
					UpdateElement(target, source);
					if (IsCommented(target))
						Uncomment(target);
				}
				else
				{
					// A new tag goes at the end of the first form element, or under the document
					// root if the page has no form; its unprefixed children take the form's
					// default namespace.
					XmlNode form = pageDocument.SelectSingleNode("//*[local-name()='form']") ?? pageDocument.DocumentElement;
					target = (XmlElement)form.AppendChild(ImportElement(pageDocument, source, form.GetNamespaceOfPrefix(string.Empty)));
				}
				// Claiming the target stops later source tags with the same name from matching it
				// again, and shields the tags nested in it from the sweep below.
				matched.Add(target);
			}
			foreach (string name in ManagedControls)
			{
				// The XPath uses esriTagPrefix, so nsmgr must bind that prefix. A tag that is
				// already commented out is left alone rather than wrapped twice.
				foreach (XmlNode node in pageDocument.SelectNodes(String.Format("//{0}:{1}", esriTagPrefix, name), nsmgr))
				{
					XmlElement element = (XmlElement)node;
					if (!matched.Contains(element) && !IsCommented(element) && !IsInside(element, matched))
						Comment(element);
				}
			}
		}

		private static void Add(XmlElement root, XmlElement element, ADFWebPage page)
		{
			// A null element means the page lacks that control, so no tag is produced.
			if (element == null)
				return;
			// Page-level settings are written as attributes of the Map tag; the extent goes
			// through EnvelopeConverter's invariant string form.
			if (element.LocalName == "Map" && element.NamespaceURI == typeof(Map).Namespace)
			{
				if (!String.IsNullOrEmpty(page.PrimaryMapResource))
					element.SetAttribute("PrimaryMapResource", page.PrimaryMapResource);
				if (page.MapInitialExtent != null)
					element.SetAttribute("Extent", new EnvelopeConverter().ConvertToInvariantString(page.MapInitialExtent));
			}
			if (element.LocalName == "Toolbar" && page.MapFullExtent != null)
			{
				// Command names compare case-insensitively, and every MapFullExtent command gets
				// the page's full extent as its configuration.
				foreach (XmlElement command in element.GetElementsByTagName("Command", typeof(Map).Namespace))
				{
					if (string.Compare(command.GetAttribute("Name"), "MapFullExtent", true) == 0)
						command.SetAttribute("Configuration", new EnvelopeConverter().ConvertToInvariantString(page.MapFullExtent));
				}
			}
			if (element.LocalName == "TaskManager")
			{
				foreach (TaskInfo task in page.TaskInfos)
				{
					if (String.IsNullOrEmpty(task.Tag))
						continue;
					// The task's prefix takes the namespace that the page declares for it.
					TagPrefixCollection prefixes = new TagPrefixCollection();
					if (!String.IsNullOrEmpty(task.TagPrefix) && !String.IsNullOrEmpty(root.GetNamespaceOfPrefix(task.TagPrefix)))
						prefixes.AddTagPrefix(new TagPrefix(task.TagPrefix, root.GetNamespaceOfPrefix(task.TagPrefix), null));
					XmlDocument tag = new XmlDocument();
					// The task's markup is parsed inside a TaskInfo wrapper so that several
					// sibling tags form one document; only element children are kept and imported
					// under the TaskManager tag.
					tag.LoadXml(AspxXmlHelper.GetValidXmlStringForWebFormText(task.Tag, prefixes, "TaskInfo", null, false));
					foreach (XmlNode child in tag.DocumentElement.ChildNodes)
						if (child is XmlElement)
							element.AppendChild(ImportElement(root.OwnerDocument, (XmlElement)child, string.Empty));
				}
			}
			// The element is attached only after all additions, so each tag is complete when it
			// joins the root.
			root.AppendChild(element);
		}

		/// <summary>
		/// The tag of a control: its properties that were set or differ from a new control's,
		/// its attributes, and the tags of its items.
		/// </summary>
		private static XmlElement CreateControlElement(XmlElement context, object control, int instance, ControlPropertiesCollection setProperties)
		{
			if (control == null)
				return null;
			Type type = control.GetType();
			XmlDocument doc = context.OwnerDocument;
			// The tag name and namespace come from the control's runtime type, and the prefix is
			// whatever the context declares for that namespace.
			string prefix = context.GetPrefixOfNamespace(type.Namespace);
			XmlElement element = doc.CreateElement(prefix, type.Name, type.Namespace);
			object fresh = null;
			// A control without a parameterless constructor has no default to compare against, so
			// every convertible property is written.
			try { fresh = Activator.CreateInstance(type); }
			catch (MissingMethodException) { }
			List<string> set = setProperties.GetADFWebControlProperties(type, instance);
			Control asControl = control as Control;
			if (asControl != null && !String.IsNullOrEmpty(asControl.ID))
				element.SetAttribute("ID", asControl.ID);
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(control, new Attribute[] { BrowsableAttribute.Yes }))
			{
				// Only browsable, writable properties that can be parsed back from a string
				// qualify; ID is written separately above.
				if (property.IsReadOnly || property.Name == "ID" || !property.Converter.CanConvertFrom(typeof(string)))
					continue;
				string text = GetText(property, control);
				if (text == null)
					continue;
				// A property is written when it was explicitly set, when no default exists, or
				// when its text differs from the default's. For example, a property that was set
				// to its default value is still written.
				if (set.Contains(property.Name) || fresh == null || text != GetText(property, fresh))
					element.SetAttribute(property.Name, text);
			}
			foreach (string name in set)
			{
				// A name like Outer-Inner denotes a subproperty: the text of Inner on Outer's
				// value is written under the dashed name. Names that start with a dash are
				// skipped, and only the first two segments are read.
				if (name.IndexOf('-') > 0)
				{
					string[] path = name.Split('-');
					PropertyDescriptor outer = TypeDescriptor.GetProperties(control).Find(path[0], true);
					object owner = outer == null ? null : outer.GetValue(control);
					PropertyDescriptor inner = owner == null ? null : TypeDescriptor.GetProperties(owner).Find(path[1], true);
					string text = inner == null ? null : GetText(inner, owner);
					if (!String.IsNullOrEmpty(text))
						element.SetAttribute(name, text);
				}
			}
			WebControl webControl = control as WebControl;
			if (webControl != null)
				foreach (string key in webControl.Attributes.Keys)
					element.SetAttribute(key, webControl.Attributes[key]);
			if (asControl != null)
				element.SetAttribute("runat", "server");

			// List wrappers and menu item lists are created unprefixed in the context's default
			// namespace, which IsItem later relies on to recognize item tags.
			string defaultNs = context.GetNamespaceOfPrefix(string.Empty);
			Toolbar toolbar = control as Toolbar;
			if (toolbar != null)
			{
				AddItems(element, "ToolbarItems", toolbar.ToolbarItems, setProperties, defaultNs);
				AddItems(element, "BuddyControls", toolbar.BuddyControls, setProperties, defaultNs);
			}
			if (control is MapResourceManager)
				AddItems(element, "ResourceItems", ((MapResourceManager)control).ResourceItems, setProperties, defaultNs);
			if (control is GeocodeResourceManager)
				AddItems(element, "ResourceItems", ((GeocodeResourceManager)control).ResourceItems, setProperties, defaultNs);
			if (control is GeoprocessingResourceManager)
				AddItems(element, "ResourceItems", ((GeoprocessingResourceManager)control).ResourceItems, setProperties, defaultNs);
			Navigation navigation = control as Navigation;
			if (navigation != null && navigation.DisplayCharacter != null && !String.IsNullOrEmpty(navigation.DisplayCharacter.FontName))
			{
				XmlElement character = doc.CreateElement("DisplayCharacter", defaultNs);
				character.SetAttribute("CharacterIndex", navigation.DisplayCharacter.CharacterIndex.ToString());
				character.SetAttribute("FontName", navigation.DisplayCharacter.FontName);
				element.AppendChild(character);
			}
			Menu menu = control as Menu;
			if (menu != null && menu.Items.Count > 0)
				element.AppendChild(CreateMenuItems(doc.CreateElement("Items", defaultNs), menu.Items, setProperties, context));
			return element;
		}

		private static void AddItems(XmlElement element, string name, IList items, ControlPropertiesCollection setProperties, string defaultNs)
		{
			// An empty list adds no wrapper element at all.
			if (items.Count == 0)
				return;
			XmlElement list = element.OwnerDocument.CreateElement(name, defaultNs);
			element.AppendChild(list);
			for (int i = 0; i < items.Count; i++)
			{
				// Each item is serialized like a control, with its index as the instance number
				// for the set-property lookup; items that yield no tag are skipped.
				XmlElement item = CreateControlElement(element, items[i], i, setProperties);
				if (item != null)
					list.AppendChild(item);
			}
		}

		private static XmlElement CreateMenuItems(XmlElement parent, MenuItemCollection items, ControlPropertiesCollection setProperties, XmlElement context)
		{
			foreach (MenuItem item in items)
			{
				// Each menu item becomes an asp MenuItem whose children are its own child items,
				// built recursively; Value is written only when it differs from Text.
				XmlElement element = context.OwnerDocument.CreateElement(context.GetPrefixOfNamespace(AspxXmlHelper.AspNamespace), "MenuItem", AspxXmlHelper.AspNamespace);
				if (!String.IsNullOrEmpty(item.Text))
					element.SetAttribute("Text", item.Text);
				if (!String.IsNullOrEmpty(item.NavigateUrl))
					element.SetAttribute("NavigateUrl", item.NavigateUrl);
				if (!String.IsNullOrEmpty(item.Value) && item.Value != item.Text)
					element.SetAttribute("Value", item.Value);
				parent.AppendChild(CreateMenuItems(element, item.ChildItems, setProperties, context));
			}
			return parent;
		}

		private static string GetText(PropertyDescriptor property, object owner)
		{
			// Any failure reading or converting the value yields null, which callers treat as a
			// property to skip.
			try
			{
				object value = property.GetValue(owner);
				return value == null ? null : property.Converter.ConvertToInvariantString(value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static XmlElement FindTarget(XmlDocument pageDocument, XmlElement source, List<XmlElement> matched)
		{
			XmlElement byName = null;
			// Candidates share the source's local name and namespace anywhere in the page; tags
			// already claimed, nested in claimed tags, or sitting in an item list are skipped.
			foreach (XmlNode node in pageDocument.GetElementsByTagName(source.LocalName, source.NamespaceURI))
			{
				XmlElement element = (XmlElement)node;
				if (matched.Contains(element) || IsInside(element, matched) || IsItem(element))
					continue;
				// An equal ID wins at once. Two tags that both lack an ID also count as equal,
				// since GetAttribute returns an empty string for a missing attribute.
				if (element.GetAttribute("ID") == source.GetAttribute("ID"))
					return element;
				// Otherwise the first uncommented tag with that name is kept as a fallback, except
				// for asp tags, which match only by ID. For example, a model Map with ID Map1 can
				// take over a page Map with ID Map2, and UpdateElement then rewrites its ID.
				if (byName == null && source.NamespaceURI != AspxXmlHelper.AspNamespace && !IsCommented(element))
					byName = element;
			}
			return byName;
		}

		private static bool IsItem(XmlElement element)
		{
			XmlNode parent = element.ParentNode;
			// Item tags sit inside an unprefixed wrapper named like the lists that AddItems and
			// CreateControlElement write.
			return parent != null && parent.Prefix.Length == 0 && (parent.LocalName == "ToolbarItems" || parent.LocalName == "BuddyControls"
				|| parent.LocalName == "ResourceItems" || parent.LocalName == "Items");
		}

		/// <summary>
		/// Makes the element like the source in place: its attributes, and its element children
		/// one by one, keeping the text between them and the scrubber's wrappers.
		/// </summary>
		private static void UpdateElement(XmlElement target, XmlElement source)
		{
			List<XmlAttribute> stale = new List<XmlAttribute>();
			// Attributes absent from the source are removed first, except namespace declarations,
			// so the tag's prefixes stay resolvable.
			foreach (XmlAttribute attribute in target.Attributes)
				if (attribute.Prefix != "xmlns" && attribute.Name != "xmlns" && !source.HasAttribute(attribute.Name))
					stale.Add(attribute);
			foreach (XmlAttribute attribute in stale)
				target.Attributes.Remove(attribute);
			foreach (XmlAttribute attribute in source.Attributes)
				target.SetAttribute(attribute.Name, attribute.Value);

			List<XmlElement> targetChildren = GetElementChildren(target);
			List<XmlElement> sourceChildren = GetElementChildren(source);
			for (int i = 0; i < sourceChildren.Count; i++)
			{
				// Children pair by position. A matching local name and namespace, or an unprefixed
				// source child, leads to a recursive update; a mismatch replaces the target child;
				// extra source children are appended. With three target children and two source
				// children, the third target child is removed below.
				if (i < targetChildren.Count && targetChildren[i].LocalName == sourceChildren[i].LocalName && (sourceChildren[i].Prefix.Length == 0 || targetChildren[i].NamespaceURI == sourceChildren[i].NamespaceURI))
					UpdateElement(targetChildren[i], sourceChildren[i]);
				else if (i < targetChildren.Count)
					target.ReplaceChild(ImportElement(target.OwnerDocument, sourceChildren[i], target.GetNamespaceOfPrefix(string.Empty)), targetChildren[i]);
				else
					target.AppendChild(ImportElement(target.OwnerDocument, sourceChildren[i], target.GetNamespaceOfPrefix(string.Empty)));
			}
			for (int i = sourceChildren.Count; i < targetChildren.Count; i++)
				target.RemoveChild(targetChildren[i]);
		}

		private static List<XmlElement> GetElementChildren(XmlElement element)
		{
			List<XmlElement> children = new List<XmlElement>();
			foreach (XmlNode child in element.ChildNodes)
				if (child is XmlElement && !AspxXmlHelper.IsManagerSpecialNode(child))
					children.Add((XmlElement)child);
			return children;
		}

		/// <summary>
		/// A copy of the element in the document; unprefixed elements take the default namespace
		/// of the place they go to, and declarations the root makes are dropped.
		/// </summary>
		private static XmlElement ImportElement(XmlDocument doc, XmlElement source, string defaultNs)
		{
			string ns = source.Prefix.Length == 0 ? defaultNs : source.NamespaceURI;
			XmlElement element = doc.CreateElement(source.Prefix, source.LocalName, ns);
			foreach (XmlAttribute attribute in source.Attributes)
				if (attribute.Prefix != "xmlns" && attribute.Name != "xmlns")
					element.SetAttribute(attribute.Name, attribute.Value);
			foreach (XmlNode child in source.ChildNodes)
			{
				// Text, comments and other non-element nodes are copied deep as they are.
				if (child is XmlElement)
					element.AppendChild(ImportElement(doc, (XmlElement)child, defaultNs));
				else
					element.AppendChild(doc.ImportNode(child, true));
			}
			return element;
		}

		private static bool IsInside(XmlElement element, List<XmlElement> ancestors)
		{
			// Walks every ancestor, not just the parent, so a tag at any depth inside a claimed
			// tag counts.
			for (XmlNode parent = element.ParentNode; parent != null; parent = parent.ParentNode)
				if (parent is XmlElement && ancestors.Contains((XmlElement)parent))
					return true;
			return false;
		}

		private static bool IsCommented(XmlElement element)
		{
			// Relies on the wrapper structure that Comment builds.
			return element.ParentNode != null && element.ParentNode.LocalName == "esriMapElementComment";
		}

		private static void Comment(XmlElement element)
		{
			XmlDocument doc = element.OwnerDocument;
			// The wrappers take the element's default namespace and carry no prefix, matching the
			// local name IsCommented checks.
			XmlElement comment = doc.CreateElement("esriComment", element.GetNamespaceOfPrefix(string.Empty));
			XmlElement mapElementComment = doc.CreateElement("esriMapElementComment", element.GetNamespaceOfPrefix(string.Empty));
			comment.AppendChild(mapElementComment);
			// The wrapper must take the element's place before the element moves into it;
			// appending first would detach the element, leaving no child for the replace to swap.
			element.ParentNode.ReplaceChild(comment, element);
			mapElementComment.AppendChild(element);
		}

		private static void Uncomment(XmlElement element)
		{
			// Two levels up is the outer esriComment wrapper built by Comment. The element leaves
			// its inner wrapper and then replaces the whole outer wrapper, which drops both
			// wrappers.
			XmlNode comment = element.ParentNode.ParentNode;
			element.ParentNode.RemoveChild(element);
			comment.ParentNode.ReplaceChild(element, comment);
		}
	}
}
