namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface implemented by classes that provide IManagerModule-based objects 
    /// to ManagerMasterPage. Implementation of these methods should construct the module object,
    /// including all menu items, resource file name, homepage links, and help topics. 
    /// For most modules, the module will have null values for LoginActionTypes/CleanupUtilityTypeName/
    /// </summary>
    public interface IManagerModuleProvider
    {
        /// <summary>
        /// Gets the manager module identified by the ID passed in
        /// </summary>
        /// <param name="moduleId">moduleId</param>
        /// <param name="pathOfModule">path to read from</param>
        /// <returns>IManagerModule</returns>
    IManagerModule GetManagerModule(string moduleId, string pathOfModule);
    }
}
