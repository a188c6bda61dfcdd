using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// Base of the manager's composite controls: state kept through a StateManager, client
    /// callbacks whose answers are CallbackResults, and registration as a script control.
    /// </summary>
    public class CompositeControl : WebControl, INamingContainer, ICallbackEventHandler, IScriptControl
    {
        private const string ScriptUrl = "~/Framework/javascript/ESRI.ArcGIS.Manager.Framework.Controls.js";

        private readonly StateManager stateManager;
        private readonly CallbackResultCollection callbackResults = new CallbackResultCollection();
        private string callbackEventArgument;

        /// <summary>
        /// Creates the control and its state manager.
        /// </summary>
        public CompositeControl()
        {
            stateManager = new StateManager(this, ViewState);
        }

        /// <summary>
        /// The state of the control.
        /// </summary>
        public StateManager StateManager
        {
            get { return stateManager; }
        }

        /// <summary>
        /// The results that the current callback sends back to the client.
        /// </summary>
        public CallbackResultCollection CallbackResults
        {
            get { return callbackResults; }
        }

        /// <summary>
        /// The argument of the current callback.
        /// </summary>
        public string CallbackEventArgument
        {
            get { return callbackEventArgument; }
        }

        /// <summary>
        /// A javascript statement that sends the local variable "argument" to this control in a
        /// callback, with the local "context", and applies the results that come back.
        /// </summary>
        public string CallbackFunctionString
        {
            get
            {
                return Page.ClientScript.GetCallbackEventReference(this, "argument",
                    "ESRI.ArcGIS.Manager.Framework.Controls.processCallbackResult", "context",
                    "ESRI.ArcGIS.Manager.Framework.Controls.processCallbackError", true);
            }
        }

        /// <summary>
        /// The page's ScriptManager, or null.
        /// </summary>
        public ScriptManager ScriptManager
        {
            get { return Page == null ? null : ScriptManager.GetCurrent(Page); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            StateManager.MoveStateToSession();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (ScriptManager != null)
                ScriptManager.RegisterScriptControl(this);
            else
                Page.ClientScript.RegisterClientScriptInclude(typeof(CompositeControl), "Controls", ResolveClientUrl(ScriptUrl));
        }

        /// <summary>
        /// Keeps the callback's argument for GetCallbackResult.
        /// </summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            callbackEventArgument = eventArgument;
        }

        /// <summary>
        /// Returns the callback results as JSON.
        /// </summary>
        public virtual string GetCallbackResult()
        {
            return CallbackResults.ToString();
        }

        /// <summary>
        /// Renders the control again and sends its HTML to the client to replace the old.
        /// </summary>
        public virtual void Refresh()
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
                RenderControl(htmlWriter);
                CallbackResults.Add(new CallbackResult(GetType().Name, ClientID, "content", new object[] { stringWriter.ToString() }));
            }
        }

        public virtual IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            return new List<ScriptDescriptor>();
        }

        public virtual IEnumerable<ScriptReference> GetScriptReferences()
        {
            List<ScriptReference> references = new List<ScriptReference>();
            references.Add(new ScriptReference(ResolveUrl(ScriptUrl)));
            return references;
        }
    }
}
