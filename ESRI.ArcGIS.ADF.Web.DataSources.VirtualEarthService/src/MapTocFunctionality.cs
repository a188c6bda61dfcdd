using System;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The table-of-contents functionality of a map resource. The service's map is one image
    /// with no layers to list or switch, so it adds nothing to the base.
    /// </summary>
    [Serializable]
    public class MapTocFunctionality : GISFunctionality, IMapTocFunctionality
    {
        public MapTocFunctionality(string name, MapResource resource)
            : base(name, resource)
        {
        }
    }
}
