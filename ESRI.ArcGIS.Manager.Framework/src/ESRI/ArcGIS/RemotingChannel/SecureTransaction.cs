/*
 * Internal enum of six states numbered 0 to 5, where default(SecureTransaction) is Uninitialized.
 */
namespace ESRI.ArcGIS.RemotingChannel
{
    internal enum SecureTransaction
    {
        Uninitialized = 0,
        SendingPublicKey = 1,
        SendingSharedKey = 2,
        SendingEncryptedMessage = 3,
        SendingEncryptedResult = 4,
        UnknownIdentifier = 5,
    }
}
