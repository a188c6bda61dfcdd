namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Reads the security state of a site; both checks take the same ISite and change nothing.
    /// </summary>
    public interface ISecurityHelper
    {
        /// <summary>
        /// Determine if Security is already enabled
        /// </summary>
        /// <param name="site">site object</param>
        /// <returns>true if enabled, false if not</returns>
        bool IsSecurityEnabled(ISite site);

        /// <summary>
        /// Determine if there are already configured authorization rules for the site
        /// </summary>
        /// <param name="site">site object</param>
        /// <returns>true if there are rules, false otherwise</returns>
        bool HasPermissions(ISite site);
    }
}
