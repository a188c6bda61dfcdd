namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface of a topic for help associated with a menu item
    /// </summary>
    public interface IHelpTopic
    {
        /// <summary>
        /// TopicID - for creating a link to the help topic
        /// </summary>
        string TopicID { get; }

        /// <summary>
        /// DisplayText - description shown on page banner
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// HelpLinkUrl
        /// </summary>
        string HelpLinkUrl { get; }

        /// <summary>
        /// Visible - if false, item should not be displayed
        /// </summary>
        bool Visible { get; }
    }
}
