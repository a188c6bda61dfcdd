// Part of the GIS server stand-in: which host names reach it and how its services are listed by
// folder. The in-process server answers for this machine only (localhost, a loopback address or
// the machine's own name); any other host cannot be reached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Stubs.Server
{
    public partial class GisServer
    {
        /// <summary>
        /// The server as reached at the data source definition (a host name or a services URL)
        /// with the account; throws WebException for a host other than this machine and
        /// UnauthorizedAccessException for a wrong account.
        /// </summary>
        public static GisServer Connect(string definition, ESRI.ArcGIS.ADF.Identity identity)
        {
            string host = HostOf(definition);
            IPAddress address;
            bool local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            if (!local)
                throw new WebException(string.Format("Unable to connect to the remote server {0}.", host), WebExceptionStatus.ConnectFailure);
            Current.Authenticate(identity);
            return Current;
        }

        /// <summary>The host of a definition: the URL's host, or the text itself.</summary>
        public static string HostOf(string definition)
        {
            Uri uri;
            if (Uri.TryCreate(definition, UriKind.Absolute, out uri) && !uri.IsFile)
                return uri.Host;
            return (definition ?? string.Empty).Trim();
        }

        /// <summary>The folders that hold services.</summary>
        public string[] Folders
        {
            get { return Services.Where(s => s.Folder != null).Select(s => s.Folder).Distinct().ToArray(); }
        }

        /// <summary>The services of a folder ("" or null: the root).</summary>
        public IEnumerable<GisService> ServicesIn(string folder)
        {
            folder = string.IsNullOrEmpty(folder) ? null : folder;
            return Services.Where(s => s.Folder == folder);
        }
    }
}
