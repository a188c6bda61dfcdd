// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.DisplaySource namespace. The libraries
// import it but call nothing in it; the namespace exists so that the import compiles.
namespace ESRI.ArcGIS.ADF.Web.DisplaySource
{
    internal static class NamespaceMarker
    {
    }
}
