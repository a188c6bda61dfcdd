using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Holds only static helpers for migrating and upgrading a site; status text is gathered in a
	/// shared static buffer during MigrateApplication.
	/// </summary>
	public abstract class ApplicationMigration
	{
        /// <summary>
        /// Static and not synchronized, so two migrations running at once would share and overwrite
        /// the same buffer.
        /// </summary>
        private static StringBuilder MigrateStatusText = null;

        /// <summary>
        /// Performs the application migration logic for the site, ensuring all site properties are current
        /// </summary>
        /// <param name="webSite">the site</param>
        /// <param name="webSitePhysicalPath">the physical path of the site</param>
        /// <returns></returns>
        public static void MigrateApplication(ISite webSite, string webSitePhysicalPath, out string migrateText)
        {
            // Must be created before Start, because migrate_OnMessage appends to it and would fail
            // on null.
            MigrateStatusText = new System.Text.StringBuilder();
            ESRI.ArcGIS.ADF.Web.Migration.Migrate m = new ESRI.ArcGIS.ADF.Web.Migration.Migrate(webSitePhysicalPath);
            m.OnMessage += new ESRI.ArcGIS.ADF.Web.Migration.Migrate.LogMessageEventHandler(migrate_OnMessage);
            // The ADF migration runs first, then the register tag and skin version update, so
            // messages from both end up in one report.
            m.Start();

            MigrateWebApplicationToCurrentVersion(webSitePhysicalPath);

            migrateText = MigrateStatusText.ToString();
            // Cleared after use, so any later call to migrate_OnMessage outside a migration would
            // throw.
            MigrateStatusText = null;
        }

        /// <summary>
        /// Performs the application upgrade version from 9.2 to 9.3, ensuring all site properties are current, and copies the new template contents into the site.
        /// </summary>
        /// <param name="webSite">the site</param>
        /// <param name="webSitePhysicalPath">the physical path of the site</param>
        /// <param name="templatePhysicalPath">the physical path of the 9.3 template</param>
        /// <param name="migrationReport">if generated, the physical path of the report is returned to the caller</param>
        public static void UpgradeApplication(ISite webSite, string webSitePhysicalPath, string templatePhysicalPath, out string migrationReport)
        {
            // Defaults to creating a backup of the existing files before new template content is
            // copied in.
            UpgradeApplication(webSite, webSitePhysicalPath, templatePhysicalPath, true, out migrationReport);
        }

        /// <summary>
        /// Performs the application upgrade version from 9.2 to 9.3, ensuring all site properties are current, and copies the new template contents into the site.
        /// </summary>
        /// <param name="webSite">the site</param>
        /// <param name="webSitePhysicalPath">the physical path of the site</param>
        /// <param name="templatePhysicalPath">the physical path of the 9.3 template</param>
        /// <param name="backupExistingApp">Create a backup of the existing application</param>
        /// <param name="migrationReport">if generated, the physical path of the report is returned to the caller</param>
        public static void UpgradeApplication(ISite webSite, string webSitePhysicalPath, string templatePhysicalPath, bool backupExistingApp, out string migrationReport)
        {
            // Always returned empty; the report file name from CopyWebsiteContentFiles is not
            // passed back.
            migrationReport = string.Empty;

            // get the webApplication from the web path
            ADFWebApplication webApp = new ADFWebApplication(webSitePhysicalPath);
            // The site settings are copied into a new Site object, so the caller's ISite is not
            // changed by the upgrade.
            Site siteUpgrade = new Site();
            siteUpgrade.CopyFromSite(webSite);
            webApp.Website = siteUpgrade;

            // Loading has to happen before the toolbar and controls are rebuilt, because those
            // steps read WebPage.Map, OverviewMap and Toolbar.
            webApp.LoadWebApplicationFromPhysicalPath();
            //override the alpha setting to be transparent
            if (webApp.WebPage.Navigation != null)
            {
                (webApp.WebPage.Navigation as WebControl).BackColor = Color.Transparent;
            }

            //rebuild the application toolbar
            UpdateWebApplicationToolbar(webApp);

            AddNew93ControlsToWebApplication(webApp);

            AddZoomToScaleControl(webApp);

            //set up core navigation bar actions ('Print/Save Map', 'Build a Report', 'Help')
            Menu menu = webApp.WebPage.WebMapAppLinksMenu;
            // Links are replaced only when the page has a links menu and the site map gives at
            // least one entry; otherwise the existing menu is kept.
            if (menu != null)
            {
                //parse the web.sitemap file from the original 9.2 site to generate these actions
                MenuItemCollection menuItems = GetLinksFromSiteMapFile(webSitePhysicalPath);
                if (menuItems != null && menuItems.Count > 0)
                {
                    //first clear existing entries
                    menu.DataSource = null;
                    menu.Items.Clear();

                    //add all the new entries
                    foreach (MenuItem item in menuItems)
                    {
                        menu.Items.Add(item);
                    }
                }
            }

            // do a backup of existing files
            if (backupExistingApp)
                BackupWebApplicationContents(webSitePhysicalPath);

            //copy all site specific content from the 9.3 to site
            IApplicationBuilder builder = ApplicationBuilderFactory.GetApplicationBuilder();
            // Content is copied after the backup, since the backup moves the old files out of the
            // site root.
            string reportFile = string.Empty;
            builder.CopyWebsiteContentFiles(webSitePhysicalPath, templatePhysicalPath, out reportFile);

            // might have been removed with the site files, so create it if missing
            if (!System.IO.Directory.Exists(webSitePhysicalPath + @"\App_Data"))
                System.IO.Directory.CreateDirectory(webSitePhysicalPath + @"\App_Data");

            //serialize the web application to disk
            webApp.SaveToPhysicalPath();
        }

        /// <summary>
        /// Each property set on the control is also recorded in SetProperties under index 0, so it
        /// gets written out when the page is saved.
        /// </summary>
        private static void AddZoomToScaleControl(ADFWebApplication webApp)
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale zoomToScale1 = new ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale();
            zoomToScale1.ID = "ZoomToScale1";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale),0, "ID");
            
            zoomToScale1.Height = new System.Web.UI.WebControls.Unit(28);
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale),0, "Height");

            zoomToScale1.Width = new System.Web.UI.WebControls.Unit(210);
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale),0, "Width");

            // Falls back to "Map1" when the page has no map control.
            zoomToScale1.Map = (webApp.WebPage.Map != null) ? webApp.WebPage.Map.ID : "Map1"; 
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.ZoomToScale), 0, "Map");
            webApp.WebPage.ZoomToScale = zoomToScale1;
        }

        /// <summary>
        /// Every property set here is recorded in SetProperties for control index 0, just as
        /// ZoomToScale is.
        /// </summary>
        private static void AddNew93ControlsToWebApplication(ADFWebApplication webApp)
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText mapCopyrightText1 = new ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText();

            mapCopyrightText1.ID = "MapCopyrightText1";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "ID");

            mapCopyrightText1.Height = new System.Web.UI.WebControls.Unit(15);
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Height");

            mapCopyrightText1.Font.Name = "Verdana";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Font-Name");

            mapCopyrightText1.Font.Size = new System.Web.UI.WebControls.FontUnit(8);
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Font-Size");

            mapCopyrightText1.Font.Bold = true;
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Font-Bold");

            mapCopyrightText1.ForeColor = Color.FromArgb(51, 51, 51);
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "ForeColor");

            mapCopyrightText1.Map = (webApp.WebPage.Map != null) ? webApp.WebPage.Map.ID : "Map1"; 
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Map");

            mapCopyrightText1.CalloutWindowTitleText = "Copyright";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "CalloutWindowTitleText");

            mapCopyrightText1.Text = "Copyright";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "Text");

            mapCopyrightText1.Attributes["style"] = "z-index: 1011; cursor: pointer;";
            webApp.WebPage.SetProperties.AddADFWebControlProperty(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText), 0, "style");

            webApp.WebPage.MapCopyrightText = mapCopyrightText1;

            // Dock extenders
            ESRI.ArcGIS.ADF.Web.UI.WebControls.DockExtender dockExtender4 = new ESRI.ArcGIS.ADF.Web.UI.WebControls.DockExtender();
            dockExtender4.ID = "DockExtender4";
            dockExtender4.Alignment = System.Drawing.ContentAlignment.TopRight;
            // Docks the overview map to the top right corner of the map; the IDs fall back to
            // "Map1" and "OverviewMap1".
            dockExtender4.DockControlId = (webApp.WebPage.Map != null) ? webApp.WebPage.Map.ID : "Map1"; 
            dockExtender4.TargetControlID = (webApp.WebPage.OverviewMap != null) ? webApp.WebPage.OverviewMap.ID : "OverviewMap1";
            webApp.WebPage.DockExtenders.Add(dockExtender4);
            ESRI.ArcGIS.ADF.Web.UI.WebControls.DockExtender dockExtender3 = new ESRI.ArcGIS.ADF.Web.UI.WebControls.DockExtender();
            dockExtender3.ID = "DockExtender3";
            dockExtender3.Alignment = System.Drawing.ContentAlignment.BottomLeft;
            dockExtender3.DockControlId = (webApp.WebPage.Map != null) ? webApp.WebPage.Map.ID : "Map1"; 
            dockExtender3.TargetControlID = "Copyright_Panel";
            webApp.WebPage.DockExtenders.Add(dockExtender3);

            //MapResourceManager
            ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager mapResourceManager2 = new ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager();
            mapResourceManager2.ID = "MapResourceManager2";
            webApp.WebPage.MapResourceManagers.Add(mapResourceManager2);
        }

        /// <summary>
        /// The toolbar is rebuilt from scratch and replaces the old one only if the page already
        /// has a toolbar; old items are discarded.
        /// </summary>
        private static void UpdateWebApplicationToolbar(ADFWebApplication webApp)
        {
            if (webApp.WebPage.Toolbar != null)
            {
                // The index has to go up after every item, because SetProperties keys each
                // recorded property by type and position; for example, Identify is index 8.
                int toolbarIndex = 0;

                ESRI.ArcGIS.ADF.Web.UI.WebControls.Toolbar tb = new ESRI.ArcGIS.ADF.Web.UI.WebControls.Toolbar();
                ESRI.ArcGIS.ADF.Web.UI.WebControls.InteractiveImageToolbarItem toolbarItem = null;

                //Zoom In
                toolbarItem = CreateToolbarTool(true, toolbarIndex, "MapZoomIn","DragRectangle", "esriZoomIn.png", "esriZoomIn.png", "esriZoomIn.png",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapZoomIn",
                    Resources.ManagerResources.ToolbarZoomInTooltip, Resources.ManagerResources.ToolbarZoomInTooltip, string.Empty, false, string.Empty,
                    webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Zoom Out
                toolbarItem = CreateToolbarTool(true, toolbarIndex, "MapZoomOut", "DragRectangle","esriZoomOut.png", "esriZoomOut.png", "esriZoomOut.png",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapZoomOut",
                    Resources.ManagerResources.ToolbarZoomOutTooltip, Resources.ManagerResources.ToolbarZoomOutTooltip, string.Empty, false, string.Empty,
                    webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Pan
                toolbarItem = CreateToolbarTool(true, toolbarIndex, "MapPan", "DragImage","esriPan.png", "esriPan.png", "esriPan.png",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapPan",
                    Resources.ManagerResources.ToolbarPanTooltip, Resources.ManagerResources.ToolbarPanTooltip, string.Empty, false, string.Empty,
                    webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command FullExtent
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "MapFullExtent", string.Empty,"esriZoomFullExtent.png", string.Empty, string.Empty,
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapFullExtent",
                    Resources.ManagerResources.ToolbarFullExtentTooltip, Resources.ManagerResources.ToolbarFullExtentTooltip, string.Empty, false, string.Empty,
                    webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command Map Back
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "MapBack", "ToolbarMapBack", "~/images/backward.png", "~/images/backward.png", "~/images/backward.png",
                    "", "", Resources.ManagerResources.ToolbarBackText, Resources.ManagerResources.ToolbarBackTooltip, "MapForward", true, "~/images/backward_disabled.png", webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command Map Forward
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "MapForward", "ToolbarMapForward", "~/images/forward.png", "~/images/forward.png", "~/images/forward.png", 
                    "", "", Resources.ManagerResources.ToolbarForwardText, Resources.ManagerResources.ToolbarForwardTooltip, "MapBack", true, "~/images/forward_disabled.png", webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command show go to location
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "GoToLocation", "toggleGoToLocation();", "~/images/esriGoToLocation.png", "~/images/esriGoToLocation.png", "~/images/esriGoToLocation.png",
                                                string.Empty, string.Empty, Resources.ManagerResources.ToolbarGoToLocationText, Resources.ManagerResources.ToolbarGoToLocationTooltip, string.Empty, false,
                                                string.Empty, webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command show magnifier
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "Magnifier", "toggleMagnifier();", "~/images/show-magnify.png", "~/images/show-magnify.png", "~/images/show-magnify.png",
                                                string.Empty, string.Empty, Resources.ManagerResources.ToolbarMagnifierTooltip, Resources.ManagerResources.ToolbarMagnifierTooltip, string.Empty, false,
                                                string.Empty, webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;
                
                //Tool Identify
                toolbarItem = CreateToolbarTool(true, toolbarIndex, "MapIdentify", "MapIdentifyTool()","esriIdentify.png", "esriIdentify.png", "esriIdentify.png",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls",
                    "ESRI.ArcGIS.ADF.Web.UI.WebControls.MapIdentify",
                    Resources.ManagerResources.ToolbarIdentifyTooltip, Resources.ManagerResources.ToolbarIdentifyTooltip, string.Empty, false, string.Empty,webApp.WebPage.SetProperties);

                (toolbarItem as ESRI.ArcGIS.ADF.Web.UI.WebControls.Tool).Cursor = "pointer";
                // Recorded with the same index used by CreateToolbarTool, so Cursor is saved
                // together with the item's other properties.
                webApp.WebPage.SetProperties.AddADFWebControlProperty(toolbarItem.GetType(), toolbarIndex, "Cursor");

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Tool Measure
                toolbarItem = CreateToolbarTool(true, toolbarIndex, "Measure", "startMeasure()","~/images/measure.png", "~/images/measure.png", "~/images/measure.png",
                   "",
                   "",
                    string.Empty, Resources.ManagerResources.ToolbarMeasureTooltip, string.Empty, false, string.Empty, webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                toolbarIndex++;

                //Command Overview Map Toggle
                toolbarItem = CreateToolbarTool(false, toolbarIndex, "OverviewMapToggle", "toggleOverviewMap()", "~/images/show-overview-map.png", "~/images/show-overview-map.png", "~/images/show-overview-map.png",
                    "", "", string.Empty, Resources.ManagerResources.ToolbarOverviewMapTooltip, string.Empty, false,
                    string.Empty, webApp.WebPage.SetProperties);

                tb.ToolbarItems.Add(toolbarItem);
                // Only here is the new toolbar assigned, after all eleven items have been added.
                webApp.WebPage.Toolbar = tb;
            }
        }

        /// <summary>
        /// isTool chooses an interactive Tool rather than a one-click Command. Every property
        /// assigned is recorded in setProperties under the item's type and index cnt.
        /// </summary>
        private static ESRI.ArcGIS.ADF.Web.UI.WebControls.InteractiveImageToolbarItem CreateToolbarTool(bool isTool, int cnt, string name, string clientAction, string defaultImage, string hoverImage, string selectedImage, string serverActionAssembly, string serverActionClass,
            string text, string tooltip, string buddyItem, bool disabled, string disabledImage, ControlPropertiesCollection setProperties)
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.InteractiveImageToolbarItem item = null;
            if (isTool)
                item = new ESRI.ArcGIS.ADF.Web.UI.WebControls.Tool();
            else
                item = new ESRI.ArcGIS.ADF.Web.UI.WebControls.Command();
            item.ClientAction = clientAction;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "ClientAction");
            item.DefaultImage = defaultImage;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "DefaultImage");
            item.HoverImage = hoverImage;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "HoverImage");
            item.Name = name;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "Name");
            item.SelectedImage = selectedImage;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "SelectedImage");
            item.ServerActionAssembly = serverActionAssembly;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "ServerActionAssembly");
            item.ServerActionClass = serverActionClass;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "ServerActionClass");
            item.Text = text;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "Text");
            item.ToolTip = tooltip;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "ToolTip");
            item.BuddyItem = buddyItem;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "BuddyItem");
            item.Disabled = disabled;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "Disabled");
            item.DisabledImage = disabledImage;
            setProperties.AddADFWebControlProperty(item.GetType(), cnt, "DisabledImage");
            return item;
        }

        /// <summary>
        /// The root files and each subfolder are moved into a "92ManagerBackupUpgrade" folder under
        /// the site, with ".bak" added to each file name.
        /// </summary>
        private static void BackupWebApplicationContents(string directoryPath)
        {
            // name of the subdir to backup the existing application
            string directory92upgradeName = "92ManagerBackupUpgrade";
            string backupDirectoryPath = string.Format(@"{0}\{1}", directoryPath, directory92upgradeName);

            // if the physical path and the copy path exist
            if (Directory.Exists(directoryPath))
            {
                // Running this again reuses the same backup folder, and File.Move throws if a
                // ".bak" file with that name already exists.
                if (!Directory.Exists(backupDirectoryPath))
                    Directory.CreateDirectory(backupDirectoryPath);

                // backup the root
                CopyDirectoryContents(directoryPath, backupDirectoryPath + @"\", false);

                // copy all subdirectories except for the one we just created, which would cause a recursive loop.
                string[] directories = Directory.GetDirectories(directoryPath);
                foreach (string directoryThisName in directories)
                {
                    // The name is wrapped in backslashes so it can be joined directly to the site
                    // and backup paths.
                    string directoryName = ("\\" + Path.GetFileName(directoryThisName) + "\\");

                    // check to make sure this folder isn't the folder that contains the folder
                    // that we are copying to; if it is skip it
                    if (directoryName.IndexOf(directory92upgradeName) > -1)
                        continue;

                    // else copy the directory contents to the backup path
                    Directory.CreateDirectory(backupDirectoryPath + directoryName);
                    CopyDirectoryContents(directoryPath + directoryName, backupDirectoryPath + directoryName, true);

                    // A failed delete is only logged, so the upgrade goes on even with the emptied
                    // folder left behind.
                    try
                    {
                        // delete the source files for back-up folders
                        Directory.Delete(directoryPath + directoryName, true);
                    }
                    catch (Exception exception)
                    {
                        LogManager.LogMessage(exception.Message + "\r\n" + exception.StackTrace, ESRI.ArcGIS.Manager.Framework.LogType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Files are moved, not copied, so the source folders end up empty. destDir must end in a
        /// backslash, since the file name is added to it directly.
        /// </summary>
        private static void CopyDirectoryContents(string sourceDir, string destDir, bool recursiveCopy)
        {
            // Move the files of the specified directory.
            string[] filesInDirectory = Directory.GetFiles(sourceDir);
            foreach (string file in filesInDirectory)
            {
                string fileName = Path.GetFileName(file);
                // For example, "default.aspx" becomes "default.aspx.bak" in destDir.
                string destFileName = destDir + fileName + ".bak";
                System.IO.File.Move(file, destFileName);
            }

            //get a list of subdirectories, if any
            if (recursiveCopy)
            {
                string[] subDirectories = Directory.GetDirectories(sourceDir);
                if (subDirectories.Length > 0)
                {
                    foreach (string directoryThisName in subDirectories)
                    {
                        string directoryName = (Path.GetFileName(directoryThisName) + "\\");

                        // Create a subdirectory with the same name in the target directory so that the files can be copied back over.
                        Directory.CreateDirectory(destDir + directoryName);
                        CopyDirectoryContents(directoryThisName, destDir + directoryName, true);
                    }
                }
            }
        }

        private static void migrate_OnMessage(string message)
        {
            MigrateStatusText.AppendLine(message);
        }

        private static MenuItemCollection GetLinksFromSiteMapFile(string webSitePhysicalPath)
        {
            MenuItemCollection menuItems = new MenuItemCollection();

            string siteMapFilePath = string.Format(@"{0}\web.sitemap", webSitePhysicalPath);
            if (File.Exists(siteMapFilePath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Setting XmlResolver to null stops external entities and DTDs referenced by the
                // site map from being resolved.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(siteMapFilePath);
                // Only the children of the first node under the root are read, meaning one level
                // below the top siteMapNode; deeper nodes are ignored.
                foreach (XmlNode actionNode in xmlDoc.DocumentElement.ChildNodes[0].ChildNodes)
                {
                    XmlElement element = actionNode as XmlElement;
                    if (element != null)
                    {
                        // Throws NullReferenceException when a node has no title or url attribute.
                        string title = element.Attributes["title"].Value;
                        string url = element.Attributes["url"].Value;

                        MenuItem menuItem = new MenuItem(title);
                        menuItem.NavigateUrl = url;

                        menuItems.Add(menuItem);
                    }
                }
            }

            return menuItems;
        }

        /// <summary>
        /// Finds the register tag in the specified file, and updates its version attribute to the one specified.
        /// </summary>
        /// <param name="filePath">The physical path of the file to modify</param>
        /// <param name="adfVersion">The ADF Version (9.3.1, 9.4, etc)</param>
        private static void UpdateRegisterTagPrefixVersionInFile(string filePath, string adfVersion)
        {
            // Relies on MigrateStatusText being set, so this may only be called while
            // MigrateApplication is running.
            migrate_OnMessage(String.Format("Updating register tag prefixes in '{0}' to '{1}'.", filePath, adfVersion));

            // first read the file in as text
             string fileText = string.Empty;
            using (TextReader reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
            {
                fileText = reader.ReadToEnd();
                reader.Close();
            }

            // presume the file will not be rewritten
            int index = -1;
            string fileTextRevised = fileText;
            bool registerTagFound = false;

            while (true)
            {
                // search for all occurences of the string '<%@' and continues to search until it is at the end of the page or it can't find anymore
                index = fileTextRevised.IndexOf("<%@", index + 1);
                if (index == -1)
                    break;

                // find the end of the tag
                int indexEnd = fileTextRevised.IndexOf(">", index + 1);
                if (indexEnd == -1)
                    break;

                // extract the tag
                string pageDeclaration = fileTextRevised.Substring(index, indexEnd - index + 1);
                // now test to see if this tag is a register tag
                int versionIndex = pageDeclaration.IndexOf("version=", StringComparison.InvariantCultureIgnoreCase);
                // Only Register directives for ADF assemblies that carry a version are changed;
                // other directives are left alone.
                if (pageDeclaration.IndexOf("Register", StringComparison.InvariantCultureIgnoreCase) > -1 &&
                    pageDeclaration.IndexOf("esri.arcgis.adf", StringComparison.InvariantCultureIgnoreCase) > -1 &&
                    versionIndex > -1)
                {
                    // get the index of the assignment after version=
                    versionIndex = pageDeclaration.IndexOf("=", versionIndex + 1);
                    if (versionIndex > -1)
                    {
                        // get the index of the first comma
                        int versionIndexEnd = pageDeclaration.IndexOf(",", versionIndex + 1);
                        if (versionIndexEnd > -1)
                        {
                            string adfVersionPrevious = pageDeclaration.Substring(versionIndex + 1, versionIndexEnd - (versionIndex + 1));
                            // Replace changes every occurrence of the old version text inside this
                            // directive, not only the Version value.
                            pageDeclaration = pageDeclaration.Replace(adfVersionPrevious, adfVersion);

                            migrate_OnMessage(String.Format("Updating register tag prefixes from '{0}' to '{1}'.", adfVersionPrevious, adfVersion));

                            string prePageDeclaration = fileTextRevised.Substring(0, index);
                            string postPageDeclaration = fileTextRevised.Substring(indexEnd + 1);
                            // The directive is rebuilt in place; a changed length does not affect
                            // the scan, because the next search starts from this directive's start
                            // index.
                            fileTextRevised = String.Format("{0}{1}{2}", prePageDeclaration, pageDeclaration, postPageDeclaration);

                            registerTagFound = true;
                        }
                    }
                }
            }

            // The file is rewritten only when a directive was changed, so untouched files keep
            // their timestamp and encoding.
            if (registerTagFound)
            {
                using (TextWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
                {
                    writer.Write(fileTextRevised);

                    writer.Flush();
                    writer.Close();
                } 
            }
        }

        private static void MigrateWebApplicationToCurrentVersion(string webApplicationPath)
        {
            string adfVersion = ESRI.ArcGIS.Manager.Framework.Utility.GetADFVersion();

            // update register prefix
            string indexPagePath = String.Format(@"{0}\Default.aspx", webApplicationPath);
            if (File.Exists(indexPagePath))
            {
                UpdateRegisterTagPrefixVersionInFile(indexPagePath, adfVersion);

                // generate hash for migrated web page
                IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
                // The hash is created after the register tag update, so it matches the contents of
                // the migrated page.
                validator.HashWebPage(indexPagePath, webApplicationPath);
            }

            // update skin files
            UpgradeAssemblyVersionInSkinFiles(webApplicationPath, adfVersion);
        }

        /// <summary>
        /// Only a file named Default.skin directly inside each theme folder is updated; any other
        /// skin files are skipped.
        /// </summary>
        private static void UpgradeAssemblyVersionInSkinFiles(string webPath, string adfVersion)
        {
            string themesFolderPath = webPath + @"\App_Themes";
            if (System.IO.Directory.Exists(themesFolderPath))
            {
                string[] themeDirectories = System.IO.Directory.GetDirectories(themesFolderPath);
                foreach (string themeDir in themeDirectories)
                {
                    string fileLocation = themeDir + @"\Default.skin";

                    if (System.IO.File.Exists(fileLocation))
                    {
                        UpdateRegisterTagPrefixVersionInFile(fileLocation, adfVersion);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Base class for actions.  Allows Xml serialization and Deserialization.
	/// </summary>
	[Serializable]
    public abstract class ActionBase : IXmlSerializable, ISerializable
	{
		/// <summary>
		/// The type of action, initialized in each derived actions constructor.
		/// </summary>
		protected ActionType _actionType;

		/// <summary>
		/// Property that returns the action type.
		/// </summary>
        public ActionType ActionType { get { return _actionType; } }
		/// <summary>
		/// Execute, implemented in each derived action
		/// </summary>
		/// <param name="websitePath"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public abstract bool Execute(string websitePath, out string message);
		
		/// <summary>
		/// Constructor
		/// </summary>
		public ActionBase()	{	}

        /// <summary>
        /// Constructor, for ISerializable
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ActionBase(SerializationInfo info, StreamingContext context)
		{
			// The key has to match "ActionType" in GetObjectData.
			_actionType = (ActionType)info.GetValue("ActionType", typeof(ActionType));
		}

		/// <summary>
		/// Schema, not used in this case since we're persisting to a file system.
		/// </summary>
		/// <returns></returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XmlReader, base implementation used to create from Xml data.
		/// </summary>
		/// <param name="reader"></param>
        public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			// Throws if the attribute is missing, since Enum.Parse does not accept null; the name
			// must match a member of ActionType.
			_actionType = (ActionType)Enum.Parse(typeof(ActionType), reader.GetAttribute("ActionType"));
		}

		/// <summary>
		/// XmlWriter, base implementation used to export class data to an Xml data format
		/// </summary>
		/// <param name="writer"></param>
        public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			// Written as an attribute, so ReadXml can read it while the reader is on the Action
			// start element.
			writer.WriteAttributeString("ActionType", this._actionType.ToString());
		}

		/// <summary>
		/// GetObjectData, used for ISerializable, base implementation
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ActionType", _actionType);
		}
	}
}
