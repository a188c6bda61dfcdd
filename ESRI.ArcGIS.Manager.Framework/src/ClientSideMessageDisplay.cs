using System;
using System.Web.UI;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Brings the client script object ClientSideMessageDisplay onto a page, which shows the
    /// messages and errors that the server hands to the client.
    /// </summary>
    public class ClientSideMessageDisplay : Control
    {
        private const string ScriptUrl = "~/Framework/javascript/ClientSideMessageDisplay.js";

        /// <summary>
        /// Registers the script include, through the ScriptManager where the page has one so that
        /// partial postbacks keep it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string url = this.ResolveClientUrl(ScriptUrl);
            if (ScriptManager.GetCurrent(this.Page) != null)
                ScriptManager.RegisterClientScriptInclude(this, typeof(ClientSideMessageDisplay), "ClientSideMessageDisplay", url);
            else
                this.Page.ClientScript.RegisterClientScriptInclude(typeof(ClientSideMessageDisplay), "ClientSideMessageDisplay", url);
        }
    }
}
