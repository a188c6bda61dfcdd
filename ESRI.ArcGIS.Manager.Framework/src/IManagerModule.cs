/*
 * Describes one manager module as returned by IManagerModuleProvider.GetManagerModule, bundling
 * its menu tree, help topics and home page links with resource and path settings, plus the same
 * SOMDependent, ServerLevel and ServerEdition filters that IManagerMenuItem carries.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.Manager.Framework
{
    public interface IManagerModule
    {
        string ID { get; }
        string ResourceFileName { get; }
        string HeaderResourceID { get; }
        List<IManagerMenuItem> MenuItems { get; }
        List<IHelpTopic> HelpTopics { get; }
        List<IHomePageLink> HomePageLinks { get; }
        List<string> LoginActionTypes { get; }
        string CleanupUtilityTypeName { get; }
        string PathFromRoot { get; }
        string InitialPagePath { get; }
        bool SOMDependent { get; }

        ServerLevel ServerLevel { get; }
        ServerEdition ServerEdition { get; }
    }
}
