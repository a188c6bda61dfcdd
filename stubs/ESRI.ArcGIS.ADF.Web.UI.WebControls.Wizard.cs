// Stand-in for the vendor web framework's resource items (ESRI.ArcGIS.ADF.Web.UI.WebControls):
// what the Manager's wizard calls when it lets go of the resources of the application it edits.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public partial class GISResourceItem
    {
        /// <summary>
        /// Lets go of the resource that the manager created from the definition, if any.
        /// </summary>
        public virtual void DisposeResource()
        {
        }
    }
}
