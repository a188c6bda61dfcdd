// Stand-in for the generated proxy of the outside token service that the web-service data
// source (006) calls for old-style (account and password) credentials. Built into
// DataSourcesWeb beside the proxy's enums (src/TokenService). Answers in process: a client
// token derived from the account and password in Credentials; no account means 401.
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.TokenService
{
    /// <summary>
    /// The token service.
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "CommonServiceSoap", Namespace = "urn:token")]
    public class CommonService : SoapHttpClientProtocol
    {
        /// <summary>
        /// A token for the account in Credentials, derived from the account, its password and the
        /// client address.
        /// </summary>
        public string GetClientToken(TokenSpecification specification)
        {
            NetworkCredential account = Credentials as NetworkCredential;
            if (account == null || string.IsNullOrEmpty(account.UserName) || string.IsNullOrEmpty(account.Password))
            {
                throw new WebException("The remote server returned an error: (401) Unauthorized.", WebExceptionStatus.ProtocolError);
            }
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(account.UserName + ":" + account.Password + ":" + specification.ClientIPAddress));
                return BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
        }
    }

    [Serializable]
    public class TokenSpecification
    {
        public string ClientIPAddress { get; set; }

        public int TokenValidityDurationMinutes { get; set; }
    }

    // The asynchronous variants are not stood in; their event arguments exist for the delegates.
    public class GetClientTokenCompletedEventArgs : EventArgs { }

    public class GetCountryRegionInfoCompletedEventArgs : EventArgs { }

    public class GetDataSourceInfoCompletedEventArgs : EventArgs { }

    public class GetEntityTypesCompletedEventArgs : EventArgs { }

    public class GetGreatCircleDistancesCompletedEventArgs : EventArgs { }

    public class GetVersionInfoCompletedEventArgs : EventArgs { }
}
