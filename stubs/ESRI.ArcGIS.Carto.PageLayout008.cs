// Stand-in for the GIS server's page-layout objects (namespaces ESRI.ArcGIS.Carto, .Geometry,
// .esriSystem and .Geodatabase), as COM-style interfaces with plain classes that server contexts
// create: page descriptions with their map frames, layout images, layer infos, legends, lines,
// cloning and the XML serializer's interface. The map server's layout behaviour is in
// stubs/Server/PageLayoutObjects.cs. Only the members that the page-layout control uses.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    /// <summary>A map frame on a page: its map's description and its place on the page.</summary>
    public interface IMapFrameDescription
    {
        IMapDescription MapDescription { get; set; }

        IEnvelope PageLocation { get; set; }
    }

    public interface IMapFrameDescriptions
    {
        int Count { get; }

        IMapFrameDescription get_Element(int index);
    }

    /// <summary>How a page is shown: its size (page units), the part shown and its map frames.</summary>
    public interface IPageDescription
    {
        IEnvelope Extent { get; set; }

        double Width { get; }

        double Height { get; }

        IMapFrameDescriptions MapFrames { get; }
    }

    public interface IMapImages
    {
        int Count { get; }

        IMapImage get_Element(int index);
    }

    /// <summary>A drawn page: its bytes or URL, the page extent it shows and its maps.</summary>
    public interface ILayoutImage
    {
        IEnvelope Extent { get; }

        byte[] MimeData { get; }

        string URL { get; }

        IMapImages MapImages { get; }
    }

    /// <summary>The page side of a map server: drawing the page and page/pixel conversion.</summary>
    public interface IMapServerLayout
    {
        IPageDescription DefaultPageDescription { get; }

        ILayoutImage ExportLayout(IPageDescription pageDescription, IImageDescription imageDescription);

        IPointCollection ToPagePoints(IEnvelope pageExtent, IImageDisplay imageDisplay, ILongArray screenXValues, ILongArray screenYValues);

        void FromPagePoints(IEnvelope pageExtent, IImageDisplay imageDisplay, IPointCollection pagePoints, ref ILongArray screenXValues, ref ILongArray screenYValues);
    }

    /// <summary>A view on the page or a map.</summary>
    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
    }

    public interface IPageLayout
    {
    }

    /// <summary>A map of the server object.</summary>
    public interface IMap
    {
        double MapScale { get; }
    }

    public interface IMapLayerInfo
    {
        int ID { get; }

        string Name { get; }

        double MinScale { get; }

        double MaxScale { get; }

        int ParentLayerID { get; }

        ILongArray SubLayers { get; }
    }

    public interface IMapLayerInfos
    {
        int Count { get; }

        IMapLayerInfo get_Element(int index);
    }

    public interface IImageResult
    {
        byte[] MimeData { get; }
    }

    public interface IMapServerLegendClass
    {
        IImageResult SymbolImage { get; }

        string Label { get; }

        string Description { get; }
    }

    public interface IMapServerLegendClasses
    {
        int Count { get; }

        IMapServerLegendClass get_Element(int index);
    }

    public interface IMapServerLegendGroup
    {
        string Heading { get; }

        IMapServerLegendClasses Classes { get; }
    }

    public interface IMapServerLegendGroups
    {
        int Count { get; }

        IMapServerLegendGroup get_Element(int index);
    }

    public interface IMapServerLegendInfo
    {
        int LayerID { get; }

        IMapServerLegendGroups LegendGroups { get; }
    }

    public interface IMapServerLegendInfos
    {
        int Count { get; }

        IMapServerLegendInfo get_Element(int index);
    }

    /// <summary>The size and kinds of the legend swatches.</summary>
    public interface IMapServerLegendPatch
    {
        double PatchWidth { get; set; }

        double PatchHeight { get; set; }
    }

    public interface IAreaPatch
    {
    }

    public class MapServerLegendPatch : IMapServerLegendPatch, IAreaPatch
    {
        public double PatchWidth { get; set; }

        public double PatchHeight { get; set; }

        public IAreaPatch AreaPatch { get; set; }

        public object LinePatch { get; set; }
    }

    /// <summary>A list that is also each of the server's read-only collections.</summary>
    public class ElementList<T> : List<T>, IMapFrameDescriptions, IMapImages, IMapLayerInfos, IMapServerLegendInfos, IMapServerLegendGroups, IMapServerLegendClasses
    {
        private T At(int index)
        {
            return this[index];
        }

        IMapFrameDescription IMapFrameDescriptions.get_Element(int index)
        {
            return (IMapFrameDescription)At(index);
        }

        IMapImage IMapImages.get_Element(int index)
        {
            return (IMapImage)At(index);
        }

        IMapLayerInfo IMapLayerInfos.get_Element(int index)
        {
            return (IMapLayerInfo)At(index);
        }

        IMapServerLegendInfo IMapServerLegendInfos.get_Element(int index)
        {
            return (IMapServerLegendInfo)At(index);
        }

        IMapServerLegendGroup IMapServerLegendGroups.get_Element(int index)
        {
            return (IMapServerLegendGroup)At(index);
        }

        IMapServerLegendClass IMapServerLegendClasses.get_Element(int index)
        {
            return (IMapServerLegendClass)At(index);
        }
    }

    public class MapFrameDescription : IMapFrameDescription
    {
        public IMapDescription MapDescription { get; set; }

        public IEnvelope PageLocation { get; set; }
    }

    public class PageDescription : IPageDescription
    {
        public IEnvelope Extent { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public IMapFrameDescriptions MapFrames { get; set; }
    }

    public class LayoutImage : ILayoutImage
    {
        public IEnvelope Extent { get; set; }

        public byte[] MimeData { get; set; }

        public string URL { get; set; }

        public IMapImages MapImages { get; set; }
    }

    public class MapLayerInfo : IMapLayerInfo
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public double MinScale { get; set; }

        public double MaxScale { get; set; }

        public int ParentLayerID { get; set; }

        public ILongArray SubLayers { get; set; }
    }

    public class MapServerLegendClass : IMapServerLegendClass, IImageResult
    {
        public IImageResult SymbolImage
        {
            get { return this; }
        }

        public byte[] MimeData { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }
    }

    public class MapServerLegendGroup : IMapServerLegendGroup
    {
        public string Heading { get; set; }

        public IMapServerLegendClasses Classes { get; set; }
    }

    public class MapServerLegendInfo : IMapServerLegendInfo
    {
        public int LayerID { get; set; }

        public IMapServerLegendGroups LegendGroups { get; set; }
    }
}

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>A straight segment.</summary>
    public interface ILine : IGeometry
    {
        IPoint FromPoint { get; }

        IPoint ToPoint { get; }

        void PutCoords(IPoint from, IPoint to);
    }

    /// <summary>A shape with an area.</summary>
    public interface IArea
    {
        IPoint Centroid { get; }
    }

    /// <summary>A shape that turns in the plane.</summary>
    public interface ITransform2D
    {
        void Rotate(IPoint origin, double radians);
    }

    public class Line : ILine, ITransform2D
    {
        /// <summary>Turns both ends about the origin, counter-clockwise.</summary>
        public void Rotate(IPoint origin, double radians)
        {
            FromPoint = Turn(FromPoint, origin, radians);
            ToPoint = Turn(ToPoint, origin, radians);
        }

        private static IPoint Turn(IPoint p, IPoint o, double a)
        {
            double dx = p.X - o.X, dy = p.Y - o.Y;
            return new Point { X = o.X + dx * System.Math.Cos(a) - dy * System.Math.Sin(a), Y = o.Y + dx * System.Math.Sin(a) + dy * System.Math.Cos(a) };
        }

        public ISpatialReference SpatialReference { get; set; }

        public IPoint FromPoint { get; private set; }

        public IPoint ToPoint { get; private set; }

        public void PutCoords(IPoint from, IPoint to)
        {
            FromPoint = from;
            ToPoint = to;
        }
    }

    public partial class Envelope : IClone, IArea
    {
        public IPoint Centroid
        {
            get { return new Point { X = (XMin + XMax) / 2, Y = (YMin + YMax) / 2 }; }
        }

        public bool IsEmpty
        {
            get { return XMax < XMin || YMax < YMin; }
        }

        public IPoint UpperLeft
        {
            get { return new Point { X = XMin, Y = YMax }; }
        }

        public IPoint UpperRight
        {
            get { return new Point { X = XMax, Y = YMax }; }
        }

        public IPoint LowerLeft
        {
            get { return new Point { X = XMin, Y = YMin }; }
        }

        public IPoint LowerRight
        {
            get { return new Point { X = XMax, Y = YMin }; }
        }

        /// <summary>Moves the envelope so that the point is its centre.</summary>
        public void CenterAt(IPoint center)
        {
            Offset(center.X - (XMin + XMax) / 2, center.Y - (YMin + YMax) / 2);
        }

        /// <summary>Grows the envelope about its centre: by the factors, or by the distances.</summary>
        public void Expand(double dx, double dy, bool asRatio)
        {
            double w = asRatio ? Width * dx / 2 : Width / 2 + dx, h = asRatio ? Height * dy / 2 : Height / 2 + dy;
            double cx = (XMin + XMax) / 2, cy = (YMin + YMax) / 2;
            PutCoords(cx - w, cy - h, cx + w, cy + h);
        }

        public void Offset(double dx, double dy)
        {
            PutCoords(XMin + dx, YMin + dy, XMax + dx, YMax + dy);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>An object that copies itself.</summary>
    public interface IClone
    {
        object Clone();
    }

    /// <summary>Writes server objects as XML; the stand-in server writes none this way.</summary>
    public interface IXMLSerializer
    {
        string SaveToString(object obj, object environment, object flags);
    }

    public class XMLSerializer : IXMLSerializer
    {
        public string SaveToString(object obj, object environment, object flags)
        {
            throw new NotSupportedException("The server writes no record sets as XML.");
        }
    }

    public class XMLFlags
    {
        public void SetFlag(string name, bool value)
        {
        }
    }
}

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Rows returned by a query.</summary>
    public interface IRecordSet
    {
        IFields Fields { get; }
    }

    public interface IFields
    {
        int FieldCount { get; }

        IField get_Field(int index);
    }

    public interface IField
    {
        string Name { get; }

        string AliasName { get; }

        bool Editable { get; }

        int Length { get; }

        int Precision { get; }

        bool Required { get; }

        int Scale { get; }

        int Type { get; }

        int VarType { get; }
    }
}
