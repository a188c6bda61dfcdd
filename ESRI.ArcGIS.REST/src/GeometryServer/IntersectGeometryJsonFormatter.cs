/*
 * Turns the result of an intersect request into a JSON response. It reads the handler's Errors
 * before and after reading Results, because reading Results can run the geometry service call and
 * record a failure. When no error is recorded it writes an object with "geometryType" and
 * "geometries". When an error is recorded it throws a RestException with the first message and
 * HTTP 500 instead.
 */
using System;

using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Formats results of the intersect operation as Json.
    /// </summary>
    internal class IntersectGeometryJsonFormatter : JsonFormatter
    {
        IntersectGeometryRequestHandler handler;
        /// <summary>
        /// Creates new instance of the formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public IntersectGeometryJsonFormatter(IntersectGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Writes json.
        /// </summary>
        protected override void WriteJsonResponse()
        {
            if (handler.Errors.Count == 0)
            {
                Geometry[] results = handler.Results;
                // Errors is checked again because the Results getter catches a failed proxy call
                // and adds its message to Errors rather than throwing.
                if (handler.Errors.Count > 0)
                    throw new RestException(handler.Errors[0], null, HttpStatusCode.InternalServerError);
                using (JsonWriter json = GetJsonWriter())
                {
                    json.StartObjectIndented();

                    // Takes the type from the first result; without results there is no type.
                    json.WritePropertyIndented("geometryType", results == null || results.Length == 0 ? null : Enum.GetName(
                        typeof(esriGeometryType), RestUtils.GetGeometryType(results[0]).Value));

                    json.StartAppendPropertyIndented("geometries");

                    // A null or empty result writes "geometries" as a null array value, and
                    // "geometryType" above is already null in that case.
                    if (results != null && results.Length > 0)
                    {
                        bool isFirst = true;
                        json.StartArrayIndented();
                        foreach (Geometry result in results)
                        {
                            // write geometries to the json object
                            json.WriteGeometry(null, result, !isFirst, false);
                            if (isFirst)
                                isFirst = false;
                        }
                        json.EndArrayIndented();
                    }
                    else
                    {
                        json.WriteNullArrayValue();
                    }

                    json.EndObjectIndented();
                }
            }
            else
            {
                // Errors recorded while the sr, geometry and geometries parameters were parsed
                // surface here as a 500 response carrying the first message.
                throw new RestException(handler.Errors[0], null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
