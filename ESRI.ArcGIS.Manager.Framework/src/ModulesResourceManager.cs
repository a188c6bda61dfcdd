namespace ESRI.ArcGIS.Manager.Framework
{
  using System;
  using System.Web.Compilation;
  using System.Web.SessionState;

  /// <summary>
  /// Defines a set of useful methods for modules resource management.
  /// </summary>
	public static class ModulesResourceManager
	{
    /// <summary>
    /// Releases all resources of all modules.
    /// NOTE: Make sure all modules that might be using any kind of resources (e.g. locked documents, etc) for session
    /// are populated in ManagerApplication. That is critical.
    /// </summary>
    /// <param name="session"></param>
    public static void ReleaseAllResources(HttpSessionState session)
    {
      // get all modules configured with manager (typically done in ManagerApplication at initialization)
      System.Collections.Generic.List<IManagerModule> modules = ManagerApplication.GetModulesForUser();

      // for all the modules configured
      foreach (IManagerModule module in modules)
      {
        // if module has cleanup utility type configured
        // this means that module has resources to cleanup
        if (!string.IsNullOrEmpty(module.CleanupUtilityTypeName))
        {
          // get the cleanup utility type
          Type type = BuildManager.GetType(module.CleanupUtilityTypeName, false, true);
          // Modules whose cleanup type cannot be resolved are skipped silently rather than
          // stopping cleanup of the others.
          if (type != null)
          {
            // create an instance of the type
            IModuleResourceRelease cleanupUtility = Activator.CreateInstance(type) as IModuleResourceRelease;
            // if it is of expected type (resource realease), let that realease resources if it is supposed to.
            if (cleanupUtility != null)
            {
              // Each utility must itself leave alone resources still used by other sessions, since
              // it gets only this session. The type needs a public parameterless constructor, and
              // an exception here stops the loop for the remaining modules.
              cleanupUtility.ReleaseResources(session);
            }
          }
        }
      }
    }

    
	}
}
