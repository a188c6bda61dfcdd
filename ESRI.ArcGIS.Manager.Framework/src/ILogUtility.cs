namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for logging events, errors, etc.
    /// </summary>
    public interface ILogUtility
    {
        /// <summary>
        /// Log a message
        /// </summary>
        void LogMessage(string source, string message, LogType type);
    }

    /// <summary>
    /// Explicit numeric values keep stored or logged types stable if members are reordered.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 1,
        Information = 2        
    }
}
