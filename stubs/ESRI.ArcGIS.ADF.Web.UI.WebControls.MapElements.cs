// Stand-in for the vendor web framework's choices of the map page elements that the wizard's map
// elements step sets: the kind of table of contents and the scale bar's style and units.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>How a table of contents shows its layers.</summary>
    public enum TocType
    {
        HybridTree,
        TreeView,
        Legend
    }

    /// <summary>How a scale bar is drawn.</summary>
    public enum ScaleBarStyle
    {
        Alternating,
        DoubleAlternating,
        Scaleline,
        SingleDivision
    }

    /// <summary>The pair of units a scale bar shows.</summary>
    public enum ScaleBarUnitConversionGroup
    {
        Metric,
        British
    }
}
