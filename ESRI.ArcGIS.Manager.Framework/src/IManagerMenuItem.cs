using System.Collections.Generic;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for a representation of a menu item in a manager module
    /// </summary>
    public interface IManagerMenuItem
    {
        /// <summary>
        /// ID of menu item - resource id if resource, otherwise module short name concatenated with term.
        /// Resource-based ones must be unique in list. Other ones must be unique within module
        /// </summary>
        string ID { get; }

        /// <summary>
        /// ResourceID - id for string in module resources file to use for menu item
        /// </summary>
        string ResourceID { get; }

        /// <summary>
        /// PageTitle - Page title to show item's page with. may be resource ID if starts with $ and ends with $
        /// </summary>
        string PageTitle { get; }

        /// <summary>
        /// PageToLoad - path and name of page to load when item is selected. Required if
        /// item has no submenu items
        /// </summary>
        string PageToLoad { get; }

        /// <summary>
        /// Display - If false, this item will not be shown
        /// </summary>
        bool Display { get; }

        /// <summary>
        /// SOMDependent - if true, menu item isn't shown if SOM is down
        /// </summary>
        bool SOMDependent { get; }

        /// <summary>
        /// HelpTopic for item - optional
        /// </summary>
        IHelpTopic HelpTopic { get; }

        /// <summary>
        /// MenuItems - submenu of item. Optional
        /// </summary>
        List<IManagerMenuItem> SubMenuItems { get; }

        /// <summary>
        /// ServerLevel of installed server. Server-level items won't be shown in
        /// workgroup server, but standard or enterprise items will be shown
        /// </summary>
        ServerLevel ServerLevel { get; }

        /// <summary>
        /// ServerEdition of installed server. If not these or advanced, item won't be shown
        /// </summary>
        ServerEdition ServerEdition { get; }
    }
}
