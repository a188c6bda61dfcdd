// Stand-in for the GIS server's geoprocessing objects (namespace ESRI.ArcGIS.Geoprocessing): the
// geoprocessing server object of a context (stubs/Server/MapServerObjects.cs).
namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>A geoprocessing server object.</summary>
    public interface IGPServer
    {
    }
}
