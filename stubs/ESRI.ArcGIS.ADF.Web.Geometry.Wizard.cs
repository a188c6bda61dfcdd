// Stand-in for the vendor web framework's geometry (ESRI.ArcGIS.ADF.Web.Geometry): the copy of an
// extent that the Manager's wizard takes for an application's preview picture.
namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    public partial class Envelope
    {
        /// <summary>
        /// A new envelope with the same bounds and spatial reference.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
