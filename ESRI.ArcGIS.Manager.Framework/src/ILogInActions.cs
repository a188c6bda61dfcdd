namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for actions that take place when a user logs in
    /// </summary>
    public interface ILogInActions
    {
        /// <summary>
        /// Perform login tasks for a user after they have had permissions confirmed
        /// </summary>
        /// <param name="identity">Identity of logged in user. WindowsIdentity impersonation
        /// must be used to access the file system because ASP.NET security has logged the
        /// user in.</param>
        bool PerformLogInActions(FIPSCompliantIdentity identity);
    }
}
