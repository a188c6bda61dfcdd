// Stand-in for types of the vendor web framework's ESRI.ArcGIS.ADF.Web.UI.WebControls namespace
// that the web-service data source (006) uses.
using System;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// Where discovery output is used: in the browser or on the server.
    /// </summary>
    public enum WebResourceLocation
    {
        Client,
        Server
    }

    /// <summary>
    /// Design-time helper that gives the definition string of a data source.
    /// </summary>
    public partial class DataSourceDefinerWeb
    {
        public virtual string Definition { get; set; }
    }

    /// <summary>
    /// Thrown when a resource is given a spatial reference it cannot draw in.
    /// </summary>
    [Serializable]
    public class SpatialReferenceNotSupportedException : Exception
    {
        public SpatialReferenceNotSupportedException(string resourceName)
            : base("The spatial reference is not supported by resource " + resourceName + ".")
        {
        }
    }
}
