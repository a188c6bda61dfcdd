// Stand-in for the vendor web framework's map images (ESRI.ArcGIS.ADF.Web): an image that a map
// or tile functionality draws, its bytes, its format and size, and the conversions between the
// framework's image formats and System.Drawing's. Only the members that the project calls.
using System;
using System.Drawing;
using System.IO;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>
    /// Image bytes with their format.
    /// </summary>
    [Serializable]
    public partial class MimeData
    {
        public MimeData(byte[] bytes, System.Drawing.Imaging.ImageFormat format)
        {
            Bytes = bytes;
            Format = format;
        }

        public byte[] Bytes { get; private set; }

        public System.Drawing.Imaging.ImageFormat Format { get; private set; }
    }

    /// <summary>
    /// A drawn map image: its bytes or URL, extent and scale.
    /// </summary>
    [Serializable]
    public class MapImage
    {
        public MapImage(MimeData mimeData)
        {
            MimeData = mimeData;
        }

        public MimeData MimeData { get; private set; }

        public string Url { get; set; }

        public Envelope ImageExtent { get; set; }

        public double ImageScale { get; set; }

        /// <summary>
        /// The image from its bytes, or else downloaded from its URL.
        /// </summary>
        public Image GetImage()
        {
            byte[] bytes = MimeData != null ? MimeData.Bytes : new System.Net.WebClient().DownloadData(Url);
            return Image.FromStream(new MemoryStream(bytes));
        }
    }

    /// <summary>
    /// Format and size of the images a resource makes.
    /// </summary>
    public partial class ImageDescriptor
    {
        public bool TransparentBackground { get; set; }

        public Color TransparentColor { get; set; }
    }

    /// <summary>
    /// Extent arithmetic of map navigation.
    /// </summary>
    public static class NavigationUtility
    {
        /// <summary>
        /// Grows the extent around its center to the width/height ratio of the image.
        /// </summary>
        public static Envelope AdjustExtent(Envelope extent, int width, int height)
        {
            double cx = (extent.XMin + extent.XMax) / 2, cy = (extent.YMin + extent.YMax) / 2;
            double w = extent.XMax - extent.XMin, h = extent.YMax - extent.YMin;
            if (w / h > (double)width / height)
                h = w * height / width;
            else
                w = h * width / height;
            return new Envelope(cx - w / 2, cy - h / 2, cx + w / 2, cy + h / 2);
        }
    }
}

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// Conversion of images to bytes.
    /// </summary>
    public static class Converter
    {
        public static byte[] ToByteArray(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format);
                return stream.ToArray();
            }
        }
    }
}

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>
    /// Conversion of the framework's image formats to System.Drawing's.
    /// </summary>
    public static class Converter
    {
        public static System.Drawing.Imaging.ImageFormat ToMicrosoftImageFormat(ImageFormat format)
        {
            switch (format)
            {
                case ImageFormat.JPG:
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
                case ImageFormat.GIF:
                    return System.Drawing.Imaging.ImageFormat.Gif;
                case ImageFormat.BMP:
                    return System.Drawing.Imaging.ImageFormat.Bmp;
                default:
                    return System.Drawing.Imaging.ImageFormat.Png;
            }
        }
    }
}
