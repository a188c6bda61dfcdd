// Stand-in for the GIS server's map objects (namespace ESRI.ArcGIS.Carto), as COM-style interfaces
// with plain classes that server contexts create; the map and image servers themselves are in
// stubs/Server/MapServerObjects.cs. Only the members that are used.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    /// <summary>Formats of images.</summary>
    public enum esriImageFormat
    {
        esriImageNone,
        esriImageBMP,
        esriImageJPG,
        esriImageDIB,
        esriImageTIFF,
        esriImagePNG,
        esriImagePNG24,
        esriImageEMF,
        esriImagePS,
        esriImagePDF,
        esriImageAI,
        esriImageGIF,
        esriImageSVG,
        esriImageSVGZ,
        esriImagePNG32,
        esriImageJPGPNG
    }

    /// <summary>Whether an image comes back as bytes or as a URL.</summary>
    public enum esriImageReturnType
    {
        esriImageReturnURL,
        esriImageReturnMimeData
    }

    /// <summary>The part of a map to show.</summary>
    public interface IMapArea
    {
        IEnvelope Extent { get; }
    }

    /// <summary>A map area given by its extent.</summary>
    public interface IMapExtent : IMapArea
    {
        new IEnvelope Extent { get; set; }
    }

    /// <summary>How one layer is shown.</summary>
    public interface ILayerDescription
    {
        int ID { get; set; }

        bool Visible { get; set; }
    }

    /// <summary>The layer descriptions of a map.</summary>
    public interface ILayerDescriptions
    {
        int Count { get; }

        ILayerDescription get_Element(int index);
    }

    /// <summary>How a map is shown: its area and its layers.</summary>
    public interface IMapDescription
    {
        string Name { get; set; }

        IMapArea MapArea { get; set; }

        ILayerDescriptions LayerDescriptions { get; set; }

        double MapRotation { get; set; }
    }

    /// <summary>The size and resolution of an image in pixels.</summary>
    public interface IImageDisplay
    {
        int Width { get; set; }

        int Height { get; set; }

        double DeviceResolution { get; set; }
    }

    public interface IImageType
    {
        esriImageFormat Format { get; set; }

        esriImageReturnType ReturnType { get; set; }
    }

    public interface IImageDescription
    {
        IImageDisplay Display { get; set; }

        IImageType Type { get; set; }
    }

    /// <summary>A drawn map: the image bytes and the extent it shows.</summary>
    public interface IMapImage
    {
        byte[] MimeData { get; }

        IEnvelope Extent { get; }

        double MapScale { get; }

        ILongArray VisibleLayers { get; }
    }

    /// <summary>A map of a map server.</summary>
    public interface IMapServerInfo
    {
        string Name { get; }

        IEnvelope FullExtent { get; }

        IMapDescription DefaultMapDescription { get; }

        IEnvelope Extent { get; }

        IMapLayerInfos MapLayerInfos { get; }
    }

    /// <summary>
    /// A map server object: its maps, drawing, and screen/map conversion for a description and
    /// an image size.
    /// </summary>
    public interface IMapServer
    {
        string DefaultMapName { get; }

        int MapCount { get; }

        string get_MapName(int index);

        IMapServerInfo GetServerInfo(string mapName);

        IMapImage ExportMapImage(IMapDescription mapDescription, IImageDescription imageDescription);

        IPointCollection ToMapPoints(IMapDescription mapDescription, IImageDisplay imageDisplay, ILongArray screenXValues, ILongArray screenYValues);

        void FromMapPoints(IMapDescription mapDescription, IImageDisplay imageDisplay, IPointCollection mapPoints, ref ILongArray screenXValues, ref ILongArray screenYValues);

        esriImageReturnType GetSupportedImageReturnTypes();

        IMapServerLegendInfos GetLegendInfo(string mapName, ILongArray layerIds, IMapServerLegendPatch patch, IImageType imageType);
    }

    /// <summary>The map server's own description, which a client may replace.</summary>
    public interface IMapServerObjects
    {
        void ApplyMapDescription(IMapDescription mapDescription, IImageDisplay imageDisplay);

        void RefreshServerObjects();

        IPageLayout PageLayout { get; }

        IMap get_Map(string mapName);
    }

    /// <summary>An image server object.</summary>
    public interface IImageServer
    {
    }

    public class MapExtent : IMapExtent
    {
        public IEnvelope Extent { get; set; }
    }

    public class LayerDescription : ILayerDescription
    {
        public int ID { get; set; }

        public bool Visible { get; set; }
    }

    public class LayerDescriptions : List<ILayerDescription>, ILayerDescriptions
    {
        public ILayerDescription get_Element(int index)
        {
            return this[index];
        }
    }

    public class MapDescription : IMapDescription
    {
        public string Name { get; set; }

        public IMapArea MapArea { get; set; }

        public ILayerDescriptions LayerDescriptions { get; set; }

        public double MapRotation { get; set; }
    }

    public class ImageDisplay : IImageDisplay
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public double DeviceResolution { get; set; }
    }

    public class ImageType : IImageType
    {
        public esriImageFormat Format { get; set; }

        public esriImageReturnType ReturnType { get; set; }
    }

    public class ImageDescription : IImageDescription
    {
        public IImageDisplay Display { get; set; }

        public IImageType Type { get; set; }
    }
}
