/*
 * Appends a line to App_Data/probe.log each time a manager module hook runs, so a test can read
 * back which hooks fired. The provider builds a module with one menu page, and it names the
 * module's cleanup type and module login action type by their full names. Session release, login
 * actions and disposal each write their own line through ProbeLog.
 */
using System;
using System.IO;
using System.Web.Hosting;
using System.Web.SessionState;
using ESRI.ArcGIS.Manager.Framework;

namespace Probe
{
    public static class ProbeLog
    {
        public static void Write(string line)
        {
            // Two sessions can end at once; Mono refuses a second writer of the file meanwhile.
            lock (typeof(ProbeLog))
                File.AppendAllText(HostingEnvironment.MapPath("~/App_Data/probe.log"), line + Environment.NewLine);
        }
    }

    public class ProbeModuleProvider : IManagerModuleProvider
    {
        public IManagerModule GetManagerModule(string moduleId, string pathOfModule)
        {
            ManagerModule module = new ManagerModule();
            module.ID = moduleId;
            module.PathFromRoot = pathOfModule;
            // Only type names are handed over, so the host creates these classes itself;
            // ProbeCleanup then logs the id of the session being released.
            module.CleanupUtilityTypeName = typeof(ProbeCleanup).FullName;
            ManagerMenuItem page = new ManagerMenuItem();
            page.ID = "Page";
            page.PageToLoad = "Page.aspx";
            module.MenuItems.Add(page);
            module.LoginActionTypes.Add(typeof(ProbeModuleLogInAction).FullName);
            return module;
        }
    }

    public class ProbeCleanup : IModuleResourceRelease
    {
        public void ReleaseResources(HttpSessionState session)
        {
            ProbeLog.Write("released " + session.SessionID);
        }
    }

    public class ProbeLogInAction : ILogInActions
    {
        public bool PerformLogInActions(FIPSCompliantIdentity identity)
        {
            ProbeLog.Write("login action " + identity.Domain + "\\" + identity.UserName);
            return true;
        }
    }

    public class ProbeModuleLogInAction : IModuleLogInActions
    {
        public bool PerformLogInActions(FIPSCompliantIdentity identity)
        {
            ProbeLog.Write("module login action " + identity.UserName);
            return true;
        }
    }

    /// <summary>
    /// Logs when it is disposed, so a test can see that whatever holds an entry disposed of it.
    /// </summary>
    public class DisposableEntry : IDisposable
    {
        public void Dispose()
        {
            ProbeLog.Write("disposed");
        }
    }
}
