using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Thrown when the server object manager cannot be reached.
    /// </summary>
    [Serializable]
    public class NoSOMConnectionException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public NoSOMConnectionException(string message)
            : base(message)
        {
        }
    }
}
