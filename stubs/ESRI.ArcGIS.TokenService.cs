// Stand-in for the GIS server's token service (namespace ESRI.ArcGIS.TokenService): a token is an
// HMAC, with a key made when the process starts, over the user, the client ID and the expiry.
// Only the members that are used.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace ESRI.ArcGIS.TokenService
{
    /// <summary>
    /// A token that proves a user signed in, bound to a client ID (or to none).
    /// </summary>
    public class Token
    {
        private static readonly byte[] key = Guid.NewGuid().ToByteArray();
        private readonly string text;

        /// <summary>A token of the user for the client, valid for the minutes given (default 60).</summary>
        public Token(string userName, string password, string clientId, int? minutes)
        {
            DateTime expires = DateTime.UtcNow.AddMinutes(minutes ?? 60);
            string data = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2:yyyyMMddHHmmss}", userName, clientId, expires);
            using (HMACSHA256 hmac = new HMACSHA256(key))
                text = Convert.ToBase64String(Encoding.UTF8.GetBytes(data)) + "." + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
        }

        public override string ToString()
        {
            return text;
        }
    }
}
