/*
 * Writes the JSON description of a feature service: its description, then a "layers" array built
 * from the graphic feature layers and a "tables" array built from the data object tables, each
 * entry holding one table's id and name. Nothing is written when the handler already has errors.
 * Any exception while reading the service info or writing the JSON becomes a 404 RestException
 * saying the named FeatureServer is not available.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    internal class FeatureServerJsonFormatter : JsonFormatter
    {
        FeatureServerRequestHandler handler;

        public FeatureServerJsonFormatter(FeatureServerRequestHandler handler)
            : base(handler)
        {
            JsonWriter.PrependString = CurrentVersionString;
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            if (handler.Errors.Count > 0) return;

            using (JsonWriter json = GetJsonWriter())
            {
                try
                {
                    FeatureServiceInfo info = handler.FeatureServiceInfo;
                    json.StartObject();
                    json.WritePropertyIndented("serviceDescription", info.Description);
                    WriteTables(json, info.GraphicFeatureLayers, "layers");
                    WriteTables(json, info.DataObjectTables, "tables");
                    json.EndObjectIndented();
                }
                catch
                {
                    // The original exception is dropped here. The client only sees the service
                    // name and the FeatureServer type in the message.
                    string msg = String.Format(GetString("Rest_ServiceNotAvailable"),
                            handler.FeatureServiceName, "FeatureServer");
                    throw new RestException(msg, null, HttpStatusCode.NotFound);
                }
            }
        }
        private void WriteTables(JsonWriter json, DataObjectTable[] tables, string arrayPropertyName)
        {
            // The first flag makes the first table open with StartObjectIndented and every later
            // one with StartAppendObjectIndented. This is the same start/append split used for the
            // properties just below. An empty table array writes only the start and end of the
            // array.
            json.StartAppendPropertyIndented(arrayPropertyName);
            bool first = true;
            json.StartArray();
            foreach (DataObjectTable table in tables)
            {
                if (first)
                    json.StartObjectIndented();
                else
                    json.StartAppendObjectIndented();
                first = false;

                json.WritePropertyIndented("id", table.ID);
                json.AppendPropertyIndented("name", table.Name);

                json.EndObjectIndented();
            }
            json.EndArrayIndented();
        }
    }
}
