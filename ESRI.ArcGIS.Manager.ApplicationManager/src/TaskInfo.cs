/*
 * Describes one task for XML storage: the name of its control type, an optional tag and prefix,
 * and the file names of its user controls, combined on read with folders from AppSettings.
 * CreateTaskControl turns the type name into a live control. CreateConfigurator picks an editor by
 * trying three sources in turn: the configurator user control, a WebConfiguratorAttribute on the
 * type, then the task control itself. ID, Tag, Path, Title and DisplayName are not serialized, so
 * they must be set again after loading.
 */
using System;
using System.Xml.Serialization;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;
using System.Web.UI;
using System.Web;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    /// <summary>
    /// The XmlType name makes each instance serialize as an element named Task.
    /// </summary>
    [Serializable]
    [XmlType("Task")]
    public class TaskInfo
    {
        private string _name;
        private string _id;
        private string _displayName;
        private string _type;
        private string _tag;
        private string _path;
        private string _title;
        private string _tagPrefix;
        private string _taskControl;
        private string _userControlConfigurator;

        public TaskInfo()
        { }

        public TaskInfo(string name, string type)
        {
            _name = name;
            _type = type;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ID
        {
            get
            {
                // The ID is created lazily on first read as a Guid without hyphens, so reading it
                // fixes the value for this instance; a deserialized instance gets a new one.
                if (string.IsNullOrEmpty(_id))
                {
                    _id = Guid.NewGuid().ToString().Replace("-", "");
                }
                return _id;
            }
            set { _id = value; }
        }

        /// <summary>
        /// The stored display name, written as the DisplayName attribute without resource lookup.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("DisplayName")]
        public string DisplayNameKey
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string DisplayName
        {
            get
            {
                // The stored value is used as a key into the ManagerResources global resources. If
                // it has no entry or the entry is empty, the raw value is shown, so a stored
                // "Search" with no entry displays as "Search".
                string dispName = string.IsNullOrEmpty(_displayName) ? "" : (HttpContext.GetGlobalResourceObject("ManagerResources", _displayName) as string);
                
                if(!string.IsNullOrEmpty(dispName))
                {
                    return dispName;
                }
                
                return _displayName; 
            }
            set {_displayName = value;}
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string TagPrefix
        {
            get { return _tagPrefix; }
            set { _tagPrefix = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Path
        {
            // Never returns null; an unset path reads as an empty string.
            get { return _path ?? string.Empty; }
            set { _path = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string UserControlConfigurator
        {
            get
            {

                // A null or empty name is returned unchanged. Otherwise the serializer also reads
                // this getter, so saved XML holds the combined path rather than the stored name.
                if (string.IsNullOrEmpty(_userControlConfigurator))
                    return _userControlConfigurator;

                return System.Web.VirtualPathUtility.Combine(AppSettings.UserControlTaskConfiguratorsPath, _userControlConfigurator);
            }
            set
            {
                _userControlConfigurator = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string TaskControl
        {
            get
            {
                // A null or empty value is returned as is. Otherwise the name is combined with the
                // tasks folder, and failures become an empty string.
                if (string.IsNullOrEmpty(_taskControl))
                    return _taskControl;

                return GenerateTaskControlRelativePath(AppSettings.UserControlTasksPath);
            }
            set
            {
                _taskControl = value;
            }
        }

        public ITask CreateTaskControl()
        {
            ITask task = null;
            if (!string.IsNullOrEmpty(_tag))
            {
                // Strips the prefix and colon from the tag, so tag "abc:MyTask" with prefix "abc"
                // gives control name "MyTask".
                string controlName = _tag.Replace(_tagPrefix + ":", "");
                Type t = GetTaskControlType();
                ControlInfo info = new ControlInfo(controlName, t);
                // A direct cast, so a created object that is not an ITask throws here.
                task = (ITask)info.CreateInstance();
            }
            else
            {
                Type t = GetTaskControlType();
                // Without a tag, the public parameterless constructor is used; a type that is not
                // an ITask yields null rather than an exception.
                task = t.Assembly.CreateInstance(t.FullName) as ITask;
            }
            return task;
        }

        public object CreateConfigurator()
        {
            Type t = GetTaskControlType();
            // Type.GetType returns null for a name it cannot resolve, which is reported here
            // before any configurator lookup.
            if (t == null) throw new ApplicationException(@"Could not get type information for " + _type + @" using System.Type.GetType");
            if (!string.IsNullOrEmpty(UserControlConfigurator))
            {
                // Once a configurator user control is named, this is the only source tried. Any
                // load failure, a missing page handler or a control that is not an
                // IWebConfigurator returns null.
                try
                {
                    IWebConfigurator configurator = null;
                    if (HttpContext.Current != null && HttpContext.Current.Handler != null)
                    {
                        Page p = HttpContext.Current.Handler as Page;
                        if (p != null)
                        {
                            configurator = p.LoadControl(UserControlConfigurator) as IWebConfigurator;
                        }
                    }
                    return configurator;
                }
                catch
                {
                    return null;
                }
            }
            // The second choice is the configurator type declared by an attribute on the task
            // type.
            WebConfiguratorAttribute att = System.Attribute.GetCustomAttribute(t, typeof(WebConfiguratorAttribute)) as WebConfiguratorAttribute;
            if (att != null)
            {
                Type configType = att.WebConfiguratorType;
                IWebConfigurator config = configType.Assembly.CreateInstance(configType.FullName) as IWebConfigurator;
                return config;
            }

            // The last choice is loading the task control itself, used only if it implements
            // IDefaultWebConfiguration; errors are swallowed and lead to null.
            if (!string.IsNullOrEmpty(TaskControl))
            {
                try
                {
                    if (HttpContext.Current != null && HttpContext.Current.Handler != null)
                    {
                        Page p = HttpContext.Current.Handler as Page;
                        if (p != null)
                        {
                            IDefaultWebConfiguration defaultConfigurationControl = p.LoadControl(TaskControl) as IDefaultWebConfiguration;
                            if (defaultConfigurationControl != null)
                            {
                                return defaultConfigurationControl;
                            }
                        }
                    }
                }
                catch
                { }
            }
            return null;
        }

        public Type GetTaskControlType()
        {
            return System.Type.GetType(_type);
        }

        public string GenerateTaskControlRelativePath(string relativePath)
        {
            try
            {
                // Combine can throw on malformed paths; any exception yields an empty string.
                return System.Web.VirtualPathUtility.Combine(relativePath, _taskControl);
            }
            catch { }
            return string.Empty;
        }

        public TaskInfo Clone()
        {
            // Copies the raw control and configurator names so the clone does not get
            // folder-prefixed paths. ID is read through its getter, so the original gets an ID if
            // it had none, and the clone shares it. DisplayNameKey is not copied.
            return new TaskInfo(_name, _type)
            {
                TagPrefix = TagPrefix,
                Path = Path,
                Title = Title,
                Tag = Tag,
                ID = ID,
                _taskControl = _taskControl,
                _userControlConfigurator = _userControlConfigurator
            };
        }
    }
}
