/*
 * Writes the exportImage result as a JSON object with the image href, width, height, extent and
 * scale, taken from the handler's ImageResult, GeoImageDescription and Scale. Nothing is written
 * when the result is null or any error is recorded.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Json formatter for exportImage response.
    /// </summary>
    internal class ExportImageJsonFormatter : JsonFormatter
    {
        private ExportImageRequestHandler handler;

        /// <summary>
        /// Creates new instance of the formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public ExportImageJsonFormatter(ExportImageRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Writes json.
        /// </summary>
        protected override void WriteJsonResponse()
        {
            ImageResult result = handler.ImageResult;
            // Both conditions must hold. Without an image result or with a recorded error, this
            // method writes no body.
            if (result != null && handler.Errors.Count == 0)
            {
                using (JsonWriter json = GetJsonWriter())
                {
                    json.StartObjectIndented();

                    json.WritePropertyIndented("href", result.ImageURL);
                    json.AppendPropertyIndented("width", result.ImageWidth);
                    json.AppendPropertyIndented("height", result.ImageHeight);
                    // The description's extent is cast to EnvelopeN, and the cast throws if it
                    // holds another geometry type.
                    json.AppendExtentProperty("extent",
                        (EnvelopeN)handler.GeoImageDescription.Extent);
                    json.AppendPropertyIndented("scale", handler.Scale);

                    json.EndObjectIndented();
                }
            }
        }
    }
}
