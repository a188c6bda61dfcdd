using System.Globalization;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    /// <summary>
    /// Base of the pages of a feature layer's operations.
    /// </summary>
    internal abstract class FeatureLayerHtmlFormatter : HtmlFormatter
    {
        private readonly FeatureLayerRequestHandler handler;

        protected FeatureLayerHtmlFormatter(FeatureLayerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>The URL of a layer or table of the same service.</summary>
        protected string GetRelatedTableUrl(int tableID)
        {
            return string.Format("{0}/{1}/FeatureServer/{2}", handler.ServicesPath, handler.FeatureServiceName, tableID);
        }

        /// <summary>
        /// Writes a row: its attributes (the object ID linked below the table's URL) and its geometry.
        /// </summary>
        protected void WriteGraphicFeature(DataObject feature, bool writeAttributes, bool writeGeometry, string tableUrl, string oidField)
        {
            WriteLine("<ul>");
            if (writeAttributes && feature.Properties != null && feature.Properties.PropertyArray != null)
            {
                foreach (PropertySetProperty property in feature.Properties.PropertyArray)
                {
                    string value = HttpUtility.HtmlEncode(System.Convert.ToString(property.Value, CultureInfo.InvariantCulture));
                    if (property.Key == oidField)
                        value = string.Format("<a href=\"{0}/{1}\">{1}</a>", tableUrl, value);
                    WriteLine(string.Format("<li><b>{0}:</b> {1}</li>", HttpUtility.HtmlEncode(property.Key), value));
                }
            }
            GraphicFeature graphic = feature as GraphicFeature;
            if (writeGeometry && graphic != null && graphic.Geometry != null)
            {
                WriteLine("<li>");
                WriteGeometry(graphic.Geometry);
                WriteLine("</li>");
            }
            WriteLine("</ul>");
        }
    }
}
