/*
 * Shared helpers for the REST handlers. Strings come from the assembly's RestStrings resources for
 * the current UI culture. JSON is parsed with JavaScriptSerializer into dictionaries and object
 * arrays, and the geometry readers cast those shapes directly, so a missing key or a value of the
 * wrong shape throws KeyNotFoundException or InvalidCastException to the caller. The geometry
 * writers do the reverse and produce keyed numbers and nested double arrays. The rest builds error
 * JSON, escapes HTML and checks whether text is a number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Web;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Helpers of the REST handler: localized strings, JSON and geometry parsing, HTML escaping.
    /// </summary>
    internal static class RestUtils
    {
        /// <summary>
        /// Created once for the whole application; if the base name does not match the embedded
        /// resource, GetString throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager strings = new ResourceManager("ESRI.ArcGIS.REST.RestStrings", typeof(RestUtils).Assembly);

        /// <summary>A localized string; the key itself when there is none.</summary>
        public static string GetString(string key)
        {
            // A key that is absent from the resources gives null, which is replaced by the key,
            // e.g. "Rest_Help" shows as "Rest_Help".
            return strings.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }

        /// <summary>Parses JSON: objects become Dictionary&lt;string, object&gt;, arrays object[].</summary>
        public static object DeserializeJson(string json)
        {
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json);
        }

        /// <summary>The spatial reference of a JSON value: {"wkid": n} or a number.</summary>
        public static SpatialReference GetJsonSpatialReference(object json)
        {
            IDictionary<string, object> dictionary = json as IDictionary<string, object>;
            // With a dictionary, "wkid" must be present or the indexer throws; otherwise the value
            // itself is converted, so both 26910 and "26910" give WKID 26910.
            object wkid = dictionary != null ? dictionary["wkid"] : json;
            return WKIDToSpatialReference(Convert.ToInt32(wkid, CultureInfo.InvariantCulture));
        }

        public static SpatialReference WKIDToSpatialReference(int wkid)
        {
            // WKIDSpecified marks the WKID as set; without it the WKID is left out when the object
            // is serialized.
            return new SpatialReference { WKID = wkid, WKIDSpecified = true };
        }

        public static SpatialReference JsonStringToSpatialReference(string json)
        {
            return GetJsonSpatialReference(DeserializeJson(json));
        }

        /// <summary>
        /// A geometry of the given type from its JSON: {x,y}, {points}, {paths} or {rings}; its own
        /// spatialReference wins over the one given.
        /// </summary>
        public static Geometry GetGeometry(Dictionary<string, object> json, esriGeometryType type, SpatialReference sr)
        {
            Geometry geometry;
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    // A point needs both "x" and "y"; either missing throws KeyNotFoundException.
                    geometry = new PointN { X = Number(json["x"]), Y = Number(json["y"]) };
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    geometry = new MultipointN { PointArray = Points(json["points"]) };
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    // "paths" is an array of paths, each an array of [x, y] pairs.
                    geometry = new PolylineN { PathArray = ((object[])json["paths"]).Select(p => new Path { PointArray = Points(p) }).ToArray() };
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    geometry = new PolygonN { RingArray = ((object[])json["rings"]).Select(r => new Ring { PointArray = Points(r) }).ToArray() };
                    break;
                default:
                    // Any other type, the envelope included, is read as xmin/ymin/xmax/ymax, and
                    // GetEnvelope sets its own spatial reference.
                    return GetEnvelope(json, sr);
            }
            // A spatialReference inside the geometry wins over the one passed in, which may be
            // null.
            geometry.SpatialReference = json.ContainsKey("spatialReference") ? GetJsonSpatialReference(json["spatialReference"]) : sr;
            return geometry;
        }

        /// <summary>An envelope from {xmin, ymin, xmax, ymax}.</summary>
        public static EnvelopeN GetEnvelope(Dictionary<string, object> json, SpatialReference sr)
        {
            return new EnvelopeN
            {
                XMin = Number(json["xmin"]),
                YMin = Number(json["ymin"]),
                XMax = Number(json["xmax"]),
                YMax = Number(json["ymax"]),
                SpatialReference = json.ContainsKey("spatialReference") ? GetJsonSpatialReference(json["spatialReference"]) : sr
            };
        }

        /// <summary>
        /// Geometries from {"geometryType": ..., "geometries": [...]}; the type comes back null for
        /// envelopes, which are refused unless allowEnvelopes.
        /// </summary>
        public static Geometry[] JsonToGeometries2(string json, bool allowEnvelopes, out esriGeometryType? geometryType)
        {
            Dictionary<string, object> value = (Dictionary<string, object>)DeserializeJson(json);
            string typeName = (string)value["geometryType"];
            // Enum.Parse is case-sensitive and needs the full member name, such as
            // "esriGeometryPolygon"; an unknown name throws ArgumentException.
            esriGeometryType type = (esriGeometryType)Enum.Parse(typeof(esriGeometryType), typeName);
            if (type == esriGeometryType.esriGeometryEnvelope && !allowEnvelopes)
                throw new ArgumentException("Envelopes are not allowed");
            // The collection-level spatial reference, or null when there is none; each geometry
            // may override it.
            SpatialReference sr = value.ContainsKey("spatialReference") ? GetJsonSpatialReference(value["spatialReference"]) : null;
            // Envelopes are reported with a null type; all other types are returned as parsed.
            geometryType = type == esriGeometryType.esriGeometryEnvelope ? (esriGeometryType?)null : type;
            // Every geometry is read with the collection's single type, so mixed types are not
            // supported.
            return ((object[])value["geometries"]).Select(g => GetGeometry((Dictionary<string, object>)g, type, sr)).ToArray();
        }

        /// <summary>The type of a geometry, or null for none.</summary>
        public static esriGeometryType? GetGeometryType(Geometry geometry)
        {
            if (geometry is PointN)
                return esriGeometryType.esriGeometryPoint;
            if (geometry is MultipointN)
                return esriGeometryType.esriGeometryMultipoint;
            if (geometry is PolylineN)
                return esriGeometryType.esriGeometryPolyline;
            if (geometry is PolygonN)
                return esriGeometryType.esriGeometryPolygon;
            if (geometry is EnvelopeN)
                return esriGeometryType.esriGeometryEnvelope;
            // Null, and any other geometry type, give null.
            return null;
        }

        /// <summary>The JSON of a geometry, without its spatial reference.</summary>
        public static Dictionary<string, object> GeometryToJson(Geometry geometry)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            if (geometry is PointN)
            {
                // JSON has no NaN literal, so NaN is written as the string "NaN".
                json["x"] = JsonNumber(((PointN)geometry).X);
                json["y"] = JsonNumber(((PointN)geometry).Y);
            }
            else if (geometry is MultipointN)
                json["points"] = Pairs(((MultipointN)geometry).PointArray);
            else if (geometry is PolylineN)
                json["paths"] = ((PolylineN)geometry).PathArray.Select(p => Pairs(p.PointArray)).ToArray();
            else if (geometry is PolygonN)
                json["rings"] = ((PolygonN)geometry).RingArray.Select(r => Pairs(r.PointArray)).ToArray();
            else if (geometry is EnvelopeN)
            {
                EnvelopeN e = (EnvelopeN)geometry;
                json["xmin"] = JsonNumber(e.XMin);
                json["ymin"] = JsonNumber(e.YMin);
                json["xmax"] = JsonNumber(e.XMax);
                json["ymax"] = JsonNumber(e.YMax);
            }
            return json;
        }

        /// <summary>{"error":{"code", "message", "details"}} of an exception.</summary>
        public static string ErrorJson(RestException e)
        {
            IEnumerable details = e.Details as IEnumerable;
            // Details: null gives [], a string or any other non-enumerable value gives a
            // one-element array, and any other enumerable is copied into an array; strings are
            // checked separately because a string is itself enumerable.
            return new JavaScriptSerializer().Serialize(new Dictionary<string, object>
            {
                {
                    "error", new Dictionary<string, object>
                    {
                        { "code", (int)e.HttpStatusCode },
                        { "message", e.Message },
                        { "details", details == null || e.Details is string ? (e.Details == null ? new object[0] : new[] { e.Details }) : details.Cast<object>().ToArray() }
                    }
                }
            });
        }

        /// <summary>The host and port that the client asked for.</summary>
        public static string GetHost(HttpContext context)
        {
            string host = context.Request.Headers["Host"];
            // Falls back to the authority of the request URL when the Host header is absent or
            // empty.
            return string.IsNullOrEmpty(host) ? context.Request.Url.Authority : host;
        }

        /// <summary>Text made safe to write into HTML and attribute values; null gives "".</summary>
        public static string EscapeFormat(string text)
        {
            // Quotes are encoded as well, so the result can go inside attribute values.
            return text == null ? "" : HttpUtility.HtmlEncode(text);
        }

        /// <summary>The indices of all fields but the geometry's.</summary>
        public static List<int> GetAttributeIndices(Field[] fields, int geometryIndex)
        {
            // Four fields with the geometry at index 2 give [0, 1, 3]; a geometryIndex of -1 keeps
            // every field.
            return Enumerable.Range(0, fields.Length).Where(i => i != geometryIndex).ToList();
        }

        /// <summary>The name of the signed-in user, or "".</summary>
        public static string GetUserInfo()
        {
            HttpContext context = HttpContext.Current;
            // Gives "" outside a request, without a user, or for an anonymous user.
            return context != null && context.User != null && context.User.Identity.IsAuthenticated ? context.User.Identity.Name : "";
        }

        public static bool IsInteger(string text)
        {
            long value;
            // Allows a sign and surrounding white space; values beyond the range of long give
            // false.
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public static bool IsNumber(string text)
        {
            double value;
            // Accepts a decimal point and an exponent but not thousands separators: "1e3" is true
            // and "1,000" is false.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static double Number(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        private static object JsonNumber(double value)
        {
            return double.IsNaN(value) ? (object)"NaN" : value;
        }

        private static Point[] Points(object pairs)
        {
            // Each pair is read as [x, y]; any further elements are ignored.
            return ((object[])pairs).Select(p => (Point)new PointN { X = Number(((object[])p)[0]), Y = Number(((object[])p)[1]) }).ToArray();
        }

        private static double[][] Pairs(Point[] points)
        {
            // Cast throws InvalidCastException for any point that is not a PointN.
            return points.Cast<PointN>().Select(p => new[] { p.X, p.Y }).ToArray();
        }
    }
}
