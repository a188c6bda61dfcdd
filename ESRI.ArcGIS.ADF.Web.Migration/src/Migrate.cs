/*
 * Upgrades an ASP.NET web mapping site in place. Start backs up web.config and Default.aspx into a
 * backup folder under the site root, then rewrites assembly references and control tags in
 * web.config. It also overwrites script, image and code files with copies embedded in this
 * assembly, edits control markup in Default.aspx and theme skins, and rewrites Converter calls in
 * .cs and .vb files. Each helper loads its target file, changes it as text or as an XmlDocument
 * and saves it straight back, so every later step sees what the earlier ones wrote. Progress goes
 * through WriteLogMessage, which writes to the log writer that Start opens, so helpers that log
 * rely on running inside Start. The backup folder also marks a site as done: if it exists, Start
 * stops and is92Application returns false.
 */
namespace ESRI.ArcGIS.ADF.Web.Migration
{
    using System;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using System.Xml;
    using IO = System.IO;

    /// <summary>
    /// Class defines the apis that are used to migrate the future ADF asp.net web application.
    /// </summary>
    public class Migrate
    {
        /// <summary>Directory to use to back up upgraded items.</summary>
        public const string backupDir = @"\_93upgradebackup";

        /// <summary>File stream used to write log messages.</summary>
        private IO.StreamWriter logfile;

        /// <summary>Handlers attached to the message event.</summary>
        private LogMessageEventHandler messageHandler;

        /// <summary>Full physicalpath to content root web directory containing 'Default.aspx' and 'web.config'.</summary>
        private string m_WebPath;

        /// <summary>
        /// <list type="bullet">
        /// <item>Initializes a new instance of Migrate.</item>
        /// </list>
        /// </summary>
        /// <param name="physicalPath">Full physicalpath to content root web directory containing 'Default.aspx' and 'web.config'.</param>
        public Migrate(string physicalPath)
        {
            // Only the root folder's existence is checked here; whether Default.aspx and
            // web.config are present is left to the later steps, which look for each file
            // themselves.
            m_WebPath = physicalPath;
            if (!IO.Directory.Exists(m_WebPath))
            {
                // Throwing from the constructor means no instance exists for a missing folder, so
                // Start can rely on the root being there when the object was built.
                throw new IO.DirectoryNotFoundException(m_WebPath);
            }
        }

