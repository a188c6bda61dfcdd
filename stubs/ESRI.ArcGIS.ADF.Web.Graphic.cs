// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.Graphic namespace. The libraries
// import it but call nothing in it; the namespace exists so that the import compiles.
namespace ESRI.ArcGIS.ADF.Web.Graphic
{
    internal static class NamespaceMarker
    {
    }
}
