/*
 * Three formatters render a feature popup from a MapFeaturePopupRequestHandler's PopupString, and
 * a fourth writes a MapLayerSymbolImagesRequestHandler's ImageData as PNG. The popup can go inside
 * the standard HTML page under a header naming the feature and layer, as the bare HTML bytes, or
 * as a JSON object with one content property. Each formatter passes its handler to the base class
 * and also keeps its own typed reference, so it can read members the base handler type lacks.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.MapServer
{
    /// <summary>
    /// The popup of a feature inside the standard page.
    /// </summary>
    internal class MapFeaturePopupHtmlFormatter : HtmlFormatter
    {
        private readonly MapFeaturePopupRequestHandler handler;

        public MapFeaturePopupHtmlFormatter(MapFeaturePopupRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            // The localized Rest_HtmlPopupHeader format gets the feature ID as {0} and the layer's
            // name as {1}.
            get { return string.Format(GetString("Rest_HtmlPopupHeader"), handler.FeatureID, handler.LayerInfo.Name); }
        }

        protected override void WriteBody()
        {
            // PopupString is written without HTML encoding, so the layer's own markup is rendered
            // as markup inside the page.
            WriteLine(handler.PopupString);
        }
    }

    /// <summary>
    /// The popup of a feature as it is: the layer's own HTML.
    /// </summary>
    internal class MapFeaturePopupRawHtmlFormatter : ResponseFormatter
    {
        private readonly MapFeaturePopupRequestHandler handler;

        public MapFeaturePopupRawHtmlFormatter(MapFeaturePopupRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            // A pending RestException is thrown before collected errors are looked at; only
            // without one does the first collected error become a 400.
            if (RestException != null)
                throw RestException;
            if (Errors.Count > 0)
                throw new RestException(Errors[0], null, HttpStatusCode.BadRequest);
            // A null PopupString gives an empty body rather than a failure, and the body is always
            // sent as UTF-8 HTML.
            WriteBytes(System.Text.Encoding.UTF8.GetBytes(handler.PopupString ?? ""), "text/html; charset=utf-8");
        }
    }

    /// <summary>
    /// The popup of a feature as {"content": html}.
    /// </summary>
    internal class MapFeaturePopupJsonFormatter : JsonFormatter
    {
        private readonly MapFeaturePopupRequestHandler handler;

        public MapFeaturePopupJsonFormatter(MapFeaturePopupRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            // With any collected error the method returns before the content object is written.
            if (Errors.Count > 0)
                return;
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();
                // The object holds this single property, for example {"content": "<b>Lot 7</b>"}
                // for that popup text.
                json.WritePropertyIndented("content", handler.PopupString);
                json.EndObjectIndented();
            }
        }
    }

    /// <summary>
    /// A symbol image as PNG; a missing one gives 404.
    /// </summary>
    internal class MapLayerSymbolImageFormatter : ResponseFormatter
    {
        private readonly MapLayerSymbolImagesRequestHandler handler;

        public MapLayerSymbolImageFormatter(MapLayerSymbolImagesRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            // This relies on CanExecute leaving at least one entry in Errors when it returns
            // false, because Errors[0] is read without a count check.
            if (!handler.CanExecute())
                throw new RestException(Errors[0], null, HttpStatusCode.NotFound);
            WriteBytes(handler.ImageData, "image/png");
        }
    }
}
