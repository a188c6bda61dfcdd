using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Thrown when the server's licence level does not allow the requested operation.
    /// </summary>
    [Serializable]
    public class InsufficientLicenseLevelException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public InsufficientLicenseLevelException(string message)
            : base(message)
        {
        }
    }
}
