/*
 * Maps a request's path to a handler. The path is taken relative to the application root and split
 * into non-empty segments. Login paths are tried first; otherwise the first segment must be
 * "services", and the first known service type name at the third or fourth segment decides whether
 * a folder is present and which builder reads the remaining segments. Each builder returns null
 * for a shape it does not know, and CreateHandler turns null into a 404 RestException, so a new
 * route needs only a handler returned from the matching builder.
 */
using System;
using System.Linq;
using System.Net;
using System.Web;
using ESRI.ArcGIS.REST.FeatureServer;
using ESRI.ArcGIS.REST.GeometryServer;
using ESRI.ArcGIS.REST.GPServer;
using ESRI.ArcGIS.REST.ImageServer;
using ESRI.ArcGIS.REST.MapServer;
using ESRI.ArcGIS.REST.Security;
using ESRI.ArcGIS.REST.SOE;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Chooses the handler of a request from its path below the REST application:
    /// "login", "admin/login", or "services/[folder/]name/Type/..." for each type of service.
    /// </summary>
    internal class RequestHandlerFactory
    {
        /// <summary>
        /// Matched case-sensitively by Contains and by the switch, unlike other segments, which are
        /// compared through Is.
        /// </summary>
        private static readonly string[] serviceTypes = { "MapServer", "FeatureServer", "GeometryServer", "ImageServer", "GPServer" };

        private readonly HttpContext context;

        public RequestHandlerFactory(HttpContext context)
        {
            this.context = context;
        }

        /// <summary>The handler of the request; an unknown path gives 404.</summary>
        public RequestHandler CreateHandler()
        {
            // TrimEnd keeps a root application from cutting a character: with ApplicationPath
            // "/rest" and Path "/rest/services/Roads/MapServer", path is
            // "/services/Roads/MapServer"; with ApplicationPath "/" nothing is cut.
            string path = context.Request.Path.Substring(context.Request.ApplicationPath.TrimEnd('/').Length);
            // RemoveEmptyEntries keeps doubled or trailing slashes from producing empty segments.
            string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            RequestHandler handler = CreateHandler(segments);
            if (handler == null)
                throw new RestException(RestUtils.GetString("Rest_InvalidURL"), null, HttpStatusCode.NotFound);
            return handler;
        }

        private RequestHandler CreateHandler(string[] s)
        {
            // An empty path, such as the application root itself, ends in 404.
            if (s.Length == 0)
                return null;
            RequestHandler handler = CreateSecurityHandler(s);
            // A login handler is returned at once; any other path that does not start with
            // "services" returns null, which becomes 404.
            if (handler != null || !Is(s[0], "services"))
                return handler;
            // services/name/Type/... or services/folder/name/Type/...
            int typeIndex = s.Length > 2 ? Array.FindIndex(s, 2, t => serviceTypes.Contains(t)) : -1;
            // The search starts at index 2 because s[0] is "services" and s[1] is at least the
            // name. The type may only be at 2 (no folder) or 3 (folder):
            // services/Maps/Roads/MapServer/0/1 gives typeIndex 3, folder "Maps", name "Roads" and
            // rest ["0","1"]. A later position, or none (-1), is rejected.
            if (typeIndex < 2 || typeIndex > 3)
                return null;
            string folder = typeIndex == 3 ? s[1] : null;
            string name = s[typeIndex - 1];
            // rest holds only the segments after the type name.
            string[] rest = s.Skip(typeIndex + 1).ToArray();
            switch (s[typeIndex])
            {
                case "GeometryServer":
                    return CreateGeometryHandler(folder, name, rest);
                case "FeatureServer":
                    return CreateFeatureHandler(folder, name, rest);
                case "MapServer":
                    return CreateMapHandler(folder, name, rest);
                default:
                    // ImageServer and GPServer come here, and CreateOtherHandler tells them apart.
                    return CreateOtherHandler(s[typeIndex], folder, name, rest);
            }
        }

        private RequestHandler CreateGeometryHandler(string folder, string name, string[] rest)
        {
            // Only a single operation segment is accepted; anything longer returns null.
            if (rest.Length == 1 && Is(rest[0], "intersect"))
                return new IntersectGeometryRequestHandler(context, folder, name);
            if (rest.Length == 1 && Is(rest[0], "reshape"))
                return new ReshapeGeometryRequestHandler(context, folder, name);
            return null;
        }

        private RequestHandler CreateFeatureHandler(string folder, string name, string[] rest)
        {
            int layer;
            if (rest.Length == 0)
                return new FeatureServerRequestHandler(context, folder, name);
            // The layer must be an integer, e.g. rest ["2","addFeatures"] gives an add-features
            // handler for layer 2.
            if (rest.Length == 2 && int.TryParse(rest[0], out layer))
            {
                if (Is(rest[1], "addFeatures"))
                    return new AddFeaturesRequestHandler(context, folder, name, layer);
                if (Is(rest[1], "queryRelatedRecords"))
                    return new QueryRelatedRecordsRequestHandler(context, folder, name, layer);
            }
            return null;
        }

        private RequestHandler CreateMapHandler(string folder, string name, string[] rest)
        {
            int layer, feature;
            // "exts" is checked before any layer parsing; only rest[1], the extension name, goes
            // to the handler.
            if (rest.Length >= 2 && Is(rest[0], "exts"))
                return CreateExtensionHandler(folder, "MapServer", name, rest[1]);
            if (rest.Length < 2 || !int.TryParse(rest[0], out layer))
                return null;
            // A layer followed by "images" and a third segment goes to the symbol image handler
            // with that segment.
            if (rest.Length == 3 && Is(rest[1], "images"))
                return new MapLayerSymbolImagesRequestHandler(context, folder, name, layer, rest[2]);
            // Otherwise the second segment must be a feature id, e.g. ["3","17"] is feature 17 of
            // layer 3.
            if (!int.TryParse(rest[1], out feature))
                return null;
            if (rest.Length == 2)
                return new MapFeatureRequestHandler(context, folder, name, layer, feature);
            if (rest.Length == 3 && Is(rest[2], "htmlPopup"))
                return new MapFeaturePopupRequestHandler(context, folder, name, layer, feature);
            return null;
        }

        /// <summary>Handlers of logins; null when the path is not one.</summary>
        private RequestHandler CreateSecurityHandler(string[] s)
        {
            // Login paths are matched before the "services" check, so "login" and "admin/login"
            // never reach the service builders.
            if (s.Length == 1 && Is(s[0], "login"))
                return new LoginRequestHandler(context, false);
            if (s.Length == 2 && Is(s[0], "admin") && Is(s[1], "login"))
                return new LoginRequestHandler(context, true);
            return null;
        }

        /// <summary>Handlers of server object extensions.</summary>
        private RequestHandler CreateExtensionHandler(string folder, string serviceType, string name, string extension)
        {
            return new SOERESTRequestHandler(context, folder, serviceType, name, extension);
        }

        /// <summary>Handlers of image and geoprocessing services.</summary>
        private RequestHandler CreateOtherHandler(string type, string folder, string name, string[] rest)
        {
            int id;
            // type is compared case-sensitively, matching the exact names in serviceTypes; a GP
            // task is the single segment after the type.
            if (type == "GPServer" && rest.Length == 1)
                return new GPTaskRequestHandler(context, folder, name, rest[0]);
            // Only ImageServer with at most one segment after the type goes on.
            if (type != "ImageServer" || rest.Length > 1)
                return null;
            if (rest.Length == 0)
                return new ImageServerRequestHandler(context, folder, name);
            if (Is(rest[0], "exportImage"))
                return new ExportImageRequestHandler(context, folder, name);
            if (Is(rest[0], "download"))
                return new RasterFileRequestHandler(context, folder, name);
            // A numeric segment is tried only after the named operations, and selects a catalog
            // item by id.
            if (int.TryParse(rest[0], out id))
                return new RasterCatalogItemRequestHandler(context, folder, name, id);
            return null;
        }

        internal static bool Is(string segment, string name)
        {
            // Ordinal ignore-case comparison, so "Login" and "LOGIN" both match "login"; a null
            // segment does not equal a name.
            return string.Compare(segment, name, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
