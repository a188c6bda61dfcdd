/*
 * Handles the intersect operation by parsing three query parameters and then calling the geometry
 * service. ProcessQueryParameter sends "sr", "geometry" and "geometries" to setters that keep the
 * raw text and parse it into fields. A parse failure is added to Errors rather than thrown. The
 * Results getter calls the service proxy only once all three inputs have parsed, and it caches
 * what comes back. GetFormatter picks an HTML or JSON formatter, and each formatter reads the
 * echoed strings and Results back from this handler.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Request handler for intersect operation.
    /// </summary>
    internal class IntersectGeometryRequestHandler : GeometryServerRequestHandler
    {
        /// <summary>
        /// Raw "sr" text, stored even when empty or invalid so the HTML form can show it again.
        /// </summary>
        private string inSRString = "";

        /// <summary>
        /// Used both as the spatial reference for the intersect call and as the fallback for a
        /// "geometry" value without its own spatialReference. If "geometry" is processed before
        /// "sr", that fallback is still null.
        /// </summary>
        private SpatialReference sr;
        private string inGeometry2String = "";
        private Geometry inGeometry2;
        private string inGeometriesString = "";
        /// <summary>
        /// Set only through the out parameter of JsonToGeometries2 for the "geometries" parameter.
        /// GetGeometry uses a local variable with the same name and never changes this field.
        /// </summary>
        private esriGeometryType? geomType;
        private Geometry[] inGeometries;
        /// <summary>
        /// Stays null until a proxy call succeeds, and the Results getter uses that null to decide
        /// whether to call the service.
        /// </summary>
        private Geometry[] results;

        /// <summary>
        /// Creates new instance of the handler.
        /// </summary>
        /// <param name="context">Http context.</param>
        /// <param name="folder">Geometry service folder.</param>
        /// <param name="geometryServiceName">Geometry service.</param>
        public IntersectGeometryRequestHandler(HttpContext context,
            string folder, string geometryServiceName)
            :base(context, folder, geometryServiceName)
        {
            OperationName = "Intersect";
        }

        /// <summary>
        /// Gets the response formatter.
        /// </summary>
        /// <returns></returns>
        protected override ResponseFormatter GetFormatter()
        {
            // The switch is case-sensitive, so any value other than exactly "html" or "json" falls
            // to the default, for example "pjson" or "JSON". The default returns the HTML
            // formatter carrying an invalid-format exception.
            switch (Format)
            {
                case "html":
                    return new IntersectGeometryHtmlFormatter(this);
                case "json":
                    return new IntersectGeometryJsonFormatter(this);
                default:
                    return new IntersectGeometryHtmlFormatter(this)
                    {
                        RestException = RequestHandlerUtils.GetInvalidFormatException()
                    };
            }
        }

        /// <summary>
        /// Response cache mode.
        /// </summary>
        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.DYNAMIC;
            }
        }

        /// <summary>
        /// Gets help page URL.
        /// </summary>
        public override string HelpPage
        {
            get
            {
                return RestConfig.Help.GeometryService.Intersect;
            }
        }

        /// <summary>
        /// Json string of the spatial reference.
        /// </summary>
        public string SpatialReferenceString
        {
            get { return inSRString; }
        }

        /// <summary>
        /// Geometry type.
        /// </summary>
        public esriGeometryType? GeometryType
        {
            get { return geomType; }
        }

        /// <summary>
        /// Gets the Json string of geometries.
        /// </summary>
        public string InGeometriesString
        {
            get { return inGeometriesString; }
        }

        /// <summary>
        /// Gets the json string of the geometry.
        /// </summary>
        public string InGeometry2String
        {
            get { return inGeometry2String; }
        }

        /// <summary>
        /// Processes URL query parameters.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter value.</param>
        protected override void ProcessQueryParameter(string name, string value)
        {
            // Parameter names are compared case-insensitively, so "SR" and "Geometry" are handled
            // here too. Each recognized name returns early, so the base class sees only the other
            // parameters.
            if (String.Compare(name, "sr", true) == 0)
            {
                SetSpatialReference(value);
                return;
            }

            if (String.Compare(name, "geometry", true) == 0)
            {
                SetInGeometry2(value);
                return;
            }

            if (String.Compare(name, "geometries", true) == 0)
            {
                SetInGeometries(value);
                return;
            }

            base.ProcessQueryParameter(name, value);
        }

        /// <summary>
        /// Expects a JSON object with "geometryType" and "geometry" and an optional
        /// "spatialReference". Any problem surfaces as an exception, including a failed cast of a
        /// value that has the wrong JSON type, and SetInGeometry2 turns it into an error message.
        /// </summary>
        private Geometry GetGeometry(string json)
        {
            Geometry geom = null;
            // This local shadows the field, so parsing the single "geometry" parameter leaves
            // GeometryType unchanged.
            esriGeometryType? geomType = null;

            try
            {
                IDictionary<string, object> geomJson = RestUtils.DeserializeJson(
                    json) as Dictionary<string, object>;
                // The "as" cast yields null for JSON that isn't an object, such as an array, and
                // that becomes an invalid-format error.
                if (geomJson == null)
                    throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"));

                if (!geomJson.ContainsKey("geometryType"))
                    throw new System.ArgumentException(string.Format(
                        GetString("Rest_UnspecifiedPropertyValue"), "geometryType"));

                bool isEnvelope = false;
                // The cast throws if "geometryType" holds something other than a string.
                string typeStr = (string)geomJson["geometryType"];

                /* because of ambiguity in enum value definition we have to check
                 * for the string representation in the service configuration parameters */
                if (string.Compare(typeStr, "esriGeometryEnvelope", true) == 0)
                {
                    isEnvelope = true;
                }
                else
                {
                    // The envelope test above ignores case, but this name check and Enum.Parse
                    // below match case exactly. "esriGeometryPolygon" passes, while
                    // "ESRIGEOMETRYPOLYGON" is rejected.
                    if (!Enum.IsDefined(typeof(esriGeometryType), typeStr))
                        throw new ArgumentException(string.Format(
                            GetString("Rest_InvalidGeometryTypeValue"),
                            typeStr));
                }

                if (!isEnvelope)
                {
                    geomType = (esriGeometryType)
                        Enum.Parse(typeof(esriGeometryType), typeStr);
                }

                if (!geomJson.Keys.Contains("geometry"))
                    throw new System.ArgumentException(
                        String.Format(GetString("Rest_UnspecifiedPropertyValue"),
                        "geometry"));

                SpatialReference geomSR = null;
                // A spatialReference inside the geometry JSON takes precedence over the request's
                // sr.
                if (geomJson.ContainsKey("spatialReference"))
                    geomSR = RestUtils.GetJsonSpatialReference(
                        geomJson["spatialReference"]);
                else
                    geomSR = sr;

                object geomJsonValue = geomJson["geometry"];

                // Envelopes go through GetEnvelope because geomType stays null for them. Every
                // other type is built with its parsed enum value.
                if (!isEnvelope)
                    geom = RestUtils.GetGeometry(
                        (Dictionary<string, object>)geomJsonValue,
                        geomType.Value, geomSR);
                else
                    geom = RestUtils.GetEnvelope(
                        (Dictionary<string, object>)geomJsonValue, geomSR);
            }
            catch (Exception e)
            {
                // The exception goes on to the caller, which records one generic invalid-parameter
                // error.
                throw e;
            }
            return geom;
        }

        /// <summary>
        /// Sets the in geometries.
        /// </summary>
        /// <param name="value">Parameter value.</param>
        private void SetInGeometries(string value)
        {
            // An empty value records a missing-parameter error and leaves the previously parsed
            // geometries as they were.
            if (string.IsNullOrEmpty(value))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"),
                    "geometries"));
                return;
            }

            // The text is stored before parsing so that invalid input can still be echoed back.
            inGeometriesString = value;
            try
            {
                inGeometries = RestUtils.JsonToGeometries2(value, true,
                    out geomType);
            }
            catch
            {
                // Any parse failure gives the same message, and inGeometries stays null unless an
                // earlier value parsed.
                Errors.Add(String.Format(GetString("Rest_InvalidParameterValue2"),
                    "geometries"));
            }
        }

        /// <summary>
        /// Sets the in geometry 2.
        /// </summary>
        /// <param name="value">Parameter value.</param>
        private void SetInGeometry2(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"),
                    "geometry"));
                return;
            }

            // Like the geometries parameter, the text is kept even when GetGeometry rejects it.
            inGeometry2String = value;
            try
            {
                inGeometry2 = GetGeometry(value);
            }
            catch
            {
                Errors.Add(String.Format(GetString("Rest_InvalidParameterValue2"),
                    "geometry"));
            }
        }

        /// <summary>
        /// Set spatial reference.
        /// </summary>
        /// <param name="value">Parameter value.</param>
        private void SetSpatialReference(string value)
        {
            // This is assigned before the empty check, so an empty "sr" is echoed as empty.
            inSRString = value;
            if (string.IsNullOrEmpty(value))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "sr"));
                return;
            }

            try
            {
                int wkid;
                // Text that int.TryParse accepts, such as "123", takes the wkid path. Anything
                // else, such as "{...}", is parsed as spatial-reference JSON.
                if (int.TryParse(inSRString, out wkid))
                {   // wkid
                    sr = RestUtils.WKIDToSpatialReference(wkid);
                }
                else
                {   // json
                    sr = RestUtils.JsonStringToSpatialReference(inSRString);
                }
            }
            catch
            {
                // A failed lookup or parse leaves sr null, which in turn stops the Results getter
                // from calling the service.
                Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "sr"));
            }
        }

        /// <summary>
        /// Result of the intersection geometry operation.
        /// </summary>
        public Geometry[] Results
        {
            get
            {
                // If any input is missing, the getter returns null without adding an error. A
                // failed call also leaves results null, so the next read tries the service again.
                if (results == null && inGeometry2 != null && sr != null && inGeometries != null)
                {
                    try
                    {
                        using (GeometryServerProxy proxy = GetProxy())
                        {
                            results = proxy.Intersect(sr, inGeometries, inGeometry2);
                        }
                    }
                    catch (MatchingETagException e)
                    {
                        throw e;
                    }
                    catch (Exception e)
                    {
                        // Other failures become error messages, which the JSON formatter detects
                        // by checking Errors after reading Results.
                        Errors.Add(e.Message);
                    }
                }
                return results;
            }
        }
    }
}
