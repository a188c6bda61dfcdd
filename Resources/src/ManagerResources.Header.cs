/*
 * Exposes the strings of the Resources.ManagerResources resource set as static properties, each a
 * key lookup through one shared ResourceManager. The manager is built on the first lookup and
 * reused afterwards. Every property passes the same resourceCulture field, so setting Culture once
 * changes the language of every later lookup made through this class. The properties here cover
 * labels, prompts, button captions and status or error messages; each returns null when its key is
 * found in no culture that the manager searches.
 */
namespace Resources
{
    using System;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the ManagerResources strings: the resource manager, the culture the
    /// lookups use, and the keys that the other parts of this class do not declare.
    /// </summary>
    public partial class ManagerResources
    {
        /// <summary>
        /// Stays null until the ResourceManager property is first read; once set, it is never
        /// reassigned here.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Null by default, and a null culture passed to GetString makes the lookup use the current
        /// thread's CurrentUICulture.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// The constructor is internal and empty, so code outside this assembly cannot create
        /// instances; every member shown here is static.
        /// </summary>
        internal ManagerResources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            // The base name Resources.ManagerResources must match the resources embedded in this
            // class's own assembly, or lookups fail with MissingManifestResourceException instead
            // of returning strings.
            get
            {
                // Checked on every read; after the first read the cached manager is returned, so
                // all properties share one set of loaded resources.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("Resources.ManagerResources", typeof(ManagerResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture for all lookups through this class.
        /// </summary>
        public static CultureInfo Culture
        {
            // Returns the override as set, which is null when none has been given.
            get { return resourceCulture; }
            // Setting null hands lookups back to the thread's UI culture; any other value is used
            // as given by every later property read, on all threads.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Each property reads its key when called and caches nothing, so its value follows the
        /// current Culture; in every property here the key string equals the property name.
        /// </summary>
        public static string AltClearButton
        {
            get { return ResourceManager.GetString("AltClearButton", resourceCulture); }
        }

        public static string AltExpandImage
        {
            get { return ResourceManager.GetString("AltExpandImage", resourceCulture); }
        }

        public static string AltLegend
        {
            get { return ResourceManager.GetString("AltLegend", resourceCulture); }
        }

        /// <summary>
        /// The ArcGISServerServicesBrowser keys that follow are separate strings for one browser
        /// dialog's buttons, labels, help text and default value, each fetched on its own.
        /// </summary>
        public static string ArcGISServerServicesBrowserAdd
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserAdd", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserCancel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserCancel", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserDataSourceExists
        {
            // Message text is returned as stored; any filling in of names or values is left to the
            // caller.
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserDataSourceExists", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserIdentityOptionalLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserIdentityOptionalLabel", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserInternetDataSourceDefaultValue
        {
            // A default value for an input is looked up like any caption, so it too changes with
            // the Culture in effect.
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserInternetDataSourceDefaultValue", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserInternetDataSourceHelp
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserInternetDataSourceHelp", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserInternetDataSourceLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserInternetDataSourceLabel", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserLocalDataSourceLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserLocalDataSourceLabel", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserLocalIdentityLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserLocalIdentityLabel", resourceCulture); }
        }

        /// <summary>
        /// Only the password label is a resource here; this class never handles the password
        /// itself.
        /// </summary>
        public static string ArcGISServerServicesBrowserPasswordLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserPasswordLabel", resourceCulture); }
        }

        public static string ArcGISServerServicesBrowserUserNameLabel
        {
            get { return ResourceManager.GetString("ArcGISServerServicesBrowserUserNameLabel", resourceCulture); }
        }

        public static string ArcIMSResourceCenter
        {
            get { return ResourceManager.GetString("ArcIMSResourceCenter", resourceCulture); }
        }

        public static string ArcIMSVersion
        {
            get { return ResourceManager.GetString("ArcIMSVersion", resourceCulture); }
        }

        public static string Author
        {
            // This is the lookup for the Author key, not a value describing this class or its
            // assembly.
            get { return ResourceManager.GetString("Author", resourceCulture); }
        }

        public static string AvailableServicesPrompt
        {
            get { return ResourceManager.GetString("AvailableServicesPrompt", resourceCulture); }
        }

        /// <summary>
        /// Cancel and CancelBtn are separate keys, so their texts may differ within one culture
        /// even though both name a cancel action.
        /// </summary>
        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        public static string CancelBtn
        {
            get { return ResourceManager.GetString("CancelBtn", resourceCulture); }
        }

        public static string CannotEditSite
        {
            get { return ResourceManager.GetString("CannotEditSite", resourceCulture); }
        }

        public static string CannotNestWebApplication
        {
            get { return ResourceManager.GetString("CannotNestWebApplication", resourceCulture); }
        }

        /// <summary>
        /// The IIS name appears only in the key; the property returns the message text and does not
        /// query anything itself.
        /// </summary>
        public static string CannotQueryIIS
        {
            get { return ResourceManager.GetString("CannotQueryIIS", resourceCulture); }
        }

        public static string CheckServerAppLog
        {
            get { return ResourceManager.GetString("CheckServerAppLog", resourceCulture); }
        }

        public static string Close
        {
            get { return ResourceManager.GetString("Close", resourceCulture); }
        }

        public static string ConfiguratorExceptionMsg
        {
            get { return ResourceManager.GetString("ConfiguratorExceptionMsg", resourceCulture); }
        }

        /// <summary>
        /// Each Confirm key holds only the text of the confirmation, since the property returns a
        /// plain string.
        /// </summary>
        public static string ConfirmDeleteMsg
        {
            get { return ResourceManager.GetString("ConfirmDeleteMsg", resourceCulture); }
        }

