using System;
using System.Runtime.Remoting;

namespace ESRI.ArcGIS.RemotingChannel
{
    /// <summary>
    /// Thrown when the secure channel's key exchange fails or is refused.
    /// </summary>
    [Serializable]
    public class SecureRemotingException : RemotingException
    {
        public SecureRemotingException(string message)
            : base(message)
        {
        }
    }
}
