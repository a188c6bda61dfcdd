using System;
using System.IO;
using System.Diagnostics;
using System.DirectoryServices;
using System.Security.Principal;

using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    internal class WebServerManager : IWebServerManager
    {
        public bool CreateNewSite(ISite site, out string status)
        {
            status = string.Empty;
            if (!string.IsNullOrEmpty(site.Path) && !string.IsNullOrEmpty(site.Host))
            {
                string IISLocation = string.Empty;
                string defaultAppPool = GetManagerApplicationPoolName();

                string serverRoot = string.Format("IIS://{0}/W3SVC", site.Host);
                DirectoryServicesPermission permission = new DirectoryServicesPermission(DirectoryServicesPermissionAccess.Browse, serverRoot);
                // Throws a SecurityException if the caller lacks directory-services browse rights
                // on the target server, before any folders are created.
                permission.Demand();
                // The ":port:" form matches the port part of an IIS server binding with any IP
                // address and an empty host header.
                IISLocation = IISHelper.GetIISLocation(site.Host, string.Format(":{0}:", site.Port),out status);

                // The local path goes to IIS and the UNC path is used for file access from this
                // machine; the two differ only when the host is remote.
                string siteFolderPhysLocation = GetPhysicalPathForSite(site, false, out status);
                if (!string.IsNullOrEmpty(status))
                    return false;

                // Status from this second call is not checked; the first call already returned an
                // error if path lookup failed.
                string siteFolderUNCLocation = GetPhysicalPathForSite(site, true, out status);

                // CreateDirectory also creates any missing parent folders, so nested site paths
                // work.
                if (!Directory.Exists(siteFolderUNCLocation))
                    Directory.CreateDirectory(siteFolderUNCLocation);

                return IISHelper.CreateVirtualDirectory(IISLocation + "/Root", site.Path, siteFolderPhysLocation, site.Host, defaultAppPool, true, true, out status);
            }
            else
                return false;
        }

        public bool DeleteSite(ISite site, out string status)
        {
            string IISLocation = "";
            string iisStatus = "";
            try
            {
                IISLocation = IISHelper.GetIISLocation(site.Host, string.Format(":{0}:", site.Port), out iisStatus);

                if (!string.IsNullOrEmpty(IISLocation))
                {
                    string name = site.Path;
                    if (IISHelper.DeleteVirtualDirectory(IISLocation + "/Root", name, out iisStatus))
                    {
                        string physicalPath = "";
                        string uncPath = "";

                        // Site paths use forward slashes in IIS but backslashes on disk, so
                        // "maps/city" becomes "maps\city" before it is joined to the root folder.
                        name = name.Replace("/", "\\");

                        if (IISHelper.GetPhysicalPath(IISLocation + "/Root", out physicalPath, out iisStatus))
                        {
                            uncPath = physicalPath + "\\" + name;
                            uncPath = ConvertToUNCPath(site.Host, uncPath);
                            try
                            {
                                if (Directory.Exists(uncPath))
                                    Directory.Delete(uncPath, true);
                            }
                            catch (System.IO.IOException)
                            {
                                // A single immediate retry: a file still held open by the site can
                                // be released by the time of the second attempt. If that also
                                // fails, the user sees the "application in use" resource text
                                // instead of the IO message.
                                try
                                {
                                    if (Directory.Exists(uncPath))
                                        Directory.Delete(uncPath, true);
                                }
                                catch (IOException deleteException)
                                {
                                    LogManager.LogMessage(deleteException.Message + "\r\n" + deleteException.StackTrace, LogType.Error);
                                     // get global resource string for Application In Use Error.
                                    status = System.Web.HttpContext.GetGlobalResourceObject("ManagerResources", "ApplicationInUse") as string;
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Here iisStatus holds the status text from IISHelper, not a path.
                        status = iisStatus;
                        return false;
                    }
                }
                else
                {
                    status = iisStatus;
                    return false;
                }
            }
            catch (Exception e)
            {
                LogManager.LogMessage(e.Message + "\r\n" + e.StackTrace, LogType.Error);
                status = e.Message;
                return false;
            }

            // Reached also when the root path lookup fails, so the folder may remain even though
            // success is reported.
            status = string.Empty;
            return true;
        }

        public bool RestartSite(ISite site, out string status)
        {
            string IISLocation = "";
            string iisStatus = "";
            try
            {
                IISLocation = IISHelper.GetIISLocation(site.Host, string.Format(":{0}:", site.Port), out iisStatus);

                if (!string.IsNullOrEmpty(IISLocation))
                {
                    string name = site.Path;
                    string physicalPath = "";
                    string uncPath = "";

                    name = name.Replace("/", "\\");

                    if (IISHelper.GetPhysicalPath(IISLocation + "/Root", out physicalPath, out iisStatus))
                    {
                        uncPath = physicalPath + "\\" + name;
                        uncPath = ConvertToUNCPath(site.Host, uncPath);
                        FileInfo fi = new FileInfo(System.IO.Path.Combine(uncPath, "web.config"));
                        if (fi.Exists)
                        {
                            // Touching web.config makes ASP.NET recycle the application; no IIS
                            // call is made. A missing web.config returns false with an empty
                            // status, so the caller gets no message.
                            fi.LastWriteTimeUtc = DateTime.Now.ToUniversalTime();
                        }
                        else
                        {
                            status = string.Empty;
                            return false;
                        }
                    }
                }
                else
                {
                    status = iisStatus;
                    return false;
                }
            }
            catch (Exception e)
            {
                LogManager.LogMessage(e.Message + "\r\n" + e.StackTrace, LogType.Error);
                status = e.Message;
                return false;
            }

            status = string.Empty;
            return true;
        }

        public bool CopySite(ISite site, string newSiteName, out string newSitePhysPath, out string status)
        {
            // The existing site's Name serves as the source folder and the new name as the target;
            // the original site is kept.
            return this.CopyWebApplication(site, site.Name, newSiteName, out newSitePhysPath, out status, false);
        }

        public bool RenameSite(ISite site, string oldSiteName, string newSiteName, out string newSitePhysPath, out string status)
        {
            // Same as copy, but the old virtual directory and folder are removed afterwards.
            return this.CopyWebApplication(site, oldSiteName,newSiteName, out newSitePhysPath, out status, true);
        }

        /// <summary>
        /// Copies the contents of a web application to target folder, creates a new virtual directory, optionally deletes the old site. 
        /// </summary>
        /// <param name="site"></param>
        /// <param name="newSiteName"></param>
        /// <param name="newSitePhysPath"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool CopyWebApplication(ISite site, string oldSiteName,string newSiteName, out string newSitePhysPath, out string status, bool deleteOldSite)
        {
            newSitePhysPath = string.Empty;
            status = string.Empty;
            // Name of the site Root
            string IISLocation = string.Empty;
            // Get the Web Site Location in IIS.  ie: IIS://Localhost:80/W3SVC/1/
            IISLocation = IISHelper.GetIISLocation(site.Host, string.Format(":{0}:", site.Port), out status);
            if (string.IsNullOrEmpty(IISLocation))
                return false;

            string physicalPath = string.Empty;
            // get site root phys path Ie: c:\Intepub\wwwRoot\
            if (!IISHelper.GetPhysicalPath(IISLocation + "/Root", out physicalPath, out status))
                return false;
            // In some other cases it might have the a "/". Replace the slashes to "\".
            string oldName = oldSiteName.Replace("/", "\\");
            string newName = newSiteName.Replace("/", "\\");
            
            // Format - sitepath/name
            string oldUncPath = physicalPath + "\\" + oldName;
            // Format - physicalPath + SiteName
            newSitePhysPath = physicalPath + "\\" + newName;
            // set the new site phys path.
            // Use our logic in code for UNC path. not IIS
            oldUncPath = ConvertToUNCPath(site.Host, oldUncPath);
            newSitePhysPath = ConvertToUNCPath(site.Host, newSitePhysPath);

            try
            {
                Directory.CreateDirectory(newSitePhysPath);
            }
            catch (Exception e)
            {
                status = e.Message;
                return false;
            }

            // check if the folder we are creating is noy subfolder of the existing folder we want to rename
            // the temp folder will be deleted from the path we are trying to rename from
            if (isTryingToNest(oldUncPath, newSitePhysPath))
            {
                try
                {
                    // Non-recursive delete; it only succeeds while the just-created folder is
                    // still empty.
                    Directory.Delete(newSitePhysPath);
                }
                catch
                { 
                   // we can't delete since we can't make this fodler, continue to whine.           
                }

                status = "Trying to nest folders";
                return false;
            }

            string defaultAppPool = GetManagerApplicationPoolName();
            // create new site
            if (!IISHelper.CreateVirtualDirectory(IISLocation + "/Root", newSiteName, null, site.Host, defaultAppPool, true,true,out status))
                return false;

            // Copy all site contents to new site folder.
            if (!oldUncPath.EndsWith("\\"))
                oldUncPath += "\\";

            if (!newSitePhysPath.EndsWith("\\"))
                newSitePhysPath += "\\";

            try
            {
                // Both paths end in a backslash here so that the copy works on folder contents
                // rather than on the folder name itself.
                IOHelper.CopyDirectoryContents(oldUncPath, newSitePhysPath, true);
            }
            catch (Exception e)
            {
                status = e.Message;
                return false;
            }

            // clean up old site
            // we only delete when renaming, not on copy
            if(deleteOldSite)
            {
                // delete old site
                if (!IISHelper.DeleteVirtualDirectory(IISLocation + "/Root", oldSiteName, out status))
                    return false;

                try
                {
                    // Cleanup failure is only logged; the rename still reports success because the
                    // new site already exists.
                    Directory.Delete(oldUncPath, true);
                }
                catch (Exception e)
                {
                    LogManager.LogMessage(e.Message, LogType.Error);
                }
            }

            return true;
        }

        public string GetPhysicalPathForSite(ISite site, bool makeUNCPath, out string status)
        {
            status = string.Empty;
            try
            {
                // create pyhsical path to wwwroot
                string IISLocation = string.Empty;
                // Get the Web Site Location in IIS IIS://Localhost:80/W3SVC/1/
                IISLocation = IISHelper.GetIISLocation(site.Host, string.Format(":{0}:", site.Port), out status);
                string physicalPath = string.Empty;
                if (!string.IsNullOrEmpty(IISLocation))
                {
                    // updated path according to arggis permissions
                    string wwwRoot = "";
                    string BaseURL = IISLocation + "/Root";

                    // do security for all bindings remotely
                    DirectoryServicesPermission permission = new DirectoryServicesPermission(DirectoryServicesPermissionAccess.Browse, BaseURL);
                    permission.Demand();

                    // if all one to one this shoul be the same as before, but if you map to ports need this
                    // modification or it do not work properly
                    IISHelper.GetPhysicalPath(IISLocation + "/Root", out physicalPath, out status);

                    // Ensures "C:\Inetpub\wwwroot" and "C:\Inetpub\wwwroot\" both join to the same
                    // result.
                    if (!physicalPath.EndsWith("\\"))
                        physicalPath += "\\";

                    string sitePath = site.Path;
                    // change to back slashes for physical paths
                    sitePath = sitePath.Replace("/", "\\");

                    // if the loaction is  remote path make unc path
                    if (isRemoteServer(site.Host) && makeUNCPath)
                    {
                        // if remote server and wants use they,
                        // make a UNC path to the remote server.

                        physicalPath = "\\\\" + site.Host + "\\" + physicalPath.Replace(':', '$');
                        wwwRoot = physicalPath + sitePath;
                    }
                    else
                    {
                        // Local hosts, or callers that asked for no UNC path, get the server's own
                        // drive path, which IIS needs as the virtual directory's physical path.
                        wwwRoot = Path.Combine(physicalPath, sitePath);
                    }

                    return wwwRoot;
                }
            }
            catch (Exception e)
            {
                LogManager.LogMessage(e.Message + "\r\n" + e.StackTrace + "\r\n" + status, LogType.Error);
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks if the specified IIS host is a web server
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool ValidateWebServerOnHost(string hostname, int port)
        {
            try
            {
                string portString = string.Format(":{0}:", port);

                // Any exception while contacting the host counts as "no web server".
                return IISHelper.IsIISAvailable(hostname, portString);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only "localhost" and this machine's name count as local; an IP address or fully
        /// qualified name of this machine is treated as remote.
        /// </summary>
        private static bool isRemoteServer(string host)
        {
            if (host.Equals("localhost", StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (host.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                return false;

            return true;
        }

        private string ConvertToUNCPath(string hostName, string localPath)
        {
            hostName = ReplaceLocalhostWithMachineName(hostName);
            // Case-insensitive comparison, so "LocalHost" and a lowercase machine name both keep
            // the local path.
            if (string.Compare(hostName, Environment.MachineName, true) == 0)
            {
                // return the original path
                return localPath;
            }
            // Format - \\hostName\Path.Replace(':','$')
            return "\\\\" + hostName + "\\" + localPath.Replace(':', '$');
        }

        // we need to make a special check for localhost because the localhost can be given
        // during manger registration
        // while doing remote Physical path we might get a "\\localhost" insted of "\\machinename
        private string ReplaceLocalhostWithMachineName(string hostName)
        {
            if (string.Compare(hostName, "localhost", true) == 0)
            {
                return Environment.MachineName;
            }
            else
            {
                return hostName;
            }
        }
        /// <summary>
        /// Walks up from newPath through each parent, so the result is true when newPath equals
        /// oldPath or is anywhere beneath it. Comparison ignores case, as Windows paths do.
        /// </summary>
        private bool isTryingToNest(string oldPath, string newPath)
        {
            DirectoryInfo dipOld = new DirectoryInfo(oldPath);

            DirectoryInfo dip = new DirectoryInfo(newPath);
            bool bIsNested = false;

            while (dip != null)
            {
                if (string.Compare(dip.FullName, dipOld.FullName, true) == 0)
                {
                    bIsNested = true;
                    break;
                }
                dip = dip.Parent;
            }

            return bIsNested;
        }

        /// <summary>
        /// Gets name of the application pool for WMA
        /// </summary>
        /// <remarks>
        /// The TIER file is checked first to support scale out.
        /// </remarks>
        /// <returns></returns>
        private string GetManagerApplicationPoolName()
        {
            try
            {
                // check TIER file first to support scale out
                if (!string.IsNullOrEmpty(AppSettings.WMAApplicationPool))
                    return AppSettings.WMAApplicationPool;

                // look up app pool by path to managers
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                {
                    if (System.Web.HttpContext.Current.Request.Url != null)
                    {
                        string iisStatus;

                        string serverRoot = string.Format("IIS://{0}/W3SVC", Environment.MachineName);

                        DirectoryServicesPermission permission = new DirectoryServicesPermission(DirectoryServicesPermissionAccess.Browse, serverRoot);

                        permission.Demand();

                        // need to get path to manager for current manager, so IIS can find its app pool
                        string IISLocation = ESRI.ArcGIS.ADF.IISHelper.GetIISLocation(Environment.MachineName, string.Format(":{0}:", System.Web.HttpContext.Current.Request.Url.Port), out iisStatus);

                        if (!string.IsNullOrEmpty(IISLocation))
                        {
                            string path = string.Format("{0}/{1}/{2}", IISLocation, "Root", AGSInstanceUtil.GetManagerRoot().Trim('/'));
                            
                            return IISHelper.GetApplicationPoolForWebDirectory(path);
                        }
                    }

                }
            }
            catch
            {
                // silently ignore
            }

            return string.Empty;
        }
    }
}
