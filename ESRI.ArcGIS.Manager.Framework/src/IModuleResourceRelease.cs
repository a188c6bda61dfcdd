namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface to release resources of a single module without necessarily ending
    /// the session
    /// </summary>
    public interface IModuleResourceRelease
    {
        /// <summary>
        /// Release Resources
        /// </summary>
        /// <param name="session">session object - we won't continue using it,
        /// but abandoning immediately would cause an error.</param>
        void ReleaseResources(System.Web.SessionState.HttpSessionState session);
    }
}
