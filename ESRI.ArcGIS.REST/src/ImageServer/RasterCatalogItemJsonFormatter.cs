/*
 * Writes one raster catalog item as a JSON object with an "attributes" object and, for supported
 * geometries, a "geometry" property. The writer is obtained in the constructor and held in a field
 * that WriteRasterCatalogItem writes to. It is disposed by the using block in WriteJsonResponse,
 * which runs only when the item exists and no error is recorded.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Response formatter for raster catalog item requests.
    /// </summary>
    internal class RasterCatalogItemJsonFormatter : JsonFormatter
    {
        private RasterCatalogItemRequestHandler handler;
        /// <summary>
        /// This writer is shared between WriteJsonResponse and WriteRasterCatalogItem, so the
        /// helper must run inside the using block.
        /// </summary>
        private JsonWriter json;

        /// <summary>
        /// Creates new raster catalog item response formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public  RasterCatalogItemJsonFormatter(RasterCatalogItemRequestHandler handler): base(handler)
        {
            this.handler = handler;
            json = GetJsonWriter();
        }

        /// <summary>
        /// Writes response. 
        /// </summary>
        protected override void WriteJsonResponse()
        {          
            if (handler.RasterCatalogItem != null && handler.Errors.Count == 0)
            {
                using (json)
                {
                    json.StartObject();
                    WriteRasterCatalogItem(handler.RasterCatalogItem);
                    json.EndObjectIndented();
                }
            }
        }

        private void WriteRasterCatalogItem(RasterCatalogItem item)
        {
            // The index of the geometry field in the item's fields, or -1 when there is none, as
            // the checks below expect.
            int geometryIndex=RequestHandlerUtils.GetGeometryFieldIndex(item.fields);
            Record record = item.record;
            Fields fields = item.fields;

            if (geometryIndex != -1)
            {
                json.StartPropertyIndented("attributes");//start attributes object
            }
            else
            {                
                json.StartPropertyIndented("attributes");//start attributes object
            }                
            json.StartObject();

            // The geometry column is skipped, so the first attribute written may not be field 0.
            // The flag tracks whether a property has been written yet. For fields [OBJECTID,
            // Shape, Name] with geometryIndex 1, OBJECTID is written and Name is appended.
            bool isFirstAttribute = true;
            for (int ctr = 0; ctr < fields.FieldArray.Length; ctr++)
            {
                string fieldName = fields.FieldArray[ctr].Name;
                
                if(ctr != geometryIndex)
                {
                    if (isFirstAttribute)
                    {
                        json.WritePropertyIndented(fieldName, record.Values[ctr]);
                    }
                    else
                    {
                        json.AppendPropertyIndented(fieldName, record.Values[ctr]);
                    }
                    // The flag is cleared only after an attribute has actually been emitted, so
                    // skipping the geometry column keeps the first-property state.
                    isFirstAttribute = false;
                }
            }
            json.EndObjectIndented();//end attributes object
            // With no geometry field, geometry is null and the type test below fails, so only the
            // attributes object is written.
            object geometry = geometryIndex == -1 ? null : record.Values[geometryIndex];
            // Only points, polylines and polygons are written. A geometry of any other type is
            // left out of the response.
            if (geometry is PointN || geometry is PolylineN || geometry is PolygonN)
            {
                // A separator is needed because the geometry follows the attributes object inside
                // the same outer object.
                json.AddSeparator();
                if (record.Values[geometryIndex] is PointN)
                {
                    json.WritePointPropertyIndented("geometry", (PointN)record.Values[geometryIndex]);
                }
                else if (record.Values[geometryIndex] is PolylineN)
                {
                    json.WritePolylinePropertyIndented("geometry", (PolylineN)record.Values[geometryIndex]);
                }
                else if (record.Values[geometryIndex] is PolygonN)
                {
                    json.WritePolygonPropertyIndented("geometry", (PolygonN)record.Values[geometryIndex]);
                }
            }
        }
    }
}
