using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Helpers that handlers share: common errors and parameter parsing.
    /// </summary>
    internal static class RequestHandlerUtils
    {
        /// <summary>The error for a format that the resource does not offer.</summary>
        public static RestException GetInvalidFormatException()
        {
            return new RestException(RestUtils.GetString("Rest_InvalidFormat"), null, HttpStatusCode.BadRequest);
        }

        /// <summary>The error for an operation that the service does not allow.</summary>
        public static RestException GetUnsupportedOperationException(string operation)
        {
            return new RestException(string.Format(RestUtils.GetString("Rest_UnsupportedOperation"), operation), null, HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// A spatial reference from a wkid or its JSON; an empty value gives null (an error when
        /// required), an invalid one an error.
        /// </summary>
        public static SpatialReference GetSpatialReference(string name, string value, RequestHandler handler, bool required)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (required)
                    handler.Errors.Add(string.Format(handler.GetString("Rest_ParamNotSpecified"), name));
                return null;
            }
            try
            {
                int wkid;
                return int.TryParse(value, out wkid) ? RestUtils.WKIDToSpatialReference(wkid) : RestUtils.JsonStringToSpatialReference(value);
            }
            catch
            {
                handler.Errors.Add(string.Format(handler.GetString("Rest_ParamInvalid"), name));
                return null;
            }
        }

        /// <summary>The index of the geometry field, or -1.</summary>
        public static int GetGeometryFieldIndex(Fields fields)
        {
            for (int i = 0; fields != null && fields.FieldArray != null && i < fields.FieldArray.Length; i++)
            {
                if (fields.FieldArray[i].Type == esriFieldType.esriFieldTypeGeometry)
                    return i;
            }
            return -1;
        }
    }
}
