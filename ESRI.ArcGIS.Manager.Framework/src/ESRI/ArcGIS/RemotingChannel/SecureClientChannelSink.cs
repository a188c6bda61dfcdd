/*
 * Encrypts remoting calls on the client side. The first call sends a fresh RSA public key and gets
 * back a symmetric key and IV encrypted with it. Every call after that, including the first, sends
 * its request encrypted with the shared key and decrypts the response. Only synchronous calls are
 * handled.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;

namespace ESRI.ArcGIS.RemotingChannel
{
    /// <summary>
    /// Client half of the secure channel: sends its RSA public key with the agreed message, gets
    /// the server's symmetric key and IV encrypted with it, then encrypts every request and
    /// decrypts every response.
    /// </summary>
    internal class SecureClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink
    {
        /// <summary>
        /// _next is the following sink, and every exchange and every request is passed on through
        /// it.
        /// </summary>
        private readonly IClientChannelSink _next;
        private readonly string _algorithm;
        private readonly string _message;
        /// <summary>
        /// _provider stays null until the first exchange succeeds. After that, all calls through
        /// this sink share it.
        /// </summary>
        private SymmetricAlgorithm _provider;

        public SecureClientChannelSink(IClientChannelSink next, string algorithm, string message)
        {
            _next = next;
            _algorithm = algorithm;
            _message = message;
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
                                   out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // The lock means only one thread does the exchange. If ExchangeKeys throws, _provider
            // stays null and the next call tries again.
            lock (this)
            {
                if (_provider == null)
                    _provider = ExchangeKeys(msg);
            }
            // The header tells the server that the body is encrypted with the shared key, as
            // opposed to the key request sent in ExchangeKeys.
            requestHeaders["sc_TransactionType"] = ((int)SecureTransaction.SendingEncryptedMessage).ToString();
            Stream encryptedRequest = CryptoHelper.GetEncryptedStream(requestStream, _provider);
            Stream encryptedResponse;
            _next.ProcessMessage(msg, requestHeaders, encryptedRequest, out responseHeaders, out encryptedResponse);
            responseStream = CryptoHelper.GetDecryptedStream(encryptedResponse, _provider);
        }

        private SymmetricAlgorithm ExchangeKeys(IMessage msg)
        {
            // A new key pair is made for each exchange and disposed afterwards, so the private key
            // exists only while the reply is decrypted.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                TransportHeaders headers = new TransportHeaders();
                headers["sc_TransactionType"] = ((int)SecureTransaction.SendingPublicKey).ToString();
                headers["sc_Message"] = _message;
                // ToXmlString(false) exports only the public modulus and exponent. The request
                // body is empty because the headers carry everything.
                headers["sc_PublicKey"] = rsa.ToXmlString(false);
                ITransportHeaders responseHeaders;
                Stream responseStream;
                _next.ProcessMessage(msg, headers, new MemoryStream(), out responseHeaders, out responseStream);

                string sharedKey = responseHeaders["sc_SharedKey"] as string;
                string sharedIV = responseHeaders["sc_SharedIV"] as string;
                // A reply without both headers ends the call with an exception before any request
                // is sent unencrypted.
                if (string.IsNullOrEmpty(sharedKey) || string.IsNullOrEmpty(sharedIV))
                    throw new SecureRemotingException("The server sent no shared key.");
                SymmetricAlgorithm provider = CryptoHelper.GetNewSymmetricProvider(_algorithm);
                // Both values arrive as Base64 RSA ciphertext, and they are decrypted with PKCS#1
                // v1.5 padding because fOAEP is false.
                provider.Key = rsa.Decrypt(Convert.FromBase64String(sharedKey), false);
                provider.IV = rsa.Decrypt(Convert.FromBase64String(sharedIV), false);
                return provider;
            }
        }

        /// <summary>
        /// Both asynchronous paths throw, so the channel can only be used with synchronous calls.
        /// </summary>
        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException();
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning null supplies no stream of this sink's own, so the request is encrypted in
        /// ProcessMessage.
        /// </summary>
        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            return null;
        }

        public IClientChannelSink NextChannelSink
        {
            get { return _next; }
        }
    }
}
