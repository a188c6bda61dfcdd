/*
 * Registers a client-only TCP remoting channel whose outgoing messages pass through a binary
 * formatter sink and then a secure client sink, so calls to ArcGIS Server are encrypted.
 * EnsureChannelIsSecure registers the channel only when no channel named "tcp" exists, because
 * registering a second channel with the same name throws. The channel is built with no server sink
 * provider, so it sends and never listens.
 */
using System.Collections;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using ESRI.ArcGIS.RemotingChannel;

/// <summary>
/// This class provides helper methods for instantiating remoting channels
/// </summary>
public abstract class RemotingChannelHelper
{
    /// <summary>
    /// This method ensures that the secure channel needs for communicating w/ ArcGIS Server is present
    /// </summary>
    public static void EnsureChannelIsSecure()
    {
        // checks to see if the security channel is already registered
        if (!HasAnAlreadyRegisteredTcpChannel())
        {
            // instantiates the secure channel sink needed to communicate w/ ArcGIS Server
            SecureClientChannelSinkProvider clientSecurityChannelSinkProvider = new SecureClientChannelSinkProvider("ESRI.Manager", "DES");

            // instantiates the binary formatter sink which is used to communicate with ArcGIS Server
            BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();

            // hooks the two sinks up into a chain
            clientSinkProvider.Next = clientSecurityChannelSinkProvider;

            // creates a TCP channel
            TcpChannel secureChannel = new TcpChannel(
                new Hashtable(),
                clientSinkProvider,
                null);

            // registers the channel
            ChannelServices.RegisterChannel(secureChannel, false);
        }
    }

    /// <summary>
    /// A TcpChannel made with an empty property table gets the default name "tcp", so this finds a
    /// channel that an earlier call registered.
    /// </summary>
    private static bool HasAnAlreadyRegisteredTcpChannel()
    {
        IChannel[] registeredChannels = ChannelServices.RegisteredChannels;
        foreach (IChannel channel in registeredChannels)
        {
            // Any channel named exactly "tcp" counts, even one registered elsewhere without the
            // secure sink, and then no new channel is added.
            if (string.Compare(channel.ChannelName, "tcp") == 0)
                return true;
        }

        // Reached only when no registered channel has that name.
        return false;
    }
}
