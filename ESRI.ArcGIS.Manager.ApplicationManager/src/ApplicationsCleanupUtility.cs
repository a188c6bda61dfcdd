/*
 * Implements the framework's IModuleResourceRelease hook for this module by handing the given
 * session to GISDataSourceLocal.ReleaseNonPooledContexts. It holds no state, so one instance can
 * serve any session.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    public class ApplicationsCleanupUtility : IModuleResourceRelease
    {
        public void ReleaseResources(System.Web.SessionState.HttpSessionState session)
        {
            //release the applications non-pooled contexts
            ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.GISDataSourceLocal.ReleaseNonPooledContexts(session);
        }
    }
}
