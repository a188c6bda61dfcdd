namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for validating if the website has been modified or not.
    /// </summary>
    public interface IWebSiteValidator
    {
        /// <summary>
        /// Re-hash a existing website after a site has been updated
        /// </summary>
        /// <param name="aspxFilePath">in.aspx file absolue path</param>
        /// <param name="newSitePhysicalPath">absolute phy path to site</param>
        void HashWebPage(string aspxFilePath, string newSitePhysicalPath);

        /// <summary>
        /// Validate the site to see if site updates are possible.
        /// </summary>
        /// <param name="site">web site to check</param>
        /// <param name="status">out param to get status of check</param>
        /// <param name="websitePhyPath">out param to get physical site path</param>
        /// <returns>true if site validates or site has no hash settings</returns>
        bool CanSiteBeEdited(ISite site, out string status, out string websitePhyPath);

        /// <summary>
        /// Check if website name exists on web server
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="status">update on the status of validation if any</param>
        /// <returns>true if website exists on website</returns>
        bool ValidateSiteName(ISite site, out string status);

        /// <summary>
        /// Determines if a hash algorithm is created on the fly based on the contents of a file and then 
        /// compares with stored hash on a file on disk
        /// </summary>
        /// <param name="aspxFilePath">in.aspx file absolue path</param>
        /// <param name="hashFilePath">hash file absolue path</param>
        /// <returns>true if page has been modified</returns>
        bool HasSiteBeenModifiedExternally(string aspxFilePath, string hashFilePath);
    }
}
