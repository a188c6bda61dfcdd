// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.ArcGISServerRestSchema namespace. The libraries
// import it but call nothing in it; the namespace exists so that the import compiles.
namespace ESRI.ArcGIS.ADF.Web.ArcGISServerRestSchema
{
    internal static class NamespaceMarker
    {
    }
}
