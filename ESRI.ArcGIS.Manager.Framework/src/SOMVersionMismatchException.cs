using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Thrown when the server object manager runs a version this site does not support.
    /// </summary>
    [Serializable]
    public class SOMVersionMismatchException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public SOMVersionMismatchException(string message)
            : base(message)
        {
        }
    }
}
