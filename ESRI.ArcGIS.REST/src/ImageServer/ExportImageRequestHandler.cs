/*
 * Turns exportImage parameters into one GeoImageDescription and records the raw strings for the
 * HTML form. The description starts from defaults of 400x400 pixels, quality 75, bilinear
 * resampling and the service's NoData. Each parameter is validated as it arrives; bad values add
 * to Errors instead of throwing. ImageResult calls the image service at most once, and only when a
 * bbox is set and no error exists. The image formatter writes those bytes with a content type
 * taken from the format. GetFormatter requires a bbox for every format except html.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Handler of exportImage: an image of the service for a bounding box and size, as a page, as
    /// JSON (its URL, size, extent and scale) or as the image itself (f=image).
    /// </summary>
    internal class ExportImageRequestHandler : ImageServerRequestHandler
    {
        /// <summary>
        /// The format parameter must equal one of these exactly. The lookup is case-sensitive, so
        /// JPG is rejected.
        /// </summary>
        private static readonly IList<string> supportedImageFormats = new[] { "jpgpng", "png", "png8", "png24", "jpg", "bmp", "gif", "tiff" };

        /// <summary>The short codes of pixel types that the export form posts.</summary>
        private static readonly Dictionary<string, rstPixelType> pixelTypeCodes = new Dictionary<string, rstPixelType>(StringComparer.OrdinalIgnoreCase)
        {
            { "C128", rstPixelType.PT_DCOMPLEX }, { "C64", rstPixelType.PT_COMPLEX }, { "F32", rstPixelType.PT_FLOAT },
            { "F64", rstPixelType.PT_DOUBLE }, { "S16", rstPixelType.PT_SHORT }, { "S32", rstPixelType.PT_LONG },
            { "S8", rstPixelType.PT_CHAR }, { "U1", rstPixelType.PT_U1 }, { "U16", rstPixelType.PT_USHORT },
            { "U2", rstPixelType.PT_U2 }, { "U32", rstPixelType.PT_ULONG }, { "U4", rstPixelType.PT_U4 },
            { "U8", rstPixelType.PT_UCHAR }, { "UNKNOWN", rstPixelType.PT_UNKNOWN }
        };

        /// <summary>
        /// These defaults stand unless a parameter overwrites a field in place.
        /// </summary>
        private readonly GeoImageDescription geoImageDescription = new GeoImageDescription { Width = 400, Height = 400, CompressionQuality = 75, Interpolation = rstResamplingTypes.RSP_BilinearInterpolation };
        private rstPixelType? pixelType;
        private SpatialReference bboxSR;
        private ImageResult imageResult;

        public ExportImageRequestHandler(HttpContext context, string folder, string imageServiceName)
            : base(context, folder, imageServiceName)
        {
            // The service's NoData applies until a nodata parameter replaces it.
            geoImageDescription.NoData = ImageServiceInfo.NoData;
        }

        #region Request values as given

        /// <summary>
        /// Raw values are kept even when invalid, so the page can show what was sent.
        /// </summary>
        public string InBboxStr { get; private set; }

        public string InBboxSRStr { get; private set; }

        public string InSize { get; private set; }

        public string InImageSR { get; private set; }

        public string InTime { get; private set; }

        public string InImageFormat { get; private set; }

        public string InNoData { get; private set; }

        public string InCompressionQuality { get; private set; }

        public string InBandIDs { get; private set; }

        public string InMosaicRuleString { get; private set; }

        public string InRenderingRuleString { get; private set; }

        #endregion

        /// <summary>The formats the image may have.</summary>
        public IList<string> SupportedImageFormats
        {
            get { return supportedImageFormats; }
        }

        /// <summary>The format of the image: the asked one, jpgpng by default.</summary>
        public string ImageFormat
        {
            get { return string.IsNullOrEmpty(InImageFormat) ? "jpgpng" : InImageFormat; }
        }

        /// <summary>The asked pixel type, or the service's.</summary>
        public override rstPixelType PixelType
        {
            get { return pixelType ?? base.PixelType; }
        }

        public GeoImageDescription GeoImageDescription
        {
            get { return geoImageDescription; }
        }

        /// <summary>The exported image, once the request ran; null on errors.</summary>
        public ImageResult ImageResult
        {
            get
            {
                // The export runs at most once per request. An earlier error or a missing bbox
                // keeps it from running, and the result is then null.
                if (imageResult == null && Errors.Count == 0 && geoImageDescription.Extent != null)
                {
                    using (ImageServerProxy proxy = GetProxy())
                    {
                        // jpgpng and the png variants are written as PNG, which keeps pixels without data transparent.
                        string format = ImageFormat == "jpg" || ImageFormat == "gif" || ImageFormat == "bmp" || ImageFormat == "tiff" ? ImageFormat : "png";
                        imageResult = proxy.ExportImage(geoImageDescription, format);
                    }
                }
                return imageResult;
            }
        }

        /// <summary>The scale of the image at 96 dots an inch: ground width over image width.</summary>
        public double Scale
        {
            get
            {
                EnvelopeN extent = (EnvelopeN)geoImageDescription.Extent;
                double width = extent.XMax - extent.XMin;
                // For WKID 4326 the width is in degrees and is converted at 111319.49 meters per
                // degree; any other reference is taken as already in meters.
                if (extent.SpatialReference != null && extent.SpatialReference.WKID == 4326)
                    width *= 111319.49;
                // The image's width on screen is pixels / 96 * 0.0254 meters. E.g. an extent 1000
                // m wide at 400 px: 400 / 96 * 0.0254 = 0.10583 m, so the scale is about 9449.
                return width / (geoImageDescription.Width / 96.0 * 0.0254);
            }
        }

        /// <summary>A pixel type by its name (PT_UCHAR) or its short code (U8); null when it is neither.</summary>
        internal static rstPixelType? ParsePixelType(string value)
        {
            rstPixelType type;
            // Short codes match in any case, e.g. u8 gives PT_UCHAR.
            if (pixelTypeCodes.TryGetValue(value, out type))
                return type;
            // Enum.IsDefined on a string matches member names exactly, so the value is upper-cased
            // first and pt_float works. The PT_ prefix check keeps out numeric strings and other
            // names.
            if (value.StartsWith("PT_", StringComparison.OrdinalIgnoreCase) && Enum.IsDefined(typeof(rstPixelType), value.ToUpperInvariant()))
                return (rstPixelType)Enum.Parse(typeof(rstPixelType), value.ToUpperInvariant());
            return null;
        }

        public override bool CanExecute()
        {
            // Nothing can be exported until a valid bbox has set the extent.
            return base.CanExecute() && geoImageDescription.Extent != null;
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // Empty or missing values skip every check below and go to the base class, so they
            // never overwrite a default.
            if (string.IsNullOrEmpty(value))
            {
                base.ProcessQueryParameter(name, value);
                return;
            }
            switch (name.ToLowerInvariant())
            {
                case "bbox":
                    InBboxStr = value;
                    double[] box = Numbers(value);
                    // Needs exactly four numbers with min below max on both axes: 0,0,10,5 passes,
                    // and 10,0,0,5 fails. The envelope takes a bboxSR seen earlier, else the
                    // service extent's reference.
                    if (box == null || box.Length != 4 || box[0] >= box[2] || box[1] >= box[3])
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    else
                        geoImageDescription.Extent = new EnvelopeN { XMin = box[0], YMin = box[1], XMax = box[2], YMax = box[3], SpatialReference = bboxSR ?? Extent.SpatialReference };
                    break;
                case "bboxsr":
                    InBboxSRStr = value;
                    bboxSR = RequestHandlerUtils.GetSpatialReference(name, value, this, false);
                    // Handles a bboxSR that arrives after bbox by updating the envelope already
                    // built.
                    if (bboxSR != null && geoImageDescription.Extent != null)
                        geoImageDescription.Extent.SpatialReference = bboxSR;
                    break;
                case "size":
                    InSize = value;
                    double[] size = Numbers(value);
                    // Each side must lie from 1 to 4096. Fractions pass and the cast truncates
                    // them, e.g. 512.9,300 gives 512x300.
                    if (size == null || size.Length != 2 || size[0] < 1 || size[1] < 1 || size[0] > 4096 || size[1] > 4096)
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    else
                    {
                        geoImageDescription.Width = (int)size[0];
                        geoImageDescription.Height = (int)size[1];
                    }
                    break;
                case "imagesr":
                    InImageSR = value;
                    geoImageDescription.SpatialReference = RequestHandlerUtils.GetSpatialReference(name, value, this, false);
                    break;
                case "time":
                    InTime = value;
                    break;
                case "format":
                    InImageFormat = value;
                    if (!supportedImageFormats.Contains(value))
                        Errors.Add(string.Format(GetString("Rest_UnsupportedFormat"), value));
                    break;
                case "pixeltype":
                    // A valid type goes into both the description and the PixelType override,
                    // replacing the service's type.
                    pixelType = ParsePixelType(value);
                    if (pixelType == null)
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    else
                        geoImageDescription.PixelType = pixelType.Value;
                    break;
                case "nodata":
                    InNoData = value;
                    // The value is passed on as the raw string, without checks.
                    geoImageDescription.NoData = value;
                    break;
                case "interpolation":
                    // Names must match a member exactly, including case and the RSP_ prefix, e.g.
                    // RSP_BilinearInterpolation.
                    if (value.StartsWith("RSP_") && Enum.IsDefined(typeof(rstResamplingTypes), value))
                        geoImageDescription.Interpolation = (rstResamplingTypes)Enum.Parse(typeof(rstResamplingTypes), value);
                    else
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    break;
                case "compressionquality":
                    InCompressionQuality = value;
                    int quality;
                    // Accepts whole numbers from 0 to 100 inclusive; 75.5 fails to parse and is
                    // rejected.
                    if (int.TryParse(value, out quality) && quality >= 0 && quality <= 100)
                        geoImageDescription.CompressionQuality = quality;
                    else
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    break;
                case "bandids":
                    InBandIDs = value;
                    double[] bands = Numbers(value);
                    // Every id must be a whole number from 0 to BandCount - 1, kept in the order
                    // given. With 3 bands, 2,1,0 passes, while 3 or 1.5 fails.
                    if (bands == null || bands.Any(b => b < 0 || b >= BandCount || b != Math.Floor(b)))
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
                    else
                        geoImageDescription.BandIDs = bands.Select(b => (int)b).ToArray();
                    break;
                case "mosaicrule":
                    InMosaicRuleString = value;
                    break;
                case "renderingrule":
                    InRenderingRuleString = value;
                    break;
                default:
                    base.ProcessQueryParameter(name, value);
                    break;
            }
        }

        /// <summary>Numbers separated by commas; null when one is not a number.</summary>
        private static double[] Numbers(string text)
        {
            // Parts are trimmed and parsed with the invariant culture. "1, 2.5" gives [1, 2.5],
            // while a trailing comma leaves an empty part that fails and nulls the whole list.
            double[] numbers = new double[0];
            foreach (string part in text.Split(','))
            {
                double number;
                if (!double.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return null;
                numbers = numbers.Concat(new[] { number }).ToArray();
            }
            return numbers;
        }

        protected override ResponseFormatter GetFormatter()
        {
            // The html page can be shown without a bbox so its form can be filled in; every other
            // format needs one. The check is skipped when errors already exist, so the first error
            // stays the real cause.
            if (geoImageDescription.Extent == null && Errors.Count == 0 && Format != "html")
                Errors.Add(string.Format(GetString("Rest_NullParameter"), "bbox"));
            switch (Format)
            {
                case "html":
                    return new ExportImageHtmlFormatter(this);
                case "json":
                    return new ExportImageJsonFormatter(this);
                case "image":
                    return new ExportImageImageFormatter(this);
                default:
                    // Unknown formats still get the page, with an invalid-format error attached.
                    return new ExportImageHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
            }
        }
    }

    /// <summary>Writes the exported image itself; errors go out as JSON.</summary>
    internal class ExportImageImageFormatter : JsonFormatter
    {
        private readonly ExportImageRequestHandler handler;

        public ExportImageImageFormatter(ExportImageRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            ImageResult result = handler.ImageResult;
            // Returns without writing when the export did not run or errors exist.
            if (result == null || Errors.Count > 0)
                return;
            string format = handler.ImageFormat;
            // The content type follows ImageFormat. jpgpng and the png variants map to image/png,
            // which matches the PNG that ImageResult asked the service for.
            WriteBytes(result.ImageData, format == "jpg" ? "image/jpeg" : format == "tiff" ? "image/tiff" : format == "gif" || format == "bmp" ? "image/" + format : "image/png");
        }
    }
}
