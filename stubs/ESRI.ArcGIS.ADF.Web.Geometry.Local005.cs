// Stand-in for the vendor web framework's geometry (ESRI.ArcGIS.ADF.Web.Geometry): what the local
// data source uses beside the points and envelopes of ESRI.ArcGIS.ADF.Web.Geometry.cs: z and m
// values, and multipoints, lines and areas as lists of points.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    public partial class Point
    {
        public double Z { get; set; }

        public double M { get; set; }
    }

    public partial class Envelope
    {
        /// <summary>Creates the box with the given x, y and z bounds.</summary>
        public Envelope(double xmin, double ymin, double xmax, double ymax, double zmin, double zmax)
            : this(xmin, ymin, xmax, ymax)
        {
            ZMin = zmin;
            ZMax = zmax;
        }

        public double ZMin { get; set; }

        public double ZMax { get; set; }

        public double MMin { get; set; }

        public double MMax { get; set; }
    }

    /// <summary>Several points.</summary>
    [Serializable]
    public class Multipoint : Geometry
    {
        public Multipoint()
        {
            Points = new List<Point>();
        }

        public List<Point> Points { get; private set; }
    }

    /// <summary>A sequence of points of a line.</summary>
    [Serializable]
    public class Path
    {
        public Path()
        {
            Points = new List<Point>();
        }

        public List<Point> Points { get; private set; }
    }

    /// <summary>A closed sequence of points of an area.</summary>
    [Serializable]
    public class Ring
    {
        public Ring()
        {
            Points = new List<Point>();
        }

        public List<Point> Points { get; private set; }
    }

    /// <summary>A line made of paths.</summary>
    [Serializable]
    public class Polyline : Geometry
    {
        public Polyline()
        {
            Paths = new List<Path>();
        }

        public List<Path> Paths { get; private set; }
    }

    /// <summary>An area made of rings.</summary>
    [Serializable]
    public class Polygon : Geometry
    {
        public Polygon()
        {
            Rings = new List<Ring>();
        }

        public List<Ring> Rings { get; private set; }
    }
}
