using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    /// <summary>
    /// Handler of an image service's root (its description as HTML or JSON) and base of its
    /// operations; the service's description is read when the handler is made.
    /// </summary>
    internal class ImageServerRequestHandler : RequestHandler
    {
        private readonly string serviceName;
        private readonly ImageServiceInfo imageServiceInfo;
        private readonly ImageServiceRestInfo imageServiceRestInfo;

        public ImageServerRequestHandler(HttpContext context, string folder, string imageServiceName)
            : base(context, folder)
        {
            serviceName = ServiceName(folder, imageServiceName);
            try
            {
                using (ImageServerProxy proxy = GetProxy())
                {
                    imageServiceInfo = proxy.GetServiceInfo();
                    imageServiceRestInfo = new ImageServiceRestInfo
                    {
                        ObjectIDFieldName = imageServiceInfo.ObjectIdFieldName,
                        Fields = imageServiceInfo.Fields,
                        Capabilities = proxy.GetCapabilities()
                    };
                }
            }
            catch (Exception e)
            {
                Logger.Error("Image service not available: " + serviceName, e);
                throw new RestException(string.Format(GetString("Rest_ServiceNotAvailable"), serviceName, "ImageServer"), null, HttpStatusCode.NotFound);
            }
        }

        /// <summary>The name of the service, with its folder.</summary>
        public string ServiceName
        {
            get { return serviceName; }
        }

        public ImageServiceInfo ImageServiceInfo
        {
            get { return imageServiceInfo; }
        }

        public ImageServiceRestInfo ImageServiceRestInfo
        {
            get { return imageServiceRestInfo; }
        }

        public string ServiceDescription
        {
            get { return imageServiceInfo.Description; }
        }

        public string Name
        {
            get { return imageServiceInfo.Name; }
        }

        public string Description
        {
            get { return imageServiceInfo.Description; }
        }

        public string CopyrightText
        {
            get { return imageServiceInfo.CopyrightText; }
        }

        public EnvelopeN Extent
        {
            get { return (EnvelopeN)imageServiceInfo.Extent; }
        }

        public double PixelSizeX
        {
            get { return imageServiceInfo.PixelSizeX; }
        }

        public double PixelSizeY
        {
            get { return imageServiceInfo.PixelSizeY; }
        }

        public double MinPixelSize
        {
            get { return imageServiceInfo.MinPixelSize; }
        }

        public double MaxPixelSize
        {
            get { return imageServiceInfo.MaxPixelSize; }
        }

        public int BandCount
        {
            get { return imageServiceInfo.BandCount; }
        }

        /// <summary>The type of the pixels: the service's, or the one an operation asks for.</summary>
        public virtual rstPixelType PixelType
        {
            get { return imageServiceInfo.PixelType; }
        }

        public esriImageServiceDataType ServiceDataType
        {
            get { return imageServiceInfo.ServiceDataType; }
        }

        public double[] MinValues
        {
            get { return imageServiceInfo.MinValues; }
        }

        public double[] MaxValues
        {
            get { return imageServiceInfo.MaxValues; }
        }

        public double[] MeanValues
        {
            get { return imageServiceInfo.MeanValues; }
        }

        public double[] StandardVariationValues
        {
            get { return imageServiceInfo.StdvValues; }
        }

        /// <summary>The service's extensions (WMSServer...); the stand-in's services have none.</summary>
        public IList<string> Extensions
        {
            get { return new List<string>(); }
        }

        /// <summary>Whether the pixels only fit a TIFF image (neither 8-bit nor 1-bit unsigned).</summary>
        public bool PixelTypeTiff
        {
            get { return imageServiceInfo.PixelType != rstPixelType.PT_UCHAR && imageServiceInfo.PixelType != rstPixelType.PT_U1 && imageServiceInfo.PixelType != rstPixelType.PT_UNKNOWN; }
        }

        /// <summary>A proxy of the service on the GIS server.</summary>
        protected ImageServerProxy GetProxy()
        {
            return new ImageServerProxy(ServiceUrl(serviceName, "ImageServer"));
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "html")
                return new ImageServerHtmlFormatter(this);
            if (Format == "json")
                return new ImageServerJsonFormatter(this);
            return new ImageServerHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
        }
    }

    /// <summary>What the REST interface tells of an image service beyond its description.</summary>
    internal class ImageServiceRestInfo
    {
        public string ObjectIDFieldName { get; set; }

        public Fields Fields { get; set; }

        /// <summary>Whether the service may be shown as KML.</summary>
        public bool AllowKml { get; set; }

        /// <summary>The service's capabilities, such as "Catalog,Download".</summary>
        public string Capabilities { get; set; }
    }

    /// <summary>A row of the raster catalog with its fields.</summary>
    internal class RasterCatalogItem
    {
        public Fields fields;
        public Record record;
    }

    /// <summary>
    /// Handler of one item of the raster catalog: its attributes and footprint as JSON.
    /// </summary>
    internal class RasterCatalogItemRequestHandler : ImageServerRequestHandler
    {
        private readonly RasterCatalogItem rasterCatalogItem;

        public RasterCatalogItemRequestHandler(HttpContext context, string folder, string imageServiceName, int itemID)
            : base(context, folder, imageServiceName)
        {
            using (ImageServerProxy proxy = GetProxy())
            {
                Record record = proxy.GetCatalogItem(itemID);
                if (record == null)
                    throw new RestException(GetString("Rest_InvalidURL"), null, HttpStatusCode.NotFound);
                rasterCatalogItem = new RasterCatalogItem { fields = ImageServiceRestInfo.Fields, record = record };
            }
        }

        /// <summary>The item.</summary>
        public RasterCatalogItem RasterCatalogItem
        {
            get { return rasterCatalogItem; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "json")
                return new RasterCatalogItemJsonFormatter(this);
            return new RasterCatalogItemJsonFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
        }
    }

    /// <summary>
    /// Handler of a raster file's download ("download?rasterId=n"): the file of a catalog item,
    /// fetched from the GIS server's file server. The service must have the Download capability.
    /// </summary>
    internal class RasterFileRequestHandler : ImageServerRequestHandler
    {
        private string fileURL;

        public RasterFileRequestHandler(HttpContext context, string folder, string imageServiceName)
            : base(context, folder, imageServiceName)
        {
            SuppressETag = true;
            if (!(ImageServiceRestInfo.Capabilities ?? "").Contains("Download"))
                throw RequestHandlerUtils.GetUnsupportedOperationException("download");
        }

        /// <summary>The URL of the file, or null.</summary>
        public string FileURL
        {
            get { return fileURL; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            int id;
            if (string.Compare(name, "rasterId", true) != 0)
                base.ProcessQueryParameter(name, value);
            else if (!int.TryParse(value, out id))
                Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
            else
            {
                using (ImageServerProxy proxy = GetProxy())
                    fileURL = proxy.GetRasterFileUrl(id);
                if (fileURL == null)
                    Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), name));
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (fileURL == null && Errors.Count == 0)
                Errors.Add(string.Format(GetString("Rest_NullParameter"), "rasterId"));
            return new RasterFileHtmlFormatter(this);
        }
    }
}
