namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// ISite
    /// </summary>
    public interface ISite
    {
        /// <summary>
        /// Name of WebSite
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Scheme, e.g. HTTP or HTTPS
        /// </summary>
        string HttpScheme { get; set; }

        /// <summary>
        /// Host name
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Port number
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Path to local ASP.NET website directory
        /// </summary>
        string Path { get; set; }
    }
}
