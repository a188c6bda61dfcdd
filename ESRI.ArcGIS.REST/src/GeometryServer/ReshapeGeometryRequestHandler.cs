/*
 * Collects sr, target and reshaper, parsing each into a field as it arrives and keeping the raw
 * strings for the HTML form to echo. The reshape itself is computed lazily in Result through a
 * geometry service proxy. It runs only when all three inputs parsed and no error was recorded, and
 * its result is cached. The JSON formatter reads Result first and then checks Errors, which Result
 * may have added to.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Request handler for the reshape operation: a target polyline or polygon
    /// ({"geometryType", "geometry"}) reshaped by a polyline ({"paths"}).
    /// </summary>
    internal class ReshapeGeometryRequestHandler : GeometryServerRequestHandler
    {
        private string inSRString = "";
        private string targetString = "";
        private string reshaperString = "";
        private SpatialReference sr;
        private Geometry target;
        private PolylineN reshaper;
        private esriGeometryType? geomType;
        private Geometry result;

        public ReshapeGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
            : base(context, folder, geometryServiceName)
        {
            OperationName = "Reshape";
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new ReshapeGeometryHtmlFormatter(this);
                case "json":
                    return new ReshapeGeometryJsonFormatter(this);
                default:
                    return new ReshapeGeometryHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
            }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.GeometryService.Reshape; }
        }

        public string SpatialReferenceString
        {
            get { return inSRString; }
        }

        public string TargetString
        {
            get { return targetString; }
        }

        public string ReshaperString
        {
            get { return reshaperString; }
        }

        /// <summary>The type of the target, or null before it is known.</summary>
        public esriGeometryType? GeometryType
        {
            get { return geomType; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            if (string.Compare(name, "sr", true) == 0)
            {
                inSRString = value ?? "";
                // Parameters are handled in arrival order, and target and reshaper are built with
                // the current sr. An sr that arrives after them is therefore not applied to
                // geometries already parsed.
                sr = RequestHandlerUtils.GetSpatialReference("sr", value, this, true);
            }
            else if (string.Compare(name, "target", true) == 0)
            {
                targetString = value ?? "";
                try
                {
                    // Any failure here is caught below and reported as one invalid-target error.
                    // Failures include bad JSON, a missing key, an unknown type name, or a type
                    // other than polyline or polygon.
                    Dictionary<string, object> json = (Dictionary<string, object>)RestUtils.DeserializeJson(value);
                    esriGeometryType type = (esriGeometryType)Enum.Parse(typeof(esriGeometryType), (string)json["geometryType"]);
                    if (type != esriGeometryType.esriGeometryPolyline && type != esriGeometryType.esriGeometryPolygon)
                        throw new ArgumentException();
                    target = RestUtils.GetGeometry((Dictionary<string, object>)json["geometry"], type, sr);
                    // geomType is set only after the geometry parsed, so it stays null for a
                    // rejected target.
                    geomType = type;
                }
                catch
                {
                    Errors.Add(string.Format(GetString("Rest_InvalidParameterValue2"), "target"));
                }
            }
            else if (string.Compare(name, "reshaper", true) == 0)
            {
                reshaperString = value ?? "";
                try
                {
                    // The whole object is read as a polyline from its paths. A failed cast to
                    // PolylineN lands in the same catch.
                    reshaper = (PolylineN)RestUtils.GetGeometry((Dictionary<string, object>)RestUtils.DeserializeJson(value),
                        esriGeometryType.esriGeometryPolyline, sr);
                }
                catch
                {
                    Errors.Add(string.Format(GetString("Rest_InvalidParameterValue2"), "reshaper"));
                }
            }
            else
            {
                base.ProcessQueryParameter(name, value);
            }
        }

        /// <summary>The reshaped geometry, computed once all inputs are there; null before.</summary>
        public Geometry Result
        {
            get
            {
                // Any recorded error, including a parse error, blocks the call. A service failure
                // adds its message and leaves result null; because Errors is then non-empty, later
                // reads do not retry.
                if (result == null && sr != null && target != null && reshaper != null && Errors.Count == 0)
                {
                    try
                    {
                        using (GeometryServerProxy proxy = GetProxy())
                        {
                            result = proxy.Reshape(sr, target, reshaper);
                        }
                    }
                    catch (Exception e)
                    {
                        Errors.Add(e.Message);
                    }
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Writes the reshaped geometry as {"geometryType", "geometry"}.
    /// </summary>
    internal class ReshapeGeometryJsonFormatter : JsonFormatter
    {
        private readonly ReshapeGeometryRequestHandler handler;

        public ReshapeGeometryJsonFormatter(ReshapeGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            Geometry result = handler.Result;
            // Reading Result comes first, since it may add the service's error to Errors.
            if (handler.Errors.Count > 0 || result == null)
                throw new RestException(handler.Errors.Count > 0 ? handler.Errors[0] : GetString("Rest_InvalidParameters"), null, HttpStatusCode.BadRequest);
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();
                // The type written is the target's as sent in the request, e.g.
                // esriGeometryPolygon.
                json.WritePropertyIndented("geometryType", handler.GeometryType.ToString());
                json.WriteGeometry("geometry", result, true, true);
                json.EndObjectIndented();
            }
        }
    }
}
