// Stand-in for the GIS server's proxy of a server object extension's REST interface (namespace
// ESRI.ArcGIS.ADF.ArcGISServer): it hands the calls to the extension of the in-process server
// stand-in (stubs/Server/Extensions.cs). Only the members that are used.
using System;
using ESRI.ArcGIS.ADF;
using Stubs.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>The REST interface of an extension of a service, reached as an account.</summary>
    public class RestDcomProxy : IDisposable
    {
        private readonly CalculatorExtension extension;

        /// <summary>Connects to the extension; throws when the account, service or extension is unknown.</summary>
        public RestDcomProxy(string serverName, Identity identity, string userInfo, string serviceName, string serviceType, string extensionName)
        {
            GisServer.Current.Authenticate(identity);
            extension = GisServer.Current.FindExtension(GisServer.Current.FindService(serviceName + "/" + serviceType), extensionName);
        }

        /// <summary>The extension's capabilities.</summary>
        public string Capabilities
        {
            get { return extension.Capabilities; }
        }

        /// <summary>The extension's schema as JSON.</summary>
        public string GetSchema()
        {
            return extension.Schema;
        }

        /// <summary>The extension's answer to a resource or operation, with its response properties (JSON).</summary>
        public byte[] GetResponse(string capabilities, string resourceName, string operationName, string operationInput,
            string outputFormat, string requestProperties, out string responseProperties)
        {
            return extension.HandleRequest(resourceName, operationName, operationInput, out responseProperties);
        }

        public void Dispose()
        {
        }
    }
}
