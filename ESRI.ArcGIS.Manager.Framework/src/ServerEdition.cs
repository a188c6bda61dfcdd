namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Edition of ArcGIS Server installed
    /// </summary>
    public enum ServerEdition
    {
        /// <summary>
        /// Ordered from least to most capable, so numeric comparisons follow edition rank.
        /// </summary>
        basic = 0,
        standard = 1,
        advanced = 2
    }
}
