// Stand-in for the vendor web framework's data-source contracts (ESRI.ArcGIS.ADF.Web.DataSources)
// that the local data source adds to stubs/DataSources: the scale bar functionality and the
// functionalities a resource holds.
using System;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>Scale bar of a map resource.</summary>
    public interface IScaleBarFunctionality : IGISFunctionality
    {
    }

    /// <summary>The functionalities in use on a resource.</summary>
    [Serializable]
    public class GISFunctionalityCollection : Collection<IGISFunctionality>
    {
    }
}
