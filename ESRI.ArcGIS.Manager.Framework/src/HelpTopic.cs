namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// A help topic shown in the help menu of the manager.
    /// </summary>
    public class HelpTopic : IHelpTopic
    {
        private string _topicID;
        private string _displayText;
        private string _helpLinkUrl;
        private bool _visible = true;

        /// <summary>
        /// Id of the topic, used to look up its url in the help topic mappings.
        /// </summary>
        public string TopicID
        {
            get { return _topicID; }
            set { _topicID = value; }
        }

        /// <summary>
        /// Text shown for the topic.
        /// </summary>
        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        /// <summary>
        /// Url of the help page of the topic.
        /// </summary>
        public string HelpLinkUrl
        {
            get { return _helpLinkUrl; }
            set { _helpLinkUrl = value; }
        }

        /// <summary>
        /// Whether the topic is listed in the help menu.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
    }
}
