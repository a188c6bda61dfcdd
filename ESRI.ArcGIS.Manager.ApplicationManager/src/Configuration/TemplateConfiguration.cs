/*
 * Reads and writes the templates configuration as XML. The root Templates element maps to this
 * class, with an ActiveTemplateName attribute and repeated Template elements. Every static lookup
 * calls GetTemplateConfiguration, which resolves the configured file path and deserializes the
 * whole file again, so no result is cached and a save through SaveTemplateConfiguration is seen by
 * the next lookup. Reading and writing share one static lock, so within this process a save never
 * overlaps a read. Name and language matching ignores case and returns the first match in file
 * order.
 */
using System;
using System.Configuration;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

using ESRI.ArcGIS.Manager.Framework;
using AppSettings = ESRI.ArcGIS.Manager.Framework.AppSettings;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Configuration
{
    [XmlRoot("Templates")]
    public class TemplateConfiguration
    {
        /// <summary>
        /// Shared by the read path and the write path, so two calls in this process never have the
        /// file open for reading and writing at the same time.
        /// </summary>
        private static object _lockobject = new object();
        #region Variables

        private string _activeTemplateName;
        private Template[] _templates;
        #endregion

        #region Methods

        /// <summary>
        /// Builds a new instance from the file on every call. FileMode.Open makes a missing file
        /// raise an exception rather than create an empty one.
        /// </summary>
        public static TemplateConfiguration GetTemplateConfiguration()
        {
            string templatesconfigFile = AppSettings.TemplatesConfigFile;
            string filename = AppSettings.MapPath(templatesconfigFile);

            XmlSerializer serializer = null;
            FileStream readStream = null;
            TemplateConfiguration templateConfig = null;
            lock (_lockobject)
            {
                serializer = new XmlSerializer(typeof(TemplateConfiguration));
                readStream = new FileStream(filename, FileMode.Open);
                templateConfig = (TemplateConfiguration)
                    serializer.Deserialize(readStream);

                //properly close & dispose the filestream readstream so the file can be re-opened by subsequent service calls
                readStream.Close();
            }
            return templateConfig;
        }

        /// <summary>
        /// Replaces the whole file with the given object, because StreamWriter truncates existing
        /// content. Templates left out of the object are therefore removed from the file.
        /// </summary>
        public static void SaveTemplateConfiguration(TemplateConfiguration _templateConfig)
        {
            string templatesconfigFile = AppSettings.TemplatesConfigFile;
            string filename = AppSettings.MapPath(templatesconfigFile);

            XmlSerializer xmlserializer = new XmlSerializer(
                typeof(TemplateConfiguration));
            // Create an empty set of namespaces
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Add an empty namespace and empty value
            //see: http://msdn.microsoft.com/en-us/library/system.xml.serialization.xmlserializerfromtypesnamespaces.aspx
            ns.Add("", "");
            StreamWriter writer;
            lock (_lockobject)
            {
                writer = new StreamWriter(filename);
                xmlserializer.Serialize(writer, _templateConfig,ns);
                writer.Close(); 
            }            
        }

        /// <summary>
        /// Returns the first template whose Language equals the argument, ignoring case, or null
        /// when none does.
        /// </summary>
        public static Template GetTemplate(string templateLanguage)
        {
            TemplateConfiguration templateConfiguration = GetTemplateConfiguration();
            foreach (Template template in templateConfiguration.Templates)
            {
                
                if (template.Language.Equals(templateLanguage, StringComparison.InvariantCultureIgnoreCase))
                    return template;
            }
            return null;
        }

        /// <summary>
        /// Same search as GetTemplate but on Name. GetActiveTemplate relies on it to resolve the
        /// active name.
        /// </summary>
        public static Template GetTemplateByName(string templateName)
        {
            TemplateConfiguration templateConfiguration = GetTemplateConfiguration();
            foreach (Template template in templateConfiguration.Templates)
            {
                if (template.Name.Equals(templateName, StringComparison.InvariantCultureIgnoreCase))
                    return template;
            }
            return null;
        }

        public static string GetActiveTemplateName()
        { 
            return GetTemplateConfiguration().ActiveTemplateName;
        }

        /// <summary>
        /// Reads the file twice: once to get the active name and once more inside GetTemplateByName
        /// for the search.
        /// </summary>
        private static Template GetActiveTemplate()
        {
            return GetTemplateByName(GetActiveTemplateName());
        }

        /// <summary>
        /// Expects ActiveTemplateName to match some Template's Name, because the lookup result is
        /// used directly to read Location.
        /// </summary>
        public static string GetActiveTemplatePath()
        {
            return GetActiveTemplate().Location;
        }
        
        public static Template[] GetTemplates()
        {
            return GetTemplateConfiguration().Templates;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Serialized as an attribute on the root element rather than as a child element.
        /// </summary>
        [XmlAttribute]
        public string ActiveTemplateName
        {
            get { return _activeTemplateName; }
            set { _activeTemplateName = value; }
        }
        /// <summary>
        /// Each array entry is written as its own Template element directly under the root, with no
        /// wrapping array element.
        /// </summary>
        [XmlElement("Template")]
        public Template[] Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }
        #endregion
    }
}
