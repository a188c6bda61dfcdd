/*
 * Finds a migration utility type by name through the ASP.NET build system, creates one instance,
 * caches it in a static field, and passes status queries and migration requests to it. If no such
 * type exists, status reports None and migration does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Compilation;

namespace ESRI.ArcGIS.Manager.Framework
{
  public class MigrationManager
  {
    // simple cache for migration utility instance
    private static IMigrationUtility _migrationUtility = null;
        
    public static MigrationStatus GetMigrationStatus()
    {
      // by default migration is not needed
      MigrationStatus status = MigrationStatus.None;
      
      IMigrationUtility migrationUtility = GetMigrationUtility();
      if (migrationUtility != null)
        status = migrationUtility.GetMigrationStatus();

      return status;
    }

    public static void PerformMigration()
    {
      IMigrationUtility migrationUtility = GetMigrationUtility();
      if (migrationUtility != null)
        migrationUtility.PerformMigration();
    }

    private static IMigrationUtility GetMigrationUtility()
    {
      // A null cache starts a new lookup, so a missing type is searched for again on every call.
      if (_migrationUtility == null)
      {
        // The lookup ignores case and returns null instead of throwing when the type is absent.
        Type type = BuildManager.GetType("ESRI.ArcGIS.Manager.ApplicationManager.MigrationUtility", false, true);
        if (type != null)
        {
          _migrationUtility = type.Assembly.CreateInstance(type.FullName) as IMigrationUtility;
        }
      }
      return _migrationUtility;
    }    
  }
}
