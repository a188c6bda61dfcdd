using System;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Web;
using System.Web.Configuration;

using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
  /// <summary>
  /// New starts the wizard on a fresh application; Edit reopens an existing one.
  /// </summary>
  public enum WizardMode
  {
    New,
    Edit,
    CreatingNewApplication = New,
    EditingExistingApplication = Edit
  };
  /// <summary>
  /// Defines the types of Actions that can specified in a Site's ManualSyncData XML
  /// </summary>
  public enum ActionCategory
  {
    /// <summary>
    /// Not Used at this time
    /// </summary>
    DEFAULT,
    /// <summary>
    /// Run when the application is saved: the wizard's task control copies and deletes
    /// </summary>
    USER_CONTROL_TASKS_SYNC,
    OnConfigureFinish = USER_CONTROL_TASKS_SYNC
  };
  
  /// <summary>
  /// Marked serializable, unlike the other enums here, so values of this type can be serialized.
  /// </summary>
  [Serializable]
  public enum ActionType
  {
    /// <summary>
    /// UNDEFINED is the first member and therefore the default value.
    /// </summary>
    UNDEFINED,
    DirectoryCopyDelete
  };

  /// <summary>
  /// Names the provider kinds Sql, Windows and Custom.
  /// </summary>
  public enum ProviderType
  {
    Sql,
    Windows,
    Custom
  };

  /// <summary>
  /// The internal enums from here to State list markup-grammar terms such as attribute presence,
  /// attribute types, declared content, groups, literals and occurrence counts.
  /// </summary>
  internal enum AttributePresence
  {
    DEFAULT,
    FIXED,
    REQUIRED,
    IMPLIED
  };

  internal enum AttributeType
  {
    DEFAULT,
    CDATA,
    ENTITY,
    ENTITIES,
    ID,
    IDREF,
    IDREFS,
    NAME,
    NAMES,
    NMTOKEN,
    NMTOKENS,
    NUMBER,
    NUMBERS,
    NUTOKEN,
    NUTOKENS,
    NOTATION,
    ENUMERATION
  };

  internal enum DeclaredContent
  {
    Default,
    CDATA,
    RCDATA,
    EMPTY
  };

  internal enum GroupType
  {
    None,
    And,
    Or,
    Sequence
  };

  internal enum LiteralType
  {
    CDATA,
    SDATA,
    PI
  };

  internal enum Occurrence
  {
    Required,
    Optional,
    ZeroOrMore,
    OneOrMore
  };

  /// <summary>
  /// Parser states; PageDirective sits apart from the markup and text states.
  /// </summary>
  internal enum State
  {
    Initial,
    Markup,
    EndTag,
    Attr,
    AttrValue,
    Text,
    PartialTag,
    AutoClose,
    CData,
    PartialText,
    PseudoStartTag,
    Eof,
    PageDirective
  };

  #region IWebServerManager Interface

  /// <summary>
  /// Implementations report failure through the bool result and pass error or status text back
  /// through the status out parameter.
  /// </summary>
  public interface IWebServerManager
  {

    /// <summary>
    /// This function is the single function used to create a new website/application on the remote machine.  Depending on the Http Server available, the underlying implementation code does the necessary actions to create the web site.
    /// This function also does the necessary actions to configure necessary server setting for the site.  This function copies the ADFWebApplication Template from the local machine the Target web server machine via the UNC path designated.
    /// Various extensibility methods are exposed that will allow one to override the behavior of creating the site from whatever implementation details the user sees fit.    
    /// </summary>
    /// <param name="site">
    /// This parameter is <see cref="ISite"/> object for the site to create.
    /// </param>
    /// <param name="status">If an error is generated, or any status needs to be returned, this variable will contain it.</param>
    /// <returns>True or False depending on success</returns>
    bool CreateNewSite(ISite site, out string status);
    /// <summary>
    /// This function is the single function used to delete a site/application on the remote machine.  Depending on the Http Server installed, the underlying implementation code does the necessary actions to delete the web site.
    /// Various extensibility methods are exposed that will allow one to override the behavior of creating the site from whatever implementation details the user sees fit.
    /// </summary>
    /// <param name="site">The site that should be deleted.</param>
    /// <returns>True or False depending on success</returns>
    bool DeleteSite(ISite site, out string status);
    /// <summary>
    /// This function restarts the specified site. The function also take into account whether or not the site
    /// is running on IIS6 or running through ASP.NET web server. It uses the appropriate service or config file to restart the site
    /// </summary>
    /// <param name="site">The site to restart</param>
    /// <returns>True or False depending on success</returns>
    bool RestartSite(ISite site, out string status);
    /// <summary>
    /// This function is the single function used to rename a website/application in the remote machine.  Depending on the Http Server available, the underlying implementation code does the necessary actions to rename the web site. 
    /// </summary>
    /// <param name="site">
    /// This parameter is <see cref="ISite"/> object for the site to rename.
    /// </param>
    /// <param name="oldSiteName">
    /// This parameter is the old name of the site.
    /// </param>
    /// <param name="newSiteName">
    /// This parameter is the new name of the site.
    /// </param>
    /// <param name="newSitePhysPath">
    /// This parameter is the new phyiscal path of the site.
    /// </param>
    /// <returns>True or False depending on success</returns>
    bool RenameSite(ISite site, string oldSiteName, string newSiteName, out string newSitePhysPath, out string status);

    /// <summary>
    /// This function is the single function used to copy a website/application on the remote machine.  Depending on the Http Server available, the underlying implementation code does the necessary actions to copy the web site.
    /// Various extensibility methods are exposed that will allow one to override the behavior of creating the site from whatever implementation details the user sees fit.    
    /// </summary>
    /// <param name="site">
    /// This parameter is <see cref="ISite"/> object for the site to copy.
    /// </param>
    /// <param name="newSiteName">
    /// This parameter is the name of the site to copy.
    /// </param>
    /// <param name="newSitePhysPath">
    /// This parameter is the path of the destination.
    /// </param>
    /// <returns>True or False depending on success</returns>
    bool CopySite(ISite site, string newSiteName, out string newSitePhysPath, out string status);
    /// <summary>
    /// This function determines whether the specified site is a virtual directory or a website
    /// </summary>
    /// <param name="hostname"></param>
    /// <param name="port"></param>
    /// <returns></returns>
    bool ValidateWebServerOnHost(string hostname, int port);
    /// <summary>
    /// Gets the website root on the remote site based on ISite helper methods and properties. 
    /// Managed sites have a convention that maps the physical path to the website.  If you inherit this class for the WebSiteToCreate, and create an ArcGIS Web Site wizard, you dont need to override this method
    /// as long as your wizard/website follows the convention.
    /// </summary>
    /// <param name="makeUNCPath">Specifies whether the return path should be a UNC path or a local phys path</param>
    /// <param name="status">If an error is generated, or any status needs to be returned, this variable will contain it.</param>
    /// <returns>Return the phyisical site path. Default is UNC</returns>
    string GetPhysicalPathForSite(ISite site, bool makeUNCPath, out string status);
    
  }
  #endregion

  #region IApplicationBuilderInterface

  /// <summary>
  /// Provides access to methods to aid in automating portions of the wizard process
  /// </summary>
  public interface IApplicationBuilder 
  {
    /// <summary>
    /// Returns false on failure and gives the reason in status.
    /// </summary>
    bool CopyWebsiteContentFiles(string newSitePhysicalPath, string templatePhysDir, out string status);
    /// <summary>
    /// tempFileName names the template file and newFileName the copy made in the new site path.
    /// </summary>
    bool CopyWebsiteTemplateFile(string newSitePhysicalPath, string tempFileName, string newFileName, out string status);

  }
  #endregion

  #region IDiskOperationManager
  /// <summary>
  /// Read reports success through its return value; write also returns a status message.
  /// </summary>
  public interface IDiskOperationManager
  {
    bool ReadFileContentsFromDiskFile(string filePath, out string fileContents);
    bool WriteFileContentsToDiskFile(string filePath, string fileContents, out string status);
  }
  #endregion

  #region IApplicationBuilderWizardStep
  /// <summary>
  /// Each wizard step fills its controls from the shared ADFWebApplication model.
  /// </summary>
  public interface IApplicationBuilderWizardStep
  {
    // this function should be implemented by the wizard steps involved in an Application Builder - Application Creation Operation
    void LoadFromModel(ADFWebApplication model);
  }
  #endregion
}
