using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Response formatter for raster catalog item requests.
    /// </summary>
    internal class RasterCatalogItemJsonFormatter : JsonFormatter
    {
        private RasterCatalogItemRequestHandler handler;
        private JsonWriter json;

        /// <summary>
        /// Creates new raster catalog item response formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public  RasterCatalogItemJsonFormatter(RasterCatalogItemRequestHandler handler): base(handler)
        {
            this.handler = handler;
            // The writer is created in the constructor and disposed after the first write, so this
            // formatter writes once.
            json = GetJsonWriter();
        }

        /// <summary>
        /// Writes response. 
        /// </summary>
        protected override void WriteJsonResponse()
        {          
            // Nothing is written when the item is missing or errors exist.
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
            // -1 means the fields have no geometry; then only attributes are written.
            int geomtryIndex=RequestHandlerUtils.GetGeometryFieldIndex(item.fields);
            Record record = item.record;
            Fields fields = item.fields;

            if (geomtryIndex != -1)
            {
                json.StartPropertyIndented("attributes");//start attributes object
            }
            else
            {                
                json.StartPropertyIndented("attributes");//start attributes object
            }                
            json.StartObject();

            bool addedFirstGisFeature = true;
            for (int ctr = 0; ctr < fields.FieldArray.Length; ctr++)
            {
                string fieldName = fields.FieldArray[ctr].Name;
                
                // The geometry field is left out of the attributes.
                if(ctr != geomtryIndex)
                {
                    if (addedFirstGisFeature)
                    {
                        // The first written attribute has no leading comma; the flag tracks that
                        // rather than ctr, since the geometry field may come first.
                        json.WritePropertyIndented(fieldName, ((object[])record.Values)[ctr]);
                    }
                    else
                    {
                        json.AppendPropertyIndented(fieldName, ((object[])record.Values)[ctr]);
                    }
                    addedFirstGisFeature = false;
                }
            }
            json.EndObjectIndented();//end attributes object
            object geometry = geomtryIndex == -1 ? null : ((object[])record.Values)[geomtryIndex];
            if (geometry is PointN || geometry is PolylineN || geometry is PolygonN)
            {
                json.AddSeparator();
                // Only point, polyline and polygon geometries are written; other types produce no
                // geometry property.
                if (((object[])record.Values)[geomtryIndex] is PointN)
                {
                    json.WritePointPropertyIndented("geometry", (PointN)((object[])record.Values)[geomtryIndex]);
                }
                else if (((object[])record.Values)[geomtryIndex] is PolylineN)
                {
                    json.WritePolylinePropertyIndented("geometry", (PolylineN)((object[])record.Values)[geomtryIndex]);
                }
                else if (((object[])record.Values)[geomtryIndex] is PolygonN)
                {
                    json.WritePolygonPropertyIndented("geometry", (PolygonN)((object[])record.Values)[geomtryIndex]);
                }
            }
        }
    }
}
