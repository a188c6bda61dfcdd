// Stand-in for types of the vendor web framework's ESRI.ArcGIS.ADF.Web namespace that the local
// data source uses: image formats, scale bar units, the size and format of an image descriptor,
// and the base of its Utility class. Only the members that are used.
namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>Formats of map images.</summary>
    public enum ImageFormat
    {
        PNG,
        PNG8,
        PNG24,
        PNG32,
        JPG,
        GIF,
        BMP,
        TIFF,
        EMF,
        PS,
        PDF,
        AI,
        SVG,
        SVGZ,
        IMAGE,
        WBMP,
        KMZ
    }

    /// <summary>Units of a scale bar.</summary>
    public enum ScaleBarUnits
    {
        Kilometers,
        Miles,
        Feet,
        Meters
    }

    public partial class ImageDescriptor
    {
        /// <summary>An image of the format and size in pixels.</summary>
        public ImageDescriptor(ImageFormat imageFormat, int width, int height)
            : this()
        {
            ImageFormat = imageFormat;
            Width = width;
            Height = height;
        }

        public ImageFormat ImageFormat { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>Whether the image comes back as bytes rather than as a URL.</summary>
        public bool ReturnMimeData { get; set; }
    }

    /// <summary>Helpers of the web framework that its data sources build on.</summary>
    public partial class Utility
    {
    }
}
