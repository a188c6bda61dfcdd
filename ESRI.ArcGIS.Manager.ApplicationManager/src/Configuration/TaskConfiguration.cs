using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ESRI.ArcGIS.Manager.Framework;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Configuration
{
    /// <summary>
    /// Handles reading and writing the Tasks configuration.
    /// </summary>
    public class TaskConfiguration
    {
		private static List<TaskInfo> _tasks = null;
        private static object _lockobject = new object();        
        private static FileSystemWatcher _watcher = null;
        
        /// <summary>
        /// The watcher drops the cached list whenever tasks.xml is written, so the next read
        /// reloads it from disk.
        /// </summary>
        static TaskConfiguration()
        {
            //Setup the file system watcher
            string file = getConfigFile();
            FileInfo info = new FileInfo(file); 
            _watcher = new FileSystemWatcher();
            _watcher.Path = info.Directory.FullName;
            _watcher.Filter = info.Name;
            
            //Watch for changes in LastWrite times.
            _watcher.NotifyFilter = NotifyFilters.LastWrite;
            
            //Add event handler.
            _watcher.Changed += new FileSystemEventHandler(onChanged);

            //Begin watching.
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// saves the current tasks stored in memory back to the filesystem
        /// </summary>
		public static void SaveTasks()
		{
			// Saving while the list is unloaded would write an empty configuration and erase every
			// task on disk.
			lock(_lockobject)
			{
				//if tasks havn't yet been loaded avoid saving a blank task configuration
				if(_tasks != null)
				{
                    TaskInfoToFile(getConfigFile());
				}
			}
		}

		/// <summary>
		/// Gets the configured tasks
		/// </summary>
		public static TaskInfo[] GetTasks()
		{
            lock (_lockobject)
            {
                ensureTasks();
                // Returns a copy so callers can enumerate without holding the lock while the list
                // changes.
                TaskInfo[] list = new TaskInfo[_tasks.Count];
                _tasks.CopyTo(list);
                return list;
            }
		}

		/// <summary>
		/// Add a task to the configuration (persists the tasks list)
		/// </summary>
		public static void AddTask(TaskInfo t)
		{
			lock(_lockobject)
			{
				ensureTasks();
				_tasks.Add(t);
				// Called inside the same lock; C# locks are reentrant, so SaveTasks can take it
				// again on this thread.
				SaveTasks();
			}
		}
		
		/// <summary>
		/// Remove a task from the configuration (persists tasks list)
		/// </summary>
		public static void RemoveTask(TaskInfo t)
		{
			lock(_lockobject)
			{
				ensureTasks();
				_tasks.Remove(t);
				SaveTasks();
			}
		}

		/// <summary>
		/// Returns a task by the name of the task or an asp.net user
        /// control path. Note: searching by the user control path is being
        /// deprecated.
		/// </summary>
        /// <param name="taskName">Name of the task</param>
        /// <param name="taskControl">User control path</param>
		public static TaskInfo FindTask(string taskName, string taskControl)
		{
            lock (_lockobject)
            {
                ensureTasks();
                foreach (TaskInfo info in _tasks)
                {
                    // Names match without regard to case; an empty control path matches on name
                    // alone, otherwise the stored path or the generated path under the tasks
                    // destination must match.
                    if (string.Compare(info.Name, taskName, true) == 0 &&
                        (string.IsNullOrEmpty(taskControl) ||
                        string.Compare(info.TaskControl, taskControl, true) == 0 ||
                        string.Compare(info.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath), taskControl, true) == 0))
                    {
                        return info;
                    }
                }
            }
            return null;
		}

        /// <summary>
        /// Returns the assembly portion of the task type string:
        /// SampleApp.Manager.Tasks.PreviewImageTask, SampleApp.Manager.Tasks returns "SampleApp.Manager.Tasks"
        /// </summary>
        private static string GetAssemblyFromType(string type)
        {
            int i = type.IndexOf(',');
            if (i > -1)
            {
                return type.Substring(i+1);
            }
            return type;
        }

        /// <summary>
        /// Check if the task exists
        /// </summary>
		public static bool Exists(string taskName, string taskControl)
		{
			return !(FindTask(taskName, taskControl) == null);
		}

        private static void onChanged(object source, FileSystemEventArgs e)
        {
            //Mark the tasks as requiring reload
            lock (_lockobject)
            {
                // The reload happens lazily on the next access; this also fires for this class's
                // own saves.
                _tasks = null;
            }
        }

        public static TaskInfo FindTaskInfoByName(string taskName)
        {
            lock (_lockobject)
            {
                ensureTasks();
                foreach (TaskInfo task in _tasks)
                {
                    if (string.Compare(task.Name, taskName, true) == 0)
                        return task;
                }
            }
            return null;
        }

        public static bool TaskInfoExists(string taskName)
        {
            TaskInfo task = FindTaskInfoByName(taskName);
            return !(task == null);
        }

        #region To/From Xml Files

        /// <summary>
        /// Serialize the tasks list in memory to the specified file.
        /// </summary>
        public static void TaskInfoToFile(string file)
        {
            XmlSerializer ser = new XmlSerializer(typeof(List<TaskInfo>), getXmlAttributeOverrides());
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            // convert to a plain List<T> so the serializer doesn't try to emit the tasks object
            List<TaskInfo> list = new List<TaskInfo>();
            // Reads the cached list directly; callers must hold the lock with the list loaded.
            foreach (TaskInfo t in _tasks)
            {
                list.Add(t);
            }

            using (StreamWriter writer = new StreamWriter(file))
            {
                ser.Serialize(writer, list, ns);
            }
        }

        public static string TaskInfoToXml()
        {
            XmlSerializer ser = new XmlSerializer(typeof(List<TaskInfo>), getXmlAttributeOverrides());
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            StringBuilder sb = new StringBuilder();

            // convert to a plain List<T> so the serializer doesn't try to emit the tasks object
            List<TaskInfo> list = new List<TaskInfo>();
            foreach (TaskInfo t in _tasks)
            {
                list.Add(t);
            }

            using (StringWriter writer = new StringWriter(sb))
            {
                ser.Serialize(writer, list, ns);
            }

            return sb.ToString();
        }

        static private XmlAttributeOverrides getXmlAttributeOverrides()
        {
            XmlAttributeOverrides xOver = new XmlAttributeOverrides();

            XmlAttributes xAttrs = new XmlAttributes();
            XmlRootAttribute xRoot = new XmlRootAttribute("Tasks");
            xAttrs.XmlRoot = xRoot;

            xOver.Add(typeof(List<TaskInfo>), xAttrs);

            return xOver;
        }

        static private string getConfigFile()
        {
            return AppSettings.MapPath(AppSettings.AppDataPath + "tasks.xml");
        }

		private static void loadTasks()
		{
            _tasks = FromFile(getConfigFile());
		}

		private static void ensureTasks()
		{
			if(_tasks == null)
			{
				//load the tasks configuration file
				loadTasks();
			}
		}

        /// <summary>
        /// Deserializes the specified Tasks xml configuration
        /// </summary>
        public static List<TaskInfo> FromXml(string xml)
        {
            Tasks tmp;
            // Deserializes through the Tasks type so the "Tasks" root element is recognized, then
            // copies into a plain list.
            XmlSerializer ser = new XmlSerializer(typeof(Tasks));

            using (StringReader reader = new StringReader(xml))
            {
                tmp = (Tasks)ser.Deserialize(reader);
            }

            // convert to a plain List<T>
            List<TaskInfo> list = new List<TaskInfo>();
            if (tmp != null)
            {
                foreach (TaskInfo t in tmp)
                {
                    list.Add(t);
                }
            }

            return list;
        }

        /// <summary>
        /// Deserializes the specified Tasks configuration file
        /// </summary>
        public static List<TaskInfo> FromFile(string file)
        {
            Tasks tmp;
            XmlSerializer ser = new XmlSerializer(typeof(Tasks));
            
            using (StreamReader sr = new StreamReader(file))
            {
                tmp = (Tasks)ser.Deserialize(sr);
            }

            // convert to a plain List<T>
            List<TaskInfo> list = new List<TaskInfo>();
            if (tmp != null)
            {
                foreach (TaskInfo t in tmp)
                {
                    list.Add(t);
                }
            }

            return list;
        }

        #endregion
    }

    /// <summary>
    /// Root type for tasks.xml; the XmlRoot attribute supplies the "Tasks" element name.
    /// </summary>
    [XmlRoot("Tasks")]
    [Serializable]
    public class Tasks : List<TaskInfo>
    {
    }

}
