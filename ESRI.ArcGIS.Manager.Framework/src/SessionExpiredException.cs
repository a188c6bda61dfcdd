using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Thrown when the user's session has ended and the user must sign in again.
    /// </summary>
    [Serializable]
    public class SessionExpiredException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public SessionExpiredException(string message)
            : base(message)
        {
        }
    }
}
