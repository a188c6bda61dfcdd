/*
 * Loads a module's settings from the config.xml in its folder and turns them into a ManagerModule.
 * The folder is resolved against the web application root through the current HTTP context.
 * HelpTopic elements are read first and indexed by id, so that MenuItem elements read afterwards
 * can attach to them through their helpTopic attribute, wherever the topics sit in the file.
 * Display texts are looked up in the module's global resource file, and a key with no entry is
 * used as the text itself. Boolean attributes that are missing or not "true"/"false" take a
 * default chosen per attribute.
 */
namespace ESRI.ArcGIS.Manager.Framework
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Xml;

    /// <summary>
    /// Builds a module from the config.xml in the module's folder:
    /// &lt;Module headerResourceId="" resourceFileName="" initialPage="" somDependent=""
    /// cleanupUtility=""&gt; with MenuItem (id, resourceid, pageTitle, pageToLoad, display,
    /// somDependent, helpTopic), HelpTopic (id, resourceid, url, visible), HomePageLink (menuItem,
    /// resourceid, icon, priority, somDependent) and LoginActionType elements.
    /// </summary>
    public class ManagerModuleProvider : IManagerModuleProvider
    {
        /// <summary>
        /// Reads the module with the id from the config.xml in its folder.
        /// </summary>
        public IManagerModule GetManagerModule(string moduleId, string pathOfModule)
        {
            XmlDocument doc = new XmlDocument();
            // Uses HttpContext.Current, so this only works inside a request; pathOfModule is
            // joined directly after "~" and should start with "/". A missing file or malformed XML
            // throws from Load.
            doc.Load(HttpContext.Current.Server.MapPath("~" + pathOfModule + "/config.xml"));
            // If the document element is not Module, root is null and the reads and SelectNodes
            // calls below fail.
            XmlNode root = doc.SelectSingleNode("/Module");

            ManagerModule module = new ManagerModule();
            module.ID = moduleId;
            module.PathFromRoot = pathOfModule;
            module.HeaderResourceID = Utility.GetXmlAttribute(root, "headerResourceId");
            module.ResourceFileName = Utility.GetXmlAttribute(root, "resourceFileName");
            // This must run before any GetText call, because GetText reads
            // module.ResourceFileName; an absent or empty attribute falls back to
            // ManagerResources.
            if (string.IsNullOrEmpty(module.ResourceFileName))
                module.ResourceFileName = "ManagerResources";
            // Made app-relative with "~" in the same way as the config path.
            module.InitialPagePath = "~" + pathOfModule + "/" + Utility.GetXmlAttribute(root, "initialPage");
            module.SOMDependent = GetBool(root, "somDependent", false);
            module.CleanupUtilityTypeName = Utility.GetXmlAttribute(root, "cleanupUtility");

            // Index used only to link menu items; a later topic with a repeated id replaces the
            // earlier one here, while both stay in module.HelpTopics.
            Dictionary<string, HelpTopic> topics = new Dictionary<string, HelpTopic>();
            foreach (XmlNode node in root.SelectNodes("HelpTopic"))
            {
                HelpTopic topic = new HelpTopic();
                topic.TopicID = Utility.GetXmlAttribute(node, "id");
                topic.DisplayText = GetText(module, Utility.GetXmlAttribute(node, "resourceid"));
                topic.HelpLinkUrl = Utility.GetXmlAttribute(node, "url");
                topic.Visible = GetBool(node, "visible", true);
                topics[topic.TopicID] = topic;
                module.HelpTopics.Add(topic);
            }

            foreach (XmlNode node in root.SelectNodes("MenuItem"))
            {
                ManagerMenuItem item = new ManagerMenuItem();
                item.ID = Utility.GetXmlAttribute(node, "id");
                item.ResourceID = Utility.GetXmlAttribute(node, "resourceid");
                item.PageTitle = GetText(module, Utility.GetXmlAttribute(node, "pageTitle"));
                item.PageToLoad = Utility.GetXmlAttribute(node, "pageToLoad");
                item.Display = GetBool(node, "display", true);
                item.SOMDependent = GetBool(node, "somDependent", false);
                HelpTopic topic;
                // A helpTopic that matches no HelpTopic id leaves the item without a help topic.
                if (topics.TryGetValue(Utility.GetXmlAttribute(node, "helpTopic"), out topic))
                    item.HelpTopic = topic;
                module.MenuItems.Add(item);
            }

            foreach (XmlNode node in root.SelectNodes("HomePageLink"))
            {
                HomePageLink link = new HomePageLink();
                link.ModuleId = moduleId;
                link.OnClickMenuItem_id = Utility.GetXmlAttribute(node, "menuItem");
                link.DisplayText_resourceid = Utility.GetXmlAttribute(node, "resourceid");
                // The resource key is kept next to the resolved text.
                link.DisplayText = GetText(module, link.DisplayText_resourceid);
                link.IconPath = Utility.GetXmlAttribute(node, "icon");
                // Priority is kept as the raw attribute string, not parsed.
                link.Priority = Utility.GetXmlAttribute(node, "priority");
                link.SOMDependent = GetBool(node, "somDependent", false);
                module.HomePageLinks.Add(link);
            }

            // Each LoginActionType element adds its inner text, in document order.
            foreach (XmlNode node in root.SelectNodes("LoginActionType"))
                module.LoginActionTypes.Add(node.InnerText);

            return module;
        }

        /// <summary>
        /// The text of the module's resource key, or the key where the resources have none.
        /// </summary>
        private static string GetText(IManagerModule module, string resourceId)
        {
            // Null or empty keys come back unchanged, without a resource lookup.
            if (string.IsNullOrEmpty(resourceId))
                return resourceId;
            // GetGlobalResourceObject looks in the App_GlobalResources file of that name for the
            // current UI culture; a missing entry or a non-string value gives the key itself, e.g.
            // a key "Menu_Title" with no entry shows as "Menu_Title".
            return HttpContext.GetGlobalResourceObject(module.ResourceFileName, resourceId) as string ?? resourceId;
        }

        private static bool GetBool(XmlNode node, string attribute, bool defaultValue)
        {
            bool value;
            // bool.TryParse accepts "true" or "false" in any case, with surrounding white space;
            // anything else, including a missing attribute, gives defaultValue, so display="1"
            // still counts as true.
            return bool.TryParse(Utility.GetXmlAttribute(node, attribute), out value) ? value : defaultValue;
        }
    }
}
