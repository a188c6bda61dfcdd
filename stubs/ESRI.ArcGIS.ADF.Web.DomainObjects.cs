// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.DomainObjects namespace, which the
// local data source imports and uses nothing from.
namespace ESRI.ArcGIS.ADF.Web.DomainObjects
{
    internal static class NamespaceMarker
    {
    }
}
