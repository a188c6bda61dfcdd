using System;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The map functionality of a map resource. The map is drawn on the client from the tiles
    /// that <see cref="TileFunctionality"/> hands out, so it adds nothing to the base.
    /// </summary>
    [Serializable]
    public class MapFunctionality : GISFunctionality, IMapFunctionality
    {
        public MapFunctionality(string name, MapResource resource)
            : base(name, resource)
        {
        }

        /// <summary>
        /// The display settings of the map resource.
        /// </summary>
        public DisplaySettings DisplaySettings
        {
            get { return MapResource.DisplaySettings; }
            set { MapResource.DisplaySettings = value; }
        }

        /// <summary>
        /// The map is drawn on the client from tiles only: a server image is not supported.
        /// </summary>
        public MapImage DrawExtent(ESRI.ArcGIS.ADF.Web.Geometry.Envelope extent)
        {
            throw new NotSupportedException();
        }
    }
}
