// Stand-in for the GIS server's geocoding objects (namespace ESRI.ArcGIS.Location): the geocode
// server object of a context (stubs/Server/MapServerObjects.cs).
namespace ESRI.ArcGIS.Location
{
    /// <summary>A geocode server object.</summary>
    public interface IGeocodeServer
    {
    }
}
