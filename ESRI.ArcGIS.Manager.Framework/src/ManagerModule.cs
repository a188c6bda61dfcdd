namespace ESRI.ArcGIS.Manager.Framework
{
  using System.Collections.Generic;

  /// <summary>
  /// Concrete implementation of a Manager Module
  /// </summary>
  public class ManagerModule : IManagerModule
  {
    /// <summary>
    /// Must equal the module's folder name under Modules, because ManagerWebPageBase derives
    /// ModuleId from that folder.
    /// </summary>
    private string _ID;
    private string _ResourceFileName;
    private string _HeaderResourceID;
    /// <summary>
    /// Resolved by name at logoff; a blank value means the module has nothing to release.
    /// </summary>
    private string _CleanupUtilityTypeName;
    private string _PathFromRoot;
    private string _InitialPagePath;
    /// <summary>
    /// Defaults to false, so a module counts as SiteObjectManager dependent only when configured
    /// that way.
    /// </summary>
    private bool _SOMDependent=false;
    /// <summary>
    /// The lists start empty rather than null, so callers can enumerate them straight away; the
    /// setters allow null to be assigned again.
    /// </summary>
    private List<IManagerMenuItem> _MenuItems = new List<IManagerMenuItem>();
    private List<IHelpTopic> _HelpTopics = new List<IHelpTopic>();
    private List<IHomePageLink> _HomePageLinks = new List<IHomePageLink>();
    private List<string> _LoginActionTypes = new List<string>();
    /// <summary>
    /// Defaults to the enterprise level and advanced edition unless the configuration sets them
    /// otherwise.
    /// </summary>
    private ServerLevel _serverLevel = ServerLevel.enterprise;
    private ServerEdition _serverEdition = ServerEdition.advanced;

    public ManagerModule()
    {
    }

    #region Properties

    /// <summary>
    /// Identifies the module.
    /// Note that this must be the same as the folder name under Modules folder.
    /// </summary>
    public string ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    /// <summary>
    /// Name of base resource that can provide localized strings specific to this module.
    /// For example, if ResourceFileName is Resources then module specific strings are present in App_GlobalResource/Resources.resx/culture.resx.
    /// This helps keep module specific strings isolated.
    /// </summary>
    public string ResourceFileName
    {
      get { return _ResourceFileName; }
      set { _ResourceFileName = value; }
    }

    /// <summary>
    /// Points to the resource id in App_GlobalResources/culture.resx that defines the header text for this module.
    /// </summary>
    public string HeaderResourceID
    {
      get { return _HeaderResourceID; }
      set { _HeaderResourceID = value; }
    }

    /// <summary>
    /// Represents the menu items configured by this module
    /// </summary>
    public List<IManagerMenuItem> MenuItems
    {
      get { return _MenuItems; }
      set { _MenuItems = value; }
    }

    /// <summary>
    /// Represents the help topics available in this module
    /// </summary>
    public List<IHelpTopic> HelpTopics
    {
      get { return _HelpTopics; }
      set { _HelpTopics = value; }
    }

    /// <summary>
    /// Represents the links to various pages/modules in this application.
    /// </summary>
    public List<IHomePageLink> HomePageLinks
    {
      get { return _HomePageLinks; }
      set { _HomePageLinks = value; }
    }

    /// <summary>
    /// Represents the action types that this module will handle.
    /// </summary>
    public List<string> LoginActionTypes
    {
      get { return _LoginActionTypes; }
      set { _LoginActionTypes = value; }
    }

    /// <summary>
    /// Represents the type name to use to cleanup the resource specified in abstract base class.
    /// The type specified must implemente the IModuleResourceRelease interface.
    /// </summary>
    /// <remarks>
    /// Important: If this is defined, the clean up method of the class implementing IModuleResourceRelease should take care of case where
    /// resources which are being released are not being used by any other sessions. This is to 
    /// ensure that only resources used by the current session are effected e.g. logoff from session.
    /// One example of such resource is a locked document.
    /// </remarks>
    public string CleanupUtilityTypeName
    {
      get { return _CleanupUtilityTypeName; }
      set { _CleanupUtilityTypeName = value; }
    }

    /// <summary>
    /// Gets or sets the path from root, where root is same root as default.aspx.
    /// For example, if splash.aspx is at same level as default.aspx, and this module is SoM, then
    /// the PathFromRoot="Modules/SoM/Splash/splash.aspx".
    /// This is primarily used to set the menu item's target page, so that default.aspx can read and set this page 
    /// as target page on menu item click.
    /// </summary>
    /// <value>The path from root.</value>
    public string PathFromRoot
    {
      get { return _PathFromRoot; }
      set { _PathFromRoot = value; }
    }

    /// <summary>
    /// Gets/sets the app-relative path to the module initial page (from the root of the app server)
    /// </summary>
    public string InitialPagePath 
    {
      get 
      { 
        return _InitialPagePath; 
      }
      set 
      {
        _InitialPagePath = value; 
      }
    }

    /// <summary>
    /// Indicates whether this ManageModule is dependent on SiteObjectManager or not.
    /// </summary>
    public bool SOMDependent
    {
      get { return _SOMDependent; }
      set { _SOMDependent = value; }
    }

    /// <summary>
    /// Represents the server level this module is applicable for.
    /// </summary>
    public ServerLevel ServerLevel
    {
      get { return _serverLevel; }
      set { _serverLevel = value; }
    }

    /// <summary>
    /// Represents the server edition this module is applicable for.
    /// </summary>
    public ServerEdition ServerEdition
    {
      get { return _serverEdition; }
      set { _serverEdition = value; }
    }

    #endregion
  }
}
