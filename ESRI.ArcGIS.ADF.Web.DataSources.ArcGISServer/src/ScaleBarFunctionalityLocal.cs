using System;

using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DomainObjects;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    /// <summary>
    /// This class implements the scale bar tool functionality for the local resource
    /// (AGSLocalMapResource).
    /// </summary>
    [Serializable]
    public class ScaleBarFunctionalityLocal 
        : ScaleBarFunctionality
	{
        
        /// <summary>
        /// Creates a ScaleBarFunctionalityLocal object.
        /// </summary>
        public ScaleBarFunctionalityLocal()
            : base()
        { }
        /// <summary>
        /// Creates a ScaleBarFunctionalityLocal object.
        /// </summary>
        /// <param name="name">The name of the type of functionality.</param>
        /// <param name="resource">The MapResourceBase to attach the functionality to.</param>
        public ScaleBarFunctionalityLocal(string name, MapResourceBase resource)
            : base(name,resource)
        { }
	}
}
