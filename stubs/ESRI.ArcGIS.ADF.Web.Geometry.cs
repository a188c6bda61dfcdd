// Stand-in for the vendor web framework's geometry (ESRI.ArcGIS.ADF.Web.Geometry): plain value
// objects with the members that the libraries call, and the spherical Web Mercator transform.
using System;

namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    /// <summary>
    /// The base of every geometry: its spatial reference.
    /// </summary>
    [Serializable]
    public abstract class Geometry
    {
        /// <summary>
        /// The spatial reference of the coordinates, or null where none is known.
        /// </summary>
        public SpatialReference.SpatialReference SpatialReference { get; set; }
    }

    /// <summary>
    /// A point.
    /// </summary>
    [Serializable]
    public partial class Point : Geometry
    {
        /// <summary>
        /// Creates the point at x, y.
        /// </summary>
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The x coordinate (longitude in a geographic reference).
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The y coordinate (latitude in a geographic reference).
        /// </summary>
        public double Y { get; set; }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", X, Y);
        }
    }

    /// <summary>
    /// A rectangle parallel to the axes.
    /// </summary>
    [Serializable]
    public partial class Envelope : Geometry
    {
        /// <summary>
        /// Creates the rectangle with the given bounds.
        /// </summary>
        public Envelope(double xmin, double ymin, double xmax, double ymax)
        {
            XMin = xmin;
            YMin = ymin;
            XMax = xmax;
            YMax = ymax;
        }

        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }

        public double Width
        {
            get { return XMax - XMin; }
        }

        public double Height
        {
            get { return YMax - YMin; }
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3}", XMin, YMin, XMax, YMax);
        }
    }

    /// <summary>
    /// Projects between longitude/latitude (WGS 1984) and Web Mercator on the sphere of the
    /// WGS 1984 semi-major axis.
    /// </summary>
    public static class Transform
    {
        private const double Radius = 6378137.0;

        /// <summary>
        /// Projects a longitude/latitude point to Web Mercator metres (wkid 102100).
        /// </summary>
        public static Point GeographicToWebMercator(Point point)
        {
            double x = Radius * point.X * Math.PI / 180.0;
            double y = Radius * Math.Log(Math.Tan(Math.PI / 4.0 + point.Y * Math.PI / 360.0));
            return new Point(x, y) { SpatialReference = new SpatialReference.SpatialReference(102100, null) };
        }

        /// <summary>
        /// Turns a Web Mercator point back into longitude/latitude (wkid 4326).
        /// </summary>
        public static Point WebMercatorToGeographic(Point point)
        {
            double lon = point.X / Radius * 180.0 / Math.PI;
            double lat = (2.0 * Math.Atan(Math.Exp(point.Y / Radius)) - Math.PI / 2.0) * 180.0 / Math.PI;
            return new Point(lon, lat) { SpatialReference = new SpatialReference.SpatialReference(4326, null) };
        }
    }
}
