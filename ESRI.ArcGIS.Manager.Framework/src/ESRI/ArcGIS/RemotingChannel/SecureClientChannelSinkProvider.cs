/*
 * Client-side provider in a .NET Remoting sink chain that builds a SecureClientChannelSink for
 * each channel. It passes that sink the algorithm name and the message string given to it.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace ESRI.ArcGIS.RemotingChannel
{
    public class SecureClientChannelSinkProvider : IClientChannelSinkProvider
    {
        IClientChannelSinkProvider _next = null;
        string _algorithm = "DES";
        string _msg       = string.Empty;

        public SecureClientChannelSinkProvider(string msg, string algorithm)
        {
            _msg = msg;
            _algorithm = algorithm;
        }

        /// <summary>
        /// Constructor used when the provider is created from remoting configuration: only the
        /// "algorithm" entry is read, and the message stays the empty string.
        /// </summary>
        public SecureClientChannelSinkProvider(System.Collections.IDictionary properties, System.Collections.ICollection providerData)
        {
            foreach (System.Collections.DictionaryEntry entry in properties)
            {
                string key = (string)(entry.Key);
                switch (key)
                {
                    case "algorithm":
                        _algorithm = ((string)(entry.Value));
                        break;
                }
            }
        }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink next = null;
            if (_next != null)
            {
                // The sink of the next provider in the chain is built first and wrapped. If that
                // provider gives no sink, none is created here either.
                if ((next = _next.CreateSink(channel, url, remoteChannelData)) == null)
                    return null;
            }

            return new SecureClientChannelSink(next, _algorithm, _msg);
        }

        public IClientChannelSinkProvider Next
        {
            get { return _next; }
            set { _next = value; }
        }
    }
}
