using System.IO;
using System.Security.Cryptography;

namespace ESRI.ArcGIS.RemotingChannel
{
    /// <summary>
    /// Symmetric encryption of whole message streams for the secure channel sinks.
    /// </summary>
    internal static class CryptoHelper
    {
        /// <summary>
        /// Creates a provider of the named algorithm ("DES", "TripleDES", "RC2", "Rijndael") with a
        /// new key and IV.
        /// </summary>
        public static SymmetricAlgorithm GetNewSymmetricProvider(string algorithm)
        {
            SymmetricAlgorithm provider = SymmetricAlgorithm.Create(algorithm);
            if (provider == null)
                throw new SecureRemotingException("Unknown algorithm: " + algorithm);
            provider.GenerateKey();
            provider.GenerateIV();
            return provider;
        }

        /// <summary>
        /// Returns the stream's remaining content encrypted, positioned at its start.
        /// </summary>
        public static Stream GetEncryptedStream(Stream input, SymmetricAlgorithm provider)
        {
            return Transform(input, provider.CreateEncryptor());
        }

        /// <summary>
        /// Returns the stream's remaining content decrypted, positioned at its start.
        /// </summary>
        public static Stream GetDecryptedStream(Stream input, SymmetricAlgorithm provider)
        {
            return Transform(input, provider.CreateDecryptor());
        }

        private static Stream Transform(Stream input, ICryptoTransform transform)
        {
            MemoryStream output = new MemoryStream();
            using (CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write))
            {
                input.CopyTo(crypto);
            }
            return new MemoryStream(output.ToArray());
        }
    }
}
