/*
 * Exposes the application's appSettings entries as static read-only properties, reading
 * ConfigurationManager.AppSettings on each access except SOMStatusPollInterval, which caches its
 * value. Path settings may contain the %AppDataPath% token, which MergeVariables or
 * TemplatesConfigFile replace with the AppDataPath setting. TemplatesConfigFile and the two help
 * paths prefer a file for the current thread culture. They try the full culture name first, then
 * the two-letter language, testing each candidate with MapPath and File.Exists, and otherwise
 * return the unlocalised path. Boolean and numeric settings supply their own defaults when the
 * entry is absent.
 */
using System;
using System.Configuration;
using System.IO;
namespace ESRI.ArcGIS.Manager.Framework
{
    public class AppSettings
    {
        /// <summary>
        /// Returned as stored, with no token substitution; it is the text that replaces
        /// %AppDataPath% in the other path settings.
        /// </summary>
        public static string AppDataPath
        {
            get { return ConfigurationManager.AppSettings["AppDataPath"]; }
        }

        public static string ApplicationBuilderDtdPath
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["ApplicationBuilderDtd"]); }
        }

        /// <summary>
        /// Returns the physical path to the images folder.
        /// </summary>
        public static string AppImagesPhyPath
        {
            // Maps the merged virtual images path to a disk path; outside an HTTP request MapPath
            // yields an empty string.
            get { return MapPath(AppImagesPath); }
        }

        /// <summary>
        /// Returns the virtual path to the images folder
        /// </summary>
        public static string AppImagesPath
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["AppImagesPath"]); }
        }


        public static string ConnectionsConfigFile
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["ConnectionsConfigFile"]); }
        }

        public static string TemplatesConfigFile
        {
            get
            {
                string templateConfigFile = ConfigurationManager.AppSettings["TemplatesConfigFile"];
                // The localised lookup and the substitution run only when the setting contains
                // %AppDataPath%; otherwise the raw value, or null, is returned untouched.
                if (templateConfigFile != null && templateConfigFile.IndexOf("%AppDataPath%") > -1)
                {
                    //look for the language specific templatesconfigfile
                    //this path will be used if such a file exists, else we will go with the default one(
                    //which is there by design"templatesconfig.xml"
                    string tempConfigFile = GetLanguageSpecificTemplatesConfigPath(templateConfigFile, System.Threading.Thread.CurrentThread.CurrentCulture.Name);
                    // Example: with setting %AppDataPath%Templates.xml and culture de-CH, the
                    // first probe checks for AppDataPath + de-CH/Templates.xml and, if found,
                    // returns %AppDataPath%de-CH/Templates.xml with the token still in place.
                    if (!string.IsNullOrEmpty(tempConfigFile))
                    {
                        templateConfigFile = tempConfigFile;
                    }
                    else
                    {
                        //refine the language specific templates 
                        tempConfigFile = GetLanguageSpecificTemplatesConfigPath(templateConfigFile, System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
                        // The second probe uses the neutral language, e.g. de, so one de folder
                        // serves every German culture that has no folder of its own.
                        if (!string.IsNullOrEmpty(tempConfigFile))
                        {
                            templateConfigFile = tempConfigFile;
                        }
                    }
                    // Substitution comes last because both probes return paths that still carry
                    // the token, so it is expanded exactly once.
                    templateConfigFile = templateConfigFile.Replace("%AppDataPath%", AppDataPath);
                }
                return templateConfigFile;
            }
        }

        public static string SiteBuilderConfigFile
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["SiteBuilderConfigFile"]); }
        }

        public static string ApplicationBuilderConfigFile
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["ApplicationBuilderConfigFile"]); }
        }

        public static string SitesConfigFile
        {
            get { return MergeVariables(ConfigurationManager.AppSettings["SitesConfigFile"]); }
        }


        public static string ManagerRoot
        {
            get
            {
                string tmp = ConfigurationManager.AppSettings["ManagerRoot"];
                //Default value for ManagerRoot is "Manager".
                if (string.IsNullOrEmpty(tmp))
                    tmp = "Manager";
                return tmp;
            }
        }

        public static string MobileRoot
        {
            get
            {
                string tmp = ConfigurationManager.AppSettings["MobileRoot"];
                // Default value for MobileRoot is "Mobile".
                if (string.IsNullOrEmpty(tmp))
                    tmp = "Mobile";
                return tmp;
            }
        }

        /// <summary>
        /// This and the following plain settings return the raw entry, so an absent key yields null
        /// and no %AppDataPath% token is expanded.
        /// </summary>
        public static string ServicesRoot
        {
            get { return ConfigurationManager.AppSettings["ServicesRoot"]; }
        }

        public static string TokensRoot
        {
            get { return ConfigurationManager.AppSettings["TokensRoot"]; }
        }

        public static string RestRoot
        {
            get { return ConfigurationManager.AppSettings["RestRoot"]; }
        }

        public static string KMLRoot
        {
            get { return ConfigurationManager.AppSettings["KMLRoot"]; }
        }

        public static string ExplorerRoot
        {
            get { return ConfigurationManager.AppSettings["ExplorerRoot"]; }
        }

        public static string SecurityRoot
        {
            get { return ConfigurationManager.AppSettings["SecurityRoot"]; }
        }

        public static string ServicesConfigFile
        {
            get { return ConfigurationManager.AppSettings["ServicesConfigFile"]; }
        }

        public static string DefaultNorthArrowFileName
        {
            get { return ConfigurationManager.AppSettings["DefaultNorthArrowFileName"]; }
        }

        public static string DefaultNorthArrowImageFolderPath
        {
            get { return ConfigurationManager.AppSettings["DefaultNorthArrowImageFolderPath"]; }
        }

        public static string OGC_WMS_EndPoint1
        {
            get { return ConfigurationManager.AppSettings["OGC_WMS_EndPoint1"]; }
        }
        public static string OGC_WMS_EndPoint2
        {
            get { return ConfigurationManager.AppSettings["OGC_WMS_EndPoint2"]; }
        }
        public static string ArcGISOnline_EndPoint
        {
            get { return ConfigurationManager.AppSettings["ArcGISOnline_EndPoint"]; }
        }

        public static bool AllowCustomTemplates
        {
            get
            {
                // A missing or empty entry defaults to true; other text goes through
                // Convert.ToBoolean, which accepts only true or false in any letter case and
                // throws FormatException otherwise.
                string allowCustomTemplates = ConfigurationManager.AppSettings["AllowCustomTemplates"];
                if (!string.IsNullOrEmpty(allowCustomTemplates))
                    return Convert.ToBoolean(allowCustomTemplates);
                return true;
            }
        }

        public static string StartPageName
        {
            get { return ConfigurationManager.AppSettings["StartPageName"]; }
        }

        public static bool AutoCloseBrowserOnDoubleClick
        {
            get
            {
                string result = ConfigurationManager.AppSettings["AutoCloseBrowserOnDoubleClick"];
                bool tmp = false;
                // TryParse leaves tmp false when the value is missing or unparseable, so only a
                // true value in any casing turns this on.
                bool.TryParse(result, out tmp);
                return tmp;
            }
        }

        public static string ServerManagerServicePort
        {
            get { return ConfigurationManager.AppSettings["ServerManagerServicePort"]; }
        }

        public static string ApplicationBuilderServicePort
        {
            get { return ConfigurationManager.AppSettings["ApplicationBuilderServicePort"]; }
        }

        public static string ApplicationTitleResourceID
        {
            get { return ConfigurationManager.AppSettings["ApplicationTitleResourceID"]; }
        }

        public static bool IsArcIMSWebManager
        {
            // True for any title resource other than exactly ArcGISServerManager, including a
            // missing entry, because comparing null with a non-null string is non-zero.
            get { return !(string.Compare(ApplicationTitleResourceID, "ArcGISServerManager") == 0); }
        }
        public static string LogoImageUrl
        {
            get { return ConfigurationManager.AppSettings["logoImageUrl"]; }
        }

        /// <summary>
        /// -1 marks the value as not yet read; after the first read the converted setting stays in
        /// this static field for later calls, and a missing entry converts to 0.
        /// </summary>
        private static int _SOMStatusPollInterval = -1;
        public static int SOMStatusPollInterval
        {
            get
            {
                if (_SOMStatusPollInterval == -1)
                {
                    _SOMStatusPollInterval = Convert.ToInt32(ConfigurationManager.AppSettings["SOMStatusPollInterval"]);
                }

                return _SOMStatusPollInterval;
            }
        }

        public static string ApplicationBuilderHost
        {
            get { return ConfigurationManager.AppSettings["ApplicationBuilderHost"]; }
        }

        public static bool EnableDetailedMessagesOnClient
        {
            get
            {
                string enableDm = ConfigurationManager.AppSettings["EnableDetailedMessagesOnClient"];
                // A missing entry gives false without parsing; a present entry is parsed by
                // Convert.ToBoolean.
                return (enableDm != null) && Convert.ToBoolean(enableDm);
            }
        }

        public static string ResourceCenterUrl
        {
            get { return ConfigurationManager.AppSettings["ResourceCenterUrl"]; }
        }

        public static string ContactUsLink
        {
            get { return ConfigurationManager.AppSettings["ContactUsLink"]; }
        }

        /// <summary>
        /// Expands every occurrence of the %AppDataPath% token and passes null through unchanged,
        /// letting config file paths be written relative to the data folder.
        /// </summary>
        private static string MergeVariables(string instr)
        {
            if (instr != null && instr.IndexOf("%AppDataPath%") > -1)
            {
                instr = instr.Replace("%AppDataPath%", AppDataPath);
            }
            return instr;
        }

        /// <summary>
        /// Resolves a virtual path with the current request's Server.MapPath; with no current
        /// HttpContext it returns an empty string, which the File.Exists probes in this class treat
        /// as not found.
        /// </summary>
        public static string MapPath(string virtualPath)
        {
            System.Web.HttpContext current = System.Web.HttpContext.Current;

            if (current != null)
            {
                return current.Server.MapPath(virtualPath);
            }
            else
                return string.Empty;
        }

        public static string DisconnectedSOMServerLogPath
        {
            get { return ConfigurationManager.AppSettings["DisconnectedSOMServerLogPath"]; }
        }

        public static string UserControlTasksPath
        {
            get { return ConfigurationManager.AppSettings["UserControlTasksPath"]; }
        }

        public static string UserControlTasksDestinationPath
        {
            get { return ConfigurationManager.AppSettings["UserControlTasksDestinationPath"]; }
        }
        public static string UserControlTaskConfiguratorsPath
        {
            get { return ConfigurationManager.AppSettings["UserControlTaskConfiguratorsPath"]; }
        }
        public static int JPIPServerTimeout
        {
            get
            {
                int tmp;
                // A missing or non-integer value falls back to 10000.
                return int.TryParse(ConfigurationManager.AppSettings["JPIPServerTimeout"], out tmp) ? tmp : 10000;
            }
        }

        public static string WMAApplicationPool
        {
            get
            {
                return ConfigurationManager.AppSettings["WMAApplicationPool"];
            }
        }

        public static bool ShowNonRegisteredServerObjectTypes
        {
            get
            {
                bool showNonRegisteredGPTypes = true;
                string configSetting = ConfigurationManager.AppSettings["ShowNonRegisteredServerObjectTypes"];
                // Only a parseable value can turn this off; a missing or malformed entry leaves it
                // true.
                if (bool.TryParse(configSetting, out showNonRegisteredGPTypes))
                    return showNonRegisteredGPTypes;
                return true;
            }
        }

        public static string HelpTopicMappingsFilePath
        {
            get
            {
                // Candidates are built by plain concatenation, with no separator between HelpRoot
                // and the culture folder. For example, HelpRoot ~/help/, culture fr-CA and file
                // map.xml give ~/help/fr-CA/map.xml, then ~/help/fr/map.xml, and finally
                // ~/help/map.xml. The virtual path is returned, but existence is tested on its
                // mapped physical path.
                string fileTmp = string.Format("{0}{1}/{2}", HelpRoot, System.Threading.Thread.CurrentThread.CurrentCulture.Name, HelpTopicMappingsFileName);
                if (fileTmp != null)
                {
                    if (File.Exists(MapPath(fileTmp)))
                    {
                        return fileTmp;
                    }
                    else
                    {
                        fileTmp = string.Format("{0}{1}/{2}", HelpRoot, System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName, HelpTopicMappingsFileName);
                        if (File.Exists(MapPath(fileTmp)))
                        {
                            return fileTmp;
                        }
                    }
                }
                return string.Format("{0}{1}", HelpRoot, HelpTopicMappingsFileName);
            }
        }

        public static string HelpFilePath
        {
            get
            {
                // Uses the same three-step culture fallback as HelpTopicMappingsFilePath, applied
                // to HelpFileName.
                string fileTmp = string.Format("{0}{1}/{2}", HelpRoot, System.Threading.Thread.CurrentThread.CurrentCulture.Name, HelpFileName);
                if (fileTmp != null)
                {
                    if (File.Exists(MapPath(fileTmp)))
                    {
                        return fileTmp;
                    }
                    else
                    {
                        fileTmp = string.Format("{0}{1}/{2}", HelpRoot, System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName, HelpFileName);
                        if (File.Exists(MapPath(fileTmp)))
                        {
                            return fileTmp;
                        }
                    }
                }
                return string.Format("{0}{1}", HelpRoot, HelpFileName);
            }
        }

        public static string HelpRoot
        {
            get { return ConfigurationManager.AppSettings["HelpRoot"]; }
        }

        public static string HelpFileName
        {
            get { return ConfigurationManager.AppSettings["HelpFileName"]; }
        }

        public static string HelpTopicMappingsFileName
        {
            get { return ConfigurationManager.AppSettings["HelpTopicMappingsFileName"]; }
        }

        public static bool FIPSCompliant
        {
            get
            {
                string fipsCompliant = ConfigurationManager.AppSettings["FIPSCompliant"];
                // A missing or empty entry means false; otherwise Convert.ToBoolean decides.
                if (!string.IsNullOrEmpty(fipsCompliant))
                    return Convert.ToBoolean(fipsCompliant);
                return false;
            }
        }

        /// <summary>
        /// Returns the setting with the token rewritten to %AppDataPath%&lt;language&gt;/ when that
        /// localised file exists on disk, else an empty string. An empty language, as with the
        /// invariant culture's name, also yields empty. So does any exception from mapping or
        /// probing, because the catch swallows it, and the caller reads empty as meaning no
        /// localised file.
        /// </summary>
        private static string GetLanguageSpecificTemplatesConfigPath(string originalTemplatesConfigFile, string language)
        {
            try
            {
                if (originalTemplatesConfigFile != null && originalTemplatesConfigFile.IndexOf("%AppDataPath%") > -1)
                {
                    //now we have the physical and relative path to the original templates config file
                    //now construct the  language specific templates config file
                    if (!string.IsNullOrEmpty(language))
                    {
                        // AltDirectorySeparatorChar is '/', so the folder is joined in
                        // virtual-path form, e.g. de-CH/.
                        language = language + Path.AltDirectorySeparatorChar;
                        string templateConfigFile = originalTemplatesConfigFile.Replace("%AppDataPath%", AppDataPath + language);
                        if (File.Exists(MapPath(templateConfigFile)))
                        {
                            // The token is kept rather than expanded so that TemplatesConfigFile
                            // performs the single substitution.
                            return originalTemplatesConfigFile.Replace("%AppDataPath%", "%AppDataPath%" + language);
                        }
                    }
                }
            }
            catch
            {
                //dont panic.return empty templates config file
            }
            return string.Empty;
        }
    }
}
