/*
 * Reads an ASP.NET page that uses ADF web controls and builds an ADFWebPage model from it.
 * BuildSiteModelFromAspxFile turns the .aspx file into an XML document and merges the page's
 * registered tag prefixes with those from web.config. GetADFWebPageFromXmlDocument then runs one
 * XPath lookup per control kind and turns each matching node into a control object through
 * AspxXmlHelper.CreateInstanceOfWebControl. Every creation call receives the same
 * ControlPropertiesCollection owned by the model being built. Nodes with an ancestor named
 * esriComment or esriXmlComment are treated as commented-out markup, and most single-control
 * lookups skip them.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.Manager.Framework;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Holds only static members, so it acts as a stateless namespace for the parsing routines;
	/// nothing is kept between calls.
	/// </summary>
	public abstract class ADFWebPageParser
	{
		/// <summary>
		/// The file is read twice: once through the XML conversion and once as raw text. The raw
		/// text is needed because the tag prefix registrations are read from the page source, not
		/// from the converted XML.
		/// </summary>
		public static ADFWebPage BuildSiteModelFromAspxFile(
			string filePath,
			string esriTagPrefix,
			TagPrefixCollection webConfigTagPrefixes)
		{
			// The web.config prefixes are passed to the conversion so that control elements with
			// those prefixes can be given namespaces in the resulting XML.
			string sXmlContent = AspxXmlHelper.ConvertAspxFileToValidXml(filePath, webConfigTagPrefixes);

			XmlDocument xDoc = new XmlDocument();
			// Whitespace is kept, so element child lists also contain whitespace text nodes. This
			// is why every loop below filters on XmlNodeType.Element before creating a control.
			xDoc.PreserveWhitespace = true;
			xDoc.LoadXml(sXmlContent);

			// Prefixes registered in the page come first. The web.config prefixes are merged in
			// afterwards, so both sources are available when a node's namespace is resolved to a
			// type.
			string sAspxFileContent = AspxXmlHelper.GetAspxFileContents(filePath);
			TagPrefixCollection tgfRegCollection = TagPrefixHelper.GetRegisteredTagPrefixes(sAspxFileContent);

			tgfRegCollection.IncorporateAdditionalTagPrefixes(webConfigTagPrefixes);

			return GetADFWebPageFromXmlDocument(xDoc, esriTagPrefix, tgfRegCollection);
		}

		/// <summary>
		/// Fills each model property from the XML in a fixed order. The Map and the
		/// MapResourceManagers must both exist before the first manager is linked to the Map.
		/// Single controls use the first match in document order; when that first match is
		/// commented out, the control stays null, even if a later copy exists.
		/// </summary>
		public static ADFWebPage GetADFWebPageFromXmlDocument(
			XmlDocument xDoc,
			string esriTagPrefix,
			TagPrefixCollection tagPrefixes)
		{
			// The namespace manager must map the esri tag prefix and "asp"; otherwise the XPath
			// queries below cannot resolve their prefixes.
			XmlNamespaceManager nmsmgr = AspxXmlHelper.CreateNsMgr(xDoc);
			// Each creation call below receives this model's SetProperties collection, so every
			// control is built against the same collection.
			ADFWebPage remoteSiteModel = new ADFWebPage();

			// Gather information for top level ADF Web Controls

			// Map
			remoteSiteModel.Map = GetControlFromXmlDocument("Map", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as Map;

			// Map - Resources
			remoteSiteModel.PrimaryMapResource = GetPrimaryMapResource(xDoc, nmsmgr, esriTagPrefix);
			// The initial extent comes from the Map element's Extent attribute.
			remoteSiteModel.MapInitialExtent = GetMapInitialExtent(xDoc, nmsmgr, esriTagPrefix);
			// The full extent is not taken from the Map element. It comes from the Configuration
			// attribute of a toolbar Command named MapFullExtent.
			remoteSiteModel.MapFullExtent = GetMapFullExtent(xDoc, nmsmgr, esriTagPrefix);

			// Magnifier
			remoteSiteModel.Magnifier = GetControlFromXmlDocument("Magnifier", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as Magnifier;

			// MapTips
			remoteSiteModel.MapTips = GetControlFromXmlDocument("MapTips", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as MapTips;

			// OverviewMap
			remoteSiteModel.OverviewMap = GetControlFromXmlDocument("OverviewMap", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as OverviewMap;

			// ScaleBar
			remoteSiteModel.ScaleBar = GetControlFromXmlDocument("ScaleBar", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as ScaleBar;

			// TOC
			remoteSiteModel.Toc = GetControlFromXmlDocument("Toc", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as Toc;

			// ZoomLevel
			remoteSiteModel.ZoomLevel = GetControlFromXmlDocument("ZoomLevel", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as ZoomLevel;

			// MapCopyrightText
			remoteSiteModel.MapCopyrightText = GetControlFromXmlDocument("MapCopyrightText", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as MapCopyrightText;

			// ZoomToScale
			remoteSiteModel.ZoomToScale = GetControlFromXmlDocument("ZoomToScale", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as ZoomToScale;

			// Title
			remoteSiteModel.PageTitle = GetPageTitleLabelFromXmlDocument(xDoc, nmsmgr, tagPrefixes, remoteSiteModel.SetProperties);

			// Navigation Control
			remoteSiteModel.Navigation = GetNavigationControlFromXmlDocument(xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// MapResourceManager Control(s)
			remoteSiteModel.MapResourceManagers = GetMapResourceManagerControlsFromXmlDocument(
				xDoc, nmsmgr, esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// Assign the first instance of a MapResourceManager that comes back from our call above,
			// when the page has a map and a manager

			if (remoteSiteModel.Map != null && remoteSiteModel.MapResourceManagers.Count > 0)
				remoteSiteModel.Map.MapResourceManagerInstance = remoteSiteModel.MapResourceManagers[0];

			// GeocodeResourceManager
			remoteSiteModel.GeocodeResourceManager = GetGeocodeResourceManagerControlFromXmlDocument(
				xDoc, nmsmgr, esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// GeoprocessingResourceManager
			remoteSiteModel.GeoprocessingResourceManager = GetGeoprocessingResourceManagerControlFromXmlDocument(
				xDoc, nmsmgr, esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// Toolbar Control
			remoteSiteModel.Toolbar = GetToolbarFromXmlDocument(xDoc, nmsmgr, esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// TaskManager
			remoteSiteModel.TaskManager = GetTaskManagerFromXmlDocument(xDoc, nmsmgr, esriTagPrefix, tagPrefixes, remoteSiteModel.SetProperties);

			// TaskResults
			remoteSiteModel.TaskResults = GetControlFromXmlDocument("TaskResults", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, remoteSiteModel.SetProperties) as TaskResults;

			// Tasks
			remoteSiteModel.TaskInfos = GetTasksFromXmlDocument(xDoc, nmsmgr, esriTagPrefix, tagPrefixes);

			// Web Map App Links (TitleMenu)
			remoteSiteModel.WebMapAppLinksMenu = GetWebLinksMenuFromXmlDocument(xDoc, nmsmgr, tagPrefixes, remoteSiteModel.SetProperties);

			// Hover Expanders
			bool ignoreEnclosingComments = (xDoc.DocumentElement.LocalName.CompareTo("ADFWebControls") == 0);
			// When the root element is ADFWebControls, the flag is true, and hover and dock
			// extenders are kept even if they sit inside a comment marker. For any other root,
			// commented-out extenders are dropped.
			remoteSiteModel.HoverExpandExtenders = GetHoverExpandersFromXmlDocument(xDoc, nmsmgr, esriTagPrefix, tagPrefixes,
				ignoreEnclosingComments, remoteSiteModel.SetProperties);

			// Dock Extenders
			remoteSiteModel.DockExtenders = GetDockExtendersFromXmlDocument(xDoc, nmsmgr, esriTagPrefix, tagPrefixes,
				ignoreEnclosingComments, remoteSiteModel.SetProperties);

			// Properties whose controls were not found are left null, except PageTitle, which is
			// never null, and the list properties, which are at worst empty.
			return remoteSiteModel;
		}

		/// <summary>
		/// Looks for the title label under its older ID first and, if absent, under the newer
		/// shadow label ID.
		/// </summary>
		private static Label GetPageTitleLabelFromXmlDocument(
			XmlDocument xDoc,
			XmlNamespaceManager nmsmgr,
			TagPrefixCollection tagPrefixes,
			ControlPropertiesCollection setProperties)
		{
			// The caller receives this empty Label whenever no title node is found or the node is
			// commented out. A null result comes only from the cast when the created object is not
			// a Label.
			Label pageTitle = new Label();
			XmlNode pgTitleNode = xDoc.SelectSingleNode("//asp:Label[@ID='PageTitle']", nmsmgr);

			// Starting with 9.3, PageTitle is now MapViewer_TitleTextShadowLabel,
			// therefore check for either

			if (pgTitleNode == null)
			{
				pgTitleNode = xDoc.SelectSingleNode("//asp:Label[@ID='MapViewer_TitleTextShadowLabel']", nmsmgr);
			}

			// A commented-out PageTitle node does not trigger the fallback search, because the
			// fallback runs only when the first query finds nothing at all.
			if (pgTitleNode != null && !IsControlNodeWithinComments(xDoc, pgTitleNode))
			{
				pageTitle = AspxXmlHelper.CreateInstanceOfWebControl(pgTitleNode, 0, tagPrefixes, setProperties) as Label;
			}

			return pageTitle;
		}

		/// <summary>
		/// Returns an empty string, not null, when the Map is absent, commented out or has no
		/// PrimaryMapResource attribute.
		/// </summary>
		private static string GetPrimaryMapResource(XmlDocument xDoc, XmlNamespaceManager nmsmgr, string tagPrefix)
		{
			XmlNode mapControl = xDoc.SelectSingleNode(string.Format("//{0}:Map", tagPrefix), nmsmgr);

			if ((mapControl != null) && !IsControlNodeWithinComments(xDoc, mapControl))
			{
				if (mapControl.Attributes["PrimaryMapResource"] != null)
					return mapControl.Attributes["PrimaryMapResource"].Value;
			}

			return string.Empty;
		}

		/// <summary>
		/// Parses the Map's Extent attribute with the envelope TypeConverter using invariant
		/// culture, so decimal points in the attribute do not depend on the server locale. An empty
		/// or missing attribute yields null.
		/// </summary>
		private static Envelope GetMapInitialExtent(XmlDocument xDoc, XmlNamespaceManager nmsmgr, string tagPrefix)
		{
			XmlNode mapControl = xDoc.SelectSingleNode(string.Format("//{0}:Map", tagPrefix), nmsmgr);

			if ((mapControl != null) && !IsControlNodeWithinComments(xDoc, mapControl))
			{
				if (mapControl.Attributes["Extent"] != null)
				{
					string sExtent = mapControl.Attributes["Extent"].Value;
					if (!string.IsNullOrEmpty(sExtent))
					{
						EnvelopeConverter tc = new EnvelopeConverter();
						// The "as" cast gives null if the converter returns something other than
						// an Envelope.
						return tc.ConvertFromInvariantString(sExtent) as Envelope;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans every Command element in document order and returns the envelope from the first
		/// one that is not commented out, is named MapFullExtent in any letter case, and has a
		/// non-empty Configuration. Any exception, such as an unparsable Configuration string, is
		/// swallowed and the result is null, so a bad full extent never stops the page from
		/// loading.
		/// </summary>
		private static Envelope GetMapFullExtent(XmlDocument xDoc, XmlNamespaceManager nmsmgr, string tagPrefix)
		{
			try
			{
				XmlNodeList toolbarButtonNodes = xDoc.SelectNodes(string.Format("//{0}:Command", tagPrefix), nmsmgr);
				if (toolbarButtonNodes != null)
				{
					foreach (XmlNode buttonNode in toolbarButtonNodes)
					{
						if ((buttonNode != null) && !IsControlNodeWithinComments(xDoc, buttonNode))
						{
							// The name test is case-insensitive, so "mapfullextent" also matches.
							// A matching Command with an empty Configuration is passed over and
							// the scan continues with later Commands.
							if ((buttonNode.Attributes["Name"] != null && string.Compare(buttonNode.Attributes["Name"].Value, "MapFullExtent", true) == 0) &&
								(buttonNode.Attributes["Configuration"] != null))
							{
								string sExtent = buttonNode.Attributes["Configuration"].Value;
								if (!string.IsNullOrEmpty(sExtent))
								{
									EnvelopeConverter tc = new EnvelopeConverter();
									return tc.ConvertFromInvariantString(sExtent) as Envelope;
								}
							}
						}
					}
				}
			}
			catch
			{ }
			return null;
		}

		/// <summary>
		/// Collects every HoverExpandExtender node through GetControlsFromXmlDocument and keeps
		/// only the results that really are HoverExpandExtender objects. Nulls and other types are
		/// dropped, so the list may be shorter than the node count.
		/// </summary>
		private static List<HoverExpandExtender> GetHoverExpandersFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes,
			bool ignoreEnclosingComments,
			ControlPropertiesCollection setProperties)
		{
			List<HoverExpandExtender> hoverExpandExtenders = new List<HoverExpandExtender>();

			List<object> controls = GetControlsFromXmlDocument("HoverExpandExtender", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, ignoreEnclosingComments, setProperties);

			if (controls != null)
			{
				HoverExpandExtender hoverExpander;

				foreach (object control in controls)
				{
					hoverExpander = control as HoverExpandExtender;

					if (hoverExpander != null)
						hoverExpandExtenders.Add(hoverExpander);
				}
			}
			return hoverExpandExtenders;
		}

		/// <summary>
		/// Same filtering as the hover expanders, for DockExtender nodes. Commented-out nodes are
		/// kept only when ignoreEnclosingComments is true.
		/// </summary>
		private static List<DockExtender> GetDockExtendersFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes,
			bool ignoreEnclosingComments,
			ControlPropertiesCollection setProperties)
		{
			List<DockExtender> dockExtenders = new List<DockExtender>();

			List<object> controls = GetControlsFromXmlDocument("DockExtender", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, ignoreEnclosingComments, setProperties);

			if (controls != null)
			{
				DockExtender dockExtender;

				foreach (object control in controls)
				{
					dockExtender = control as DockExtender;

					if (dockExtender != null)
						dockExtenders.Add(dockExtender);
				}
			}
			return dockExtenders;
		}

		/// <summary>
		/// Builds the TitleMenu from the asp:Menu element with ID TitleMenu and then adds its
		/// nested menu items. Returns null if the menu is absent, commented out, or does not come
		/// back as a Menu.
		/// </summary>
		private static Menu GetWebLinksMenuFromXmlDocument(
			XmlDocument xDoc,
			XmlNamespaceManager nmsmgr,
			TagPrefixCollection tagPrefixes,
			ControlPropertiesCollection setProperties)
		{
			Menu titleMenu = null;
			XmlNode titleMenuXmlNode = xDoc.SelectSingleNode("//asp:Menu[@ID='TitleMenu']", nmsmgr);

			if (titleMenuXmlNode != null && !IsControlNodeWithinComments(xDoc, titleMenuXmlNode))
			{
				titleMenu = AspxXmlHelper.CreateInstanceOfWebControl(titleMenuXmlNode, 0, tagPrefixes, setProperties) as Menu;

				if (titleMenu != null)
				{
					XmlNode menuItemsNode = null;

					// Only the first child element named "items", matched in any letter case, is
					// used. Any later items element is ignored.
					foreach (XmlNode node in titleMenuXmlNode.ChildNodes)
					{
						if (node.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(node))
						{
							if (String.Compare(node.LocalName, "items", true) == 0)
							{
								menuItemsNode = node;
								break;
							}
						}
					}

					if (menuItemsNode != null)
					{
						// This MenuItem is a throwaway owner for the collection that
						// GetMenuItemsForNode builds. Its children are copied one by one into the
						// real menu's Items.
						MenuItem root = new MenuItem();
						MenuItemCollection items = GetMenuItemsForNode(root, menuItemsNode, tagPrefixes, setProperties);

						if (items != null)
						{
							foreach (MenuItem item in items)
							{
								titleMenu.Items.Add(item);
							}
						}
					}
				}
			}

			return titleMenu;
		}

		/// <summary>
		/// Recursively turns MenuItem elements into MenuItem objects, nesting each item's own
		/// MenuItem children under its ChildItems. Returns null only when the node has no child
		/// nodes. Because whitespace is preserved, an element containing just whitespace returns an
		/// empty collection instead.
		/// </summary>
		private static MenuItemCollection GetMenuItemsForNode(
			MenuItem mRoot,
			XmlNode node,
			TagPrefixCollection tgfColl,
			ControlPropertiesCollection setProperties)
		{
			MenuItemCollection coll = null;
			if (node.HasChildNodes)
			{
				coll = new MenuItemCollection(mRoot);
			}

			foreach (XmlNode chdNode in node.ChildNodes)
			{
				if (chdNode.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(chdNode))
				{
					if (String.Compare(chdNode.LocalName, "MenuItem", true) == 0)
					{
						// Menu items are created with instance number -1, unlike the zero-based
						// counters used for toolbar items and resources.
						MenuItem mi = AspxXmlHelper.CreateInstanceOfWebControl(chdNode, -1, tgfColl, setProperties) as MenuItem;
						if (mi != null)
						{
							// The item is added to the collection before its children are parsed.
							// The recursion then walks depth first, so a tree Root > A > A1
							// becomes Root.ChildItems = [A], with A.ChildItems = [A1].
							coll.Add(mi);

							MenuItemCollection chd = GetMenuItemsForNode(mi, chdNode, tgfColl, setProperties);

							if (chd != null)
							{
								foreach (MenuItem chdItem in chd)
								{
									mi.ChildItems.Add(chdItem);
								}
							}
						}
					}
				}
			}

			return coll;
		}

		/// <summary>
		/// Turns each element child of the first TaskManager into a TaskInfo. The task is looked up
		/// in TaskConfiguration by the element's local name and its TaskControl attribute. Elements
		/// with no matching configuration entry are skipped. The list order follows the element
		/// order in the markup.
		/// </summary>
		private static List<TaskInfo> GetTasksFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes)
		{
			List<TaskInfo> collTasks = new List<TaskInfo>();

			XmlNode taskManagerNode = xDoc.SelectSingleNode(string.Format("//{0}:TaskManager", esriTagPrefix), nmsmgr);

			if ((taskManagerNode != null) && (taskManagerNode.ChildNodes != null) && (taskManagerNode.ChildNodes.Count > 0))
			{
				collTasks.Clear();

				foreach (XmlNode node in taskManagerNode.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(node))
					{
						TagPrefix tgfPrefix = tagPrefixes.GetTagPrefixByNamespace(node.NamespaceURI);

						string strType = node.LocalName;

						// Every task element's namespace must map to a registered tag prefix. An
						// unmapped namespace aborts the whole page parse with an
						// ApplicationException.
						if (tgfPrefix == null)
							throw new System.ApplicationException("No TagPrefix found for " + strType);

						string strFullTypeName = String.Format("{0}.{1},{2}", tgfPrefix.Namespace, strType, tgfPrefix.Assembly);

						string strControl = ESRI.ArcGIS.Manager.Framework.Utility.GetXmlAttribute(node, "TaskControl");

						TaskInfo taskInfo = TaskConfiguration.FindTask(strType, strControl);

						if (taskInfo != null)
						{
							// The configured TaskInfo is cloned before the page-specific values
							// are set, so the Title, Path, Tag and TaskControl from this page are
							// written to a copy, not to the object FindTask returned.
							taskInfo = taskInfo.Clone();

							// The task's full XML markup is stored in Tag, so the original element
							// can be recovered from the model.
							taskInfo.Tag = node.OuterXml;
							taskInfo.Title = ESRI.ArcGIS.Manager.Framework.Utility.GetXmlAttribute(node, "Title");
							taskInfo.Path = ESRI.ArcGIS.Manager.Framework.Utility.GetXmlAttribute(node, "NavigationPath");

							taskInfo.TaskControl = strControl;

							collTasks.Add(taskInfo);
						}
					}
				}
			}

			return collTasks;
		}

		/// <summary>
		/// Creates only the TaskManager control itself. Resource items are not requested, so the
		/// out array stays null and is unused. The task children are read separately by
		/// GetTasksFromXmlDocument.
		/// </summary>
		private static TaskManager GetTaskManagerFromXmlDocument(XmlDocument xDoc, XmlNamespaceManager nmsmgr,
			string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			object[] resourceItems = null;

			XmlNode taskManagerNode = xDoc.SelectSingleNode(string.Format("//{0}:TaskManager", esriTagPrefix), nmsmgr);

			if (taskManagerNode != null)
			{
				return (GetResourceManagerFromXmlNode(taskManagerNode, 0, tagPrefixes, false, setProperties, out resourceItems) as TaskManager);
			}
			else
				return null;
		}

		/// <summary>
		/// Creates the first Toolbar and then replaces its ToolbarItems and BuddyControls with
		/// objects built from the matching child elements. Both child groups are found by
		/// case-insensitive local name, and a later group with the same name overrides an earlier
		/// one.
		/// </summary>
		private static Toolbar GetToolbarFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			// The toolbar control is null when it is commented out; its items are then not read.
			Toolbar toolBar = GetControlFromXmlDocument("Toolbar", xDoc, nmsmgr,
				esriTagPrefix, tagPrefixes, 0, setProperties) as Toolbar;

			XmlNode toolbarControlNode = xDoc.SelectSingleNode(string.Format("//{0}:Toolbar", esriTagPrefix), nmsmgr);
			// Returns early when the toolbar is absent or commented out; toolBar is then null, and
			// no items are read.
			if (toolbarControlNode == null || toolBar == null)
				return toolBar;

			XmlNode toolbarItemsNode = null;
			XmlNode toolbarBuddyControlsNode = null;

			// Determine nodes that contain our ToolBar items and Buddy Controls
			foreach (XmlNode node in toolbarControlNode.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(node))
				{
					if (string.Compare(node.LocalName,"ToolbarItems", true) == 0)
					{
						toolbarItemsNode = node;
					}
					else if (String.Compare(node.LocalName, "BuddyControls", true) == 0)
					{
						toolbarBuddyControlsNode = node;
					}
				}
			}

			if (toolbarItemsNode != null && toolbarItemsNode.ChildNodes != null && toolbarItemsNode.ChildNodes.Count > 0)
			{
				// Existing items are cleared only when the ToolbarItems element has child nodes,
				// so an absent ToolbarItems element keeps whatever the created toolbar already
				// holds.
				toolBar.ToolbarItems.Clear();

				int nodeCount = toolbarItemsNode.ChildNodes.Count;
				// The instance number counts only element children. For ToolbarItems containing
				// whitespace, Tool, whitespace, Command, the Tool gets instance 0 and the Command
				// gets instance 1.
				int controlInstance = 0;
				for (int i = 0; i < nodeCount; i++)
				{
					XmlNode tbItemNode = toolbarItemsNode.ChildNodes[i];

					if (tbItemNode.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(tbItemNode))
					{
						ToolbarItem tbItem = AspxXmlHelper.CreateInstanceOfWebControl(tbItemNode, controlInstance, tagPrefixes, setProperties) as ToolbarItem;

						toolBar.ToolbarItems.Add(tbItem);

						// Increment our control instance number in preparation for the next item
						controlInstance++;
					}
				}
			}

			if (toolbarBuddyControlsNode != null && toolbarBuddyControlsNode.ChildNodes != null
				 && toolbarBuddyControlsNode.ChildNodes.Count > 0)
			{
				// Buddy controls follow the same clear-and-refill rule, with their own instance
				// counter that starts again at 0.
				toolBar.BuddyControls.Clear();

				int nodeCount = toolbarBuddyControlsNode.ChildNodes.Count;
				int controlInstance = 0;
				for (int i = 0; i < nodeCount; i++)
				{
					XmlNode tbBuddyNode = toolbarBuddyControlsNode.ChildNodes[i];

					if (tbBuddyNode.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(tbBuddyNode))
					{
						BuddyControl budCtrl = AspxXmlHelper.CreateInstanceOfWebControl(tbBuddyNode, controlInstance, tagPrefixes, setProperties) as BuddyControl;

						toolBar.BuddyControls.Add(budCtrl);

						// Increment our control instance number in preparation for the next item
						controlInstance++;
					}
				}
			}

			return toolBar;
		}

		/// <summary>
		/// Creates the first Navigation control that is not commented out, then applies the
		/// CharacterIndex and FontName attributes of its first DisplayCharacter child element. A
		/// DisplayCharacter object is created if the control has none.
		/// </summary>
		private static Navigation GetNavigationControlFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			Navigation navigation = null;

			XmlNode navigationNode = xDoc.SelectSingleNode(string.Format("//{0}:Navigation", esriTagPrefix), nmsmgr);
			if (navigationNode != null && !IsControlNodeWithinComments(xDoc, navigationNode))
			{
				navigation = AspxXmlHelper.CreateInstanceOfWebControl(navigationNode, 0, tagPrefixes, setProperties) as Navigation;

				XmlNode dispCharNode = null;

				foreach (XmlNode node in navigationNode.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
					{
						if (String.Compare(node.LocalName, "DisplayCharacter", true) == 0)
						{
							dispCharNode = node;
							break;
						}
					}
				}

				if (dispCharNode != null)
				{
					if (navigation.DisplayCharacter == null)
						navigation.DisplayCharacter = new DisplayCharacter();

					string charIndex = ESRI.ArcGIS.Manager.Framework.Utility.GetXmlAttribute(dispCharNode, "CharacterIndex");
					// A non-numeric CharacterIndex makes Convert.ToInt32 throw a FormatException,
					// which propagates to the caller. An empty or missing value leaves the current
					// index unchanged.
					if (!String.IsNullOrEmpty(charIndex))
						navigation.DisplayCharacter.CharacterIndex = Convert.ToInt32(charIndex);

					string fontName = ESRI.ArcGIS.Manager.Framework.Utility.GetXmlAttribute(dispCharNode, "FontName");
					if (!String.IsNullOrEmpty(fontName))
						navigation.DisplayCharacter.FontName = fontName;
				}
			}

			return navigation;
		}

		/// <summary>
		/// Creates every MapResourceManager element in document order and fills each one's
		/// ResourceItems from its ResourceItems child. The instance counter advances only when a
		/// manager is actually created. The first manager in the list is the one later linked to
		/// the Map.
		/// </summary>
		private static List<MapResourceManager> GetMapResourceManagerControlsFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			List<MapResourceManager> controls = new List<MapResourceManager>();

			XmlNodeList mapResourceNodes = xDoc.SelectNodes(string.Format("//{0}:MapResourceManager", esriTagPrefix), nmsmgr);
			int controlInstance = 0;
			if (mapResourceNodes != null)
			{
				object[] mapResourceItems;
				foreach (XmlNode node in mapResourceNodes)
				{
					mapResourceItems = null;

					MapResourceManager mapResourceMgr = (GetResourceManagerFromXmlNode(node, controlInstance, tagPrefixes, true, setProperties, out mapResourceItems) as MapResourceManager);

					if (mapResourceMgr != null)
					{
						controls.Add(mapResourceMgr);

						// ResourceItems is replaced only when at least one item element was found,
						// so an empty ResourceItems element leaves the created manager's items
						// unchanged.
						if (mapResourceItems != null && mapResourceItems.Length > 0)
						{
							mapResourceMgr.ResourceItems.Clear();

							foreach (object mapResourceItem in mapResourceItems)
							{
								mapResourceMgr.ResourceItems.Add(mapResourceItem as MapResourceItem);
							}
						}
						controlInstance++;
					}
				}
			}

			return controls;
		}

		/// <summary>
		/// Builds only the first GeocodeResourceManager in the document. Its resource items replace
		/// the existing ones under the same non-empty rule as the map resource managers.
		/// </summary>
		private static GeocodeResourceManager GetGeocodeResourceManagerControlFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			GeocodeResourceManager gcResourceMgr = null;

			object[] geocodeResourceItems = null;

			XmlNode gcResourceManagerNode = xDoc.SelectSingleNode(string.Format("//{0}:GeocodeResourceManager", esriTagPrefix), nmsmgr);

			if (gcResourceManagerNode != null)
			{
				gcResourceMgr = (GetResourceManagerFromXmlNode(gcResourceManagerNode, 0, tagPrefixes, true, setProperties, out geocodeResourceItems) as GeocodeResourceManager);

				if (geocodeResourceItems != null && geocodeResourceItems.Length > 0)
				{
					gcResourceMgr.ResourceItems.Clear();

					foreach (object geocodeResourceItem in geocodeResourceItems)
					{
						gcResourceMgr.ResourceItems.Add(geocodeResourceItem as GeocodeResourceItem);
					}
				}
			}
			return gcResourceMgr;
		}

		/// <summary>
		/// Builds only the first GeoprocessingResourceManager, with the same non-empty replacement
		/// rule for its resource items.
		/// </summary>
		private static GeoprocessingResourceManager GetGeoprocessingResourceManagerControlFromXmlDocument(XmlDocument xDoc,
			XmlNamespaceManager nmsmgr, string esriTagPrefix, TagPrefixCollection tagPrefixes, ControlPropertiesCollection setProperties)
		{
			GeoprocessingResourceManager gpResourceMgr = null;

			object[] gpResourceItems = null;

			XmlNode gpResourceManagerNode = xDoc.SelectSingleNode(string.Format("//{0}:GeoprocessingResourceManager", esriTagPrefix), nmsmgr);

			if (gpResourceManagerNode != null)
			{
				gpResourceMgr = (GetResourceManagerFromXmlNode(gpResourceManagerNode, 0, tagPrefixes, true, setProperties, out gpResourceItems) as GeoprocessingResourceManager);

				if (gpResourceItems != null && gpResourceItems.Length > 0)
				{
					gpResourceMgr.ResourceItems.Clear();

					foreach (object gpResourceItem in gpResourceItems)
					{
						gpResourceMgr.ResourceItems.Add(gpResourceItem as GeoprocessingResourceItem);
					}
				}
			}
			return gpResourceMgr;
		}

		/// <summary>
		/// Builds the XPath "//prefix:name" (for example //esri:ScaleBar) and creates a control
		/// from the first match in document order. Returns null when there is no match or when that
		/// match lies inside a comment marker.
		/// </summary>
		private static object GetControlFromXmlDocument(string controlName,
			XmlDocument xDoc, XmlNamespaceManager nmsmgr, string tagPrefix, TagPrefixCollection tagPrefixes, int controlInstanceNumber,
			ControlPropertiesCollection setProperties)
		{
			XmlNode controlNode = xDoc.SelectSingleNode(string.Format("//{0}:{1}", tagPrefix, controlName), nmsmgr);
			if ((controlNode != null) && !IsControlNodeWithinComments(xDoc, controlNode))
			{
				return AspxXmlHelper.CreateInstanceOfWebControl(controlNode, controlInstanceNumber, tagPrefixes, setProperties);
			}
			else
				return null;
		}

		/// <summary>
		/// Unlike GetControlFromXmlDocument, this takes every match and returns a list, never null
		/// in practice, because SelectNodes returns a node list even when nothing matches.
		/// </summary>
		private static List<object> GetControlsFromXmlDocument(string controlName,
			XmlDocument xDoc, XmlNamespaceManager nmsmgr, string tagPrefix, TagPrefixCollection tagPrefixes,
			bool ignoreEnclosingComments, ControlPropertiesCollection setProperties)
		{
			List<object> controls = null;

			XmlNodeList controlNodes = xDoc.SelectNodes(string.Format("//{0}:{1}", tagPrefix, controlName), nmsmgr);

			if (controlNodes != null)
			{
				controls = new List<object>();

				int controlInstance = 0;
				foreach (XmlNode node in controlNodes)
				{
					if (!IsControlNodeWithinComments(xDoc, node) || ignoreEnclosingComments)
					{
						controls.Add(AspxXmlHelper.CreateInstanceOfWebControl(node, controlInstance, tagPrefixes, setProperties));
					}

					// The counter advances for skipped nodes too, so instance numbers stay tied to
					// position in the document. With three nodes where the second is commented
					// out, the returned controls carry instances 0 and 2.
					controlInstance++;
				}
			}

			return controls;
		}

		/// <summary>
		/// Creates the manager control from the node. When getResources is true, it also creates
		/// one object per element child of the first ResourceItems child, numbering them from 0.
		/// resourceItems stays null when resources are not requested or no ResourceItems child
		/// exists. It becomes an empty array when that child holds no elements.
		/// </summary>
		private static object GetResourceManagerFromXmlNode(
			XmlNode node, int controlInstance, TagPrefixCollection tagPrefixes, bool getResources,
			ControlPropertiesCollection setProperties, out object[] resourceItems)
		{
			object objResource = null;
			resourceItems = null;

			if (node != null)
			{
				objResource = AspxXmlHelper.CreateInstanceOfWebControl(node, controlInstance, tagPrefixes, setProperties);

				if (getResources)
				{
					XmlNode childResourceControlsNode = null;

					foreach (XmlNode chdNode in node.ChildNodes)
					{
						if (chdNode.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(chdNode))
						{
							if (String.Compare(chdNode.LocalName, "ResourceItems", true) == 0)
							{
								childResourceControlsNode = chdNode;
								break;
							}
						}
					}

					if (childResourceControlsNode != null && childResourceControlsNode.ChildNodes != null)
					{
						List<object> collResourceItems = new List<object>();

						int nodeCount = childResourceControlsNode.ChildNodes.Count;
						int ctrlInstance = 0;

						for (int i = 0; i < nodeCount; i++)
						{
							XmlNode resourceNode = childResourceControlsNode.ChildNodes[i];

							if (resourceNode.NodeType == XmlNodeType.Element && !AspxXmlHelper.IsManagerSpecialNode(resourceNode))
							{
								object resource = AspxXmlHelper.CreateInstanceOfWebControl(resourceNode, ctrlInstance, tagPrefixes, setProperties);

								collResourceItems.Add(resource);

								ctrlInstance++;
							}
						}

						resourceItems = new object[collResourceItems.Count];
						collResourceItems.CopyTo(resourceItems);
					}
				}
			}
			return objResource;
		}

		/// <summary>
		/// Walks up the ancestor chain and returns true on the first ancestor whose local name is
		/// exactly esriComment or esriXmlComment (case-sensitive). The walk ends at the document
		/// node, whose parent is null, so a node with no marked ancestor returns false.
		/// </summary>
		private static bool IsControlNodeWithinComments(XmlDocument xDoc, XmlNode node)
		{
			bool insideComment = false;
			while (node != null && node.ParentNode != null)
			{
				if (node.ParentNode.LocalName.Equals("esriComment") || node.ParentNode.LocalName.Equals("esriXmlComment"))
				{
					insideComment = true;
					break;
				}
				else
					node = node.ParentNode;
			}

			return insideComment;
		}
	}
}
