namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for a migration utility that migrates data to the correct release
    /// </summary>
    public interface IMigrationUtility
    {
        /// <summary>
        /// Whether migration is required, not required, in-progress, or failed
        /// </summary>
        /// <returns>status</returns>
        MigrationStatus GetMigrationStatus();

        /// <summary>
        /// Performs migration - should have a try/catch block so exceptions can be logged,
        /// possibly with a custom exception type defined
        /// </summary>
        void PerformMigration();
    }

    /// <summary>
    /// Status of migration process
    /// </summary>
    public enum MigrationStatus
    {
        /// <summary>
        /// Only two states exist here, so in-progress and failed cannot be reported through this
        /// enum.
        /// </summary>
        None = 0,
        MigrationRequired = 1
    }
}
