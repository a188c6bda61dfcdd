/*
 * Writes one map feature as JSON in the form {"feature": ...}. Init runs the handler's request
 * right after base initialization, so the result exists before WriteJsonResponse reads it. The
 * JSON is written only when there are no errors and the record set holds exactly one record;
 * otherwise a 400 RestException says the feature cannot be found.
 */
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using RecordSet = ESRI.ArcGIS.ADF.ArcGISServer.RecordSet;
using System.Net;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapFeatureJsonFormatter : JsonFormatter
    {
        MapFeatureRequestHandler handler;

        public MapFeatureJsonFormatter(MapFeatureRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        public override void Init()
        {
            base.Init();
            handler.ExecuteRequest();
        }

        protected override void WriteJsonResponse()
        {
            // A null result, a null record array, zero records and several records all give the
            // same not-found error.
            if (handler.Errors.Count > 0 || handler.result == null || handler.result.recordSet.Records == null || handler.result.recordSet.Records.Length != 1)
            {
                throw new RestException(GetString("Rest_CanNotFindFeature"), null, HttpStatusCode.BadRequest);
            }

            using (JsonWriter json = GetJsonWriter())
            {
                RecordSet rs = handler.result.recordSet;
                Record record = rs.Records[0];
                Field[] fields = rs.Fields.FieldArray;
                // The geometry field's index is found once, and the same index is passed both to
                // GetAttributeIndices and to WriteRecord.
                int geometryFieldIndex = RequestHandlerUtils.GetGeometryFieldIndex(rs.Fields);
                List<int> attributeIndices = RestUtils.GetAttributeIndices(fields, geometryFieldIndex);

                json.StartObject();
                json.StartPropertyIndented("feature");
                json.WriteRecord(record, fields, attributeIndices, geometryFieldIndex);
                json.EndObjectIndented();
            }
        }
    }
}
