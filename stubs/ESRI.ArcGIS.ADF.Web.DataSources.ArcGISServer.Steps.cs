// Stand-in for the map resources of the vendor web framework's server data sources
// (ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer) as a map control uses them: a map resource with
// its display settings and what it tells about its map (the extents of the server's map).
using System;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    public abstract partial class MapResourceBase : IMapResource
    {
        [NonSerialized]
        private IMapInformation mapInformation;
        private DisplaySettings displaySettings = new DisplaySettings();

        /// <summary>The map's extents, read from the server once the resource is initialized.</summary>
        public IMapInformation MapInformation
        {
            get
            {
                if (mapInformation == null && Initialized)
                    mapInformation = new MapInformation(this);
                return mapInformation;
            }
            set { mapInformation = value; }
        }

        public DisplaySettings DisplaySettings
        {
            get { return displaySettings; }
            set { displaySettings = value; }
        }
    }

    /// <summary>
    /// What a server map resource tells about its map: its data frame and full extent, which is
    /// also its default extent.
    /// </summary>
    public class MapInformation : IMapInformation
    {
        private readonly MapResourceBase resource;

        public MapInformation(MapResourceBase resource)
        {
            this.resource = resource;
        }

        public TileCacheInfo TileCacheInfo { get; set; }

        public string DataFrame
        {
            get { return resource.DataFrame; }
        }

        public SpatialReference.SpatialReference DefaultSpatialReference
        {
            get { return null; }
        }

        public Envelope DefaultExtent
        {
            get { return FullExtent; }
        }

        public Envelope FullExtent
        {
            get
            {
                ESRI.ArcGIS.ADF.ArcGISServer.EnvelopeN e = resource.MapServerInfo.FullExtent as ESRI.ArcGIS.ADF.ArcGISServer.EnvelopeN;
                return e == null ? null : new Envelope(e.XMin, e.YMin, e.XMax, e.YMax);
            }
        }
    }
}
