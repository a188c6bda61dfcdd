using System;
using System.IO;
using System.Web.Hosting;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Writes the manager's log: one line a message, appended to Manager.log in the folder that the
    /// AppDataPath setting names.
    /// </summary>
    public static class LogManager
    {
        private static readonly object lockObj = new object();

        /// <summary>
        /// Logs an informational message.
        /// </summary>
        public static void LogMessage(string message)
        {
            LogMessage(message, LogType.Information);
        }

        /// <summary>
        /// Logs a message of the given type.
        /// </summary>
        public static void LogMessage(string message, LogType type)
        {
            string folder = HostingEnvironment.MapPath(AppSettings.AppDataPath ?? "~/App_Data/");
            if (folder == null)
                folder = AppDomain.CurrentDomain.BaseDirectory;
            string line = string.Format("{0:u}\t{1}\t{2}{3}", DateTime.Now, type, message, Environment.NewLine);
            lock (lockObj)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "Manager.log"), line);
            }
        }
    }
}
