namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface of a homepage link for a manager module
    /// </summary>
    public interface IHomePageLink
    {
        /// <summary>
        /// Icon path to show with link
        /// </summary>
        string IconPath { get; }

        /// <summary>
        /// Id of menu item clicked when this link is clicked
        /// </summary>
        string OnClickMenuItem_id { get; }

        /// <summary>
        /// Order in which links are shown
        /// </summary>
        string Priority { get; }

        /// <summary>
        /// Caption of link, from resources
        /// </summary>
        string DisplayText_resourceid { get; }

        /// <summary>
        /// If true, link isn't shown if SOM is down
        /// </summary>
        bool SOMDependent { get; }
    }
}
