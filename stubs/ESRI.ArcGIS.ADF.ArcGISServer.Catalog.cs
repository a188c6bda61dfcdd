// Stand-in for the GIS server's catalog and map service proxies as the services browser reaches
// them (namespace ESRI.ArcGIS.ADF.ArcGISServer): a server named by host (local connection) or
// services URL (internet connection), its folders and services, a map service's map frames and
// images drawn by the server stand-in (stubs/Server), the value objects of those calls and the
// conversions to the web framework's types. Only the members that are used.
using System;
using System.Linq;
using Stubs.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>A service as the catalog lists it: "[folder/]name" and its type.</summary>
    public class ServiceDescription
    {
        public string Name { get; set; }

        public string Type { get; set; }
    }

    /// <summary>The catalog of a server: its folders and services.</summary>
    public class Catalog : IDisposable
    {
        private readonly GisServer server;

        private Catalog(GisServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// The catalog of the server at the definition (host name or services URL); throws when it
        /// cannot be reached or refuses the account.
        /// </summary>
        public static Catalog Create(string dataSourceDefinition, Identity identity)
        {
            return new Catalog(GisServer.Connect(dataSourceDefinition, identity));
        }

        /// <summary>Every service, those in folders named "folder/name".</summary>
        public ServiceDescription[] GetServiceDescriptions()
        {
            return server.Services.Select(Describe).ToArray();
        }

        /// <summary>The services of one folder ("": the root).</summary>
        public ServiceDescription[] GetServiceDescriptionsEx(string folder)
        {
            return server.ServicesIn(folder).Select(Describe).ToArray();
        }

        public string[] GetFolders()
        {
            return server.Folders;
        }

        private static ServiceDescription Describe(GisService service)
        {
            return new ServiceDescription { Name = service.Folder == null ? service.Name : service.Folder + "/" + service.Name, Type = service.Type };
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Versions of the server's messages.</summary>
    public enum esriArcGISVersion
    {
        esriArcGISVersion83,
        esriArcGISVersion90,
        esriArcGISVersion91,
        esriArcGISVersion92,
        esriArcGISVersion93,
        esriArcGISVersion10
    }

    /// <summary>A token for a secured service could not be had.</summary>
    public class TokenRequestException : Exception
    {
        public TokenRequestException(string message) : base(message)
        {
        }
    }

    public partial class MapServerProxy
    {
        /// <summary>
        /// The proxy of the map service "[folder/]name" of the server at the definition; throws when
        /// the server cannot be reached or refuses the account.
        /// </summary>
        public static MapServerProxy Create(string dataSourceDefinition, string service, Identity identity)
        {
            GisServer.Connect(dataSourceDefinition, identity);
            return new MapServerProxy(dataSourceDefinition.TrimEnd('/') + "/" + service + "/MapServer");
        }

        /// <summary>The service's map frames: its "maps" setting, else its one map.</summary>
        private string[] MapNames
        {
            get { return (Service["maps"] ?? Service["map"]).Split(','); }
        }

        public int GetMapCount()
        {
            return MapNames.Length;
        }

        public string GetMapName(int index)
        {
            return MapNames[index];
        }
    }

    public enum esriImageFormat
    {
        esriImagePNG,
        esriImageJPG
    }

    public enum esriImageReturnType
    {
        esriImageReturnURL,
        esriImageReturnMimeData
    }

    /// <summary>The format of an image and how it comes back.</summary>
    public class ImageType
    {
        public esriImageFormat ImageFormat { get; set; }

        public esriImageReturnType ImageReturnType { get; set; }
    }

    public partial class Converter
    {
        /// <summary>The version of the messages that the server speaks.</summary>
        public static esriArcGISVersion GetMessageVersion(Catalog catalog)
        {
            return esriArcGISVersion.esriArcGISVersion10;
        }

        /// <summary>The coordinate system, or null for an unknown one (no well-known ID).</summary>
        public static ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference ToAdfSpatialReference(SpatialReference sr)
        {
            if (sr == null || !sr.WKIDSpecified || sr.WKID == 0)
                return null;
            return new ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference(sr.WKID, null);
        }

        public static ESRI.ArcGIS.ADF.Web.Geometry.Envelope ToAdfEnvelope(EnvelopeN envelope)
        {
            if (envelope == null)
                return null;
            return new ESRI.ArcGIS.ADF.Web.Geometry.Envelope(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax);
        }
    }
}
