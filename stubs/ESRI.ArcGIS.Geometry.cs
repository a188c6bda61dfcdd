// Stand-in for the GIS server's geometry objects (namespace ESRI.ArcGIS.Geometry), as COM-style
// interfaces with plain in-process classes that server contexts create (stubs/Server): points,
// envelopes, point collections, lines, areas and spatial references by well-known ID or by
// definition text. Only the members that are used.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>A coordinate system: its well-known ID, or 0 for one given by its definition.</summary>
    public interface ISpatialReference
    {
        int FactoryCode { get; }
    }

    /// <summary>The definition text of a coordinate system.</summary>
    public interface IESRISpatialReferenceGEN
    {
        void ExportToESRISpatialReference(out string definition, out int bytesRead);
    }

    /// <summary>Makes coordinate systems.</summary>
    public interface ISpatialReferenceFactory2
    {
        ISpatialReference CreateSpatialReference(int factoryCode);

        void CreateESRISpatialReference(string definition, out ISpatialReference spatialReference, out int bytesRead);
    }

    /// <summary>Any geometry.</summary>
    public interface IGeometry
    {
        ISpatialReference SpatialReference { get; set; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }

        double Y { get; set; }

        double Z { get; set; }

        double M { get; set; }

        void PutCoords(double x, double y);
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }

        double YMin { get; set; }

        double XMax { get; set; }

        double YMax { get; set; }

        double ZMin { get; set; }

        double ZMax { get; set; }

        double MMin { get; set; }

        double MMax { get; set; }

        double Width { get; }

        double Height { get; }

        bool IsEmpty { get; }

        IPoint UpperLeft { get; }

        IPoint UpperRight { get; }

        IPoint LowerLeft { get; }

        IPoint LowerRight { get; }

        void PutCoords(double xmin, double ymin, double xmax, double ymax);

        void CenterAt(IPoint center);

        void Expand(double dx, double dy, bool asRatio);

        void Offset(double dx, double dy);
    }

    /// <summary>Points in order.</summary>
    public interface IPointCollection
    {
        int PointCount { get; }

        IPoint get_Point(int index);

        void AddPoints(int count, ref IPoint points);
    }

    public interface IMultipoint : IGeometry
    {
    }

    public interface IPolyline : IGeometry
    {
    }

    public interface IPolygon : IGeometry
    {
    }

    /// <summary>A coordinate system by well-known ID or by definition text.</summary>
    public class SpatialReference : ISpatialReference, IESRISpatialReferenceGEN
    {
        public int FactoryCode { get; set; }

        public string Definition { get; set; }

        public void ExportToESRISpatialReference(out string definition, out int bytesRead)
        {
            definition = Definition ?? string.Format("WKID[{0}]", FactoryCode);
            bytesRead = definition.Length;
        }
    }

    /// <summary>Makes coordinate systems.</summary>
    public class SpatialReferenceEnvironment : ISpatialReferenceFactory2
    {
        public ISpatialReference CreateSpatialReference(int factoryCode)
        {
            return new SpatialReference { FactoryCode = factoryCode };
        }

        public void CreateESRISpatialReference(string definition, out ISpatialReference spatialReference, out int bytesRead)
        {
            spatialReference = new SpatialReference { Definition = definition };
            bytesRead = definition.Length;
        }
    }

    public class Point : IPoint
    {
        public ISpatialReference SpatialReference { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double M { get; set; }

        public void PutCoords(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public partial class Envelope : IEnvelope
    {
        public ISpatialReference SpatialReference { get; set; }

        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }

        public double ZMin { get; set; }

        public double ZMax { get; set; }

        public double MMin { get; set; }

        public double MMax { get; set; }

        public double Width
        {
            get { return XMax - XMin; }
        }

        public double Height
        {
            get { return YMax - YMin; }
        }

        public void PutCoords(double xmin, double ymin, double xmax, double ymax)
        {
            XMin = xmin;
            YMin = ymin;
            XMax = xmax;
            YMax = ymax;
        }
    }

    /// <summary>Points in order; also a multipoint.</summary>
    public class Multipoint : IPointCollection, IMultipoint
    {
        private readonly List<IPoint> points = new List<IPoint>();

        public ISpatialReference SpatialReference { get; set; }

        public int PointCount
        {
            get { return points.Count; }
        }

        public IPoint get_Point(int index)
        {
            return points[index];
        }

        /// <summary>Adds the point (count is 1 here: one point is passed by reference).</summary>
        public void AddPoints(int count, ref IPoint point)
        {
            points.Add(point);
        }
    }

    /// <summary>A line: its paths, each a point collection.</summary>
    public class Polyline : IPolyline
    {
        public Polyline()
        {
            Paths = new List<IPointCollection>();
        }

        public ISpatialReference SpatialReference { get; set; }

        public List<IPointCollection> Paths { get; private set; }
    }

    /// <summary>An area: its rings, each a point collection.</summary>
    public class Polygon : IPolygon
    {
        public Polygon()
        {
            Rings = new List<IPointCollection>();
        }

        public ISpatialReference SpatialReference { get; set; }

        public List<IPointCollection> Rings { get; private set; }
    }
}
