using System;
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;
using Envelope = ESRI.ArcGIS.ADF.Web.Geometry.Envelope;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The image of a page layout: where it is served, the page extent it shows, and the map
    /// frames drawn on it.
    /// </summary>
    [Serializable]
    public class LayoutImage
    {
        /// <summary>An image kept in the session under the key and served at the URL.</summary>
        public LayoutImage(string url, MimeData mimeData, string key)
        {
            Url = url;
            MimeData = mimeData;
            Key = key;
        }

        /// <summary>An image of the page extent served at the URL.</summary>
        public LayoutImage(Envelope extent, string url)
        {
            Extent = extent;
            Url = url;
        }

        /// <summary>The URL of the image.</summary>
        public string Url { get; private set; }

        /// <summary>The image's bytes when they are kept in the session, else null.</summary>
        public MimeData MimeData { get; private set; }

        /// <summary>The session key of the bytes, else null.</summary>
        public string Key { get; private set; }

        /// <summary>The page extent (page units) that the image shows.</summary>
        public Envelope Extent { get; set; }

        /// <summary>The map frames that show on the image; null when none does.</summary>
        public LayoutImageDataFrameInfoCollection Maps { get; set; }
    }

    /// <summary>A map frame on a layout image: its map extent and where it lies on the image.</summary>
    [Serializable]
    public class LayoutImageDataFrameInfo
    {
        /// <summary>The frame of the map, its index among the page's frames and its extent.</summary>
        public LayoutImageDataFrameInfo(string name, int index, Envelope extent, Rectangle visibleLocationOnImage, Rectangle completeLocationOnImage)
        {
            Name = name;
            Index = index;
            Extent = extent;
            VisibleLocationOnImage = visibleLocationOnImage;
            CompleteLocationOnImage = completeLocationOnImage;
        }

        /// <summary>The map's name.</summary>
        public string Name { get; private set; }

        /// <summary>The index of the frame among the page description's map frames.</summary>
        public int Index { get; private set; }

        /// <summary>The map extent that the frame shows.</summary>
        public Envelope Extent { get; private set; }

        /// <summary>The part of the frame that lies on the image, in pixels.</summary>
        public Rectangle VisibleLocationOnImage { get; private set; }

        /// <summary>The whole frame in the image's pixels (it may reach outside the image).</summary>
        public Rectangle CompleteLocationOnImage { get; private set; }

        /// <summary>The IDs of the layers drawn in the frame.</summary>
        public int[] VisibleLayers { get; set; }
    }

    /// <summary>The map frames of a layout image.</summary>
    [Serializable]
    public class LayoutImageDataFrameInfoCollection : List<LayoutImageDataFrameInfo>
    {
    }

    /// <summary>An extent in page or map units, kept outside any server context.</summary>
    [Serializable]
    public class Extent
    {
        /// <summary>The extent of a server envelope.</summary>
        public Extent(IEnvelope envelope)
            : this(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax)
        {
        }

        public Extent(double xmin, double ymin, double xmax, double ymax)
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

        /// <summary>A server envelope of this extent, made in the context.</summary>
        public IEnvelope QueryEnvelope(IServerContext context)
        {
            IEnvelope envelope = (IEnvelope)context.CreateObject("esriGeometry.Envelope");
            envelope.PutCoords(XMin, YMin, XMax, YMax);
            return envelope;
        }

        /// <summary>The extent as a web envelope.</summary>
        public Envelope ToEnvelope()
        {
            return new Envelope(XMin, YMin, XMax, YMax);
        }
    }
}
