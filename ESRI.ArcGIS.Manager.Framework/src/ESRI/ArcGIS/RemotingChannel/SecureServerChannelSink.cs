/*
 * Server-side remoting sink that encrypts traffic with a symmetric key handed to the client. A
 * request whose header "sc_TransactionType" is SendingPublicKey must carry the message
 * "ESRI.Manager" and an RSA public key. The server answers with the symmetric key and IV,
 * encrypted with that public key. Later requests marked SendingEncryptedMessage are decrypted with
 * the same symmetric provider and passed to the next sink, and the response is encrypted on its
 * way back. So the key exchange must come first on each sink instance.
 */
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;

namespace ESRI.ArcGIS.RemotingChannel
{
    internal class SecureServerChannelSink : BaseChannelSinkWithProperties, IServerChannelSink
    {
        /// <summary>
        /// Static, so the algorithm name is shared by all instances and each new sink's constructor
        /// sets it for all of them.
        /// </summary>
        static string _algorithm = "DES";
        readonly IServerChannelSink _next = null;
        /// <summary>
        /// Symmetric provider created on the first key exchange and reused for all later exchanges
        /// and messages of this sink.
        /// </summary>
        private SymmetricAlgorithm _Provider = null;

        public SecureServerChannelSink(IServerChannelSink nextSink, string algorithm)
        {
            _next = nextSink;
            _algorithm = algorithm;
        }

        #region IServerChannelSink Members
        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
                                            IMessage requestMsg,
                                            ITransportHeaders requestHeaders,
                                            Stream
                                            requestStream, out IMessage responseMsg,
                                            out ITransportHeaders responseHeaders,
                                            out Stream responseStream)
        {
            ServerProcessing serProcessing;
            // A missing or non-numeric transaction header makes Convert.ToInt32 return 0 or throw
            // before any case is matched.
            switch ((SecureTransaction)System.Convert.ToInt32((string)requestHeaders["sc_TransactionType"]))
            {
                case SecureTransaction.SendingPublicKey:
                    serProcessing= MakeSharedKey(requestHeaders, out responseMsg,
                                               out responseHeaders, out responseStream);
                    break;
                case SecureTransaction.SendingEncryptedMessage:
                    serProcessing = ProcessEncryptedMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                                                     out responseMsg, out responseHeaders,
                                                     out responseStream);
                    break;
                // A client's shared-key message, or any unknown value, is refused with an
                // exception.
                case SecureTransaction.SendingSharedKey:
                default:
                    throw new System.ApplicationException("Unknown message type/UnAuthorized Message");
            }
            return (serProcessing);
        }

        #endregion
        #region Message Handling
        private ServerProcessing ProcessEncryptedMessage(IServerChannelSinkStack sinkStack,
                                                       IMessage requestMsg,
                                                       ITransportHeaders
                                                       requestHeaders, Stream requestStream,
                                                       out IMessage responseMsg,
                                                       out ITransportHeaders responseHeaders,
                                                       out Stream responseStream)
        {
            //Decrypted requestStream using SymmetricProvider
            Stream decryptedRequestStream = CryptoHelper.GetDecryptedStream(requestStream, _Provider);
            //Calls ProcessMessage on next sink.
            requestStream.Close();

            // The next sink sees the decrypted stream in place of the encrypted one; the original
            // stream has already been closed.
            ServerProcessing serProcessing = _next.ProcessMessage(sinkStack, requestMsg,
                                                requestHeaders, decryptedRequestStream,
                                                out responseMsg, out responseHeaders,
                                                out responseStream);

            //FLAG THE RESPONSE TO SIGNAL ENCRYPTION
            responseHeaders["sc_TransactionType"] = ((int)SecureTransaction.SendingEncryptedMessage).ToString();
            // The response is marked as encrypted so that the client decrypts it. The plain
            // response stream is closed and the encrypted one returned in its place.
            Stream encryptedResponseStream = CryptoHelper.GetEncryptedStream(responseStream, _Provider);
            responseStream.Close();
            responseStream = encryptedResponseStream;
            return (serProcessing);
        }

        private ServerProcessing MakeSharedKey(ITransportHeaders requestHeaders,
                                             out IMessage responseMsg,
                                             out ITransportHeaders responseHeaders,
                                             out Stream responseStream)
        {
            //GET RSA SERVICE PROVIDER - initialized with automatically
            //generated key values.
            RSACryptoServiceProvider RSAProvider = new RSACryptoServiceProvider();
            //SECURITY MESSAGE 
            string clientMessageStr = (string)requestHeaders["sc_Message"];

            //CLIENT'S PUBLIC KEY
            string clientPublicKeyValue = (string)requestHeaders["sc_PublicKey"];

            if (clientPublicKeyValue == null || clientPublicKeyValue == string.Empty)
                throw new SecureRemotingException("No public key found with which to encrypt the shared key.");

            // The exact, case-sensitive message "ESRI.Manager" is required before any key is
            // issued.
            if (string.Compare(clientMessageStr, "ESRI.Manager") != 0)
            {
                throw new SecureRemotingException("Unauthorized !!!");
            }

            // Created only once, so repeated key exchanges hand out the same key and IV.
            if (_Provider == null)
            {
                _Provider = CryptoHelper.GetNewSymmetricProvider(_algorithm);
            }

            //LOAD CLIENT'S PUBLIC KEY
            RSAProvider.FromXmlString(clientPublicKeyValue);

            //ENCRYPT SHARED KEY AND IV WITH CLIENT'S PUBLIC KEY
            byte[] encryptionKey = RSAProvider.Encrypt(_Provider.Key, false);
            // Key and IV are encrypted separately with the client's public key; false selects
            // PKCS#1 v1.5 padding instead of OAEP.
            byte[] encryptionIV = RSAProvider.Encrypt(_Provider.IV, false);

            responseHeaders = new TransportHeaders();
            // The client reads these headers as base64 and decrypts them with its private key.
            responseHeaders["sc_TransactionType"] = ((int)SecureTransaction.SendingSharedKey).ToString();
            responseHeaders["sc_SharedKey"] = System.Convert.ToBase64String(encryptionKey);
            responseHeaders["sc_SharedIV"] = System.Convert.ToBase64String(encryptionIV);

            // The reply has headers only: no message, an empty stream, and Complete, so the call
            // is not passed to later sinks.
            responseMsg = null; //No sOAP section in the message
            responseStream = new MemoryStream();
            return (ServerProcessing.Complete);
        }


        #endregion
        #region Not implemented
        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state,
                                        IMessage msg, ITransportHeaders headers, Stream stream)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state,
                                        IMessage msg, ITransportHeaders headers)
        {
            // Returning null supplies no stream for the response.
            return null;
        }
        public IServerChannelSink NextChannelSink
        {
            get
            {
                return _next;
            }
        }
        #endregion
    }
}
