namespace ESRI.ArcGIS.Manager.Framework
{
    using System.Collections.Generic;

    /// <summary>
    /// A menu item of a module: the page it loads in the content frame and its text.
    /// </summary>
    public class ManagerMenuItem : IManagerMenuItem
    {
        private string _ID;
        private string _ResourceID;
        private string _PageTitle;
        private string _PageToLoad;
        private bool _Display = true;
        private bool _SOMDependent;
        private IHelpTopic _HelpTopic;
        private List<IManagerMenuItem> _SubMenuItems = new List<IManagerMenuItem>();
        private ServerLevel _serverLevel = ServerLevel.enterprise;
        private ServerEdition _serverEdition = ServerEdition.advanced;

        /// <summary>
        /// Identifies the item within its module; also the name of its page without ".aspx".
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Resource key of the item's text.
        /// </summary>
        public string ResourceID
        {
            get { return _ResourceID; }
            set { _ResourceID = value; }
        }

        /// <summary>
        /// Title of the page, shown in the shell.
        /// </summary>
        public string PageTitle
        {
            get { return _PageTitle; }
            set { _PageTitle = value; }
        }

        /// <summary>
        /// The page, relative to the module's folder.
        /// </summary>
        public string PageToLoad
        {
            get { return _PageToLoad; }
            set { _PageToLoad = value; }
        }

        /// <summary>
        /// Whether the item is shown in the menu.
        /// </summary>
        public bool Display
        {
            get { return _Display; }
            set { _Display = value; }
        }

        /// <summary>
        /// Whether the item needs the server object manager.
        /// </summary>
        public bool SOMDependent
        {
            get { return _SOMDependent; }
            set { _SOMDependent = value; }
        }

        /// <summary>
        /// Help topic of the item's page.
        /// </summary>
        public IHelpTopic HelpTopic
        {
            get { return _HelpTopic; }
            set { _HelpTopic = value; }
        }

        /// <summary>
        /// Items below this one.
        /// </summary>
        public List<IManagerMenuItem> SubMenuItems
        {
            get { return _SubMenuItems; }
            set { _SubMenuItems = value; }
        }

        /// <summary>
        /// Server level the item needs.
        /// </summary>
        public ServerLevel ServerLevel
        {
            get { return _serverLevel; }
            set { _serverLevel = value; }
        }

        /// <summary>
        /// Server edition the item needs.
        /// </summary>
        public ServerEdition ServerEdition
        {
            get { return _serverEdition; }
            set { _serverEdition = value; }
        }
    }
}
