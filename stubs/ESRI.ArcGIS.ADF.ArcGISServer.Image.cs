// Stand-in for the GIS server's image service (namespace ESRI.ArcGIS.ADF.ArcGISServer): its value
// objects and its proxy, which hands its calls to the raster of the in-process server stand-in
// (stubs/Server/Raster.cs); files go out through the stand-in's file server. Only the members
// that are used.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Stubs.Server;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
using NtsEnvelope = NetTopologySuite.Geometries.Envelope;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>Types of pixels.</summary>
    public enum rstPixelType
    {
        PT_U1,
        PT_U2,
        PT_U4,
        PT_UCHAR,
        PT_CHAR,
        PT_USHORT,
        PT_SHORT,
        PT_ULONG,
        PT_LONG,
        PT_FLOAT,
        PT_DOUBLE,
        PT_COMPLEX,
        PT_DCOMPLEX,
        PT_UNKNOWN
    }

    /// <summary>Ways to resample pixels.</summary>
    public enum rstResamplingTypes
    {
        RSP_NearestNeighbor,
        RSP_BilinearInterpolation,
        RSP_CubicConvolution,
        RSP_Majority
    }

    /// <summary>What an image service's pixels hold.</summary>
    public enum esriImageServiceDataType
    {
        esriImageServiceDataTypeGeneric,
        esriImageServiceDataTypeElevation,
        esriImageServiceDataTypeThematic,
        esriImageServiceDataTypeProcessed,
        esriImageServiceDataTypeRGB
    }

    /// <summary>The description of an image service.</summary>
    public class ImageServiceInfo
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public Envelope Extent { get; set; }

        public TimeExtent TimeExtent { get; set; }

        public double PixelSizeX { get; set; }

        public double PixelSizeY { get; set; }

        public int BandCount { get; set; }

        public rstPixelType PixelType { get; set; }

        public double MinPixelSize { get; set; }

        public double MaxPixelSize { get; set; }

        public string CopyrightText { get; set; }

        public esriImageServiceDataType ServiceDataType { get; set; }

        public double[] MinValues { get; set; }

        public double[] MaxValues { get; set; }

        public double[] MeanValues { get; set; }

        public double[] StdvValues { get; set; }

        public string NoData { get; set; }

        public string ObjectIdFieldName { get; set; }

        /// <summary>The fields of the catalog.</summary>
        public Fields Fields { get; set; }
    }

    /// <summary>What image to export: extent, size and how pixels are made.</summary>
    public class GeoImageDescription
    {
        public Envelope Extent { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string NoData { get; set; }

        public rstResamplingTypes Interpolation { get; set; }

        public int[] BandIDs { get; set; }

        public rstPixelType PixelType { get; set; }

        public int CompressionQuality { get; set; }

        /// <summary>The coordinate system of the image; that of the extent when null.</summary>
        public SpatialReference SpatialReference { get; set; }
    }

    /// <summary>Proxy of an image service.</summary>
    public partial class ImageServerProxy : ServiceProxy
    {
        public ImageServerProxy(string url) : base(url)
        {
        }

        private GisRaster Raster
        {
            get { return GisServer.Current.FindRaster(Service["raster"]); }
        }

        /// <summary>The service's capabilities, such as "Catalog,Download".</summary>
        public string GetCapabilities()
        {
            return Service.Capabilities;
        }

        /// <summary>The service's description, with statistics computed from the raster's pixels.</summary>
        public ImageServiceInfo GetServiceInfo()
        {
            GisRaster raster = Raster;
            double[][] stats = raster.Statistics();
            return new ImageServiceInfo
            {
                Name = Service.Name,
                Description = raster.Name,
                Extent = Extent(raster.Extent, raster.Wkid),
                PixelSizeX = raster.PixelSizeX,
                PixelSizeY = raster.PixelSizeY,
                BandCount = raster.Bands.Count,
                PixelType = (rstPixelType)Enum.Parse(typeof(rstPixelType), raster.PixelType),
                MinPixelSize = Math.Min(raster.PixelSizeX, raster.PixelSizeY),
                MaxPixelSize = Math.Max(raster.PixelSizeX, raster.PixelSizeY) * Math.Max(raster.Cols, raster.Rows),
                CopyrightText = raster.Copyright,
                ServiceDataType = esriImageServiceDataType.esriImageServiceDataTypeGeneric,
                MinValues = stats.Select(s => s[0]).ToArray(),
                MaxValues = stats.Select(s => s[1]).ToArray(),
                MeanValues = stats.Select(s => s[2]).ToArray(),
                StdvValues = stats.Select(s => s[3]).ToArray(),
                NoData = raster.NoData == null ? "" : raster.NoData.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ObjectIdFieldName = "OBJECTID",
                Fields = CatalogFields()
            };
        }

        /// <summary>
        /// Exports the raster at the description's extent and size in a format (png, jpg, gif, bmp,
        /// tiff); the extent (in the raster's coordinate system or web mercator) goes into the
        /// image's coordinate system, grows to the image's proportions and is set back on the
        /// description. The image is in the result's data and at its URL on the server's file server.
        /// </summary>
        public ImageResult ExportImage(GeoImageDescription description, string format)
        {
            GisRaster raster = Raster;
            EnvelopeN box = (EnvelopeN)description.Extent;
            int boxWkid = box.SpatialReference == null ? raster.Wkid : box.SpatialReference.WKID;
            int wkid = description.SpatialReference == null ? boxWkid : description.SpatialReference.WKID;
            // Between these systems a rectangle stays one, so its corners are enough.
            Coordinate min = Shapes.Project(new Coordinate(box.XMin, box.YMin), boxWkid, wkid);
            Coordinate max = Shapes.Project(new Coordinate(box.XMax, box.YMax), boxWkid, wkid);
            NtsEnvelope e = new NtsEnvelope(min.X, max.X, min.Y, max.Y);
            double width = e.Width, height = e.Height;
            double ratio = (double)description.Width / description.Height;
            if (width / height < ratio)
                width = height * ratio;
            else
                height = width / ratio;
            double cx = e.Centre.X, cy = e.Centre.Y;
            NtsEnvelope extent = new NtsEnvelope(cx - width / 2, cx + width / 2, cy - height / 2, cy + height / 2);
            description.Extent = Extent(extent, wkid);
            double noData;
            byte[] data;
            using (Bitmap bitmap = raster.Render(extent, description.Width, description.Height,
                description.BandIDs ?? Enumerable.Range(0, Math.Min(3, raster.Bands.Count)).ToArray(),
                description.Interpolation != rstResamplingTypes.RSP_NearestNeighbor,
                double.TryParse(description.NoData, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out noData) ? noData : (double?)null, wkid))
            using (MemoryStream stream = new MemoryStream())
            {
                ImageFormat imageFormat = format == "jpg" ? ImageFormat.Jpeg : format == "gif" ? ImageFormat.Gif
                    : format == "bmp" ? ImageFormat.Bmp : format == "tiff" ? ImageFormat.Tiff : ImageFormat.Png;
                if (imageFormat == ImageFormat.Jpeg)
                {
                    ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)description.CompressionQuality);
                    bitmap.Save(stream, codec, parameters);
                }
                else
                {
                    bitmap.Save(stream, imageFormat);
                }
                data = stream.ToArray();
            }
            string name = string.Format("output/{0}_{1}.{2}", raster.Name, Guid.NewGuid().ToString("N"), format == "tiff" ? "tif" : format);
            Directory.CreateDirectory(System.IO.Path.Combine(FileServer.Folder, "output"));
            File.WriteAllBytes(System.IO.Path.Combine(FileServer.Folder, name), data);
            return new ImageResult { ImageData = data, ImageURL = FileServer.Url(name), ImageWidth = description.Width, ImageHeight = description.Height };
        }

        /// <summary>The catalog item with the ID: its ID, name and footprint; null when there is none.</summary>
        public Record GetCatalogItem(int id)
        {
            GisRaster raster = Raster;
            GisRasterItem item = raster.Items.FirstOrDefault(i => i.Id == id);
            if (item == null)
                return null;
            NtsEnvelope e = item.Extent;
            PointN[] corners =
            {
                new PointN { X = e.MinX, Y = e.MinY }, new PointN { X = e.MinX, Y = e.MaxY }, new PointN { X = e.MaxX, Y = e.MaxY },
                new PointN { X = e.MaxX, Y = e.MinY }, new PointN { X = e.MinX, Y = e.MinY }
            };
            PolygonN footprint = new PolygonN { RingArray = new[] { new Ring { PointArray = corners } }, SpatialReference = new SpatialReference { WKID = raster.Wkid, WKIDSpecified = true } };
            return new Record { Values = new object[] { item.Id, item.Name, footprint } };
        }

        /// <summary>The URL of the file of a catalog item on the server's file server; null when there is none.</summary>
        public string GetRasterFileUrl(int id)
        {
            GisRaster raster = Raster;
            GisRasterItem item = raster.Items.FirstOrDefault(i => i.Id == id);
            return item == null ? null : FileServer.Url(raster.WriteItemFile(item));
        }

        /// <summary>The fields of the catalog.</summary>
        public Fields CatalogFields()
        {
            return new Fields
            {
                FieldArray = new[]
                {
                    new Field { Name = "OBJECTID", AliasName = "OBJECTID", Type = esriFieldType.esriFieldTypeOID },
                    new Field { Name = "Name", AliasName = "Name", Type = esriFieldType.esriFieldTypeString },
                    new Field { Name = "Shape", AliasName = "Shape", Type = esriFieldType.esriFieldTypeGeometry }
                }
            };
        }

        private static EnvelopeN Extent(NtsEnvelope e, int wkid)
        {
            return new EnvelopeN { XMin = e.MinX, YMin = e.MinY, XMax = e.MaxX, YMax = e.MaxY, SpatialReference = new SpatialReference { WKID = wkid, WKIDSpecified = true } };
        }
    }
}