        public static string ConfirmRemoveHost
        {
            get { return ResourceManager.GetString("ConfirmRemoveHost", resourceCulture); }
        }

        public static string ConfirmRestartMsg
        {
            get { return ResourceManager.GetString("ConfirmRestartMsg", resourceCulture); }
        }

        /// <summary>
        /// Copy is a resource key like the others; the property returns text and copies nothing.
        /// </summary>
        public static string Copy
        {
            get { return ResourceManager.GetString("Copy", resourceCulture); }
        }

        public static string MapPreview
        {
            get { return ResourceManager.GetString("MapPreview", resourceCulture); }
        }

        public static string MapServiceRequired
        {
            get { return ResourceManager.GetString("MapServiceRequired", resourceCulture); }
        }

        /// <summary>
        /// Meters and Miles are unit names only; no conversion takes place in this class.
        /// </summary>
        public static string Meters
        {
            get { return ResourceManager.GetString("Meters", resourceCulture); }
        }

        public static string MigrationFailed
        {
            get { return ResourceManager.GetString("MigrationFailed", resourceCulture); }
        }

        public static string MigrationSucceeded
        {
            get { return ResourceManager.GetString("MigrationSucceeded", resourceCulture); }
        }

        public static string Miles
        {
            get { return ResourceManager.GetString("Miles", resourceCulture); }
        }

        public static string ModePrompt
        {
            get { return ResourceManager.GetString("ModePrompt", resourceCulture); }
        }

        /// <summary>
        /// This static property named Name is the lookup for the Name key, not a name belonging to
        /// any instance.
        /// </summary>
        public static string Name
        {
            get { return ResourceManager.GetString("Name", resourceCulture); }
        }

        public static string NamePrompt
        {
            get { return ResourceManager.GetString("NamePrompt", resourceCulture); }
        }

        public static string Navigation
        {
            get { return ResourceManager.GetString("Navigation", resourceCulture); }
        }

        public static string NavigationTooltip
        {
            get { return ResourceManager.GetString("NavigationTooltip", resourceCulture); }
        }

        public static string NewFolder
        {
            get { return ResourceManager.GetString("NewFolder", resourceCulture); }
        }

        public static string NewWebApplication
        {
            get { return ResourceManager.GetString("NewWebApplication", resourceCulture); }
        }

        public static string NoAccessToConfigurationFile
        {
            get { return ResourceManager.GetString("NoAccessToConfigurationFile", resourceCulture); }
        }

        /// <summary>
        /// NoAppsLabel1 and NoAppsLabel2 are independent keys read one at a time; joining them is
        /// up to the caller.
        /// </summary>
        public static string NoAppsLabel1
        {
            get { return ResourceManager.GetString("NoAppsLabel1", resourceCulture); }
        }

        public static string NoAppsLabel2
        {
            get { return ResourceManager.GetString("NoAppsLabel2", resourceCulture); }
        }

        public static string NoConfiguratorMsg
        {
            get { return ResourceManager.GetString("NoConfiguratorMsg", resourceCulture); }
        }

        public static string NoConnectionToService
        {
            get { return ResourceManager.GetString("NoConnectionToService", resourceCulture); }
        }

        public static string NoLayersForService
        {
            get { return ResourceManager.GetString("NoLayersForService", resourceCulture); }
        }

        public static string NoSOMConnection
        {
            get { return ResourceManager.GetString("NoSOMConnection", resourceCulture); }
        }

        public static string NoneItem
        {
            get { return ResourceManager.GetString("NoneItem", resourceCulture); }
        }

        public static string NotConnectedToSOM
        {
            get { return ResourceManager.GetString("NotConnectedToSOM", resourceCulture); }
        }

        /// <summary>
        /// A single-word key is translated without any surrounding words, so its place in a
        /// sentence is fixed by the caller.
        /// </summary>
        public static string Of
        {
            get { return ResourceManager.GetString("Of", resourceCulture); }
        }

        /// <summary>
        /// Offline and Online are two keys, each read on its own rather than derived from the
        /// other.
        /// </summary>
        public static string Offline
        {
            get { return ResourceManager.GetString("Offline", resourceCulture); }
        }

        public static string Online
        {
            get { return ResourceManager.GetString("Online", resourceCulture); }
        }

        /// <summary>
        /// OverviewMap, OverviewMapDescription and OverviewMapTooltip are three separate keys for
        /// one item's title, description and tooltip.
        /// </summary>
        public static string OverviewMap
        {
            get { return ResourceManager.GetString("OverviewMap", resourceCulture); }
        }

        public static string OverviewMapDescription
        {
            get { return ResourceManager.GetString("OverviewMapDescription", resourceCulture); }
        }

        public static string OverviewMapTooltip
        {
            get { return ResourceManager.GetString("OverviewMapTooltip", resourceCulture); }
        }

        public static string PathPrompt
        {
            get { return ResourceManager.GetString("PathPrompt", resourceCulture); }
        }

        public static string Permissions
        {
            get { return ResourceManager.GetString("Permissions", resourceCulture); }
        }

        public static string PhysDirDeleted
        {
            get { return ResourceManager.GetString("PhysDirDeleted", resourceCulture); }
        }

        public static string PhysicalDirExists
        {
            get { return ResourceManager.GetString("PhysicalDirExists", resourceCulture); }
        }

        public static string PortPrompt
        {
            get { return ResourceManager.GetString("PortPrompt", resourceCulture); }
        }

        /// <summary>
        /// Like every property here, this returns null rather than throwing when the key is missing
        /// from the resource set.
        /// </summary>
        public static string PrimaryMapResourcePrompt
        {
            get { return ResourceManager.GetString("PrimaryMapResourcePrompt", resourceCulture); }
        }
    }
}
