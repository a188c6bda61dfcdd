/*
 * Builds URLs, virtual paths and physical paths for an ArcGIS Server instance from the current
 * ASP.NET request, and caches ISite objects describing its services, tokens, rest and security web
 * applications. Absolute URLs come from GetArcGISInstanceUrlPath, which cuts the request URL at
 * AppSettings.ManagerRoot. Virtual paths come from GetArcGISInstanceName, which takes the path
 * segment just before ManagerRoot. Physical paths come from the directory above the manager
 * application. Every method reads HttpContext.Current, so it must run inside a request. The cached
 * sites are built once from whichever request first asks for them and are then shared by all later
 * callers.
 */
using System;
using System.IO;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Provides methods for retrieving information about an AGS instance
    /// </summary>
    public class AGSInstanceUtil
    {
        /// <summary>
        /// Gets the explorer virtual path.
        /// </summary>
        /// <returns>returns the virtual path to the explorer directory</returns>
        public static string GetExplorerVirtualPath()
        {
            string arcgisInstanceUrlPath = GetArcGISInstanceUrlPath();
            if (string.IsNullOrEmpty(arcgisInstanceUrlPath))
                return string.Empty;
            return string.Format(@"{0}{1}/", arcgisInstanceUrlPath, AppSettings.ExplorerRoot);
        }
        /// <summary>
        /// Gets the KML virtual path.
        /// </summary>
        /// <returns>returns the virtual path to the KML directory</returns>
        public static string GetKMLVirtualPath()
        {
            // Follows the same rule as the explorer path: it returns empty rather than a bare root
            // when the instance URL cannot be found.
            string arcgisInstanceUrlPath = GetArcGISInstanceUrlPath();
            if (string.IsNullOrEmpty(arcgisInstanceUrlPath))
                return string.Empty;
            return string.Format(@"{0}{1}/", arcgisInstanceUrlPath, AppSettings.KMLRoot);
        }
        /// <summary>
        /// Gets the security virtual path.
        /// </summary>
        /// <returns>returns the virtual path to the security directory</returns>
        public static string GetSecurityVirtualPath()
        {
            // /arcgisservername/security/
            string arcgisInstanceName = GetArcGISInstanceName();
            // Virtual paths have no scheme or host. There is no empty check here, so an empty
            // instance name gives a result that starts with "//".
            return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.SecurityRoot);
        }

        /// <summary>
        /// Gets the rest virtual path.
        /// </summary>
        /// <returns>returns the virtual path to the rest directory</returns>
        public static string GetRestVirtualPath()
        {
            // /arcgisservername/rest/
            string arcgisInstanceName = GetArcGISInstanceName();
            // Same shape as the security path, "/instance/root/", with RestRoot as the last
            // segment.
            return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.RestRoot);
        }

        /// <summary>
        /// Gets a root for accessing the services directory. The root is in the form http://hostname:port/ArcGIS/services/
        /// </summary>
        /// <returns>The services root.</returns>
        public static string GetServicesRoot()
        {
            // Absolute form of the services location, unlike GetServicesVirtualPath, which is
            // relative to the server.
            string arcgisInstanceUrlPath = GetArcGISInstanceUrlPath();
            if (string.IsNullOrEmpty(arcgisInstanceUrlPath))
                return string.Empty;
            return string.Format(@"{0}{1}/", arcgisInstanceUrlPath, AppSettings.ServicesRoot);
        }

       /// <summary>
       /// Gets the services virtual path.
       /// </summary>
       /// <returns>returns the virtual path to the services directory</returns>
       public static string GetServicesVirtualPath()
        {
            // /arcgisservername/services/
            string arcgisInstanceName = GetArcGISInstanceName();
            // This is the path that GetWebApplicationForServicesDirectory uses to build and cache
            // the services site.
            return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.ServicesRoot);
        }

       /// <summary>
       /// Gets the mobile root in the form http://hostname:port/ArcGIS/mobile/
       /// </summary>
       /// <returns>The mobile root.</returns>
       public static string GetMobileRoot()
       {
           string arcgisInstanceUrlPath = GetArcGISInstanceUrlPath();
           if (string.IsNullOrEmpty(arcgisInstanceUrlPath))
               return string.Empty;
           // Absolute mobile URL; empty when the request URL lacks ManagerRoot, just like the
           // other absolute roots.
           return string.Format(@"{0}{1}/", arcgisInstanceUrlPath, AppSettings.MobileRoot);
       }

       /// <summary>
       /// Gets the mobile virtual path in the for /arcgisservername/mobile/
       /// </summary>
       /// <returns>The mobile virtual path.</returns>
       public static string GetMobileVirtualPath()
       {
           // /arcgisservername/mobile/
           string arcgisInstanceName = GetArcGISInstanceName();
           return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.MobileRoot);
       }
       /// <summary>
       /// Gets the manager root in the form /arcgis/manager/.
       /// </summary>
       /// <returns>The manager root.</returns>
       public static string GetManagerRoot()
       {
           // This is built from the instance name found in the request URL, not from the
           // application's own virtual path.
           string arcgisInstanceName = GetArcGISInstanceName();
           return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.ManagerRoot);
       }
       /// <summary>
       /// Gets the tokens virtual path.
       /// </summary>
       /// <returns></returns>
       public static string GetTokensVirtualPath()
       { 
            // /arcgis/tokens/
            string arcgisInstanceName = GetArcGISInstanceName();
            // GetWebApplicationForTokensDirectory uses this path when it builds the tokens site.
            return string.Format(@"/{0}/{1}/", arcgisInstanceName, AppSettings.TokensRoot);
        }
        #region File System Information

        /// <summary>
        /// Gets the services physical path.
        /// </summary>
        /// <returns></returns>
        public static string GetServicesPhysicalPath()
        {
            // The instance path already ends in a separator, so the result is that folder plus
            // ServicesRoot plus a trailing separator.
            string agsInstPath = GetAGSInstancePhysicalPath();
            return string.Format(@"{0}{1}{2}", agsInstPath, AppSettings.ServicesRoot, Path.DirectorySeparatorChar);
        }
        /// <summary>
        /// Gets the KML physical path.
        /// </summary>
        /// <returns></returns>
        public static string GetKMLPhysicalPath()
        {
            string agsInstPath = GetAGSInstancePhysicalPath();
            return string.Format(@"{0}{1}{2}", agsInstPath, AppSettings.KMLRoot, Path.DirectorySeparatorChar);
        }
        /// <summary>
        /// Gets the explorer physical path.
        /// </summary>
        /// <returns></returns>
        public static string GetExplorerPhysicalPath()
        {
            string agsInstPath = GetAGSInstancePhysicalPath();
            return string.Format(@"{0}{1}{2}", agsInstPath, AppSettings.ExplorerRoot, Path.DirectorySeparatorChar);
        }
        /// <summary>
        /// Gets the security physical path.
        /// </summary>
        /// <returns></returns>
        public static string GetSecurityPhysicalPath()
        {
            string agsInstPath = GetAGSInstancePhysicalPath();
            return string.Format(@"{0}{1}{2}", agsInstPath, AppSettings.SecurityRoot, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Gets the rest physical path.
        /// </summary>
        /// <returns></returns>
        public static string GetRestPhysicalPath()
        {
            string agsInstPath = GetAGSInstancePhysicalPath();
            return string.Format(@"{0}{1}{2}", agsInstPath, AppSettings.RestRoot, Path.DirectorySeparatorChar);
        }

        #endregion File System Information

        #region Web Applicationns

        /// <summary>
        /// Gets a cached instance of the Web Application ISite object that exists for the services folder.
        /// </summary>
        /// <returns>The web application site.</returns>
        public static ISite GetWebApplicationForServicesDirectory()
        {
            //If there is no existing root web application for services directory, need to generate one. Make sure to lock with a 
            //thread safe singleton.
            if (_servicesWebApp == null)
            {
                // Double-checked locking: the outer null test skips the lock once the site is
                // cached. The services, tokens and rest caches all share lockObj.
                lock (lockObj)
                {
                    // Tested again inside the lock so that two threads that both saw null do not
                    // each build and store a site.
                    if (_servicesWebApp == null)
                    {
                        string vPath = GetServicesVirtualPath();
                        // The site takes its port and scheme from the current request and is then
                        // reused for the life of the process, whatever request comes later.
                        _servicesWebApp = GenerateSite(vPath, AppSettings.ServicesRoot);
                    }
                }
            }

            return _servicesWebApp;
        }

        /// <summary>
        /// Gets a cached instance of the Web Application ISite object that exists for the tokens folder.
        /// </summary>
        /// <returns></returns>
        public static ISite GetWebApplicationForTokensDirectory()
        {
            //If there is not an existing root web application for tokens directory, need to generate one. Make sure to lock with a 
            //thread safe singleton.
            if (_tokensWebApp == null)
            {
                lock (lockObj)
                {
                    if (_tokensWebApp == null)
                    {
                        string vPath = GetTokensVirtualPath();
                        // Built by GenerateTokenSite, whose Name uses TokensRoot.
                        _tokensWebApp = GenerateTokenSite(vPath, AppSettings.TokensRoot);
                    }
                }
            }

            return _tokensWebApp;
        }

        /// <summary>
        /// Gets a cached instance of the Web Application ISite object that exists for the Rest folder.
        /// </summary>
        /// <returns></returns>
        public static ISite GetWebApplicationForRestDirectory()
        {
            //If there is not an existing root web application for rest directory, need to generate one. Make sure to lock with a 
            //thread safe singleton.
            if (_restWebApp == null)
            {
                lock (lockObj)
                {
                    if (_restWebApp == null)
                    {
                        string vPath = GetRestVirtualPath();
                        // Built by GenerateRestSite, whose Name uses RestRoot.
                        _restWebApp = GenerateRestSite(vPath, AppSettings.RestRoot);
                    }
                }
            }

            return _restWebApp;
        }

        /// <summary>
        /// Gets a cloned ISite object that can be manipulated and edited to include children projects, while still holding on to the 
        /// original Site object for the services folder.
        /// </summary>
        /// <returns>The cloned writable site object for services directory.</returns>
        public static ISite GetClonedWritableSiteObjectForServicesDirectory()
        {
            //Get the cached ISite object that represents the services folder of the ArcGIS instance.
            ISite originalWebApp = GetWebApplicationForServicesDirectory();

            //Create a clone of it so that we can get a version that is writable.
            return new Site
            {
                Host = originalWebApp.Host,
                HttpScheme = originalWebApp.HttpScheme,
                Name = originalWebApp.Name,
                Path = originalWebApp.Path,
                Port = originalWebApp.Port
            };
        }

        /// <summary>
        /// Gets a cached instance of the Web Application ISite object that exists for the security folder.
        /// </summary>
        /// <returns></returns>
        public static ISite GetWebApplicationForSecurityDirectory()
        {
            //If there is no existing root web application for security directory, need to generate one. Make sure to lock with a 
            //thread safe singleton.
            if (_securityWebApp == null)
            {
                // The security cache has its own lock, so building it never waits on the services,
                // tokens or rest caches.
                lock (securityWebAppLock)
                {
                    if (_securityWebApp == null)
                    {
                        string vPath = GetSecurityVirtualPath();
                        // Built by the same GenerateSite used for services, so Name is set from
                        // ServicesRoot here too.
                        _securityWebApp = GenerateSite(vPath, AppSettings.SecurityRoot);
                    }
                }
            }

            return _securityWebApp;
        }

        #endregion Web Applications


        #region Private Members
        #region ArcGISInstance Info
        /// <summary>
        /// Gets the name of the arc GIS instance.
        /// </summary>
        /// <returns></returns>
        private static string GetArcGISInstanceName()
        {
            // Read from the live request, so this method throws outside an HTTP request.
            Uri uri = System.Web.HttpContext.Current.Request.Url;
            string absoluteUri = uri.AbsoluteUri;
            // Case-insensitive search for the first place ManagerRoot appears anywhere in the full
            // URL.
            int indexOfManager = absoluteUri.IndexOf(AppSettings.ManagerRoot, StringComparison.InvariantCultureIgnoreCase);
            if (indexOfManager > -1)
            {
                string firstPart = absoluteUri.Substring(0, indexOfManager - 1);
                int lastRightSlash = firstPart.LastIndexOf("/");
                if (lastRightSlash > -1)
                {
                    // Keeps the text after the last slash, so the example gives "arcgis".
                    string arcgisInstanceName = firstPart.Substring(lastRightSlash + 1);
                    return arcgisInstanceName;
                }
            }
            // Returned when ManagerRoot is absent or no slash comes before it.
            return string.Empty;
        }
        /// <summary>
        /// Gets the AGS instance physical path.
        /// </summary>
        /// <returns></returns>
        private static string GetAGSInstancePhysicalPath()
        {
            // This is the folder of the running manager application; the instance folder is the
            // one above it.
            string managerAppPath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;

            DirectoryInfo di = new DirectoryInfo(managerAppPath);
            // The parent's full path normally has no trailing separator, which is why one is added
            // below.
            string parentDirName = di.Parent.FullName;

            if (!parentDirName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                parentDirName = parentDirName + Path.DirectorySeparatorChar;

            // Always ends in a separator, so callers append a folder name directly.
            return parentDirName;
        }
        /// <summary>
        /// Gets the arc GIS URL path (without the manager root).
        /// </summary>
        /// <returns></returns>
        private static string GetArcGISInstanceUrlPath()
        {
            Uri uri = System.Web.HttpContext.Current.Request.Url;
            string absoluteUri = uri.AbsoluteUri;
            // Found with the same case-insensitive search as in GetArcGISInstanceName, so both
            // methods cut the URL at the same place.
            int indexOfManager = absoluteUri.IndexOf(AppSettings.ManagerRoot, StringComparison.InvariantCultureIgnoreCase);
            if (indexOfManager > -1)
            {
                string protocolHostPort = absoluteUri.Substring(0, indexOfManager);
                // Adds a slash when the match was not preceded by one.
                if (!protocolHostPort.EndsWith("/"))
                    protocolHostPort += "/";
                // IsLoopback is true for requests made to localhost or a loopback address; the
                // name is then swapped for the machine name so the URL also works from other
                // machines.
                if (uri.IsLoopback)
                {
                    protocolHostPort = ReplaceLocalhostInUrl(protocolHostPort);
                }
                return protocolHostPort;
            }
            return string.Empty;
        }
        /// <summary>
        /// Replaces localhost in Url with machine name.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        private static string ReplaceLocalhostInUrl(string url)
        {
            // Only the first match is replaced, in any letter case.
            int index = url.IndexOf("localhost", StringComparison.InvariantCultureIgnoreCase);
            if (index < 0)
                return url;
            string firstSubString = url.Substring(0, index);
            string lastSubString = url.Substring(index + 9);
            return string.Format("{0}{1}{2}", firstSubString, System.Environment.MachineName.ToLower(), lastSubString);
        }
        #endregion ArcGISInstance Info

        #region Web App Generation
        /// <summary>
        /// Generates the site.
        /// </summary>
        /// <param name="vPath">The virtual path.</param>
        /// <param name="name">The name (without the web server name) that identifies the web application.  This is an arbitrary identifier that is useful for debugging purposes.</param>
        /// <returns></returns>
        private static ISite GenerateSite(string vPath, string name)
        {
            Site _site = new Site();
            // Host is the server's machine name, not the host name from the request.
            _site.Host = System.Environment.MachineName;
            // Port and scheme are copied from the current request, so the cached site reflects the
            // first request that built it.
            _site.Port = FindPort(System.Web.HttpContext.Current.Request);
            _site.Path = vPath;
            // MapPath resolves the virtual path against the current web server.
            _site.PhysicalPath = System.Web.HttpContext.Current.Server.MapPath(_site.Path);
            // The name combines the instance name with ServicesRoot, whichever virtual path was
            // passed in.
            _site.Name = string.Format(@"{0}/{1}", GetArcGISInstanceName(), AppSettings.ServicesRoot);
            _site.HttpScheme = FindHttpScheme(System.Web.HttpContext.Current.Request);
            // A new random GUID is made each time a site is built.
            _site.ID = Guid.NewGuid().ToString();//we really don't care what ID was stored in the ags server

            return _site;
        }

        /// <summary>
        /// Generates the token site.
        /// </summary>
        /// <param name="vPath">The virtual path.</param>
        /// <param name="name">The name (without the web server name) that identifies the web application. 
        /// This is an arbitrary identifier that is useful for debugging purposes.</param>
        /// <returns>An ISite object.</returns>
        private static ISite GenerateTokenSite(string vPath, string name)
        {
            Site _site = new Site();
            _site.Host = System.Environment.MachineName;
            // Host, port, path, physical path and scheme are filled in the same way as in
            // GenerateSite.
            _site.Port = FindPort(System.Web.HttpContext.Current.Request);
            _site.Path = vPath;
            _site.PhysicalPath = System.Web.HttpContext.Current.Server.MapPath(_site.Path);
            // Named with TokensRoot, not ServicesRoot.
            _site.Name = string.Format(@"{0}/{1}", GetArcGISInstanceName(), AppSettings.TokensRoot);
            _site.HttpScheme = FindHttpScheme(System.Web.HttpContext.Current.Request);
            _site.ID = new Guid().ToString();//we really don't care what ID was stored in the ags server

            return _site;
        }

        /// <summary>
        /// Generates the rest site.
        /// </summary>
        /// <param name="vPath">The virtual path.</param>
        /// <param name="name">The name (without the web server name) that identifies the web application. 
        /// This is an arbitrary identifier that is useful for debugging purposes.</param>
        /// <returns>An ISite object.</returns>
        private static ISite GenerateRestSite(string vPath, string name)
        {
            Site _site = new Site();
            _site.Host = System.Environment.MachineName;
            _site.Port = FindPort(System.Web.HttpContext.Current.Request);
            _site.Path = vPath;
            _site.PhysicalPath = System.Web.HttpContext.Current.Server.MapPath(_site.Path);
            // Named with RestRoot, not ServicesRoot.
            _site.Name = string.Format(@"{0}/{1}", GetArcGISInstanceName(), AppSettings.RestRoot);
            _site.HttpScheme = FindHttpScheme(System.Web.HttpContext.Current.Request);
            _site.ID = new Guid().ToString();//we really don't care what ID was stored in the ags server

            return _site;
        }

        /// <summary>
        /// Finds the HTTP scheme.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>If https is encoded in the request, returns 'https://' otherwise returns 'http://'</returns>
        private static string FindHttpScheme(System.Web.HttpRequest request)
        {
            Uri url = request.Url;
            string scheme = url.Scheme;
            string httpScheme = @"http://";
            if (scheme.ToLower() != "http")
            {
                httpScheme = @"https://";
            }
            // The returned value includes "://", so it is a prefix rather than a bare scheme name.
            return httpScheme;
        }

        /// <summary>
        /// Finds the port.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The server port from the request</returns>
        private static int FindPort(System.Web.HttpRequest request)
        {
            // Falls back to 80 when there is no request or URL; otherwise it uses the port the
            // client actually connected to.
            if (request != null && request.Url != null)
                return request.Url.Port;
            else
                return 80;
        }

        #region Thread Sage Web Application Instances

        /// <summary>
        /// These are lazily filled caches, written only inside the lock blocks in the
        /// GetWebApplicationFor... methods and never reset.
        /// </summary>
        private static ISite _servicesWebApp = null;
        private static ISite _tokensWebApp = null;
        private static ISite _restWebApp = null;

        /// <summary>
        /// One lock guards the services, tokens and rest caches.
        /// </summary>
        private static object lockObj = new object();

        private static ISite _securityWebApp = null;

        /// <summary>
        /// The security cache is guarded only by this lock.
        /// </summary>
        private static object securityWebAppLock = new object();

        #endregion Thread Safe Web Application Instances

        #endregion Web App Generation
        #endregion Private Members
    }
}
