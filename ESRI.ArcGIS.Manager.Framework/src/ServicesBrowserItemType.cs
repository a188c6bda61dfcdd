/*
 * Item kinds; the values are implicit, running from Root = 0 to ImageMapResource = 6.
 */
namespace ESRI.ArcGIS.Manager.Framework
{
    public enum ServicesBrowserItemType
    {
        Root,
        DataSource,
        Folder,
        MapResource,
        GeocodeResource,
        GeoprocessingResource,
        ImageMapResource
    }
}
