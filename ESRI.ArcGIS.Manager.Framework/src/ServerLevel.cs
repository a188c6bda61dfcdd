namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Level of ArcGIS Server installed
    /// </summary>
    public enum ServerLevel
    {
        /// <summary>
        /// Zero is workgroup, so an unset level falls to the lowest tier.
        /// </summary>
        workgroup = 0,
        enterprise = 1
    }
}
