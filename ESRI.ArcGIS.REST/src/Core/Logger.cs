using System;

namespace ESRI.ArcGIS.REST
{
    /// <summary>Priorities of log messages.</summary>
    internal enum LogPriority
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }

    /// <summary>
    /// Writes log messages at or above the priority of the setting LogLevel (default WARN) to the
    /// standard error of the host.
    /// </summary>
    internal static class Logger
    {
        public static void Info(string message)
        {
            Append(message, LogPriority.INFO);
        }

        public static void Warn(string message)
        {
            Append(message, LogPriority.WARN);
        }

        public static void Error(string message)
        {
            Append(message, LogPriority.ERROR);
        }

        public static void Error(string message, Exception e)
        {
            Append(message + " :: " + e, LogPriority.ERROR);
        }

        public static void Append(string message, LogPriority priority)
        {
            if (priority >= RestAppConfig.RestConfig.LogLevel)
                Console.Error.WriteLine("{0:s} REST {1} {2}", DateTime.Now, priority, message);
        }
    }
}