        /// <summary>
        /// Subscribers receive every message passed to WriteLogMessage, plus the already-upgraded
        /// notice from Start. The Synchronized accessors lock the instance, so concurrent add and
        /// remove calls do not lose a handler.
        /// </summary>
        public event LogMessageEventHandler OnMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Delegate combination builds a new invocation list, so a handler added twice is
                // called twice, and one remove takes off one copy.
                this.messageHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.messageHandler -= value;
            }
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Starts the upgrade process on the web site.</item>
        /// </list>
        /// </summary>
        public void Start()
        {
            // backupDir begins with a backslash, so plain concatenation names a folder directly
            // under the root. Its presence means an earlier run reached at least this point, and
            // the whole upgrade is skipped without opening a log.
            if (IO.Directory.Exists(m_WebPath + backupDir))
            {
                if (messageHandler != null)
                {
                    // Only subscribers hear this, because the log file is not open on this path
                    // and WriteLogMessage would have no writer to use.
                    messageHandler("Website already upgraded");
                }

                return;
            }

            if (!IO.Directory.Exists(m_WebPath + backupDir))
            {
                // The folder must exist before the StreamWriter below, because log.txt is created
                // inside it.
                IO.Directory.CreateDirectory(m_WebPath + backupDir);
            }

            // logfile is assigned here and used by every WriteLogMessage call in the try block.
            // The using block flushes and closes it when Start leaves, whether the steps finished
            // or one threw and was caught.
            using (logfile = new IO.StreamWriter(m_WebPath + backupDir + @"\log.txt"))
            {
                // Any exception ends the remaining steps. Files changed by earlier steps stay
                // changed, and their backups stay in the backup folder.
                try
                {
                    // is92 is read from web.config before ModifyWebConfig runs. That step rewrites
                    // each esri.arcgis reference to an installed full name, which would remove the
                    // version=9.2. text that is92Migration looks for.
                    bool is92;

                    // back up the original web.config.
                    WriteLogMessage("Backing up 'web.config' to '\\_93upgradebackup");
                    // The backup has to be taken before ModifyWebConfig and ReplaceVersionNumber
                    // rewrite web.config. CopyFile overwrites an older backup of the same name and
                    // skips a missing source without logging.
                    CopyFile(IO.Path.Combine(m_WebPath, "web.config"), IO.Path.Combine(m_WebPath + backupDir, "web.config.bak"));

                    // checks if it is a migration from 9.2.
                    is92 = is92Migration(m_WebPath);

                    // Update Web.config
                    ModifyWebConfig();

                    // Update JavaScript
                    CopyEmbeddedFile("Files.JavaScript." + (is92 ? "93_WebMapApp.js" : "WebMapApp.js"), @"JavaScript\WebMapApp.js");

                    // Update Identify tool
                    WriteLogMessage("Upgrading Identify tool...");
                    // Only one language set is copied: the C# pair when App_Code holds
                    // MapIdentify.cs, otherwise the VB pair when it holds MapIdentify.vb, and
                    // neither when the site has no identify class.
                    if (IO.File.Exists(m_WebPath + @"\App_Code\MapIdentify.cs"))
                    {
                        CopyEmbeddedFile("Files.Csharp.MapIdentify.cs", @"App_Code\MapIdentify.cs");
                        CopyEmbeddedFile("Files.Csharp.MapIdentifyControl.cs", @"App_Code\MapIdentifyControl.cs");
                    }
                    else if (IO.File.Exists(m_WebPath + @"\App_Code\MapIdentify.vb"))
                    {
                        CopyEmbeddedFile("Files.VB.MapIdentify.vb", @"App_Code\MapIdentify.vb");
                        CopyEmbeddedFile("Files.VB.MapIdentifyControl.vb", @"App_Code\MapIdentifyControl.vb");
                    }
                    
                    // The script is copied whichever branch ran, but CopyEmbeddedFile writes
                    // nothing when the site has no JavaScript folder.
                    CopyEmbeddedFile("Files.JavaScript.MapIdentify.js", @"JavaScript\MapIdentify.js");

                    // Update Callback activity indicator
                    CopyEmbeddedFile("Files.images.callbackActivityIndicator2.gif", @"images\callbackActivityIndicator2.gif");

                    // Update Measure tool
                    WriteLogMessage("Upgrading Measure tool...");
                    // The language is detected from the code-behind file, but both the .ascx
                    // markup and its code-behind are replaced, so the two stay a matching pair.
                    if (IO.File.Exists(m_WebPath + @"\Measure.ascx.cs"))
                    {
                        CopyEmbeddedFile("Files.Csharp.Measure.ascx", @"Measure.ascx");
                        CopyEmbeddedFile("Files.Csharp.Measure.ascx.cs", @"Measure.ascx.cs");
                    }
                    else if (IO.File.Exists(m_WebPath + @"\Measure.ascx.vb"))
                    {
                        CopyEmbeddedFile("Files.VB.Measure.ascx", @"Measure.ascx");
                        CopyEmbeddedFile("Files.VB.Measure.ascx.vb", @"Measure.ascx.vb");
                    }
                    
                    // These files are copied regardless of which Measure branch ran. Each one
                    // lands only if its target folder, JavaScript or images, already exists under
                    // the root.
                    CopyEmbeddedFile("Files.JavaScript.display_measure.js", @"JavaScript\display_measure.js");
                    CopyEmbeddedFile("Files.images.crosshair.png", @"images\crosshair.png");
                    CopyEmbeddedFile("Files.images.dropdown-button.png", @"images\dropdown-button.png");
                    CopyEmbeddedFile("Files.images.dismiss_solid.png", @"images\dismiss_solid.png");
                    CopyEmbeddedFile("Files.images.collapse.gif", @"images\collapse.gif");
                    CopyEmbeddedFile("Files.images.expand.gif", @"images\expand.gif");
                    CopyEmbeddedFile("Files.images.dismiss.png", @"images\dismiss.png");
                    
                    // report upgrade as complete.
                    WriteLogMessage("9.3 upgrade complete.");
                    

                    // back up the original Default.aspx.
                    WriteLogMessage("Backing up 'default.aspx' to '\\_93upgradebackup");
                    // Default.aspx is backed up just before the first step that edits it. If the
                    // site has no Default.aspx, CopyFile skips it, and each later edit of that
                    // file logs that it does not exist and moves on.
                    CopyFile(IO.Path.Combine(m_WebPath, "Default.aspx"), IO.Path.Combine(m_WebPath + backupDir, "Default.aspx.bak"));

                    // update the version number in all the pages that is 9.2.
                    WriteLogMessage("Update version number in Default.aspx and web.config.");
                    // The target version is read from the web controls assembly loaded with this
                    // tool. Version.ToString gives it as four dot-separated numbers, and every ADF
                    // reference below is moved to that value.
                    Assembly adfCoreAssembly = System.Reflection.Assembly.GetAssembly(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.Map));
                    var adfVersion = adfCoreAssembly.GetName().Version.ToString();
                    // ReplaceVersionNumber works line by line. It changes only the first version=
                    // value on each line whose text contains the name, compared
                    // case-insensitively, so one call covers every ADF assembly named on its own
                    // line.
                    ReplaceVersionNumber(IO.Path.Combine(m_WebPath, "Default.aspx"), "ESRI.ArcGIS.ADF", adfVersion);
                    ReplaceVersionNumber(IO.Path.Combine(m_WebPath, "web.config"), "ESRI.ArcGIS.ADF", adfVersion);
                    // The name test is a substring, so this pass already rewrites lines naming
                    // System.Web.Extensions.Design. The next call rewrites those lines again with
                    // the same value.
                    ReplaceVersionNumber(IO.Path.Combine(m_WebPath, "web.config"), "System.Web.Extensions", "3.5.0.0");
                    ReplaceVersionNumber(IO.Path.Combine(m_WebPath, "web.config"), "System.Web.Extensions.Design", "3.5.0.0");
                    ReplaceVersionNumber(IO.Path.Combine(m_WebPath, "web.config"), "AjaxControlToolkit", "3.0.30930.28736");

                    // App_Themes is optional. Each direct child folder that holds a Default.skin
                    // is backed up and then edited; deeper folders are not visited.
                    if (IO.Directory.Exists(IO.Path.Combine(m_WebPath, "App_Themes")))
                    {
                        WriteLogMessage("Updating Default.skin files.");
                        foreach (var themeDir in new IO.DirectoryInfo(IO.Path.Combine(m_WebPath, "App_Themes")).GetDirectories())
                        {
                            if (IO.File.Exists(IO.Path.Combine(themeDir.FullName, "Default.skin")))
                            {
                                // The backup path repeats the theme folder's name under App_Themes
                                // in the backup folder, so the skins of different themes do not
                                // overwrite each other's backups.
                                CopyFile(IO.Path.Combine(themeDir.FullName, "Default.skin"), IO.Path.Combine(m_WebPath + backupDir + @"\App_Themes\" + themeDir.Name, "Default.skin"));
                                ReplaceVersionNumber(IO.Path.Combine(themeDir.FullName, "Default.skin"), "ESRI.ArcGIS.ADF", adfVersion);
                                // With removeElement true, the old and new values are ignored.
                                // Only FindPlaceTask elements whose text before their end tag
                                // contains the word server are cut out, such as one carrying
                                // runat="server".
                                UpdateDefaultAspxElement(IO.Path.Combine(themeDir.FullName, "Default.skin"), "esriTasks:FindPlaceTask", "server", "", "", true);
                            }
                        }
                    }

                    // remove ArcWebServices from Web.config
                    WriteLogMessage("Removing ArcWeb Services.");
                    string modifyFile = IO.Path.Combine(m_WebPath, "web.config");
                    // DeleteElement matches the assembly attribute by case-insensitive substring.
                    // It removes only the first matching add element under each assemblies
                    // container, and saves the file after each removal.
                    DeleteElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.ArcWebService");
                    DeleteElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.Web.DataSources.ArcWebService");

                    // remove FindPlaceTask in Default.aspx
                    WriteLogMessage("Removing FindPlace task.");
                    modifyFile = IO.Path.Combine(m_WebPath, "Default.aspx");
                    // An empty idName makes every FindPlaceTask element match, so each one is cut
                    // out of Default.aspx, together with everything up to the end tag found for
                    // it.
                    UpdateDefaultAspxElement(modifyFile, "esriTasks:FindPlaceTask", "", "", "", true);

                    // add support assemblies for 64 bit
                    WriteLogMessage("updating for 64 bit support.");
                    modifyFile = IO.Path.Combine(m_WebPath, "web.config");
                    // This has to run before the Connection rename further down. It searches for
                    // the text "ESRI.ArcGIS.ADF.Connection," and no longer finds it once that
                    // entry has become Connection.Core.
                    Add64BitSupportAssemblies(modifyFile, adfVersion);

                    // update PageLayout
                    WriteLogMessage("updating PageLayout.");
                    modifyFile = IO.Path.Combine(m_WebPath, "Default.aspx");
                    // ReplaceText is an exact, case-sensitive replace over the whole file, so both
                    // opening and closing PageLayout tags move to the esriLayout prefix that
                    // Add64BitSupportAssemblies registers. No .bak is made because Default.aspx
                    // was backed up above.
                    ReplaceText(modifyFile, "esri:PageLayout", "esriLayout:PageLayout", false);
                    // Each call finds esri:Tool elements whose text contains the given
                    // ServerActionClass and swaps the quoted namespace inside that element only;
                    // other tools keep theirs. The surrounding quotes stop the replace from
                    // touching longer names that begin with the same text.
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageZoomIn\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageZoomOut\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PagePan\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageFullExtent\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageCenterAt\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageFullSize\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageMapZoomIn\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageMapZoomOut\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageMapPan\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageMapFullExtent\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);
                    UpdateDefaultAspxElement(modifyFile, "esri:Tool", "ServerActionClass=\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.PageMapCenterAt\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls\"", "\"ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout\"", false);

                    // update Converter to Local.Converter
                    WriteLogMessage("update ESRI.ArcGIS.ADF and ArcGISServer Converter to Local.Converter in .cs and .vb files.");
                    // The search goes only one level deep: files in the root and in its direct
                    // subfolders, other than the backup folder, are scanned, and deeper folders
                    // are not.
                    foreach (var cs in new IO.DirectoryInfo(m_WebPath).GetFiles("*.cs"))
                    {
                        UpdateConverterToConverterLocal(cs.FullName);
                    }

                    foreach (var subDirectory in new IO.DirectoryInfo(m_WebPath).GetDirectories())
                    {
                        // backupDir starts with a backslash, so it is trimmed before being
                        // compared with a bare folder name. Skipping the folder leaves backed-up
                        // copies such as Measure.ascx.cs, kept in its root, unchanged.
                        if (string.Equals(subDirectory.Name, backupDir.TrimStart('\\'), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        foreach (var csFile in subDirectory.GetFiles("*.cs"))
                        {
                            UpdateConverterToConverterLocal(csFile.FullName);
                        }
                    }

                    // The same one-level scan, with the same backup-folder exclusion, is repeated
                    // for .vb files using the same name replacements.
                    foreach (var vb in new IO.DirectoryInfo(m_WebPath).GetFiles("*.vb"))
                    {
                        UpdateConverterToConverterLocal(vb.FullName);
                    }

                    foreach (var subDirectory in new IO.DirectoryInfo(m_WebPath).GetDirectories())
                    {
                        if (string.Equals(subDirectory.Name, backupDir.TrimStart('\\'), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        foreach (var vbFile in subDirectory.GetFiles("*.vb"))
                        {
                            UpdateConverterToConverterLocal(vbFile.FullName);
                        }
                    }

                    // update ADF Connection and Core
                    modifyFile = IO.Path.Combine(m_WebPath, "web.config");
                    // The search below is an exact, case-sensitive match on the whole assembly
                    // string, so it finds the Connection entry only if its version, culture and
                    // token text equal this. Whether or not a match is found, the Core entry is
                    // inserted at the top of assemblies or right after a clear element.
                    string find_Connection = string.Format("ESRI.ArcGIS.ADF.Connection, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion);
                    var namedValue = new System.Collections.Specialized.NameValueCollection();
                    namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Connection.Core, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                    // Because deleteExisting is true, a found entry is replaced rather than kept.
                    // The exact match means the ESRI.ArcGIS.ADF lookup that follows cannot hit the
                    // Connection entry or the Core entry just written.
                    UpdateElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", find_Connection, namedValue, true);

                    modifyFile = IO.Path.Combine(m_WebPath, "web.config");
                    string find_ADF = string.Format("ESRI.ArcGIS.ADF, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion);
                    // The collection is reused, so it has to be cleared. Otherwise Add would store
                    // a second value under the assembly key, and CreateNewNode would write both
                    // values joined by a comma.
                    namedValue.Clear();
                    namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Core, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                    UpdateElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", find_ADF, namedValue, true);

                    // report upgrade as complete.
                    WriteLogMessage("10.0 upgrade complete.");
                }
                catch (Exception e)
                {
                    // Only the message text is logged. Start then returns normally, so callers
                    // learn of the failure only through the log file and OnMessage.
                    WriteLogMessage(e.Message);
                }
            }
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Adds assemblies needed to support 64 bit.</item>
        /// </list>
        /// </summary>
        /// <param name="modifyFile">Web.config file to modify.</param>
        /// <param name="adfVersion">Version of acceptable adf to add.</param>
        private void Add64BitSupportAssemblies(string modifyFile, string adfVersion)
        {
            // One collection serves every element below. Each use clears it first, so
            // CreateNewNode sees only the attributes for that element.
            var namedValue = new System.Collections.Specialized.NameValueCollection();

            // if esri.arcgis.adf then add esri.arcgis.adf.local
            if (FindElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF,", false))
            {
                // The trailing comma in the search text limits the match to the base assembly.
                // With a case-insensitive substring test, "ESRI.ArcGIS.ADF," matches
                // "ESRI.ArcGIS.ADF, Version=..." but not "ESRI.ArcGIS.ADF.Web, Version=...".
                namedValue.Clear();
                namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Local, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                // AddElement inserts without looking for an existing entry. Repeat runs on one
                // site are kept out by the backup-folder check at the start of Start.
                AddElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", namedValue);
            }

            // if esri.arcgis.adf.arcgisserver then add esri.arcgis.adf.arcgisserver.local
            if (FindElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.ArcGISServer,", false))
            {
                namedValue.Clear();
                namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.ArcGISServer.Local, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                AddElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", namedValue);
            }

            // if esri.arcgis.adf.web.datasources.arcgisserver then add esri.arcgis.adf.web.datasources.arcgisserver.local
            if (FindElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer,", false))
            {
                namedValue.Clear();
                namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                AddElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", namedValue);
            }

            // if esri.arcgis.adf.connection then add esri.arcgis.adf.connection.local
            if (FindElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.Connection,", false))
            {
                namedValue.Clear();
                namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Connection.Local, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                AddElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", namedValue);
            }

            // if esri.arcgis.adf.web.ui.webcontrols then add esri.arcgis.adf.web.ui.webcontrols.layout
            if (FindElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", "assembly", "ESRI.ArcGIS.ADF.Web.UI.WebControls,", false))
            {
                namedValue.Clear();
                namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
                // The Layout assembly is added whenever the web controls assembly is referenced,
                // because Start moves the PageLayout tag and the page tools to the Layout
                // namespace.
                AddElement(modifyFile, "configuration/system.web/compilation/assemblies", "add", namedValue);
            }

            // <add tagPrefix="esriTasks" namespace="ESRI.ArcGIS.ADF.Tasks" assembly="ESRI.ArcGIS.ADF.Tasks, Version=10.0.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86" />
            namedValue.Clear();
            // With deleteExisting false, UpdateElement keeps any controls entry whose namespace is
            // exactly this value and adds a new one only when none exists. An existing entry
            // therefore keeps its own tagPrefix and version, and nothing is added if pages has no
            // controls element.
            namedValue.Add("tagPrefix", "esriTasks");
            namedValue.Add("namespace", "ESRI.ArcGIS.ADF.Tasks");
            namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Tasks, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
            UpdateElement(modifyFile, "configuration/system.web/pages/controls", "add", "namespace", "ESRI.ArcGIS.ADF.Tasks", namedValue, false);

            // <add tagPrefix="esriEditor" namespace="ESRI.ArcGIS.ADF.ArcGISServer.Editor" assembly="ESRI.ArcGIS.ADF.ArcGISServer.Editor, Version=10.0.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86" />
            namedValue.Clear();
            namedValue.Add("tagPrefix", "esriEditor");
            namedValue.Add("namespace", "ESRI.ArcGIS.ADF.ArcGISServer.Editor");
            namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.ArcGISServer.Editor, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
            UpdateElement(modifyFile, "configuration/system.web/pages/controls", "add", "namespace", "ESRI.ArcGIS.ADF.ArcGISServer.Editor", namedValue, false);

            // <add tagPrefix="esriLayout" namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout" assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout, Version=10.0.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86" />
            namedValue.Clear();
            namedValue.Add("tagPrefix", "esriLayout");
            namedValue.Add("namespace", "ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout");
            namedValue.Add("assembly", string.Format("ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout, Version={0}, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", adfVersion));
            // Unlike the two entries above, the Layout entry is replaced even when present, so it
            // always carries adfVersion and the esriLayout prefix that Default.aspx now uses.
            UpdateElement(modifyFile, "configuration/system.web/pages/controls", "add", "namespace", "ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout", namedValue, true);
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Updates the Converter methods to Local.Converter instead of ESRI.ArcGIS.ADF.Converter.</item>
        /// </list>
        /// </summary>
        /// <param name="modifyFile">File to update.</param>
        private void UpdateConverterToConverterLocal(string modifyFile)
        {
            // Update namespaces first
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.CopyToServerContext", "ESRI.ArcGIS.ADF.Connection.Local.Converter.CopyToServerContext", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.ToRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.ToRGBColor", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Converter.ToStdFont", "ESRI.ArcGIS.ADF.Connection.Local.Converter.ToStdFont", false);
            // The short forms run after the fully qualified ones. In boundary mode the match needs
            // a non-dot character before the name, so a bare Converter.CopyToServerContext after a
            // space or parenthesis is expanded, while the Local name written above is not touched
            // again.
            RegexReplace(modifyFile, "Converter.CopyToServerContext", "ESRI.ArcGIS.ADF.Connection.Local.Converter.CopyToServerContext", true);
            RegexReplace(modifyFile, "Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", true);
            RegexReplace(modifyFile, "Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", true);
            RegexReplace(modifyFile, "Converter.FromRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.FromRGBColor", true);
            RegexReplace(modifyFile, "Converter.ToRGBColor", "ESRI.ArcGIS.ADF.Connection.Local.Converter.ToRGBColor", true);
            RegexReplace(modifyFile, "Converter.ToStdFont", "ESRI.ArcGIS.ADF.Connection.Local.Converter.ToStdFont", true);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromIEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIEnvelope", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromIPointCollection", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIPointCollection", false);
            // The trailing word boundary keeps shorter names from matching inside longer ones. For
            // example, "...Converter.FromIPoint\b" fails on "...Converter.FromIPointCollection"
            // because no boundary falls between t and C, so the order of these calls does not
            // matter.
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromIPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIPoint", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromISpatialReference", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromISpatialReference", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromMapPoints", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromMapPoints", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.FromMapPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromMapPoint", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToIEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIEnvelope", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToIGeometry", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIGeometry", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToIPointCollection", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIPointCollection", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToIPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIPoint", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToISpatialreference", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToISpatialreference", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToMapEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapEnvelope", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToMapPoints", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapPoints", false);
            RegexReplace(modifyFile, "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter.ToMapPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapPoint", false);
            RegexReplace(modifyFile, "Converter.FromIEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIEnvelope", true);
            RegexReplace(modifyFile, "Converter.FromIPointCollection", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIPointCollection", true);
            RegexReplace(modifyFile, "Converter.FromIPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromIPoint", true);
            RegexReplace(modifyFile, "Converter.FromISpatialReference", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromISpatialReference", true);
            RegexReplace(modifyFile, "Converter.FromMapPoints", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromMapPoints", true);
            RegexReplace(modifyFile, "Converter.FromMapPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.FromMapPoint", true);
            RegexReplace(modifyFile, "Converter.ToIEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIEnvelope", true);
            RegexReplace(modifyFile, "Converter.ToIGeometry", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIGeometry", true);
            RegexReplace(modifyFile, "Converter.ToIPointCollection", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIPointCollection", true);
            RegexReplace(modifyFile, "Converter.ToIPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToIPoint", true);
            RegexReplace(modifyFile, "Converter.ToISpatialreference", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToISpatialreference", true);
            RegexReplace(modifyFile, "Converter.ToMapEnvelope", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapEnvelope", true);
            RegexReplace(modifyFile, "Converter.ToMapPoints", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapPoints", true);
            RegexReplace(modifyFile, "Converter.ToMapPoint", "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter.ToMapPoint", true);
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Updates the assembly references and control tag prefix in 'web.config'.</item>
        /// </list>
        /// </summary>
        private void ModifyWebConfig()
        {
            // web.config is looked for directly under the root. Without it this step only logs and
            // returns, and Start goes on with the next step.
            if (!IO.File.Exists(m_WebPath + @"\web.config"))
            {
                WriteLogMessage("Configuration file '" + m_WebPath + @"\web.config" + "' not found.");
                return;
            }

            XmlDocument doc = new XmlDocument();
            // A null XmlResolver means the parser does not fetch external DTDs or entities that
            // the file references.
            doc.XmlResolver = null;
            // The reader decodes the file as UTF-8 and is closed straight after Load, so doc.Save
            // can overwrite the same path at the end.
            IO.StreamReader sr = new IO.StreamReader(m_WebPath + @"\web.config", System.Text.Encoding.UTF8);
            doc.Load(sr);
            sr.Close();
            // When compilation/assemblies is absent, root is null and root.SelectNodes below
            // throws. Start's catch logs the message and ends the upgrade there.
            XmlNode root = doc.SelectSingleNode("configuration/system.web/compilation/assemblies");

            // This changes only the in-memory document; the change reaches disk with the single
            // Save at the end of this method.
            ensureWebControlTagPrefix(doc);

            XmlNodeList webConfigNodes = root.SelectNodes("add");
            bool webExtensionsMissing = true;
            foreach (XmlNode node in webConfigNodes)
            {
                if (node.Attributes["assembly"] != null)
                {
                    // The test is a case-insensitive prefix, so an entry for
                    // System.Web.Extensions.Design alone already counts as present. The first hit
                    // ends the search.
                    if (node.Attributes["assembly"].Value.ToLower().StartsWith("system.web.extensions"))
                    {
                        webExtensionsMissing = false;
                        break;
                    }
                }
            }

            // webExtensionsMissing is true only when no assembly starting with
            // "system.web.extensions" is listed. In that case the referenced assembly's full name is
            // appended.
            if (webExtensionsMissing == true)
            {
                WriteLogMessage(@"Backing up 'web.config' to '\_93upgradebackup'\web.config.bak");
                // This copy overwrites the web.config.bak that Start already made. Nothing has
                // been saved yet, so both copies hold the file as it was before the upgrade.
                CopyFile(m_WebPath + @"\web.config", m_WebPath + backupDir + @"\web.config.bak");

                // add assemblies           
                WriteLogMessage("Adding System.Web.Extensions assembly to web.config.");
                // The new add element goes after the existing entries and carries the full name of
                // the assembly that defines ScriptComponentDescriptor, as loaded by this tool.
                System.Xml.XmlNode addNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "add", null);
                XmlAttribute assemblyAttribute = doc.CreateAttribute("assembly");
                Assembly webExtensionsAssembly = System.Reflection.Assembly.GetAssembly(typeof(System.Web.UI.ScriptComponentDescriptor));
                assemblyAttribute.Value = webExtensionsAssembly.FullName;
                addNode.Attributes.Append(assemblyAttribute);
                root.AppendChild(addNode);
            }

            foreach (XmlNode node in webConfigNodes)
            {
                if (node.Attributes["assembly"] != null)
                {
                    string assemblyName = node.Attributes["assembly"].Value;
                    
                    // Every reference whose name starts with esri.arcgis., in any case, is
                    // rewritten to the full name of the assembly the runtime finds for its simple
                    // name. This can change version, culture and key token text together.
                    if (assemblyName.ToLower().StartsWith("esri.arcgis."))
                    {
                        try
                        {
                            // The simple name is the text before the first comma. With no comma,
                            // IndexOf returns -1 and Substring throws; when no assembly is found,
                            // LoadWithPartialName returns null and reading FullName throws. Either
                            // way the empty catch leaves that entry unchanged.
                            string partialName = assemblyName.Substring(0, assemblyName.IndexOf(','));
                            Assembly installedAssembly = Assembly.LoadWithPartialName(partialName);
                            node.Attributes["assembly"].Value = installedAssembly.FullName;
                            // The message is logged only after the attribute was actually
                            // rewritten.
                            WriteLogMessage(String.Format("Updating assembly reference '{0}' in 'web.config'", partialName));
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // The file is saved once, after both passes. An exception earlier in this method
            // leaves web.config on disk as it was.
            doc.Save(m_WebPath + @"\web.config");
        }
        
        /// <summary>
        /// Ensures the web controll tag prefix.
        /// </summary>
        /// <param name="doc">The doc.</param>
        private void ensureWebControlTagPrefix(System.Xml.XmlDocument doc)
        {
            // Nothing is done when system.web has no pages element. The controls child is created
            // only under an existing pages element.
            XmlNode pages = doc.SelectSingleNode("configuration/system.web/pages");

            if (pages != null)
            {
                // check for controls collection
                XmlNode controls = pages.SelectSingleNode("controls");

                // A missing controls element is created empty, so the lookup below finds no add
                // children and the esri entry is added.
                if (controls == null)
                {
                    controls = doc.CreateNode(XmlNodeType.Element, null, "controls", null);
                    pages.AppendChild(controls);
                }

                // check for existing namespace with 'esri' prefix
                bool add = true;
                XmlNodeList childNodes = controls.SelectNodes("add");

                if (childNodes != null)
                {
                    foreach (XmlNode node in childNodes)
                    {
                        // A missing attribute reads as an empty string, so the comparison below
                        // fails for that entry instead of throwing.
                        string tagPrefix = node.Attributes["tagPrefix"] != null ? node.Attributes["tagPrefix"].Value : String.Empty;
                        string namespaceValue = node.Attributes["namespace"] != null ? node.Attributes["namespace"].Value : String.Empty;
                        string assemblyValue = node.Attributes["assembly"] != null ? node.Attributes["assembly"].Value : String.Empty;

                        // All three tests must pass. The prefix and namespace are compared exactly
                        // and case-sensitively, but the assembly only by its leading name, so an
                        // entry with any version counts as present. An esri entry with a different
                        // namespace does not count, and a second esri entry is then added.
                        if (string.Compare(tagPrefix, "esri") == 0 &&
                            string.Compare(namespaceValue, "ESRI.ArcGIS.ADF.Web.UI.WebControls") == 0 &&
                            assemblyValue.StartsWith("ESRI.ArcGIS.ADF.Web.UI.WebControls"))
                        {
                            add = false;
                        }
                    }
                }

                // add the node
                if (add)
                {
                    // add assemblies
                    XmlNode esriTagPrefix = doc.CreateNode(XmlNodeType.Element, null, "add", null);

                    // add tagPrefix="esri"
                    XmlAttribute tagPrefix = doc.CreateAttribute("tagPrefix");
                    tagPrefix.Value = "esri";
                    esriTagPrefix.Attributes.Append(tagPrefix);

                    // add namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls"
                    XmlAttribute namespaceValue = doc.CreateAttribute("namespace");
                    namespaceValue.Value = "ESRI.ArcGIS.ADF.Web.UI.WebControls";
                    esriTagPrefix.Attributes.Append(namespaceValue);

                    // add assembly="<adf web version>"
                    XmlAttribute assemblyAttribute = doc.CreateAttribute("assembly");
                    // The assembly value is the full name of the same web controls assembly that
                    // Start reads adfVersion from.
                    Assembly webAssembly = System.Reflection.Assembly.GetAssembly(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.Map));
                    assemblyAttribute.Value = webAssembly.FullName;
                    esriTagPrefix.Attributes.Append(assemblyAttribute);

                    // The node is appended after the existing entries and exists only in doc until
                    // ModifyWebConfig saves it.
                    controls.AppendChild(esriTagPrefix);

                    WriteLogMessage("Added 'esri' tagPrefix to web.config.");
                }
            }
        }    

        /// <summary>
        /// <list type="bullet">
        /// <item>Copies a file and creates the directories as needed.</item>
        /// </list>
        /// </summary>
        /// <param name="from">File to copy.</param>
        /// <param name="to">File to save to.</param>
        private void CopyFile(string from, string to)
        {
            // The target folder is created first, which lets callers back up into nested paths
            // such as a theme or App_Code folder under the backup folder.
            IO.FileInfo outFile = new IO.FileInfo(to);
            if (!outFile.Directory.Exists)
            {
                IO.Directory.CreateDirectory(outFile.Directory.FullName);
            }

            // A missing source is skipped without a log entry, although the target folder has
            // already been created. An existing target is overwritten.
            if (IO.File.Exists(from))
            {
                IO.File.Copy(from, to, true);
            }
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Copy an embedded file to the web site.</item>
        /// </list>
        /// </summary>
        /// <param name="embeddedName">Embedded source file.</param>
        /// <param name="output">target file name to copy to.</param>
        private void CopyEmbeddedFile(string embeddedName, string output)
        {
            // output is relative to the root and uses backslashes, for example
            // JavaScript\WebMapApp.js. An existing file is backed up under the same relative path
            // in the backup folder, overwriting any older backup there.
            if (IO.File.Exists(m_WebPath + @"\" + output))
            {
                WriteLogMessage(@"Backing up file '" + output + @"' to '\_93upgradebackup'.");
                CopyFile(m_WebPath + @"\" + output, m_WebPath + backupDir + @"\" + output);
                WriteLogMessage(@"Replacing file '" + output + @"'.");
            }
            else
            {
                // The Adding message is logged before the checks below, so it appears even when
                // the folder or the resource is missing and nothing is written.
                WriteLogMessage(@"Adding file '" + output + @"'");
            }

            string path;
            // Only the parent folder's existence is checked, and it is never created. For
            // images\crosshair.png the checked path is the root plus \images; if that folder is
            // absent the method returns without writing. A name without a backslash goes straight
            // into the root.
            if (output.Contains(@"\"))
            {
                path = m_WebPath + @"\" + output.Substring(0, output.LastIndexOfAny(new char[] { '\\' }));
                if (!IO.Directory.Exists(path))
                {
                    return;
                }
            }

            // The resource name is the assembly's default namespace plus embeddedName; a name
            // that is not embedded leaves the site's file as it is.
            IO.Stream inStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ESRI.ArcGIS.ADF.Web.Migration." + embeddedName);
            // A null stream means no resource has that name, so the site's file is left as it is.
            if (inStream == null)
                return;
            // FileMode.Create truncates an existing file, so the site's copy is fully replaced by
            // the resource bytes.
            using (IO.FileStream outStream = new IO.FileStream(m_WebPath + @"\" + output, IO.FileMode.Create))
            {
                // Bytes are copied one at a time until ReadByte returns -1, which marks the end of
                // the stream.
                int singleByte;
                do
                {
                    singleByte = inStream.ReadByte();
                    if (singleByte != -1)
                    {
                        outStream.WriteByte((byte)singleByte);
                    }
                }
                while (singleByte != -1);

                // The resource stream is not owned by the using block, so it has to be closed here
                // explicitly.
                inStream.Close();
                outStream.Close();
            }
        }
    
        /// <summary>
        /// <list type="bullet">
        /// <item>Writes a log message.</item>
        /// </list>
        /// </summary>
        /// <param name="message">log message to write out.</param>
        private void WriteLogMessage(string message)
        {    
            // Precondition: logfile must be the writer that Start has open. Outside Start it is
            // null or already disposed, and this call throws.
            logfile.WriteLine(message);
            if (messageHandler != null)
            {
                // Subscribers get the same text as the log file, and only after it has been
                // written there.
                messageHandler(message);
            }
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Checks if the page points to the 9.2 or 9.3 web application dlls.</item>
        /// </list>
        /// </summary>
        /// <param name="physicalPath">physical path to the application.</param>
        /// <returns>true if 9.2 or 9.3</returns>
        public static bool is92Application(string physicalPath)
        {
            // Returns false for a folder that lacks Default.aspx or web.config, and for one that
            // already holds the backup folder, so a site upgraded by Start reports false.
            if (!System.IO.File.Exists(physicalPath + @"\Default.aspx"))
            {
                return false;
            }

            if (!System.IO.File.Exists(physicalPath + @"\web.config"))
            {
                return false;
            }

            if (System.IO.Directory.Exists(physicalPath + backupDir))
            {
                return false;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            IO.StreamReader sr = new IO.StreamReader(physicalPath + @"\web.config", Encoding.UTF8);
            doc.Load(sr);
            sr.Close();

            XmlNodeList webConfigNodes = doc.SelectNodes("configuration/system.web/compilation/assemblies/add");
            if (webConfigNodes != null)
            {
                foreach (XmlNode node in webConfigNodes)
                {
                    if (node.Attributes["assembly"] != null)
                    {
                        // The value is lowercased, so the version tests below catch text like
                        // Version=9.3. in any original casing; the prefix test ignores case
                        // anyway.
                        var assemblyName = node.Attributes["assembly"].Value.ToLower();
                        // The prefix takes in every reference whose name starts with
                        // ESRI.ArcGIS.ADF.Web, including the WebControls and DataSources
                        // assemblies. The first such entry that names 9.2 or 9.3 makes the result
                        // true.
                        if (assemblyName.StartsWith("ESRI.ArcGIS.ADF.Web", StringComparison.OrdinalIgnoreCase))
                        {
                            // The trailing dot stops false hits, so version=9.20 does not count as
                            // 9.2.
                            if (assemblyName.Contains("version=9.2.") || assemblyName.Contains("version=9.3."))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Checks if the page points to the 9.2 web application dlls.</item>
        /// </list>
        /// </summary>
        /// <param name="physicalPath">physical path to the application.</param>
        /// <returns>true if 9.2</returns>
        public static bool is92Migration(string physicalPath)
        {
            // Unlike is92Application, this check ignores Default.aspx and the backup folder. Only
            // the contents of web.config decide the result.
            if (!System.IO.File.Exists(physicalPath + @"\web.config"))
            {
                return false;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            IO.StreamReader sr = new IO.StreamReader(physicalPath + @"\web.config", Encoding.UTF8);
            doc.Load(sr);
            sr.Close();

            XmlNodeList webConfigNodes = doc.SelectNodes("configuration/system.web/compilation/assemblies/add");
            if (webConfigNodes != null)
            {
                foreach (XmlNode node in webConfigNodes)
                {
                    if (node.Attributes["assembly"] != null)
                    {
                        var assemblyName = node.Attributes["assembly"].Value.ToLower();
                        if (assemblyName.StartsWith("ESRI.ArcGIS.ADF.Web", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only 9.2 counts here, so Start gives a 9.3 site the plain
                            // WebMapApp.js and a 9.2 site the 93_WebMapApp.js resource.
                            if (assemblyName.Contains("version=9.2."))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites the version in each line that mentions findName, writes the result to a side
        /// file, and swaps that file in only when some line changed. Returns true when at least one
        /// line was rewritten; a missing file is logged and returns false.
        /// </summary>
        public bool ReplaceVersionNumber(string filePath, string findName, string newVersion)
        {
            bool retVal = false;
            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }

            // Check each line for the find name
            string versionCatcher = @"version=";
            string rawLine = null;
            // The side file sits beside the original under a name ending in .UpdateVersion_ plus
            // the new version. CreateText overwrites any file of that name left from before.
            string updatePath = (filePath + ".UpdateVersion_" + newVersion);
            findName = findName.ToLower();

            using (IO.StreamReader sr = new IO.StreamReader(filePath))
            {
                using (IO.StreamWriter sw = (IO.File.CreateText(updatePath)))
                {
                    while ((rawLine = sr.ReadLine()) != null)
                    {
                        // The name test is case-insensitive and substring-based, so findName
                        // ESRI.ArcGIS.ADF also hits lines naming ESRI.ArcGIS.ADF.Tasks or
                        // ESRI.ArcGIS.ADF.Web.UI.WebControls.
                        if (rawLine.ToLower().IndexOf(findName) >= 0)
                        {
                            // Only the first version= on the line is used, even when it belongs to
                            // a different assembly than the one named.
                            int start = rawLine.ToLower().IndexOf(versionCatcher);
                            if (start >= 0)
                            {
                                start += versionCatcher.Length;
                                // The version ends at the next comma, or failing that at the next
                                // space. For example, in Assembly="ESRI.ArcGIS.ADF,
                                // Version=a.b.c.d, Culture=neutral", start lands just after
                                // version= and end at the comma after a.b.c.d. The line is rebuilt
                                // as the text up to version=, then newVersion, then the comma
                                // onward.
                                int end = rawLine.ToLower().IndexOf(",", start);
                                if (end < 0)
                                {
                                    end = rawLine.ToLower().IndexOf(" ", start);
                                }

                                // With neither a comma nor a space after the version, end is -1,
                                // so the line is written unchanged and does not count as a change.
                                if (end >= start)
                                {
                                    sw.Write(rawLine.Substring(0, start));
                                    sw.Write(newVersion);
                                    sw.WriteLine(rawLine.Substring(end));
                                    retVal = true;
                                }
                                else
                                {
                                    sw.WriteLine(rawLine);
                                }
                            }
                            else
                            {
                                sw.WriteLine(rawLine);
                            }
                        }
                        else
                        {
                            sw.WriteLine(rawLine);
                        }
                    }

                    sw.Close();
                }

                sr.Close();
            }

            // The original is deleted and the side file moved into its place only when something
            // changed. Otherwise the side file is removed and the original is left untouched.
            if (retVal)
            {
                System.IO.File.Delete(filePath);
                System.IO.File.Move(updatePath, filePath);
            }
            else
            {
                System.IO.File.Delete(updatePath);
            }

            return retVal;
        }

        /// <summary>
        /// Replaces every exact, case-sensitive occurrence of findText in the whole file and
        /// rewrites the file only when its text changed. With backupOriginal true, the file is
        /// first copied to a .bak beside it, overwriting any older .bak. Returns whether anything
        /// was replaced.
        /// </summary>
        private bool ReplaceText(string filePath, string findText, string newText, bool backupOriginal)
        {
            bool retVal = false;
            string content = "";
            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }

            // Slurp the entire file into the string buffer
            using (IO.StreamReader sr = new IO.StreamReader(filePath))
            {
                string buffer = sr.ReadToEnd();
                sr.Close();

                // Replace the text and check whether anything changed
                content = buffer.Replace(findText, newText);
                // Comparing the old and new text, rather than searching first, means a findText
                // equal to newText, or one that is absent, leaves the file and any .bak untouched.
                retVal = !content.Equals(buffer);

                if (retVal)
                {
                    if (backupOriginal)
                    {
                        CopyFile(filePath, filePath + ".bak");
                    }

                    // Spit the entire contents of the file back out from the
                    // content string
                    using (IO.StreamWriter sw = (IO.File.CreateText(filePath)))
                    {
                        sw.Write(content);
                        sw.Close();
                    }                    
                }
            }

            return retVal;
        }

        /// <summary>
        /// Loads filePath and reports whether any node selected by the XPath containerElementName
        /// has an elementName child whose attributeName attribute matches attributeValue.
        /// exactValueMatch chooses between exact text and a case-insensitive substring.
        /// </summary>
        public bool FindElement(string filePath, 
            string containerElementName, string elementName,
            string attributeName, string attributeValue, 
            bool exactValueMatch)
        {
            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return false;
            }

            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            // The namespace manager defines no prefixes, so the paths must use unprefixed names,
            // which match only elements in no namespace.
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);

            var listNodes = xmlDoc.SelectNodes(containerElementName, nsMgr);
            foreach (XmlNode node in listNodes)
            {
                // The first container with a match decides true. With no container selected, or no
                // match in any of them, the result is false.
                if (FindElement(node.SelectNodes(elementName), attributeName, attributeValue, exactValueMatch) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Delete an element from an xml file.</item>
        /// </list>
        /// </summary>
        /// <param name="filePath">file to modify</param>
        /// <param name="nodeName">node name to find</param>
        /// <param name="elementName">xml element to check</param>
        /// <param name="attributeName">attribute name to check</param>
        /// <param name="attributeValue">attribute value to find</param>
        /// <returns>true or false indicating if the xml element was deleted</returns>
        private bool DeleteElement(string filePath, 
            string nodeName, string elementName,
            string attributeName, string attributeValue)
        {
            bool retVal = false;

            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }
            
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // Every selected container is checked. In each, only the first child whose attribute
            // contains the value, ignoring case, is removed.
            foreach (XmlNode parentNode in xmlDoc.SelectNodes(nodeName, nsMgr))
            {
                XmlNode foundNode = FindElement(parentNode.SelectNodes(elementName, nsMgr), attributeName, attributeValue, false);
                if (foundNode != null)
                {
                    parentNode.RemoveChild(foundNode);
                    retVal = true;

                    // save the file if we make a change
                    xmlDoc.Save(filePath);
                }
            }

            // The result is true if at least one container lost a child.
            return retVal;
        }
        
        /// <summary>
        /// <list type="bullet">
        /// <item>Insert a node after the clear element if it exists and before the first element if not.</item>
        /// </list>
        /// </summary>
        /// <param name="filePath">file to modify</param>
        /// <param name="elementName">xml element to change (configuration/system.web/compilation/assemblies)</param>
        /// <param name="elementKey">xml element to create where elementKey is the element name</param>
        /// <param name="namedCollection">values to add</param>
        /// <returns>true or false indicating if the xml element was added</returns>
        private bool AddElement(string filePath, 
            string elementName,
            string elementKey, System.Collections.Specialized.NameValueCollection namedCollection)
        {
            bool retVal = false;

            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }

            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // The loop runs once per selected container, so a file with two matching sections gets
            // the new node in each, and the file is saved after every insert.
            foreach (XmlNode parentNode in xmlDoc.SelectNodes(elementName, nsMgr))
            {
                XmlNode clearNode = null;
                // The loop keeps the last clear element, so with several the new node goes after
                // the final one.
                foreach (XmlNode node in parentNode.SelectNodes("clear"))
                {
                    clearNode = node;
                }

                // add the new node
                XmlNode newNode = CreateNewNode(xmlDoc, elementKey, namedCollection);

                if (clearNode == null)
                {
                    // With no clear element the node goes first. For an empty container FirstChild
                    // is null, and InsertBefore then appends the node.
                    parentNode.InsertBefore(newNode, parentNode.FirstChild);
                }
                else
                {
                    // Placing the node after clear keeps it out of what clear resets, since clear
                    // drops the entries declared before it.
                    parentNode.InsertAfter(newNode, clearNode);
                }

                // save the file if we make a change
                retVal = true;
                xmlDoc.Save(filePath);
            }

            return retVal;
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>Adds the element node if it does not exist and deletes it and recreates if it does exist.</item>
        /// </list>
        /// </summary>
        /// <param name="filePath">file to modify</param>
        /// <param name="containerElementNode">xll element to find for insert (configuration/system.web/compilation/assemblies)</param>
        /// <param name="childElementName">xml element that needs to be true add</param>
        /// <param name="childAttributeName">xml attribute to check for "assembly" in "add"</param>
        /// <param name="childAttributeValue">xml value of attribute to check</param>
        /// <param name="namedCollection">item that is being wired up</param>
        /// <param name="deleteExisting">whether to delete the existing node if it exists</param>
        /// <returns>true or false indicating if the xml element was added/updated</returns>
        private bool UpdateElement(string filePath, 
            string containerElementNode,
            string childElementName, 
            string childAttributeName, 
            string childAttributeValue, System.Collections.Specialized.NameValueCollection namedCollection, 
            bool deleteExisting)
        {
            bool retVal = false;

            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }

            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);

            // Find the assignment element to add the new node to
            XmlNode containerNode = FindElement(xmlDoc.SelectNodes(containerElementNode, nsMgr), "", "", true);
            // FindElement with an empty attribute name returns the first selected node, so only
            // the first matching container is updated. When none exists, nothing is added and
            // false is returned.
            if (containerNode == null)
            {
                return retVal;
            }

            // The existing-child match here is exact and case-sensitive on the attribute value,
            // and only the first matching child is considered.
            XmlNode existingNode = FindElement(containerNode.SelectNodes(childElementName, nsMgr), childAttributeName, childAttributeValue, true);
            // With deleteExisting false, a match leaves the file as it was and returns false. With
            // true, the match is removed and a fresh node is built, so any attribute not in
            // namedCollection is dropped.
            if (existingNode != null)
            {
                // we already have a matching node
                if (deleteExisting)
                {
                    containerNode.RemoveChild(existingNode);
                }
                else
                {
                    return false;
                }
            }

            if (containerNode != null)
            {
                // The new element takes the child's name and exactly the attributes in
                // namedCollection, in the order they were added.
                XmlNode newNode = CreateNewNode(xmlDoc, childElementName, namedCollection);

                XmlNode clearNode = null;
                foreach (XmlNode node in containerNode.SelectNodes("clear"))
                {
                    clearNode = node;
                }

                if (clearNode == null)
                {
                    containerNode.InsertBefore(newNode, containerNode.FirstChild);
                }
                else
                {
                    containerNode.InsertAfter(newNode, clearNode);
                }

                // The file is saved only on this path; the early returns above leave it untouched.
                xmlDoc.Save(filePath);

                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Runs an XPath over the whole document and applies the attribute test of the list
        /// overload to its result.
        /// </summary>
        private XmlNode FindElement(XmlDocument xmlDoc, string elementName, string attributeName, string attributeValue, bool valueExactMatch)
        {
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            var nodeList = xmlDoc.SelectNodes(elementName, nsMgr);

            return FindElement(nodeList, attributeName, attributeValue, valueExactMatch);
        }

        /// <summary>
        /// Returns the first node, in list order, whose attribute of that name (compared
        /// case-insensitively) matches. A null or empty attributeName skips the test and returns
        /// the first node. Null means the list was empty or nothing matched.
        /// </summary>
        private XmlNode FindElement(XmlNodeList nodes, string attributeName, string attributeValue, bool valueExactMatch)
        {
            if (string.IsNullOrEmpty(attributeName) && nodes.Count > 0)
            {
                return nodes[0];
            }

            foreach (XmlNode node in nodes)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name.ToLower().Equals(attributeName.ToLower()))
                    {
                        if (valueExactMatch)
                        {
                            // Exact mode uses ordinal, case-sensitive string equality on the whole
                            // value.
                            if (attribute.Value == attributeValue)
                            {
                                return node;
                            }
                        }
                        else
                        {
                            // Substring mode lowercases both sides, so "ESRI.ArcGIS.ADF,
                            // Version=..." contains "esri.arcgis.adf,".
                            if (attribute.Value.ToLower().Contains(attributeValue.ToLower()))
                            {
                                return node;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The add element to web.config
        /// </summary>
        /// <param name="xmlDoc">
        /// The xml doc of the element.
        /// </param>
        /// <param name="nodeName">
        /// The node name to create.
        /// </param>
        /// <param name="attributeNameValues">
        /// Attributes and values to add to the element.
        /// </param>
        private XmlNode CreateNewNode(XmlDocument xmlDoc, string nodeName, System.Collections.Specialized.NameValueCollection attributeNameValues)
        {
            // The node is returned unattached; AddElement and UpdateElement decide where it goes
            // in the document.
            XmlNode newNode = xmlDoc.CreateNode(XmlNodeType.Element, nodeName, xmlDoc.NamespaceURI);
            for (int i = 0; i < attributeNameValues.Count; i++)
            {
                // Reading by index visits each distinct key once, so a key added twice yields one
                // attribute whose value is its values joined by commas.
                var att = xmlDoc.CreateAttribute(attributeNameValues.GetKey(i));
                att.Value = attributeNameValues.Get(i);
                newNode.Attributes.Append(att);
            }

            return newNode;
        }

        /// <summary>
        /// Works on the raw file text, not a parsed document, finding each element that starts with
        /// "&lt;" plus tagName. An element counts when idName is empty or appears between its start
        /// and the end tag found for it. Matching elements are either cut out with their end tag or
        /// have every oldValue inside them replaced. The file is rewritten once at the end if
        /// anything changed, and the return value says whether it did.
        /// </summary>
        private bool UpdateDefaultAspxElement(string filePath, string tagName, string idName, string oldValue, string newValue, bool removeElement)
        {
            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return false;
            }

            // The search text is a plain prefix, so it also finds longer tag names that begin with
            // it, such as <esri:Toolbar when tagName is esri:Tool.
            string findElement = "<" + tagName;
            bool hasChanged = false;
            string aspxFile = null;
            int startElement = -1;
            int endElement = -1;
            int startSearch = 0;
            bool matchesId = false;

            using (IO.StreamReader sr = new IO.StreamReader(filePath))
            {
                aspxFile = sr.ReadToEnd();
                sr.Close();

                // loop while we have a tag to find
                do
                {
                    startElement = aspxFile.IndexOf(findElement, startSearch);
                    if (startElement >= 0)
                    {
                        // found the end tag
                        string endTag = @"</" + tagName + ">";
                        // The end is the first </tagName> after the start. Only when the rest of
                        // the text holds none does the first /> after the start stand in for it.
                        endElement = aspxFile.IndexOf(endTag, startElement);
                        if (endElement < 0)
                        {
                            endTag = "/>";
                            endElement = aspxFile.IndexOf(endTag, startElement);
                        }

                        matchesId = false;
                        if (!String.IsNullOrEmpty(idName))
                        {
                            // check our element has this id
                            int foundAt = aspxFile.IndexOf(idName, startElement);
                            // foundAt must lie after the tag start and before the start of the end
                            // tag. An occurrence inside a later element does not count, and when
                            // no end was found (endElement -1) nothing matches.
                            if (foundAt > startElement && foundAt < endElement)
                            {
                                matchesId = true;
                            }
                        }
                        else
                        {
                            matchesId = true;
                        }

                        // An endElement below startElement means no end tag was found, so the
                        // element is skipped and the search moves on.
                        if (startElement >= startSearch && endElement >= startElement && matchesId != false)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(aspxFile.Substring(0, startElement));
                            if (removeElement)
                            {
                                // After a removal, the next search restarts where the removed
                                // element began, because the text that followed has shifted into
                                // that position.
                                sb.Append(aspxFile.Substring(endElement + endTag.Length));
                                startSearch = startElement;
                            }
                            else
                            {
                                // onlyElement spans from the opening < through the whole end tag,
                                // so the replace cannot touch other elements. For an element
                                // ending in />, its length is endElement - startElement + 2.
                                string onlyElement = aspxFile.Substring(startElement, endElement - startElement + endTag.Length);
                                sb.Append(onlyElement.Replace(oldValue, newValue));
                                sb.Append(aspxFile.Substring(endElement + endTag.Length));
                                // After a replace, the search moves past this element's opening
                                // text, so the next IndexOf finds a later element instead of this
                                // one.
                                startSearch = startElement + findElement.Length;
                            }

                            aspxFile = sb.ToString();
                            hasChanged = true;
                        }
                        else
                        {
                            startSearch = startElement + findElement.Length;
                        }

                        // move our index if need to 
                        if (startSearch > aspxFile.Length)
                        {
                            startSearch = aspxFile.Length;
                        }
                    }
                } while (startElement >= 0);
            }

            // Nothing is written when no element matched, so the file's contents and timestamp
            // stay as they were.
            if (hasChanged)
            {
                using (IO.StreamWriter sw = (IO.File.CreateText(filePath)))
                {
                    sw.Write(aspxFile);
                    sw.Close();
                }
            }

            return hasChanged;
        }

        /// <summary>
        /// Treats oldValue as a regular expression. When it matches anywhere, every match is
        /// replaced in one pass, and any $ sequences in newValue act as substitutions. Returns true
        /// when the file was rewritten; a missing file is logged and returns false.
        /// </summary>
        private bool RegexText(string filePath, string oldValue, string newValue)
        {
            bool retVal = false;
            if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                WriteLogMessage("File does not exist: " + filePath);
                return retVal;
            }

            string content;
            string output = string.Empty;

            // Slurp the entire file into the string buffer
            using (IO.StreamReader sr = new IO.StreamReader(filePath))
            {
                content = sr.ReadToEnd();
                sr.Close();
            }
            
            // oldValue is used as given, so each dot in a name like ESRI.ArcGIS.ADF.Converter
            // matches any single character.
            System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(oldValue);
            if (regEx.Match(content).Success)
            {
                // The .bak is made only by the first call that changes this file. It therefore
                // keeps the text from before all the Converter rewrites, even though each file
                // gets many calls.
                if (!System.IO.File.Exists(filePath + ".bak"))
                {
                    CopyFile(filePath, filePath + ".bak");
                }

                output = regEx.Replace(content, newValue);

                // Spit the entire contents of the file back out from the
                // output string
                using (IO.StreamWriter sw = (IO.File.CreateText(filePath)))
                {
                    sw.Write(output);
                    sw.Close();
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Replaces text in a file.
        /// </summary>
        /// <param name="filePath">File path to replace</param>
        /// <param name="oldValue">text to find</param>
        /// <param name="newValue">new values</param>
        /// <param name="firstWordBoundary">True to find old value if the first character is there</param>
        /// <returns>true if replace was found</returns>
        private bool RegexReplace(string filePath, string oldValue, string newValue, bool firstWordBoundary)
        {
            // In plain mode only a trailing word boundary is added. For example,
            // "ESRI.ArcGIS.ADF.Converter.ToStdFont\b" matches before a parenthesis but not inside
            // a longer identifier.
            if (!firstWordBoundary)
            {
                return RegexText(filePath, oldValue + @"\b", newValue);
            }
            else
            {
                bool retVal = false;
                if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
                {
                    WriteLogMessage("File does not exist: " + filePath);
                    return retVal;
                }

                string content = string.Empty;
                
                // Slurp the entire file into the string buffer
                using (IO.StreamReader sr = new IO.StreamReader(filePath))
                {
                    content = sr.ReadToEnd();
                    sr.Close();
                }

                // The pattern needs one character that is not a dot right before the name, then
                // the name with a boundary on each side. So Converter.ToRGBColor after a space or
                // ( matches, and one after a dot does not. The match starts at that extra
                // character, which is why the real position is looked up below.
                System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"[^.]\b" + oldValue + @"\b");
                int startFind = 0;
                int lenOldValue = oldValue.Length;
                int lenNewValue = newValue.Length;

                // Each pass edits content and moves startFind past the inserted text, so the
                // replacement, which itself contains the old name, is not scanned again.
                while (startFind < content.Length - 1)
                {
                    // found pattern?
                    System.Text.RegularExpressions.Match m = regEx.Match(content, startFind);
                    // With no further match the loop ends. Otherwise IndexOf from m.Index finds
                    // the literal name: for " Converter.ToStdFont(" the match starts at the space,
                    // and index is one past it.
                    if (m == null || !m.Success)
                    {
                        break;
                    }

                    // real index of word we want to replace
                    int index = content.IndexOf(oldValue, m.Index);

                    // do update to string change
                    content = content.Substring(0, index) + newValue + content.Substring(index + lenOldValue);

                    // start copying after last character of the new value
                    startFind = index + lenNewValue;
                    retVal = true;
                }

                // Spit the entire contents of the file back out from the
                // content string
                if (retVal)
                {
                    // As in RegexText, the .bak is written only if none exists yet, so it holds
                    // the text from before the first change made to this file.
                    if (!System.IO.File.Exists(filePath + ".bak"))
                    {
                        CopyFile(filePath, filePath + ".bak");
                    }

                    using (IO.StreamWriter sw = (IO.File.CreateText(filePath)))
                    {
                        sw.Write(content);
                        sw.Close();
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// <list type="bullet">
        /// <item>LogMessageEventHandler delegate.</item>
        /// </list>
        /// </summary>
        /// <param name="message">message to log</param>
        public delegate void LogMessageEventHandler(string message);
    }
}
