/*
 * Writes the image service's description as one JSON object, reading every value from the
 * handler's properties. Enum values such as the pixel type and the service data type are written
 * by name. The per-band statistic arrays are copied into lists, and a null array stays null. The
 * constructor sets a version prefix on JsonWriter before GetJsonWriter is called in
 * WriteJsonResponse.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Json formatter for image service information.
    /// </summary>
    internal class ImageServerJsonFormatter : JsonFormatter
    {
        ImageServerRequestHandler handler;
        /// <summary>
        /// Creates new instance of the formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public ImageServerJsonFormatter(ImageServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            // The version string is set for this request's thread; the next writer obtained on it
            // starts with it.
            JsonWriter.PrependString = CurrentVersionString;
        }

        /// <summary>
        /// Writes json.
        /// </summary>
        protected override void WriteJsonResponse()
        {
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();

                json.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
                json.AppendPropertyIndented("name", handler.Name);
                json.AppendPropertyIndented("description", handler.Description);
                json.AppendExtentProperty("extent", handler.Extent);
                // The "timeInfo" property is added only when the service reports a time extent.
                // Otherwise the key is left out entirely rather than written as null.
                if (handler.ImageServiceInfo.TimeExtent != null)
                    json.AppendTimeExtentProperty("timeInfo", handler.ImageServiceInfo.TimeExtent);
                json.AppendPropertyIndented("pixelSizeX", handler.PixelSizeX);
                json.AppendPropertyIndented("pixelSizeY", handler.PixelSizeY);
                json.AppendPropertyIndented("bandCount", handler.BandCount);
                // Enum.GetName returns null for a value that isn't defined in rstPixelType, so
                // "pixelType" would then carry null.
                json.AppendPropertyIndented("pixelType", Enum.GetName(
                    typeof(rstPixelType), handler.PixelType));
                json.AppendPropertyIndented("minPixelSize", handler.MinPixelSize);
                json.AppendPropertyIndented("maxPixelSize", handler.MaxPixelSize);
                json.AppendPropertyIndented("copyrightText", handler.CopyrightText);
                json.AppendPropertyIndented("serviceDataType", Enum.GetName(
                    typeof(esriImageServiceDataType), handler.ServiceDataType));
                // Each statistics array is wrapped in a List<double> because AppendArrayProperty
                // takes a list. A null array is passed through as null, not as an empty list.
                json.AppendArrayProperty<double>("minValues", handler.MinValues == null ?
                    null : new List<double>(handler.MinValues), false);
                json.AppendArrayProperty<double>("maxValues", handler.MaxValues == null ?
                    null : new List<double>(handler.MaxValues), false);
                json.AppendArrayProperty<double>("meanValues", handler.MeanValues == null ?
                    null : new List<double>(handler.MeanValues), false);
                json.AppendArrayProperty<double>("stdvValues", handler.StandardVariationValues == null ?
                    null : new List<double>(handler.StandardVariationValues), false);
                // "objectIdField" and "fields" come from the separate ImageServiceRestInfo, not
                // from ImageServiceInfo.
                json.AppendPropertyIndented("objectIdField",
                    handler.ImageServiceRestInfo.ObjectIDFieldName);
                json.AppendFieldsProperty("fields", handler.ImageServiceRestInfo.Fields);

                json.EndObjectIndented();
            }
        }
    }
}
