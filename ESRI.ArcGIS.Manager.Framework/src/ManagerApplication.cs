using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Web;
using System.Web.Compilation;
using System.Diagnostics;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// This class encapsulates how modules for the application are retrieved for the current user
    /// </summary>
    public abstract class ManagerApplication
    {
        /// <summary>
        /// The list of modules to show in the module perspective for the current user
        /// </summary>
        /// <returns></returns>
        public static List<IManagerModule> GetModulesForUser()
        {
           // Modules from the configuration file are returned when their roles attribute is empty
           // or names a role of the current user.
           List<IManagerModule> modules = new List<IManagerModule>();
           foreach (IManagerModule module in GetAllManagerModules())
           {
               if (IsUserInModuleRoles(module.ID))
                   modules.Add(module);
           }
           return modules;
        }

        /// <summary>
        /// Whether the roles attribute of the first module with the id is empty or names a role of
        /// the current user; true for an id the file does not list.
        /// </summary>
        private static bool IsUserInModuleRoles(string moduleId)
        {
            string roles;
            if (moduleId == null || !_moduleRoles.TryGetValue(moduleId, out roles) || string.IsNullOrEmpty(roles))
                return true;
            System.Security.Principal.IPrincipal user = HttpContext.Current.User;
            foreach (string role in roles.Split(','))
            {
                string r = role.Trim();
                if (r == "*" || (user != null && r.Length > 0 && user.IsInRole(r)))
                    return true;
            }
            return false;
        }

        public static IManagerMenuItem FindMenuItem(string moduleId, string menuItemId)
        {
            IManagerMenuItem menuItem = null;
            IManagerModule module = FindModuleById(moduleId);
            if (module != null)
            {
                menuItem = FindMenuItemForModule(module, menuItemId);
            }

            return menuItem;
        }

        public static IManagerModule FindModuleById(string moduleId)
        {
            List<IManagerModule> modules = GetAllManagerModules();
            IManagerModule module = null;
            foreach (IManagerModule mod in modules)
            {
                // The id is matched case-insensitively and the first match wins, so with duplicate
                // ids in the file only the earlier module can be found.
                if (string.Compare(mod.ID, moduleId, true) == 0)
                {
                    module = mod;
                    break;
                }
            }

            return module;
        }

        private static IManagerMenuItem FindMenuItemForModule(IManagerModule module, string menuItemId)
        {
            IManagerMenuItem result = null;
            if (module.MenuItems != null)
            {
                foreach (IManagerMenuItem menuItem in module.MenuItems)
                {
                    if (string.Compare(menuItem.ID, menuItemId, true) == 0)
                    {
                        result = menuItem;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The ManagerConfig.xml file which has a collection of IManagerModuleProvider objects 
        /// </summary>
        private static string ModulesXmlFile = "~/Modules/ManagerConfig.xml";
        private static string ApplicationHelpTopicsString = "ManagerApplicationHelpTopics";
        private static string ApplicationLoginActionsString = "ManagerApplicationLoginActions";

        /// <summary>
        /// This method will parse the ModulesXMLFile and instantiate all the providers
        /// Each provider will create its IManagerModule object
        /// </summary>
        /// <exceptions class="FileNotFound">An exception is thrown if the modules file was not found</exception>
        public static List<IManagerModule> GetAllManagerModules()
        {
            // The module list is held in a static field for the life of the app domain, so changes
            // to ManagerConfig.xml are only seen after a restart. Two first requests can both see
            // null here and both build the list; the last assignment wins.
            if (_managerModules == null)
            {
                List<IManagerModule> managerModules = new List<IManagerModule>();
                Dictionary<string, string> moduleRoles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                string mxFile = HttpContext.Current.Server.MapPath(ModulesXmlFile);
                // Assert since we really rely on the content of the file and this one needs to be there.
                Debug.Assert(File.Exists(mxFile), "Could not find Modules.xml. Tried looking under " + mxFile); 

                XmlDocument doc = new XmlDocument();
                doc.Load(mxFile);

                XmlNodeList managerXmlModules = doc.SelectNodes("/Modules/Module");
                foreach (XmlNode managerXmlModule in managerXmlModules)
                {
                    string id = Utility.GetXmlAttribute(managerXmlModule, "id");
                    string roles = Utility.GetXmlAttribute(managerXmlModule, "roles");
                    string path = Utility.GetXmlAttribute(managerXmlModule, "path");
                    // The first module with an id gives the roles, also when its folder is missing.
                    if (!moduleRoles.ContainsKey(id))
                        moduleRoles[id] = roles;

                    // The path attribute is appended to "~", so it is expected to start with a
                    // slash, for example "/Services" maps to "~/Services". A module whose folder
                    // is missing is skipped before its provider type is ever loaded.
                    if (!Directory.Exists(HttpContext.Current.Server.MapPath("~" + path)))
                        continue; // Only display the module if it's path is valid

                    string assembly = Utility.GetXmlAttribute(managerXmlModule, "assembly");
                    string moduleProvider = Utility.GetXmlAttribute(managerXmlModule, "moduleProvider");

                    IManagerModuleProvider managerModuleProvider = null;
                    // An assembly value of "*" means the type is resolved by Type.GetType, which
                    // needs either an assembly-qualified name or a type in the calling or core
                    // assembly; any other value is used as the assembly name.
                    if (assembly.CompareTo("*") == 0)
                        managerModuleProvider = Activator.CreateInstance(Type.GetType(moduleProvider)) as IManagerModuleProvider;
                    else
                        managerModuleProvider = Activator.CreateInstance(assembly, moduleProvider).Unwrap() as IManagerModuleProvider;

                    // If the provider type cannot be created, or does not implement
                    // IManagerModuleProvider, the cast gives null and this call throws a
                    // NullReferenceException.
                    IManagerModule managerModule = managerModuleProvider.GetManagerModule(id, path);
                    // Check if this module has helptopics with empty help urls and a matching help topic mapping, set the default url
                    if (managerModule != null)
                    {
                        // loop through all the help topics
                        if (managerModule.HelpTopics != null)
                        {
                            foreach (HelpTopic ht in managerModule.HelpTopics)
                            {
                                // A url given explicitly always wins; the mapping only fills
                                // topics that have an id but no url, and an id with no mapping
                                // leaves the url empty.
                                if (string.IsNullOrEmpty(ht.HelpLinkUrl) && !string.IsNullOrEmpty(ht.TopicID))
                                {
                                    if (HelpTopicMappings.Instance.ContainsKey(ht.TopicID))
                                    {
                                        // found a match and assign the url
                                        ht.HelpLinkUrl = HelpTopicMappings.Instance[ht.TopicID];
                                    }
                                }
                            }
                        }

                        // Modules are kept in file order, and a provider that returns null simply
                        // leaves its module out.
                        managerModules.Add(managerModule);
                    }
                }

                _moduleRoles = moduleRoles;
                _managerModules = managerModules;
            }

            return _managerModules;
        }

        private static List<IManagerModule> _managerModules = null;
        private static Dictionary<string, string> _moduleRoles = null;

        /// <summary>
        /// This method will parse the ModulesXMLFile and instantiate all the help topics for this application
        /// </summary>
        public static List<IHelpTopic> GetManagerApplicationHelpTopics()
        {
            // The help topics are cached in Application state for all users, so the file is read
            // once per application until that entry is cleared.
            if (HttpContext.Current.Application[ApplicationHelpTopicsString] == null)
            {
                XmlDocument doc = new XmlDocument();

                string mxFile = HttpContext.Current.Server.MapPath(ModulesXmlFile);
                if (!File.Exists(mxFile))
                {
                    throw new ApplicationException(string.Format("Could not find Modules.xml. I looked under {0}. Please check if it exists.", mxFile));
                }

                doc.Load(mxFile);

                List<IHelpTopic> helpTopics = new List<IHelpTopic>();

                XmlNodeList helpTopicNodeList = doc.SelectNodes("/Modules/HelpTopics/HelpTopic");
                foreach (XmlNode helpTopicNode in helpTopicNodeList)
                {
                    HelpTopic helpTopic = new HelpTopic();
                    helpTopic.TopicID = Utility.GetXmlAttribute(helpTopicNode, "id");
                    string resourceID = Utility.GetXmlAttribute(helpTopicNode, "resourceid");
                    // When the resource key has no entry in ManagerResources, the resource id
                    // itself is shown as the display text.
                    helpTopic.DisplayText = HttpContext.GetGlobalResourceObject("ManagerResources", resourceID) as string;
                    helpTopic.DisplayText = helpTopic.DisplayText ?? resourceID;
                    helpTopic.HelpLinkUrl = Utility.GetXmlAttribute(helpTopicNode, "url");

                    // Check if this helptopic has a matching help topic mapping, set the default url
                    if (string.IsNullOrEmpty(helpTopic.HelpLinkUrl) && !string.IsNullOrEmpty(helpTopic.TopicID))
                    {
                        if (HelpTopicMappings.Instance.ContainsKey(helpTopic.TopicID))
                        {
                            // found a match and assign the url
                            helpTopic.HelpLinkUrl = HelpTopicMappings.Instance[helpTopic.TopicID];
                        }
                    }

                    bool visible;
                    // Visible is only set when the attribute parses as a boolean; a missing or
                    // invalid value leaves the HelpTopic default in place.
                    if (Boolean.TryParse(Utility.GetXmlAttribute(helpTopicNode, "visible"), out visible))
                    {
                        helpTopic.Visible = visible;
                    }

                    helpTopics.Add(helpTopic);
                }

                HttpContext.Current.Application[ApplicationHelpTopicsString] = helpTopics;
            }

            return HttpContext.Current.Application[ApplicationHelpTopicsString] as List<IHelpTopic>;
        }

        /// <summary>
        /// Helper method to find the Module Provider instance from the module Id
        /// </summary>
        /// <exceptions class="FileNotFound">An exception is thrown if the modules file was not found</exception>
        private static IManagerModuleProvider GetManagerModuleProvider(string moduleId)
        {
            string mxFile = HttpContext.Current.Server.MapPath(ModulesXmlFile);
            // Assert since we really rely on the content of the file and this one needs to be there.
            Debug.Assert(File.Exists(mxFile), "Could not find Modules.xml. Tried looking under " + mxFile);

            XmlDocument doc = new XmlDocument();
            doc.Load(mxFile);

            // The module id is placed inside quotes in the XPath, so an id that contains an
            // apostrophe produces an invalid expression.
            string moduleXPath = string.Format("Modules/Module[@id='{0}']", moduleId);
            XmlNode moduleNode = doc.SelectSingleNode(moduleXPath);
            // When no module has this id, moduleNode is null and is still passed to
            // GetXmlAttribute below, since Debug.Assert does nothing in release builds.
            Debug.Assert(moduleNode != null);

            string assembly = Utility.GetXmlAttribute(moduleNode, "assembly");
            string moduleProvider = Utility.GetXmlAttribute(moduleNode, "moduleProvider");

            IManagerModuleProvider managerModuleProvider = null;
            if (assembly.CompareTo("*") == 0)
                managerModuleProvider = Activator.CreateInstance(Type.GetType(moduleProvider)) as IManagerModuleProvider;
            else
                managerModuleProvider = Activator.CreateInstance(assembly, moduleProvider).Unwrap() as IManagerModuleProvider;

            return managerModuleProvider;
        }

        /// <summary>
        /// Gets a list of Login Action types that are possible in the administrator. 
        /// </summary>
        /// <returns>A list of LogIn actions objects</returns>
        public static IEnumerable<ILogInActions> GetLoginActions()
        {
            // create all the standard log in actions first
            List<ILogInActions> standardActions = CreateObjects<ILogInActions>(GetBaseLoginActions());
            // This is an iterator, so no XML is read and no object is created until the caller
            // starts enumerating, and the standard actions are always yielded before any module
            // action.
            if (standardActions != null)
                foreach (ILogInActions loginAction in standardActions)
                    yield return loginAction;

            // then create all the actions from the modules
            List<IManagerModule> modules = GetModulesForUser();
            foreach (IManagerModule m in modules)
            {
                List<ILogInActions> loginActions = CreateObjects<ILogInActions>(m.LoginActionTypes);
                if (loginActions != null)
                    foreach (IModuleLogInActions moduleLoginAction in loginActions)
                        yield return moduleLoginAction;
            }
        }

        /// <summary>
        /// This method will parse the ModulesXMLFile and instantiate all the login actions for this application
        /// </summary>
        private static List<string> GetBaseLoginActions()
        {
            // The base login action type names are cached in Application state in the same way as
            // the help topics, and they are shared by all requests.
            if (HttpContext.Current.Application[ApplicationLoginActionsString] == null)
            {
                XmlDocument doc = new XmlDocument();

                string mxFile = HttpContext.Current.Server.MapPath(ModulesXmlFile);
                if (!File.Exists(mxFile))
                {
                    throw new ApplicationException(string.Format("Could not find Modules.xml. I looked under {0}. Please check if it exists.", mxFile));
                }

                doc.Load(mxFile);

                List<string> loginActions = new List<string>();

                XmlNodeList loginActionTypesNodes = doc.SelectNodes("/Modules/LoginActionTypes/LoginActionType");
                foreach (XmlNode loginActionTypesNode in loginActionTypesNodes)
                {
                    // Empty LoginActionType elements are skipped, so a blank entry in the file
                    // does not reach CreateObjects.
                    if (!string.IsNullOrEmpty(loginActionTypesNode.InnerText))
                    {
                        loginActions.Add(loginActionTypesNode.InnerText);
                    }
                }

                HttpContext.Current.Application[ApplicationLoginActionsString] = loginActions;
            }

            return HttpContext.Current.Application[ApplicationLoginActionsString] as List<string>;
        }

        /// <summary>
        /// Instantiate a bunch of objects of the type specified
        /// </summary>
        private static List<T> CreateObjects<T>(List<string> objectTypes) where T : class
        {
            if (objectTypes != null && objectTypes.Count > 0)
            {
                List<T> actions = new List<T>();
                foreach (string typeName in objectTypes)
                {
                    // In the case of optional login actions, the type instantiated may not be available at compile time
                    // Hence, use the BuildManager which loads all "App_SubCode_*" assemblies before creating the type
                    Type type = BuildManager.GetType(typeName, false, true);
                    if (type != null)
                    {
                        // A type that loads but does not implement T also comes back as null from
                        // the "as" cast and is dropped without an error.
                        T action = Activator.CreateInstance(type) as T;
                        if (action != null)
                            actions.Add(action);
                    }
                }

                return actions;
            }
            // Null rather than an empty list is returned for a null or empty input, so every
            // caller has to check for null before looping.
            return null;
        }
    }
}
