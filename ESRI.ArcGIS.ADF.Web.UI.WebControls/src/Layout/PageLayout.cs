using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.IO;
using System.Text;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Design;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Reflection;
using System.Web.UI.HtmlControls;
using Point = System.Drawing.Point;
using CallbackUtility = ESRI.ArcGIS.Manager.Framework.Controls.CallbackUtility;
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout
{
    [Serializable]
    [ParseChildren(true, "ToolItems")]
    [ToolboxBitmap(typeof(PageLayout))]
    [Designer(typeof(PageLayoutDesigner), typeof(IDesigner))]
    [DefaultProperty("PageLayoutResource"), DefaultEvent("PageClick")]
    /// <summary>
    /// Represents the core PageLayout control.
    /// </summary>
    public class PageLayout : PageLayoutBase, IPostBackEventHandler, ICallbackEventHandler, IPostBackDataHandler
	{
        /// <summary>
        /// Server object type passed to CreateServerContext together with the service name.
        /// </summary>
        internal const string AGS_MAPSERVER_TYPE = "MapServer";		
        /// <summary>
        /// Localized sentinel shown when no server object is chosen. ServerObject equal to it is
        /// treated as unset.
        /// </summary>
        internal readonly string ItemsNone = ResourceUtility.GetStringResource("WebControlItemsNone");
		double[] m_mapScales = null;
		double[] m_mapOldScales = null;
		PageToolItemCollection m_tools = null;
		CopyrightText m_copyrightText = null;
		string m_previousPageDescription = null;
		string m_Identity = null;
        private string[] m_dataFrames = null;
        private Identity m_pageIdentity = null;
        
		private string m_Host = string.Empty;
        private string m_Service = string.Empty;
		private string m_DataSourceType = string.Empty;
		private AGSServerConnection m_ServerConnection = null;
		private WebPageLayout m_webPageLayout = null;
		GISFunctionalityCollection m_functionalities = null;
		string m_outputDirectory = null;
		string m_coords = "";

		/// <summary>
		/// Initializes a new instance of the PageLayout class.
		/// </summary>		
		public PageLayout()
		{ }

		/// <summary>
		/// Destructor for the PageLayout class.
		/// </summary>
		~PageLayout()
		{ }

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		[DefaultValue(null)]
        [Editor(typeof(GISPageLayoutResourceItemDefinitionEditor), typeof(UITypeEditor))]
        [ResCategoryAttribute("WebControlCategoryData")]
        [ResDescriptionAttribute("PageLayoutResource")]
        [NotifyParentProperty(true)]
        public GISResourceItemDefinition PageLayoutResource
        {
            get
            {
                // Stored in ViewState, unlike the other properties, which go through StateManager.
                object o = ViewState["page_defn"];
                if (o != null)
                    return o as GISResourceItemDefinition;
                else
                    return null;
            }
            set
            {
                ViewState["page_defn"] = value;
            }
        }

		internal string BuddyControls
		{
			get
			{
				// Reads an empty string when nothing is stored.
				object o = StateManager.GetProperty("page_buddies");
				if (o == null) { return string.Empty; }
				return (string)o;             
			}
			set
			{
				StateManager.SetProperty("page_buddies", value);
			}
		}

		/// <summary>
		/// Gets or sets whether a callback is fired for each deactivation of a zooming/panning tool.
		/// </summary>
        [ResDescriptionAttribute("EnableContinuousCallback")]
		[ResCategoryAttribute("WebControlCategoryBehavior")]
		[DefaultValue(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool EnableContinuousCallback
		{            
			get
			{
				object o = StateManager.GetProperty("page_enableContCallback");
				// Unset or any value other than false reads as true, matching DefaultValue(true).
				return (o == null || (bool)o != false);
			}
			set
			{
				StateManager.SetProperty("page_enableContCallback", value);
			}
		}

		/// <summary>
		/// Gets or sets whether the scroll wheel zooms.
		/// </summary>
		[ResDescriptionAttribute("ScrollWheelZoom")]
        [System.ComponentModel.Browsable(false)]
        [ResCategoryAttribute("WebControlCategoryBehavior")]
        [DefaultValue(true), PersistenceMode(PersistenceMode.Attribute)]
        public bool ScrollWheelZoom
		{
			get
			{
                object o = StateManager.GetProperty("page_ScrollWheelZoom");
                // Unset or any value other than false reads as true, matching DefaultValue(true).
                return (o == null || (bool)o != false);
			}
			set
			{
                StateManager.SetProperty("page_ScrollWheelZoom", value);
			}
		}

        /// <summary>
        /// Returns the Functionality information for the Function configured in the PageLayout WebControl.
        /// </summary>
        [Browsable(false)]
        public GISFunctionalityCollection MapFunctionalities
        {
            get
            {
                return m_functionalities;
            }
        }

		/// <summary>
		/// Output directory. 
		/// </summary>
		[Browsable(false)]
		public string OutputDirectory 
		{
			get 
			{
				// Resolved once per control instance. Later VirtualDirectory changes in the same
				// request do not update it.
				if(m_outputDirectory == null)
				{
					string virtualDir = VirtualDirectory;
					m_outputDirectory = Utility.MapPath(virtualDir);
				}
				return m_outputDirectory;
			}
		}

        /// <summary>
        /// Gets or sets the virtual directory.
        /// </summary>
        [ResCategoryAttribute("WebControlCategoryImageOutput")]
        [Bindable(true)]
        [ResDescriptionAttribute("VirtualDirectory")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true)]        
        public new virtual string VirtualDirectory
        {            
            get
            {
                object o = StateManager.GetProperty("page_vdir");
                if (o != null)
                {
                    string str = o as string;
                    // The "(none)" text is treated like no directory and yields an empty string.
                    if (str != "(none)")
                    {
                        return str;
                    }
                } 
                return string.Empty;
            }
            set
            {
                StateManager.SetProperty("page_vdir", value);
            }
        }

		/// <summary>
		/// Gets or sets the SpatialReference associated with this Map.
		/// </summary>
		[Browsable(false)]
		public ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference SpatialReference
		{
			get { return StateManager.GetProperty("page_sr") as ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference; }
			set { StateManager.SetProperty("page_sr", value); }
		}

		/// <summary>
		/// Gets or sets the RotationAngle associated with this Map.
		/// </summary>
		[DefaultValue(0), 
		Browsable(false), 
		ResDescriptionAttribute("RotationAngle")]
		public double RotationAngle
		{
			get 
			{ 
				object o = StateManager.GetProperty("page_rotationAngle"); 
				// Reads 0 when nothing is stored.
				return o == null ? 0 : (double)o;
			}
			set 
			{
				double oldValue = RotationAngle;
				// Only a different value is written, so assigning the current value leaves state
				// untouched.
				if (value != oldValue)
				{
					StateManager.SetProperty("page_rotationAngle", value);
				}
			}
		}

		/// <summary>
		/// Gets a collection of tools.
		/// </summary>
		/// <value>The PageToolItemCollection instance.</value>
		[PersistenceMode(PersistenceMode.InnerDefaultProperty), 
		ResCategoryAttribute("WebControlCategoryBehavior"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		NotifyParentProperty(true), 
		ResDescriptionAttribute("ToolItems")]
        public override PageToolItemCollection ToolItems
		{
			get
			{
				if (m_tools == null)
				{
					m_tools = new PageToolItemCollection();
					// A collection created after tracking began must start tracking now, or its
					// changes would not reach SaveViewState.
					if (IsTrackingViewState)
					{
						((IStateManager)m_tools).TrackViewState();
					}
				}
				return m_tools;
			}
		}

		/// <summary>
		/// Gets or sets the layout image.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		public LayoutImage LayoutImage
		{
			get { return StateManager.GetProperty("page_wli") as LayoutImage; }
			set { StateManager.SetProperty("page_wli", (object)value); }
		}

		/// <summary>
		/// Gets or sets the description of the page.
		/// </summary>
        [Browsable(false)]
        [Bindable(false)]
        public virtual string PageDescription
		{
			get
			{
				string str = StateManager.GetProperty("page_pd") as string;
				// Never returns null. An unset description reads as an empty string, which keeps
				// the comparison in contentsHaveChanged well defined.
				return str == null ? string.Empty : str;
			}
			set
			{
				StateManager.SetProperty("page_pd", value);
			}
		}

		/// <summary>
		/// Gets or sets the current tool item.
		/// </summary>
		[ResCategoryAttribute("WebControlCategoryBehavior"), 
		Browsable(false), 
		Bindable(false), 
		ResDescriptionAttribute("CurrentToolItem")]
        public override PageToolItem CurrentToolItem
		{
			get
			{
				object o = StateManager.GetProperty("page_ct");
				if (o != null)
					return (PageToolItem)o;
				return null;
			}
			set
			{
				StateManager.SetProperty("page_ct", value);
			}
		}

		/// <summary>
		/// Gets the copyright text for the page.
		/// </summary>
		[NotifyParentProperty(true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		Browsable(false), ResCategoryAttribute("WebControlCategoryAppearance"), 
		ResDescriptionAttribute("CopyrightText")]
		public CopyrightText CopyrightText
		{
			get
			{
				if (m_copyrightText == null)
				{
					m_copyrightText = new CopyrightText();
				}
				return m_copyrightText;
			}
		}

		internal void setExtent(Envelope extent)
		{
			StateManager.SetProperty("page_extent", extent);
		}

		internal Envelope getExtent()
		{
			return StateManager.GetProperty("page_extent") as Envelope;
		}

		/// <summary>
		/// Gets or sets the Extent associated with this PageLayout.
		/// </summary>
		[ResDescriptionAttribute("Extent"), 
		Browsable(false), 
		Bindable(false), 
		ResCategoryAttribute("WebControlCategoryBehavior")]
		public Envelope Extent
		{
			get
			{               
				return getExtent();
			}
			set
			{
				// The old extent is read before the write so the event carries both values. The
				// event is raised even when the new extent equals the old one.
				Envelope oldExtent = this.Extent;
				setExtent(value);
				OnExtentChange(new ExtentEventArgs(oldExtent, value));
			}
		}

        /// <summary>
        /// Get DataFrame's Table of Contents information.
        /// </summary>
        /// <returns>ESRI.ArcGIS.ADF.Web.TocDataFrame[]</returns>
        public override TocDataFrame[] getMapContents()
        {
            TocDataFrame[] tdf = null;
            if(m_webPageLayout == null || m_webPageLayout.MapServer == null) 
            {
                using (m_webPageLayout = this.CreateWebPageLayout())            
                    tdf = m_webPageLayout.getTocDataframe();
            }
            else
                return m_webPageLayout.getTocDataframe();
            return tdf;
        }

		/// <summary>
		/// Creates a WebPageLayout object to work with.
		/// </summary>
		/// <param name="creator">The object requesting the WebPageLayout.</param>
		/// <returns>New instance of WebPageLayout</returns>
		/// <remarks>
		/// Every call to this method will create a new WebPageLayout
		/// it is up to the caller to release the WebPageLayout
		/// by calling the Dispose method.
		/// </remarks>
		internal WebPageLayout CreateWebPageLayout(object creator)
		{
            return createWebPageLayout(creator);
		}

		/// <summary>
		/// Creates a WebPageLayout object to work with.
		/// </summary>
		/// <remarks>
		/// Every call to this method will create a new WebPageLayout
		/// it is up to the caller to release the WebPageLayout
		/// by calling the Dispose method.
		/// </remarks>
        [Browsable(false)]
		internal WebPageLayout CreateWebPageLayout()
		{
			return createWebPageLayout(null);
		}

		/// <summary>
		/// Create WebPageLayout based in supplied creator
		/// </summary>
		/// <param name="creator">Instance of any control that implements INotifyChange such as a Toolbar, Legend or PageNavigator</param>
		/// <returns>New instance of WebPageLayout</returns>
		private WebPageLayout createWebPageLayout(object creator)
		{
            this.Trace("PageLayout", "Begin CreateWebPageLayout.");
            this.OnBeginCreateWebPageLayout(new BeginCreateWebPageLayoutEventArgs(creator));
            //check host is set
            if (Host == null || Host.Trim() == string.Empty)
            {
                throw new ArgumentNullException(ResourceUtility.GetStringResource("PageLayoutExceptionHostNotSet"));
            }
            //check serverobject is set
            if (ServerObject == null || ServerObject.Trim() == string.Empty || ServerObject == this.ItemsNone)
            {
                throw new ArgumentNullException(ResourceUtility.GetStringResource("PageLayoutExceptionServerObjectNotSet"));
            }
            //construct session server context name
            string sessionServerContextName = PageUtility.GetSessionServerContextName(Host, ServerObject);
            //check if server context in session
            IServerContext serverContext = null;
            if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(Page))
            {
                serverContext = this.StateManager.Get(sessionServerContextName) as IServerContext;
            }

	    // Check to see if a map server context exists and if the server context is valid.
	    // This prevents potential problems in SOIDs get out of synch or if a deploy to the
	    // server gets done while the website keeps running.
	    if (serverContext != null)
	    {
		    // Any exception from this probe marks the cached context as stale. The created object
		    // is discarded; the call only checks that the context still answers.
		    try
		    {
			    object obj = serverContext.CreateObject("esriDisplay.RgbColor");
		    }
		    catch
		    {
			    // The entry is removed only when session state is on, because only then was it
			    // read from StateManager above.
			    if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(Page))
			    {
				    StateManager.Remove(sessionServerContextName);
			    }
			    // Setting this to null sends control into the branch below, which builds a fresh
			    // connection and context.
			    serverContext = null;
		    }
	    }

            //create server object manager and server context
            bool pooled = false;
	    // WebPageLayout takes the control by ref, and 'this' cannot be passed by ref, so a local
	    // copy is passed.
	    PageLayout selfRef = this;
            if (serverContext == null)
            {
                pooled = false;
                m_ServerConnection = new AGSServerConnection(Host,PageEncryptIdentity, true);
                if (m_ServerConnection.ServerObjectManager == null)
                {
                    throw new Exception(ResourceUtility.GetStringResource("PageLayoutExceptionUnableToConnectToHost"));
                }

                serverContext = m_ServerConnection.ServerObjectManager.CreateServerContext(ServerObject, AGS_MAPSERVER_TYPE);                
                m_webPageLayout = new WebPageLayout(serverContext, ref selfRef);                
            }
            else
            {
                // Marks the context as reused from StateManager so the store step below skips it.
                pooled = true;
                m_webPageLayout = new WebPageLayout(serverContext, ref selfRef);
            }

            //add server context to session manager unless we are pooling
            if (!m_webPageLayout.IsPooled && !pooled)
            {
                if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(this.Page))
                {
                    this.StateManager.Add(sessionServerContextName, serverContext);
                }
            }

            this.OnEndCreateWebPageLayout(new EndCreateWebPageLayoutEventArgs(creator, m_webPageLayout));
            this.Trace("PageLayout", "End CreateWebPageLayout");
            return m_webPageLayout;
		}
        
        /// <summary>
        /// Initializes the WebControl.
        /// </summary>
        private void InitializePageLayout()
        {
            // Verifies the PageLayout definition resource is not null
            //
            if (PageLayoutResource != null)
            {
                // Host and service are kept in fields, not in StateManager, so they are rebuilt
                // from PageLayoutResource on every OnInit.
                this.m_Host = PageLayoutResource.DataSourceDefinition;

                // The service name is the text after the first '@', so "Layers@World" gives
                // "World". Without '@' the whole definition is used.
                int atSignPos = this.PageLayoutResource.ResourceDefinition.IndexOf('@');
                if (atSignPos >= 0)
                {
                    this.m_Service = PageLayoutResource.ResourceDefinition.Substring(atSignPos + 1);
                }
                else
                    this.m_Service = PageLayoutResource.ResourceDefinition;
            }
        }
        
		/// <summary>
		/// Draws the page layout.
		/// </summary>
		public void Draw()
		{
            if (Host != null && ServerObject != null)
			{
                using (m_webPageLayout = this.CreateWebPageLayout())
                {
                    m_webPageLayout.Refresh();
                }
			}
		}

		/// <summary>
		/// Refreshes a page.
		/// </summary>
        public override void Refresh()
		{
            if (Host != null && ServerObject != null)
			{
				//Check to see if we need to create a temporary WebPageLayout or not.
				if (m_webPageLayout == null)
				{
                    using (m_webPageLayout = this.CreateWebPageLayout())
                    {
                        m_webPageLayout.Refresh();
                    }
				}
				else
				{
                    this.LayoutImage = m_webPageLayout.Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets DataSourceType
		/// </summary>
		[Browsable(false)]
		public string DataSourceType
		{
			get
			{
				return this.m_DataSourceType;
			}
			set
			{
				this.m_DataSourceType = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the ServerObject associated with this PageLayout.
		/// </summary>
        [Browsable(false)]
        public override string ServerObject
		{
			get
			{
				return this.m_Service;
			}
			set
			{
				this.m_Service = value;
			}
		}

		/// <summary>
		/// Gets or sets Host
		/// </summary>
        [Browsable(false)]
		public string Host
		{
			get
			{
				return this.m_Host;
			}
			set
			{
				this.m_Host = value;
			}
		}

		/// <summary>
		/// Gets or sets PageIdentity
		/// </summary>
        [Browsable(false)]
		public string PageIdentity
		{
			get
			{
				return this.m_Identity;
			}
			set
			{
				this.m_Identity = value;
			}
		}

        /// <summary>
        /// Gets or sets page identity.
        /// </summary>
        [Browsable(false)]
        public Identity PageEncryptIdentity
        {
            get
            {
                return this.m_pageIdentity;
            }
            set
            {
                this.m_pageIdentity = value;
            }
        }

        /// <summary>
		/// Gets or sets a list of dataframes
		/// </summary>
        [Browsable(false)]
        public override string[] DataFrame
		{
			get
			{
				if (m_dataFrames == null)
				{
					m_dataFrames = getDataFrames();
				}
				return m_dataFrames;
			}
			set
			{
				m_dataFrames = value;
			}
		}

		/// <summary>
		/// Gets or sets scales
		/// </summary>
		[Browsable(false)]
		public override double[] MapScales
		{
			get
			{
				return getScale();
			}
			set
			{
				m_mapScales = value;
				// Old scales are read before the new ones are stored, so each ScaleChanged pairs a
				// new value with the previous one at the same index. With nothing stored, every
				// old value is NaN, so {1000, 2000} raises (1000, NaN) then (2000, NaN).
				m_mapOldScales = this.getScale();
				if (m_mapOldScales == null)
				{
					m_mapOldScales = new double[m_mapScales.Length];
					for (int i = 0; i < m_mapScales.Length; i++)
					{
						m_mapOldScales[i] = double.NaN;
					}
				}
				for (int i = 0; i < m_mapScales.Length; i++)
				{
					this.OnScaleChange(new ScaleEventArgs(m_mapScales[i], m_mapOldScales[i]));
				}
				// The new scales are stored only after all ScaleChanged handlers have run.
				// Handlers reading MapScales still see the old array.
				this.setScale(m_mapScales);
			}
		}

		/// <summary>
		/// Sets layer visibility from client
		/// </summary>
		/// <param name="map"></param>
		/// <param name="layerID"></param>
		/// <param name="visible"></param>
        [Browsable(false)]
        public override void SetLayerVisibility(string map, int layerID, bool visible)
        {
            if (m_webPageLayout == null || m_webPageLayout.MapServer == null)
            {              
                using (m_webPageLayout = this.CreateWebPageLayout())
                {
                    m_webPageLayout.SetLayerVisibility(map, layerID, visible);
                    m_webPageLayout.Refresh();
                    // The writer is discarded. During a callback RenderRuntime writes nothing and
                    // queues the "set" and "refresh" callback results instead. Outside a callback
                    // the HTML is built and dropped.
                    StringWriter sw = new StringWriter();
                    HtmlTextWriter writer = new HtmlTextWriter(sw);
                    this.RenderRuntime(writer);
                }
            }
            else
            {
                //Set layer visibility
                m_webPageLayout.SetLayerVisibility(map, layerID, visible);
                //Refresh current Map
                m_webPageLayout.Refresh();
                
                //Render content to bring back to AJAX response
                StringWriter sw = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(sw);
                this.RenderRuntime(writer);
            }
        }

		/// <summary>
		/// Reset page
		/// </summary>
		public void Reset()
		{
            resetServerContext(null);
            m_Host = "";
            m_Service = "";

            this.PageDescription = string.Empty;
                        
            this.LayoutImage = null;
        }

        /// <summary>
        /// Resets the server context in session for this control.
        /// </summary>
        /// <param name="context">New server context information</param>
        internal void resetServerContext(IServerContext context)
        {
            this.resetServerContext(context, Host, ServerObject);
        }

        /// <summary>
        /// Resets the server context in session for this control.
        /// </summary>
        /// <param name="context">New server context information.  Set to null to remove a particular context.</param>
        /// <param name="host">Host of the server.</param>
        /// <param name="so">PageLayout Server Object name.</param>
        internal void resetServerContext(IServerContext context, string host, string so)
        {
            string sessionServerContextName = ESRI.ArcGIS.ADF.Web.UI.WebControls.PageUtility.GetSessionServerContextName(this.Host, this.ServerObject);
            //check to see if session state is enabled on the page
            if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(this.Page))
            {
                object o = this.StateManager.Get(sessionServerContextName);
                if (o != null)
                {
                    ((IServerContext)o).ReleaseContext();
                    if (context == null)
                    {
                        this.StateManager.Remove(sessionServerContextName);
                    }
                    else
                    {
                        this.StateManager.Add(sessionServerContextName, context);
                    }
                }
                o = null;
            }
        }

        /// <summary>
        /// Raises the Init event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            this.Trace("PageLayout", "Begin OnInit.");
            base.OnInit(e);
            // Host and ServerObject must be filled from PageLayoutResource before initialize,
            // which checks them before drawing.
            this.InitializePageLayout();
            this.initialize();
            if (!Page.IsPostBack)
            {
                // On the first request no postback data is loaded, so the change-tracking snapshot
                // is taken here instead.
                this.initChangeTrackingVariables();
            }
            this.Trace("PageLayout", "End OnInit.");
        }

		/// <summary>
		/// Adds the attributes of the System.Web.UI.WebControls.WebControl to the output stream for rendering on the client.
		/// </summary>
		/// <param name="writer">The HTML writer to write out to.</param>
		/// <remarks>AddAttributesToRender is designed for adding attributes to the top html element.
		/// </remarks>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			//Render Name for DHTML compatibility
			writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
		}

		/// <summary>
		/// Raises the PreRender event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			this.Trace("PageLayout WebControl", "OnPreRender");
			base.OnPreRender(e);

			if (!Page.IsPostBack)
			{
				// ContentsChanged is always raised on the first request. On postbacks it is raised
				// only when contentsHaveChanged reports a difference.
				this.OnContentsChanged(System.EventArgs.Empty);
			}
			else
			{
				if (this.contentsHaveChanged())
				{
					this.OnContentsChanged(System.EventArgs.Empty);
				}
			}
			//Required when using IPostBackDataHandler.
			Page.RegisterRequiresPostBack(this);
			this.Trace("PageLayout WebControl", "End OnPreRender");
		}


		
		/// <summary>
		/// Customarily used by WebControls to participate in rendering the body of the tag.
		/// </summary>
		/// <param name="writer"></param>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			base.RenderContents(writer);
            if (Utility.IsDesignMode(Site))
            {
                RenderDesignTime(writer);
            }
            else
            {
                // During an async request the page body is not rendered inline. The client is
                // updated through callback results.
                if (!this.IsAsync)
                {
                    RenderRuntime(writer);
                }
            }
		}

		/// <summary>
		/// Triggers the design mode warnings editor
		/// </summary>
		/// <param name="warnings"></param>
		protected override void GetDesignModeWarnings(DesignModeWarnings warnings)
		{
            if (this.PageLayoutResource == null || this.PageLayoutResource.DataSourceDefinition.Length < 1)
            {
                warnings.AddMissingPropertyWarning("PageLayoutResource");
            }
		}

		/// <summary>
		/// Renders the control at design time.
		/// </summary>
		/// <param name="writer">The HTML writer to write out to.</param>
		private void RenderDesignTime(HtmlTextWriter writer)
		{
			writer.WriteLine("<span style='font-weight:bold'>{0}</span> - {1}<br><br>", this.GetType().Name, this.ClientID);
			writer.WriteLine(ResourceUtility.GetStringResource("PageLayoutWebControl"));
		}

		/// <summary>
		/// Adds the callback results that refresh the control on the client.
		/// </summary>
		private void RefreshControl()
		{
			//Render ServerImage Control
            this.CallbackResults.Add(new CallbackResult(this, "set", new object[] { GetJSProperties() }));
			//Refresh using new attributes
            this.CallbackResults.Add(new CallbackResult(this, "refresh", new object[] {  }));
		}

		/// <summary>
		/// Renders the control at run time.
		/// </summary>
		/// <param name="writer">The HTML writer to write out to.</param>
        private void RenderRuntime(HtmlTextWriter writer)
        {
            if (!this.IsAsync)
            {
                Trace("PageLayout WebControl", "Begin Render");

                //save view state in case a call to Refresh() was made
                if (!Page.EnableViewState)
                    SaveViewState();

                if (!this.BrowserSupportsJavascript)
                {
                    writer.WriteLine(string.Format("<h3>{0}</h3>",ResourceUtility.GetStringResource("MapRenderBrowserDoesNotSupportJavaScript")));
                }
                else
                {
                    if (Page != null)
                    {
                        // The code is designed to prevent the PageCell divs from scrolling independent of the map.
                        // It may cause problems with the way that other controls are expected to align themselves
                        // so in the future we may want to make it a property or use a different way to configure it.
                        writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");

                        //Build a string list of the toolbar items that post back.
                        string CtrlList = string.Empty;
                        ArrayList al = new ArrayList();
                        ESRI.ArcGIS.ADF.Web.UI.WebControls.Utility.FindControls(typeof(Toolbar), Page.Controls, ref al);
                        foreach (object o in al)
                        {
                            Toolbar tb = o as Toolbar;
                            if (tb != null)
                            {
                                for (int i = 0; i < tb.ToolbarItems.Count; i++)
                                {
                                    InteractiveToolbarItem ti = tb.ToolbarItems[i] as InteractiveToolbarItem;
                                    if (ti != null && ti.EnablePostBack)
                                    {
                                        if (CtrlList.Length > 0) { CtrlList += ","; }
                                        CtrlList += ti.Name;
                                    }
                                }
                            }
                        }

                        RegisterCreateScript();

                        string clientScriptString;
                        clientScriptString = PageLayoutRenderUtility.ConstructHtml(this, this.ClientID, "PageCell_" + this.ClientID,
                        Utility.GetActualBorderWidth(this), AdjustedImageWidth(), AdjustedImageHeight(), ClientToolGraphicsColor, ToolTip, this.BrowserName);

                        writer.Write(clientScriptString);

                        // On the first render the extent is taken from the layout image, when one
                        // was drawn. Setting Extent here also raises ExtentChanged.
                        if (this.Extent == null && this.LayoutImage != null)
                        {
                            this.Extent = this.LayoutImage.Extent;
                        }
                    }
                }
                Trace("PageLayout WebControl", "End Render");
            }
            else
                RefreshControl();
        }

        private void RegisterCreateScript()
        {
            StringBuilder sb = new StringBuilder();
             LayoutImage image = LayoutImage;

            // Without a LayoutImage no client page object is created and no tool is activated.
            if (image != null)
            {
                sb.AppendFormat("Pages['{1}'] = $create(ESRI.ADF.UI.Page,{0},null,null,$get('{1}'));\n", GetJSProperties(), this.ClientID);
                sb.AppendFormat("page = Pages['{0}'];\n", this.ClientID);

                //If the current tool item is NOT None, add the startup script.
                if (CurrentToolItem != null && CurrentToolItem.ClientToolAction != PageClientToolAction.None)
                {
                    // Format "G" yields the enum member name. The client function called is "Page"
                    // followed by that name, with client id, tool name and the loading flag as
                    // arguments.
                    string action = System.Enum.Format(typeof(PageClientToolAction), CurrentToolItem.ClientToolAction, "G");
                    if (action != null && action != string.Empty)
                    {
                        string showLoading = (CurrentToolItem.ShowLoading) ? "true" : "false";
                        sb.Append(string.Format("Page{0}('{1}','{2}', {3});", action, this.ClientID, CurrentToolItem.Name, showLoading));
                    }
                    sb.Append("\n");
                }

                //Register the client-side startup script
                if (!Page.ClientScript.IsStartupScriptRegistered(this.ClientID + @"_startup"))
                {   
                    // Doubled braces are literal braces in string.Format. The script runs in
                    // Sys.Application init.
                    string jscript_startup = string.Format("Sys.Application.add_init(function() {{\n\t{0}\n}});\n", sb.ToString());

                    Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID + @"_startup",
                        jscript_startup.ToString(), true);
                }
            }
        }

		private string GetJSProperties()
		{
			StringBuilder sb = new StringBuilder();
            sb.Append("[");
			LayoutImage image = LayoutImage;
			if(image.Maps!=null)
			{
				for (int j = 0; j < image.Maps.Count; j++)
				{
                    if (j > 0)
                        sb.Append(",");
					LayoutImageDataFrameInfo mapInfo = image.Maps[j];
                    // Format argument 0 is not referenced. The placeholders start at {1}, so index
                    // j is {1}, ClientID is {2}, and the rectangle values are {3} to {6}.
                    sb.AppendFormat("new DataFrameObject('{2}',{1},{3},{4},{5},{6},'{7}',{8},'{9}')",
                        sb,
                        j,
                        this.ClientID,
                        mapInfo.VisibleLocationOnImage.Left,
                        mapInfo.VisibleLocationOnImage.Top,
                        mapInfo.VisibleLocationOnImage.Width,
                        mapInfo.VisibleLocationOnImage.Height,
                        System.Drawing.ColorTranslator.ToHtml(ClientToolGraphicsColor),
                        ClientToolGraphicsWidth,
                        mapInfo.Name
                        );
				}
			}
			sb.Append("]");

            // An embedded blank image resource, passed to the client as "blankImage".
            string blankImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(WebControl), "ESRI.ArcGIS.ADF.Web.UI.WebControls.Runtime.images.blank.gif");
			string pCell_name = "PageCell_" + this.ClientID;
            double borderWidth = Utility.GetActualBorderWidth(this);
			// The image size is reduced by the border on both sides, matching what the client
			// draws into.
			int height = Utility.GetAdjustedImageHeight(this,borderWidth); 
			int width = Utility.GetAdjustedImageWidth(this,borderWidth);

			//Add in the necessary Props. 
            return string.Format("{{\"width\":{0},\"height\":{1},\"dragBoxColor\":\"{2}\",\"dragLineWidth\":{3},\"callbackFunctionString\":\"{4}\",\"uniqueID\":\"{5}\",\"imageUrl\":\"{6}\",\"blankImage\":\"{7}\", \"cellName\":\"{8}\", \"toolTip\":\"{9}\",\"dataframes\":{10}}}",
				width, height,
                System.Drawing.ColorTranslator.ToHtml(ClientToolGraphicsColor),
                ClientToolGraphicsWidth,
                CallbackFunctionString,
                this.UniqueID,
				image.Url,
				blankImageUrl,
				pCell_name, this.ToolTip, sb.ToString());
		}

		#region Events

		/// <summary>
		/// Raises when a page is about to create.
		/// </summary>
        [ResDescriptionAttribute("BeginCreateWebPageLayout")]
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        public event BeginCreateWebPageLayoutEventHandler BeginCreateWebPageLayout
        {
            add
            {
                this.onBeginCreate += value;
            }
            remove
            {
                this.onBeginCreate -= value;
            }
        }

        private BeginCreateWebPageLayoutEventHandler onBeginCreate;

		/// <summary>
		/// Raises after a page is created.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("EndCreateWebPageLayout")]
        public event EndCreateWebPageLayoutEventHandler EndCreateWebPageLayout
        {
            add
            {
                this.onEndCreate += value;
            }
            remove
            {
                this.onEndCreate -= value;
            }
        }

        private EndCreateWebPageLayoutEventHandler onEndCreate;

		/// <summary>
		/// Raises before a page is refreshed.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("BeginRefreshWebPageLayout")]
        public event WebPageLayoutEventHandler BeginRefreshWebPageLayout
        {
            add
            {
                this.onBeginRefresh += value;
            }
            remove
            {
                this.onBeginRefresh -= value;
            }
        }

        private WebPageLayoutEventHandler onBeginRefresh;

		/// <summary>
		/// Raises after a page is refreshed.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("EndRefreshWebPageLayout")]
        public event WebPageLayoutEventHandler EndRefreshWebPageLayout
        {
            add
            {
                this.onEndRefresh += value;
            }
            remove
            {
                this.onEndRefresh -= value;
            }
        }

        private WebPageLayoutEventHandler onEndRefresh;

		/// <summary>
		/// Raises before a page is disposed.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("BeginDisposeWebPageLayout")]
        public event WebPageLayoutEventHandler BeginDisposeWebPageLayout
        {
            add
            {
                this.onBeginDispose += value;
            }
            remove
            {
                this.onBeginDispose -= value;
            }
        }

        private WebPageLayoutEventHandler onBeginDispose;

		/// <summary>
		/// Raises after a page is disposed.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("EndDisposeWebPageLayout")]
        public event WebPageLayoutEventHandler EndDisposeWebPageLayout
        {
            add
            {
                this.onEndDispose += value;
            }
            remove
            {
                this.onEndDispose -= value;
            }
        }

        private WebPageLayoutEventHandler onEndDispose;

		/// <summary>
		/// Raises when the contents of a page has changed.
		/// </summary>
        [ResDescriptionAttribute("ContentsChanged")]
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        public event ContentsChangeEventHandler ContentsChanged
        {
            add
            {
                this.onContentsChanged += value;
            }
            remove
            {
                this.onContentsChanged -= value;
            }
        }

        private ContentsChangeEventHandler onContentsChanged;

        /// <summary>
        /// Raises OnContentsChanged event.
        /// </summary>
        /// <param name="e">Event Arguments</param>
        protected virtual void OnContentsChanged(EventArgs e)
        {
            if (this.onContentsChanged != null)
                this.onContentsChanged(this, e);
        }

		/// <summary>
		/// Raises when the extent of a page has changed.
		/// </summary>
        [ResDescriptionAttribute("ContentsChanged")]
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        public event PageExtentChangeEventHandler ExtentChanged
        {
            add
            {
                this.onExtentChange += value;
            }
            remove
            {
                this.onExtentChange -= value;
            }
        }

        private PageExtentChangeEventHandler onExtentChange;

		/// <summary>
		/// Raises when a page has been refreshed.
		/// </summary>
        [ResDescriptionAttribute("ContentsChanged")]
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        public event PageRefreshEventHandler Refreshed
        {
            add
            {
                this.onRefresh += value;
            }
            remove
            {
                this.onRefresh -= value;
            }
        }

        private PageRefreshEventHandler onRefresh;

		/// <summary>
		/// Raises when the scale of a page changes.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryServerAction")]
        [ResDescriptionAttribute("ScaleChanged")]
        public event MapScaleChangeEventHandler ScaleChanged
        {
            add
            {
                this.onScaleChange += value;
            }
            remove
            {
                this.onScaleChange -= value;
            }
        }

        private MapScaleChangeEventHandler onScaleChange;

		/// <summary>
		/// Raises when the page is clicked.
		/// </summary>
        [ResDescriptionAttribute("PageClick")]
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        public event PagePointEventHandler PageClick
        {
            add
            {
                this.onPageClick += value;
            }
            remove
            {
                this.onPageClick -= value;
            }
        }

		private PagePointEventHandler onPageClick;

		/// <summary>
		/// Raises when the image on the page is dragged.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        [ResDescriptionAttribute("DragImage")]
        public event PageToolEventHandler DragImage
        {
            add
            {
                this.onDragImage += value;
            }
            remove
            {
                this.onDragImage -= value;
            }
        }

		private PageToolEventHandler onDragImage;

		/// <summary>
		/// Raises when the page is clicked.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        [ResDescriptionAttribute("Point")]
        public event PagePointEventHandler Point
        {
            add
            {
                this.onPoint += value;
            }
            remove
            {
                this.onPoint -= value;
            }
        }

		private PagePointEventHandler onPoint;

		/// <summary>
		/// Raises when a rectangle is dragged on the page.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        [ResDescriptionAttribute("DragRectangle")]
        public event PageToolEventHandler DragRectangle
        {
            add
            {
                this.onDragRectangle += value;
            }
            remove
            {
                this.onDragRectangle -= value;
            }
        }

		private PageToolEventHandler onDragRectangle;

		/// <summary>
		/// Raises when the image within the page is dragged.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        [ResDescriptionAttribute("MapDragImage")]
        public event PageToolEventHandler MapDragImage
        {
            add
            {
                this.onMapDragImage += value;
            }
            remove
            {
                this.onMapDragImage -= value;
            }
        }
		private PageToolEventHandler onMapDragImage;

		/// <summary>
		/// Raises  when the image within the page is clicked.
		/// </summary>
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        [ResDescriptionAttribute("MapPoint")]
        public event PagePointEventHandler MapPoint
        {
            add
            {
                this.onMapPoint += value;
            }
            remove
            {
                this.onMapPoint -= value;
            }
        }

		private PagePointEventHandler onMapPoint;

		/// <summary>
		/// Raises  when a rectangle is dragged on a map within a page.
		/// </summary>
        [ResDescriptionAttribute("MapDragRectangle")]
        [ResCategoryAttribute("WebControlCategoryClientToolAction")]
        public event PageToolEventHandler MapDragRectangle
        {
            add
            {
                this.onMapDragRectangle += value;
            }
            remove
            {
                this.onMapDragRectangle -= value;
            }
        }

		private PageToolEventHandler onMapDragRectangle;

		/// <summary>
		/// Calls when a page is about to create.
		/// </summary>
		/// <param name="args"></param>
		protected internal virtual void OnBeginCreateWebPageLayout(BeginCreateWebPageLayoutEventArgs args)
		{
			if (this.onBeginCreate != null)
			{
				Trace("Map WebControl", "Begin BeginCreateWebPageLayout");
				this.onBeginCreate(this, args);
				Trace("Map WebControl", "End BeginCreateWebPageLayout");
			}
		}


		/// <summary>
		/// Calls when a page is created.
		/// </summary>
		/// <param name="args"></param>
		internal virtual void OnEndCreateWebPageLayout(EndCreateWebPageLayoutEventArgs args)
		{
			if (this.onEndCreate != null)
			{
				Trace("Map WebControl", "Begin EndCreateWebPageLayout");
				this.onEndCreate(this, args);
				Trace("Map WebControl", "End EndCreateWebPageLayout");
			}
		}

		/// <summary>
		/// Calls before a page is refreshed.
		/// </summary>
		/// <param name="args"></param>
		internal virtual void OnBeginRefreshWebPageLayout(WebPageLayoutEventArgs args)
		{
			if (this.onBeginRefresh != null)
			{
				Trace("Map WebControl", "Begin BeginRefreshWebPageLayout");
				this.onBeginRefresh(this, args);
				Trace("Map WebControl", "End BeginRefreshWebPageLayout");
			}
		}
     
		/// <summary>
		/// Calls after a page has been refreshed.
		/// </summary>
		/// <param name="args"></param>
		internal virtual void OnEndRefreshWebPageLayout(WebPageLayoutEventArgs args)
		{
			if (this.onEndRefresh != null)
			{
				Trace("Map WebControl", "Begin EndRefreshWebPageLayout");
				this.onEndRefresh(this, args);
				Trace("Map WebControl", "End EndRefreshWebPageLayout");
			}
		}

		/// <summary>
		/// Calls before a page is disposed.
		/// </summary>
		/// <param name="args"></param>
		internal virtual void OnBeginDisposeWebPageLayout(WebPageLayoutEventArgs args)
		{
			if (this.onBeginDispose != null)
			{
				Trace("Map WebControl", "Begin BeginDisposeWebPageLayout");
				this.onBeginDispose(this, args);
				Trace("Map WebControl", "End BeginDisposeWebPageLayout");
			}
		}
     
		/// <summary>
		/// Calls after a page has been disposed.
		/// </summary>
		/// <param name="args"></param>
		internal virtual void OnEndDisposeWebPageLayout(WebPageLayoutEventArgs args)
		{
			if (this.onEndDispose != null)
			{
				Trace("Map WebControl", "Begin EndDisposeWebPageLayout");
				this.onEndDispose(this, args);
				Trace("Map WebControl", "End EndDisposeWebPageLayout");
			}
		}

		/// <summary>
		/// Calls when a rectangle is dragged on the page.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
		protected virtual void OnDragRectangle(ToolEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnDragRectangle.");
			if (this.onDragRectangle != null)
			{
				this.onDragRectangle(this, args, info);
			}
			this.Trace("PageLayout", "End OnDragRectangle.");
		}

		/// <summary>
		/// Call when the page is dragged.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
		protected virtual void OnDragImage(ToolEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnDragImage.");
			if (this.onDragImage != null)
			{
				this.onDragImage(this, args, info);
			}
			this.Trace("PageLayout", "End OnDragImage.");
		}

		/// <summary>
		/// Calls when the page has been clicked.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
        protected virtual void OnPoint(PointEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnPoint.");
			if (this.onPoint != null)
			{
				this.onPoint(this, args, info);
			}
			this.Trace("PageLayout", "End OnPoint.");
		}

		/// <summary>
		/// Calls when a rectangle is dragged on a map.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
        protected virtual void OnMapDragRectangle(ToolEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnMapDragRectangle.");
			if (this.onMapDragRectangle != null)
			{
				this.onMapDragRectangle(this, args, info);
			}
			this.Trace("PageLayout", "End OnMapDragRectangle.");
		}

		/// <summary>
		/// Calls when the map image is dragged.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
		protected virtual void OnMapDragImage(ToolEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnMapDragImage.");
			if (this.onMapDragImage != null)
			{
				this.onMapDragImage(this, args, info);
			}
			this.Trace("PageLayout", "End OnMapDragImage.");
		}

		/// <summary>
		/// Calls when a map has been clicked by the mouse pointer.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
        protected virtual void OnMapPoint(PointEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnMapPoint.");
			if (this.onMapPoint != null)
			{
				this.onMapPoint(this, args, info);
			}
			this.Trace("PageLayout", "End OnMapPoint.");
		}

		/// <summary>
		/// Raises the ExtentChanged event.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnExtentChange(ExtentEventArgs args)
		{
			if (this.onExtentChange != null)
			{
				this.onExtentChange(this, args);
			}
		}

		/// <summary>
		/// Raises the ScaleChanged event.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnScaleChange(ScaleEventArgs args)
		{
			if (this.onScaleChange != null)
			{
				this.onScaleChange(this, args);
			}
		}

		/// <summary>
		/// Raises the Refreshed event.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnRefresh(EventArgs args)
		{
			if (this.onRefresh != null)
			{
				this.onRefresh(this, args);
			}
		}

		/// <summary>
		/// Raises the PageClick event.
		/// </summary>
		/// <param name="args"></param>
        /// <param name="info"></param>
		protected virtual void OnPageClick(PointEventArgs args, LayoutImageDataFrameInfo info)
		{
			this.Trace("PageLayout", "Begin OnPageClick.");
			if (this.onPageClick != null)
			{
				this.onPageClick(this, args, info);
			}
			this.Trace("PageLayout", "End OnPageClick.");
		}
		#endregion

		#region Page Methods
		/// <summary>
		/// Centers the map on a screen point
		/// </summary>
		/// <param name="center"></param>
		public void CenterAt(Point center)
		{
			// The extent is cloned so the stored envelope is not changed in place. The Extent
			// setter then still reads the unmodified old extent for ExtentChanged.
			Envelope newEnvelope = this.Extent.Clone() as Envelope;
			// The screen-to-map transform uses the full control Width and Height, not the
			// border-adjusted image size.
			ESRI.ArcGIS.ADF.Web.Geometry.Point mapPoint = ESRI.ArcGIS.ADF.Web.Geometry.Point.ToMapPoint(
				center, new TransformationParams(newEnvelope, (int)this.Width.Value,(int)this.Height.Value, 
				double.NaN, TransformationDirection.ScreenToMap, null));
			NavigationUtility.CenterAt(ref newEnvelope, mapPoint);
			this.Extent = newEnvelope;
		}

		/// <summary>
		/// Centers the map on a map point
		/// </summary>
		/// <param name="centerPoint"></param>
		public void CenterAt(ESRI.ArcGIS.ADF.Web.Geometry.Point centerPoint)
		{
			Envelope newEnvelope = this.Extent.Clone() as Envelope;
			NavigationUtility.CenterAt(ref newEnvelope, centerPoint);
			this.Extent = newEnvelope;
		}

		/// <summary>
		/// Centers the specified dataframe a screen point
		/// </summary>
		/// <param name="info"></param>
		/// <param name="center"></param>
		public void CenterMapAt(LayoutImageDataFrameInfo info, Point center)
		{
            Envelope newEnvelope = this.Extent.Clone() as Envelope;
            ESRI.ArcGIS.ADF.Web.Geometry.Point mapPoint = ESRI.ArcGIS.ADF.Web.Geometry.Point.ToMapPoint(
                center, new TransformationParams(newEnvelope, (int)this.Width.Value, (int)this.Height.Value,
                double.NaN, TransformationDirection.ScreenToMap, null));
            NavigationUtility.CenterAt(ref newEnvelope, mapPoint);
            this.Extent = newEnvelope;

            m_webPageLayout = this.CreateWebPageLayout();
			this.LayoutImage = m_webPageLayout.MapCenterAt(info, center.X, center.Y);
			
            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            this.RenderRuntime(writer);
		}

		/// <summary>
		/// Zooms to the specified extent on the screen
		/// </summary>
		/// <param name="screenExtent"></param>
		/// <param name="zoomIn"></param>
		public void Zoom(Rectangle screenExtent, bool zoomIn)
		{
			
			TransformationParams transParam = new TransformationParams(this.Extent, (int)this.Width.Value, (int)this.Height.Value,
				double.NaN, TransformationDirection.ScreenToMap, null);
			// Screen y grows downward, so pairing Left with Bottom and Right with Top gives the
			// lower-left and upper-right corners in map units.
			ESRI.ArcGIS.ADF.Web.Geometry.Point lowerLeft = ESRI.ArcGIS.ADF.Web.Geometry.Point.ToMapPoint(screenExtent.Left, screenExtent.Bottom, transParam);
			ESRI.ArcGIS.ADF.Web.Geometry.Point upperRight = ESRI.ArcGIS.ADF.Web.Geometry.Point.ToMapPoint(screenExtent.Right, screenExtent.Top, transParam);
			Envelope newExtent = new Envelope(lowerLeft, upperRight);
			if (zoomIn)
			{
				this.Extent = newExtent;
			}
			else
			{
				// Zoom-out is applied to a clone so ExtentChanged receives the untouched previous
				// extent.
				Envelope zoomOutExtent = this.Extent.Clone() as Envelope;
				NavigationUtility.ZoomOut(zoomOutExtent, newExtent);
				this.Extent = zoomOutExtent;
			}
		}

		/// <summary>
		/// Zooms to the full extent of the pagelayout.
		/// </summary>
		public void ZoomToFullExtent()
		{
            m_webPageLayout = this.CreateWebPageLayout();
			this.LayoutImage = m_webPageLayout.PageDrawFullExtent();
            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            this.RenderRuntime(writer);
		}

		/// <summary>
		/// Zooms to the full extent of the specified dataframe
		/// </summary>
		/// <param name="info"></param>
		public void ZoomMapToFullExtent(LayoutImageDataFrameInfo info)
		{
            m_webPageLayout = this.CreateWebPageLayout();
			this.LayoutImage = m_webPageLayout.MapDrawFullExtent(info);
            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            this.RenderRuntime(writer);
		}
        
		/// <summary>
		/// Zooms to the full size of the pagelayout
		/// </summary>
		public void ZoomToFullSize()
		{
            m_webPageLayout = this.CreateWebPageLayout();
			this.LayoutImage = m_webPageLayout.PageZoomToFullSize();
            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            this.RenderRuntime(writer);
		}

		#endregion

		#region IPostBackDataHandler Members

        /// <summary>
        /// Implements the LoadPostData method of the IPostBackDataHandler interface.
        /// </summary>
        /// <param name="postDataKey">The key identifier for this control.</param>
        /// <param name="values">The collection of all incoming name values.</param>
        /// <remarks>
        /// when true, asks the system to invoke the RaisePostDataChangedEvent() method
        /// this method is invoked when a change to data is caused by a client action
        /// like typing into a TextBox control.
        /// </remarks>
        public override bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            // Load the state from session when page view state is disabled.
            if (!Page.EnableViewState)
            {
                // A null argument forces LoadViewState down its StateManager branch, since view
                // state carried nothing back to the page.
                LoadViewState(null);
            }
            // Snapshot of PageDescription for contentsHaveChanged. It is taken on each postback
            // before events can alter the description.
            initChangeTrackingVariables();
            // Returning false means RaisePostDataChangedEvent is never called for this control.
            return false;
        }

        public override void RaisePostDataChangedEvent()
        {
        }

		#endregion

		#region IPostBackEventHandler Members

        /// <summary>
        /// Implements the RaisePostBackEvent method of the IPostBackEventHandler interface.
        /// </summary>
        /// <param name="eventArgument"></param>
        public override void RaisePostBackEvent(string eventArgument)
        {
            if (!this.IsAsync)
            {
                this.Trace("PageLayout", "Begin RaisePostBackEvent.");
                // A missing request parameter converts to 0. Non-numeric text throws
                // FormatException.
                int maxX = Convert.ToInt32(Page.Request.Params["maxx"]);
                int maxY = Convert.ToInt32(Page.Request.Params["maxy"]);
                int minX = Convert.ToInt32(Page.Request.Params["minx"]);
                int minY = Convert.ToInt32(Page.Request.Params["miny"]);

                string modeArg = this.UniqueID + "_mode";
                string mode = Page.Request.Params[modeArg];
                this.m_coords = Page.Request.Params["coords"];
                eventArgument = eventArgument.ToLower();

                // The tool is reset on every postback. It stays null when mode is missing, equals
                // "none" in any case, or names no entry in ToolItems.
                this.CurrentToolItem = null;
                if (mode != null && mode.ToLower() != "none")
                {
                    PageToolItem findPageToolItem = this.ToolItems.Find(mode);
                    if (findPageToolItem != null)
                    {
                        this.CurrentToolItem = findPageToolItem;
                    }
                }
                int mapIndex = -1;
                LayoutImage image = LayoutImage;
                LayoutImageDataFrameInfo info = null;
                if (eventArgument == "mapdragimage" || eventArgument == "mapdragrectangle" || eventArgument == "mappoint" ||
                           eventArgument == "line" || eventArgument == "polyline" || eventArgument == "polygon" ||
                           eventArgument == "circle" || eventArgument == "oval")
                {
                    mapIndex = Convert.ToInt32(Page.Request.Params["mapIndex"]);
                    if (mapIndex >= 0)
                    {
                        info = image.Maps[mapIndex];
                    }
                }

                //if the current tool item is null, the server action will not trigger the normal page drawing since the mode is null. 
                //In order to handle the circumstances of  a null tool item and zooming, 
                //there is need to address zooming and only zooming.  Other tools will do their own actions.  If the current tool is
                //not null but does not have a set server action, the normal draw should also occur.
                //
                IPageServerToolAction serverAction = null;
                bool performServerAction = false;
                if (CurrentToolItem != null)
                {
                    serverAction = CurrentToolItem.ServerToolAction as IPageServerToolAction;
                    performServerAction = (serverAction == null) ? false : true;
                }

                PageLayout self = this;
                // The rectangle is built from the two corners, for example minX 10, maxX 110, minY
                // 20, maxY 70 gives a 100 by 50 rectangle at (10, 20).
                Rectangle drawRectangle = new Rectangle(minX, minY, maxX - minX, maxY - minY);
                // Point events use the min corner as the clicked position.
                PointEventArgs pointArgs = new PointEventArgs(self, mode, minX, minY);
                RectangleEventArgs rectangleArgs = new RectangleEventArgs(self, mode, drawRectangle);

                switch (eventArgument)
                {
                    case "mappoint":
                        if (performServerAction) { serverAction.ServerAction(pointArgs, info); }
                        this.OnMapPoint(pointArgs, info);
                        break;
                    case "point":
                        if (performServerAction) { serverAction.ServerAction(pointArgs, info); }
                        this.OnPoint(pointArgs, info);
                        break;
                    case "mapdragimage":
                        if (performServerAction) { serverAction.ServerAction(pointArgs, info); }
                        this.OnMapDragImage(pointArgs, info);
                        break;
                    case "dragimage":
                        if (performServerAction) { serverAction.ServerAction(pointArgs, info); }
                        this.OnDragImage(pointArgs, info);
                        break;
                    case "mapdragrectangle":
                        if (performServerAction) { serverAction.ServerAction(rectangleArgs, info); }
                        this.OnMapDragRectangle(rectangleArgs, info);
                        break;
                    case "dragrectangle":
                        if (performServerAction) { serverAction.ServerAction(rectangleArgs, info); }
                        this.OnDragRectangle(rectangleArgs, info);
                        break;
                }
                // PageClick is raised after every synchronous postback, whichever tool event ran
                // before it.
                PointEventArgs pageClickArgs = new PointEventArgs(self, mode, minX, minY);
                this.OnPageClick(pageClickArgs, info);
                this.Trace("PageLayout", "End RaisePostBackEvent.");
            }
            else
                base.RaisePostBackEvent(eventArgument);
        }

		#endregion

		#region Private Methods
        internal bool pageChanged
        {
            get { return m_pageChanged; }
            set { m_pageChanged = value; }
        }
        bool m_pageChanged = false;

		internal void initialize()
		{
			// The first draw happens only on the first request. LayoutImage is cleared first so no
			// image from an earlier page visit is reused.
			if (this.Page.IsPostBack == false)
			{
				this.LayoutImage = null;
				if (this.Host != "" && this.Host!=null && this.ServerObject != null && this.ServerObject.Trim()!=string.Empty && this.ServerObject != this.ItemsNone)
				{
					// A layout is drawn only when both Width and Height exceed one pixel and a
					// real server object is named.
					if(this.Width.Value > 1)
					{
                        if (this.Height.Value > 1)
						{
                            using (m_webPageLayout = this.CreateWebPageLayout())
                            {
                                if (m_webPageLayout != null)
                                    if (this.InitialExtent == ESRI.ArcGIS.ADF.Web.InitialExtent.Default)
                                        m_webPageLayout.PageDrawDefaultExtent();
                                    else if (this.InitialExtent == ESRI.ArcGIS.ADF.Web.InitialExtent.FullExtent)
                                        m_webPageLayout.PageDrawFullExtent();
                            }

							// Data frame names are read through a separate connection after the
							// drawing layout is disposed.
							this.DataFrame = this.getDataFrames();
						}
					}
				}
			}
		}

		/// <summary>
		/// Internal method for getting dataframes in map document
		/// </summary>
		/// <returns></returns>
        private string[] getDataFrames()
		{
			string[] dataframes = null;
			
			// This opens its own connection and context, separate from the one cached in
			// StateManager. Both are released before returning.
			if (this.Host.Length > 0 && this.ServerObject.Length > 0)
			{
				AGSServerConnection conn = new AGSServerConnection(this.Host, this.PageEncryptIdentity, true);

                IServerContext context = conn.ServerObjectManager.CreateServerContext(ServerObject, AGS_MAPSERVER_TYPE);
				IMapServer msDoc = context.ServerObject as IMapServer;
				if (msDoc.MapCount > 0)
                    dataframes = new string[msDoc.MapCount];
				for (int i = 0; i < msDoc.MapCount; i++)
				{
					dataframes[i] = msDoc.get_MapName(i);
				}
				context.ReleaseContext();
				conn.Dispose();
			}
			return dataframes;
		}

		/// <summary>
		/// Returns true if the Contents of the Toc have changed since the last request.
		/// </summary>
		/// <returns></returns>		
		private bool contentsHaveChanged()
		{
			// Changed means pageChanged was set during the request, or PageDescription differs
			// from the snapshot taken in initChangeTrackingVariables.
			if (m_pageChanged || m_previousPageDescription != this.PageDescription)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Set current Map Scale to viewstate
		/// </summary>
		/// <param name="scale"></param>
		private void setScale(double[] scale)
		{
			this.StateManager.SetProperty("scale", scale);
		}

		/// <summary>
		/// Get current scale from viewstate
		/// </summary>
		/// <returns></returns>
		private double[] getScale()
		{
			object o = this.StateManager.GetProperty("scale");
			if(o == null)
				return null;
			return (double[])o;
		}

		/// <summary>
		/// Initialize tracking variables.
		/// </summary>
		private void initChangeTrackingVariables()
		{
			m_previousPageDescription = PageDescription;
		}

		#endregion

		#region ViewState Management
		/// <summary>
		/// Loads the control state from view state or, when it is stored there, from session.
		/// </summary>
		/// <param name="savedState">The saved state.</param>
		protected override void LoadViewState(object savedState)
		{
			this.Trace("PageLayout", "Begin LoadViewState.");
			object baseState = null;
			object[] mySavedState = null;
            object tis = null;
            object cts = null;
			
            // A string here is the "0" marker from SaveViewState, meaning the state went to
            // StateManager or there was nothing to save. Only an object[] of exactly four entries
            // is read inline. Entry 3 is never read back.
            if (savedState != null && savedState.GetType() != typeof(System.String))
            {
                mySavedState = (object[])savedState;
                if (mySavedState.Length != 4)
                {
                    throw new ArgumentException("Invalid view state");
                }
                baseState = mySavedState[0];
                if (mySavedState != null)
                {
                    tis = mySavedState[1];
                    cts = mySavedState[2];
                }
            }
            else
            {
                // Keys are PageID_ControlID_suffix and must match those written in SaveViewState.
                // The "_wlis" key is written there but not read here.
                if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(this.Page))
                {
                    baseState = this.StateManager.Get(string.Format(@"{0}_{1}_base", this.StateManager.PageID, this.StateManager.ControlID));
                    tis = this.StateManager.Get(string.Format(@"{0}_{1}_tis", this.StateManager.PageID, this.StateManager.ControlID));
                    cts = this.StateManager.Get(string.Format(@"{0}_{1}_cts", this.StateManager.PageID, this.StateManager.ControlID));
                }
            }

            if (baseState != null)
                base.LoadViewState(baseState);
            if (tis != null)
                ((IStateManager)this.ToolItems).LoadViewState(tis);
            if (cts != null)
                ((IStateManager)this.CopyrightText).LoadViewState(cts);
            
			this.Trace("PageLayout", "End LoadViewState.");
		}

		/// <summary>
		/// Saves the control state to session or, when session state is not enabled, to view state.
		/// </summary>
		/// <returns>The saved state.</returns>
        protected override object SaveViewState()
        {
            this.Trace("PageLayout", "Begin SaveViewState.");
            object baseState = base.SaveViewState();
            object tis = null;
            object cts = null;
            object wlis = null;
            // An empty tool collection saves nothing, so tis stays null and the collection is not
            // reloaded.
            if (m_tools != null && m_tools.Count > 0)
                tis = ((IStateManager)m_tools).SaveViewState();
            if (m_copyrightText != null)
                cts = ((IStateManager)m_copyrightText).SaveViewState();

            if (baseState != null || tis != null || cts != null || wlis != null)
            {
                object[] allState = new object[4];
                // With session state on, the four parts go to StateManager and the method falls
                // through to return the "0" marker. LoadViewState then reads from StateManager
                // when it sees that string.
                if (ESRI.ArcGIS.ADF.Web.Utility.IsSessionStateEnabled(this.Page))
                {
                    this.StateManager.Add(string.Format(@"{0}_{1}_base", this.StateManager.PageID, this.StateManager.ControlID), baseState);
                    this.StateManager.Add(string.Format(@"{0}_{1}_tis", this.StateManager.PageID, this.StateManager.ControlID), tis);
                    this.StateManager.Add(string.Format(@"{0}_{1}_cts", this.StateManager.PageID, this.StateManager.ControlID), cts);
                    this.StateManager.Add(string.Format(@"{0}_{1}_wlis", this.StateManager.PageID, this.StateManager.ControlID), wlis);
                }
                else
                {
                    allState[0] = baseState;
                    allState[1] = tis;
                    allState[2] = cts;
                    allState[3] = wlis;
                    this.Trace("PageLayout", "End SaveViewState.");
                    return allState;
                }
            }
            this.Trace("PageLayout", "End SaveViewState - Nothing to save.");
            // Returned both when nothing needed saving and when the state went to StateManager.
            // LoadViewState treats the two cases the same.
            return "0";
        }

		/// <summary>
		/// Track changes to the view state
		/// </summary>
		protected override void TrackViewState()
		{
			this.Trace("PageLayout", "Begin TrackViewState.");
			base.TrackViewState();
			// Only children already created are tracked here. ToolItems starts tracking itself
			// when it is first created later.
			if (m_tools != null)
			{
				((IStateManager)m_tools).TrackViewState();
			}
			if (m_copyrightText != null)
			{
				((IStateManager)m_copyrightText).TrackViewState();
			}
			this.Trace("PageLayout", "End TrackViewState.");
		}
		#endregion

		#region ICallbackEventHandler Members

		/// <summary>
		/// Returns the results of the callback operation.
		/// </summary>
		/// <remarks>
		/// The callback mechanism calls this member method and will pass
		/// the contents down to the client side.  
		/// </remarks>
		/// <returns></returns>
        public override string GetCallbackResult()
        {
            string returnArguments = string.Empty;

            NameValueCollection parameters = CallbackUtility.ParseStringIntoNameValueCollection(_callbackArg);
            string clientAction = parameters["EventArg"];
            switch (clientAction)
            {
                // No server work is done. The current LayoutImage is resent by RefreshControl
                // below.
                case "DrawPageLayout":
                    break;
                case "ZoomToFullExtent":
                    this.ZoomToFullExtent();
                    break;
                default:
                    handlePostBack(clientAction, parameters);
                    break;
            }

            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);

            // Every callback ends with a "set" result carrying the current properties and a
            // "refresh" result. This holds even for "DrawPageLayout", which changes nothing.
            this.RefreshControl();

            returnArguments = CallbackResults.ToString();
            return returnArguments;
        }

        /// <summary>
        /// Handles callbacks posted as an event
        /// </summary>
        /// <param name="clientAction">The client action.</param>
        /// <param name="parameters">The callback parameters.</param>
        private void handlePostBack(string clientAction, NameValueCollection parameters)
        {
            int maxX = Convert.ToInt32(parameters["maxx"]);
            int maxY = Convert.ToInt32(parameters["maxy"]);
            int minX = Convert.ToInt32(parameters["minx"]);
            int minY = Convert.ToInt32(parameters["miny"]);
            // Convert.ToInt32 returns 0 for a missing parameter, so an absent index selects the
            // first data frame. Non-numeric text throws FormatException.
            int mapIndex = Convert.ToInt32(parameters["dataframeIndex"]);
            string mode = parameters[this.ClientID + "_mode"];

            //Set the CurrentToolItem
            LayoutImageDataFrameInfo info = null;
            bool validIndex = false;
            this.CurrentToolItem = null;
            if (mode != null && mode.ToLower() != "none")
            {
                PageToolItem findPageToolItem = null;
                findPageToolItem = this.ToolItems.Find(mode);
                if (findPageToolItem != null)
                {
                    this.CurrentToolItem = findPageToolItem;
                }
            }

            //if the current tool item is null, the server action will not trigger the normal page drawing since the mode is null. 
            //In order to handle the circumstances of  a null tool item and zooming, 
            //there is need to address zooming and only zooming.  Other tools will do their own actions.  If the current tool is
            //not null but does not have a set server action, the normal draw should also occur.
            //
            IPageServerToolAction serverAction = null;
            bool performServerAction = false;
            if (CurrentToolItem != null)
            {
                serverAction = CurrentToolItem.ServerToolAction as IPageServerToolAction;
                performServerAction = (serverAction == null) ? false : true;
            }

            PageLayout self = this;
            Rectangle drawRectangle = new Rectangle(minX, minY, maxX - minX, maxY - minY);
            PointEventArgs pointArgs = new PointEventArgs(self, mode, minX, minY);
            RectangleEventArgs rectangleArgs = new RectangleEventArgs(self, mode, drawRectangle);

            // validIndex is true only when the image has a data frame at the index. The map branches
            // below check it before acting.
            if (LayoutImage.Maps != null && mapIndex >= 0 && mapIndex < LayoutImage.Maps.Count)
                validIndex = true;
            if (validIndex)
                info = LayoutImage.Maps[mapIndex];
            // A server tool action always receives the rectangle arguments here, whatever the
            // client action is. It runs before the built-in zoom and pan handling below.
            if (performServerAction)
                serverAction.ServerAction(rectangleArgs, info);

            this.m_webPageLayout = this.CreateWebPageLayout();
            this.Trace("PageLayout WebControl", "Executing Server Tool " + clientAction);
            switch (clientAction)
            {
                case "dragrectangle":
                    //Performs a Page Rectangle zoom in or out based on the mode
                    //
                    if (performServerAction == true)
                    {
                        if (mode == "PageZoomIn")
                        {
                            LayoutImage = m_webPageLayout.PageDrawExtent(minX, minY, maxX, maxY);
                        }
                        if (mode == "PageZoomOut")
                        {
                            LayoutImage = m_webPageLayout.PageZoomOut(minX, minY, maxX, maxY);
                        }
                    }

                    // Events are raised only when StateManager reports the control is on the page.
                    if (this.StateManager.IsOnPage)
                            this.OnDragRectangle(rectangleArgs, info);
                    break;
                case "mapdragrectangle":
                    //Performs a Map Rectangle zoom in or out based on the mode
                    //
                    if (performServerAction == true)
                    {
                        if (validIndex)
                        {
                            if (mode == "PageMapZoomIn")
                            {
                                LayoutImage = m_webPageLayout.MapDrawExtent(info, minX, minY, maxX, maxY);
                            }
                            if (mode == "PageMapZoomOut")
                            {
                                // The screen rectangle is converted to a map envelope using this
                                // frame's map description before zooming out.
                                ESRI.ArcGIS.Geometry.IEnvelope newExtent = m_webPageLayout.ToMapEnvelope(info, m_webPageLayout.MapDescription(info), drawRectangle);
                                LayoutImage = m_webPageLayout.MapZoomOut(info, newExtent, m_webPageLayout.MapDescription(info));
                            }
                        }
                    }

                    if (this.StateManager.IsOnPage)
                            this.OnMapDragRectangle(rectangleArgs, info);
                    break;

                case "dragimage":
                    //current funcitonality for use of an Arrow tool is to simspy pan.
                    //
                    if (performServerAction == true)
                    {
                        if (mode == "PagePan")
                        {
                            //Perform the page pan opertation
                            m_webPageLayout.PageCenterAt(minX, minY);
                        }
                    }
                    break;
                case "mapdragimage":
                    if (performServerAction == true)
                    {
                        if (validIndex)
                        {
                            if (mode == "PageMapPan")
                            {
                                m_webPageLayout.MapCenterAt(info, minX, minY);
                            }
                        }
                    }

                    if (this.StateManager.IsOnPage)
                            this.OnMapDragImage(pointArgs, info);
                    break;
                case "Point":
                    if (performServerAction == true && validIndex)
                    {
                        serverAction.ServerAction(pointArgs, info);
                    }

                    if (this.StateManager.IsOnPage)
                        this.OnPoint(pointArgs, info);
                    break;
            }

            if (this.StateManager.IsOnPage)
                this.OnPageClick(pointArgs, info);
            this.m_webPageLayout.Dispose();
        }

		#endregion

		#region Internal Methods
		/// <summary>
        /// Returns the actual border width of the PageLayout control..
		/// </summary>
		/// <returns></returns>
		internal double actualBorderWidth()
		{
			double retVal = 0;
			// A NotSet style with zero width, or a None or NotSet style, gives no border. Any
			// other style with zero width falls back to 3. For example, Solid with width 0 gives
			// 3.
			if (this.BorderWidth.Value == 0 && (this.BorderStyle == System.Web.UI.WebControls.BorderStyle.NotSet))
			{
				return retVal;
			}
			if (this.BorderStyle != System.Web.UI.WebControls.BorderStyle.None && this.BorderStyle != System.Web.UI.WebControls.BorderStyle.NotSet)
			{
				retVal = (this.BorderWidth.Value > 0) ? this.BorderWidth.Value : 3;
			}
			return retVal;
		}

		/// <summary>
        /// Returns the actual height of the PageLayout control.
		/// </summary>
		/// <returns></returns>
		internal int AdjustedImageHeight()
		{
			// The border is subtracted on both sides, so a Height of 300 with a 3-pixel border
			// gives 294.
			return (int)(this.Height.Value - this.actualBorderWidth()*2);
		}

		/// <summary>
        /// Returns the actual width of the PageLayout control.
		/// </summary>
		/// <returns></returns>
		internal int AdjustedImageWidth()
		{
			return (int)(this.Width.Value - this.actualBorderWidth()*2);
		}

		/// <summary>
		/// Declared here to make more concise calling code.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="message"></param>
		internal void Trace(string category, string message)
		{
			Utility.Trace(this.Page, category, message);
		}
		#endregion
	}

}
