using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web;
using StateManager = ESRI.ArcGIS.Manager.Framework.Controls.StateManager;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The base of a page-layout control: its state (kept per page and control in the session
    /// through a StateManager), image settings, tool items, and client callbacks, whose argument
    /// RaiseCallbackEvent keeps for GetCallbackResult.
    /// </summary>
    public abstract class PageLayoutBase : System.Web.UI.WebControls.WebControl
    {
        private StateManager stateManager;
        private CallbackResultCollection callbackResults;

        /// <summary>The argument of the callback being answered.</summary>
        protected string _callbackArg;

        /// <summary>Makes the control's state, which follows the control from its Init on.</summary>
        protected PageLayoutBase()
        {
            stateManager = new StateManager(this, ViewState);
        }

        /// <summary>The control's state, in the session when there is one.</summary>
        [Browsable(false)]
        public StateManager StateManager
        {
            get { return stateManager; }
        }

        /// <summary>Whether the control's view state changes are tracked.</summary>
        protected new bool IsTrackingViewState
        {
            get { return base.IsTrackingViewState; }
        }

        /// <summary>The virtual directory that images are written to when not kept in the session.</summary>
        public virtual string VirtualDirectory { get; set; }

        /// <summary>Whether the first image shows the default or the full page extent.</summary>
        public InitialExtent InitialExtent { get; set; }

        /// <summary>The format of the page images.</summary>
        public WebImageFormat ImageFormat { get; set; }

        /// <summary>Whether images are kept in the session and served from there.</summary>
        [DefaultValue(true)]
        public bool UseMimeData
        {
            get { return ViewState["UseMimeData"] as bool? ?? true; }
            set { ViewState["UseMimeData"] = value; }
        }

        /// <summary>The colour of the boxes and lines that tools draw on the client.</summary>
        public Color ClientToolGraphicsColor
        {
            get { return ViewState["ClientToolGraphicsColor"] as Color? ?? Color.Black; }
            set { ViewState["ClientToolGraphicsColor"] = value; }
        }

        /// <summary>The width of the lines that tools draw on the client.</summary>
        public int ClientToolGraphicsWidth
        {
            get { return ViewState["ClientToolGraphicsWidth"] as int? ?? 2; }
            set { ViewState["ClientToolGraphicsWidth"] = value; }
        }

        /// <summary>
        /// The client script that sends a callback to this control: it calls the variable
        /// "argument" and hands the answer to processCallbackResult with "context".
        /// </summary>
        [Browsable(false)]
        public string CallbackFunctionString
        {
            get { return Page.ClientScript.GetCallbackEventReference(this, "argument", "processCallbackResult", "context", true); }
        }

        /// <summary>The instructions to the client that the callback answers with.</summary>
        [Browsable(false)]
        public CallbackResultCollection CallbackResults
        {
            get
            {
                if (callbackResults == null)
                    callbackResults = new CallbackResultCollection();
                return callbackResults;
            }
        }

        /// <summary>Whether the request is a client callback.</summary>
        [Browsable(false)]
        public bool IsAsync
        {
            get { return Page != null && Page.IsCallback; }
        }

        /// <summary>
        /// Whether the browser runs script: by its capabilities, or, for a browser that they do not
        /// know, by a user agent of the Mozilla family.
        /// </summary>
        [Browsable(false)]
        public bool BrowserSupportsJavascript
        {
            get
            {
                string agent = Page.Request.UserAgent;
                return Page.Request.Browser.EcmaScriptVersion.Major >= 1 || (agent != null && agent.StartsWith("Mozilla/", StringComparison.Ordinal));
            }
        }

        /// <summary>The browser's name.</summary>
        [Browsable(false)]
        public string BrowserName
        {
            get { return Page.Request.Browser.Browser; }
        }

        /// <summary>The control's tools.</summary>
        public abstract PageToolItemCollection ToolItems { get; }

        /// <summary>The tool in use.</summary>
        public abstract PageToolItem CurrentToolItem { get; set; }

        /// <summary>The map service's name.</summary>
        public abstract string ServerObject { get; set; }

        /// <summary>The names of the service's maps.</summary>
        public abstract string[] DataFrame { get; set; }

        /// <summary>The scale of each map frame as last drawn.</summary>
        public abstract double[] MapScales { get; set; }

        /// <summary>The table of contents of the maps with their legends.</summary>
        public abstract TocDataFrame[] getMapContents();

        /// <summary>Draws the page again.</summary>
        public abstract void Refresh();

        /// <summary>Switches a layer of a map on or off and draws the page again.</summary>
        public abstract void SetLayerVisibility(string map, int layerID, bool visible);

        public abstract bool LoadPostData(string postDataKey, NameValueCollection values);

        public abstract void RaisePostDataChangedEvent();

        /// <summary>A postback to the control; the base handles none.</summary>
        public virtual void RaisePostBackEvent(string eventArgument)
        {
        }

        /// <summary>Keeps the callback's argument for GetCallbackResult.</summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            _callbackArg = eventArgument;
        }

        /// <summary>The answer to the callback: the CallbackResults as text.</summary>
        public abstract string GetCallbackResult();

        /// <summary>Adds the warnings that the designer shows.</summary>
        protected virtual void GetDesignModeWarnings(DesignModeWarnings warnings)
        {
        }
    }
}

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>The server action of a page tool: run on its gesture, for the map frame hit.</summary>
    public interface IPageServerToolAction : IServerAction
    {
        void ServerAction(ToolEventArgs args, LayoutImageDataFrameInfo info);
    }
}
