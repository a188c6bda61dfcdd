using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Security.Principal;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;

using ESRI.ArcGIS.Carto;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using StateManager = ESRI.ArcGIS.Manager.Framework.Controls.StateManager;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
	/// <summary>
	/// Represents a page layout wrapper that communicates with a map server object of the ESRI ArcGIS Map Server.
	/// </summary>
	[Serializable]
	public class WebPageLayout : ComReleaser
	{
		/// <summary>
		/// The server object type used both to create the context and to ask whether the object is
		/// pooled.
		/// </summary>
		internal const string AGS_MAPSERVER_TYPE = "MapServer";
		/// <summary>
		/// Passed to MimeData.GetMimeUrl with each key generated in refresh.
		/// </summary>
		internal const int MIME_CACHE_TIME_LIMIT = 5;
		private ESRI.ArcGIS.Carto.IMapServer m_mapserver = null;
		private AGSServerConnection m_connection = null;
		private ESRI.ArcGIS.Server.IServerContext m_context;
		private IServerObjectManager m_manager;
		private IImageDescription m_imageDescription;
		private IPageLayout m_layout;
		private ImageDescriptor m_imageDescriptor = new ImageDescriptor();
		private IPageDescription m_pageDescription;
		private IMapServerLayout m_mapserverLayout;
		private IMapFrameDescriptions m_mapFrameDescriptions;
		private Identity m_pageIdentity;
		/// <summary>
		/// A snapshot of the settings last turned into m_imageDescription. It is null until the
		/// first build.
		/// </summary>
		private ImageDescriptor m_setImageDescriptor = null;
		/// <summary>
		/// Spans from 0,0 to the page's width and height, and is set in init.
		/// </summary>
		private Extent m_pageFullExtent;
		private Extent m_pageDefaultExtent;
		private int m_cacheCount = 0;
		private string m_serverObject = null;
		/// <summary>
		/// Set by RefreshServerObjects and handed to the control on each refresh.
		/// </summary>
		private bool m_pageChanged = false;
		private bool m_disposed = false;
		/// <summary>
		/// May be overridden by checkMIMEOnly whenever the image description is rebuilt.
		/// </summary>
		private bool m_useMIMEData = true;
		private Layout.PageLayout m_control = null;
		private StateManager m_stateManager = null;
		/// <summary>
		/// Stays true until init asks the connection.
		/// </summary>
		private bool m_isPooled = true;
	
		#region Constructor Overloads
		/// <summary>
		/// Creates a WebPageLayout that wraps a named server object of the ESRI ArcGIS Map Server. The server object has
		/// to be an instance of a map server.
		/// </summary>
		/// <param name="connection">The connection object used to communicate with the server object.  The server object
		/// must be contained in or managed by a site connected to by the connection object.</param>
		/// <param name="serverObject">The server object name.</param>
		public WebPageLayout(AGSServerConnection connection, string serverObject) : this(connection,serverObject,null)
		{
			
		}

		/// <summary>
		/// Creates a WebPageLayout that wraps a named server object of the ESRI ArcGIS Map Server. The server object has
		/// to be an instance of a map server.
		/// </summary>
		/// <param name="connection">The connection object used to communicate with the server object.  The server object
		/// must be contained in or managed by a site connected to by the connection object.</param>
		/// <param name="serverObject">The server object name.</param>
		/// <param name="pageDescription">A string object containing the xml output of a IPageDescription as returned by
		/// <see cref="WebPageLayout.PageDescription"/></param>
		public WebPageLayout(AGSServerConnection connection, string serverObject, string pageDescription)
		{
			if (connection == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionConnection"));
			if (serverObject == null || serverObject == "")
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionServerObject"));

			if (m_context!=null)
				m_context.ReleaseContext();

			if (m_connection != null)
				m_connection.Dispose();

			m_connection = connection;
			m_serverObject = serverObject;
			m_manager = m_connection.ServerObjectManager ;
			try
			{
				// Any failure while creating the context is rethrown as an ArgumentException that
				// names the server object, with the original error as the inner exception.
				m_context = m_manager.CreateServerContext(serverObject,AGS_MAPSERVER_TYPE);
			}
			catch(Exception exc)
			{
				throw new ArgumentException(
					string.Format(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionServerObjectNotFound"), serverObject),
					Layout.ResourceUtility.GetStringResource("PageLayoutExceptionServerObject"), 
					exc);
			}
			// init needs the context and the connection set above, since it reads the server
			// object from the context and asks the connection about pooling.
			init(pageDescription);
		}

		/// <summary>
		/// Creates a WebPageLayout that wraps an IServerContext object for the ESRI Map Server. 
		/// </summary>
		/// <param name="context">An <see cref="T:ESRI.ArcGIS.Server.IServerContext"/> object.</param>
		/// <param name="pageLayoutControl">An ESRI ArcGIS Map Server PageLayout control.</param>
		public WebPageLayout(IServerContext context, ref Layout.PageLayout pageLayoutControl)
		{
			if (context == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionContext"));
			if (pageLayoutControl == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionPageLayoutControl"));

			if (m_context!=null)
				m_context.ReleaseContext();
			if (m_connection != null)
				m_connection.Dispose();
			if (this.PageLayoutControl != null)
				this.PageLayoutControl.Dispose();

			m_context = context;
			m_serverObject = context.ServerObject.ConfigurationName;
			// A new connection is built from the control's host and identity. init uses it to ask
			// whether the object is pooled.
			m_connection = new AGSServerConnection(pageLayoutControl.Host, pageLayoutControl.PageEncryptIdentity, true);
			m_manager = m_connection.ServerObjectManager;
			this.PageLayoutControl = pageLayoutControl;
			// The state manager is taken from the control so refresh can store MIME images in
			// session.
			m_stateManager = pageLayoutControl.StateManager;
			this.m_useMIMEData = pageLayoutControl.UseMimeData;
			// The image size and format come from the control, so the first draw matches what the
			// control displays.
			this.ImageDescriptor.Width = pageLayoutControl.AdjustedImageWidth();
			this.ImageDescriptor.Height = pageLayoutControl.AdjustedImageHeight();
			this.ImageDescriptor.ImageFormat = Converter.FromWebImageFormat(pageLayoutControl.ImageFormat);
			
			// Restores the page description the control saved on a previous draw. Null or empty
			// falls back to the server default.
			init(pageLayoutControl.PageDescription);
		}
		
		/// <summary>
		/// Creates a WebPageLayout that wraps an IServerContext object for the ESRI ArcGIS Map Server. 
		/// </summary>
		/// <param name="context">An <see cref="T:ESRI.ArcGIS.Server.IServerContext"/> object.</param>
		/// <param name="host">The hostname of the ArcGIS Server instance.</param>
		/// <param name="pageDescription">A string object containing the xml output of a IPageDescription as returned by
		/// <see cref="WebPageLayout.PageDescription"/></param>
		public WebPageLayout(IServerContext context, string host, string pageDescription)
		{
			if (context == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionContext"));
			if (m_context!=null)
				m_context.ReleaseContext();
			if (m_connection != null)
				m_connection.Dispose();
			m_connection = new AGSServerConnection(host, this.PageIdentity, true);
			m_manager = m_connection.ServerObjectManager;
			// An empty string is treated like null and falls back to the default page description.
			if(pageDescription == String.Empty)
				pageDescription = null;
			if (context == null)
			{
				try
				{
					context = m_manager.CreateServerContext(m_serverObject, AGS_MAPSERVER_TYPE);
				}
				catch (Exception exc)
				{
					throw new ArgumentException( exc.Message );
				}
			}

			m_context = context;
			// The configuration name is needed by init for the pooling query.
			m_serverObject = context.ServerObject.ConfigurationName;
			init(pageDescription);
		}
		#endregion

		/// <summary>
		/// Releases all resources held by this WebPageLayout object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated calls do nothing, including a finalizer run after an
			// explicit Dispose.
			if (!m_disposed)
			{
				// The control is notified while the COM objects are still alive.
				if (m_control != null)
                    m_control.OnBeginDisposeWebPageLayout(new WebPageLayoutEventArgs(this));
				// A non-pooled context is released through ReleaseServerContext only on an
				// explicit Dispose. A finalizer run does not take this branch.
				if(disposing && m_isPooled == false)
				{
					ReleaseServerContext();
				}
				using (ComReleaser comReleaser = new ComReleaser())
				{
					comReleaser.ManageLifetime(m_imageDescription);
					comReleaser.ManageLifetime(m_pageDescription);
					comReleaser.ManageLifetime(m_mapFrameDescriptions);

					bool sessionstate = true;
					if(m_control != null)
					{
						sessionstate = Utility.IsSessionStateEnabled(m_control.Page);
					}
					// Pooled contexts, and non-pooled ones on a page without session state, are
					// emptied and released here. When a control is present, its page decides
					// whether session state is on. Without a control, session state counts as on.
					if(m_isPooled || !sessionstate) 
					{
						if(m_context != null)
						{
							try
							{
								// RemoveAll clears the objects held in the context before it is
								// released. Errors are ignored so the remaining cleanup still
								// runs.
								m_context.RemoveAll();
								m_context.ReleaseContext();
							}
							catch(Exception)
							{
							}
							comReleaser.ManageLifetime(m_context);
							m_context = null;
						}
					}
					
					comReleaser.ManageLifetime(m_layout);
					comReleaser.ManageLifetime(m_manager);
					m_mapserver = null;
					m_connection = null;
				}
				if (m_control != null)
				{
					// m_control is cleared after the end event so the control is not kept
					// referenced.
					m_control.OnEndDisposeWebPageLayout(new WebPageLayoutEventArgs(this));
					m_control = null;
				}
				m_disposed = true;
			}
		}

		/// <summary>
		/// Deletes an instance of the WebPageLayout object.
		/// </summary>
		~WebPageLayout()
		{
			// Passes false so that ReleaseServerContext, which touches the state manager and the
			// control, is not called from the finalizer.
			Dispose(false);
		}

		#region Properties
		/// <summary>
		/// Gets or sets the state manager associated with this object.
		/// </summary>
		public StateManager StateManager
		{
			get 
			{
				// Taken from the control on first read and kept after that.
				if (m_stateManager == null && m_control != null)
					m_stateManager = m_control.StateManager;
				return m_stateManager; 
			}
			set
			{
				m_stateManager = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the page layout control associated with this object.
		/// </summary>
		public Layout.PageLayout PageLayoutControl
		{
			get { return m_control; }
			set {	m_control = value; }
		}


		/// <summary>
		/// Gets or sets the page's ESRI ArcGIS ADF Identity.
		/// </summary>
		public Identity PageIdentity
		{
			set {m_pageIdentity = value;}
			get	{return m_pageIdentity;}
		}

		/// <summary>
		/// Gets or sets the image descriptor describing the image that will be returned when the page is drawn.
		/// </summary>
		public ImageDescriptor ImageDescriptor
		{
			get{return m_imageDescriptor;}
			set{m_imageDescriptor = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to transfer image MIME data from the server.
		/// The default value is true.
		/// </summary>
		public bool UseMIMEData
		{
			get { return m_useMIMEData; }
			set { m_useMIMEData = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the underlying server context is pooled.
		/// </summary>
		public bool IsPooled
		{
			get {return m_isPooled; }
		}
		#endregion
		
		#region Page Layout Wrapper Properties
		/// <summary>
		/// Gets the full extent of the whole page.
		/// </summary>
		public Extent PageFullExtent
		{
			get{return m_pageFullExtent;}
		}

		/// <summary>
		/// Gets the default extent of the whole page.
		/// </summary>
		public Extent PageDefaultExtent
		{
			get
			{
				using (ComReleaser comReleaser = new ComReleaser())
				{
					// Read once from the layout's active view and cached. Later changes to the
					// layout are not reflected.
					if (m_pageDefaultExtent == null)
					{
						IMapServerObjects mapserverObjects = m_mapserverLayout as IMapServerObjects;
						IActiveView activeView = mapserverObjects.PageLayout as IActiveView;
						comReleaser.ManageLifetime(activeView);
						m_pageDefaultExtent = new Extent(activeView.Extent);
					}
				}
				return m_pageDefaultExtent;
			}
		}
		/// <summary>
		/// Gets the current visible extent of the whole page. If there is no
		/// PageDescription on this page <c>null</c> will be returned.
		/// </summary>
		public Extent PageExtent
		{
			get
			{
				if (m_pageDescription != null)
					return new Extent(m_pageDescription.Extent);
				else
					return null;
			}
		}
		#endregion

		#region MapFrame Wrapper Properties

		/// <summary>
		/// Gets the current extent for the given map frame. If the map frame is not found null will be returned.
		/// </summary>
		/// <param name="mapName">The wanted maps name.</param>
		/// <returns>The current extent of the given map frame as <see cref="T:ESRI.ArcGIS.ADF.Web.UI.WebControls.Extent"/> object.</returns>
		public Extent MapExtent(string mapName)
		{
			IMapDescription mapDescription = this.MapDescription(mapName);
			if (mapDescription != null)
				return new Extent(mapDescription.MapArea.Extent);
			else
				return null;
		}

		/// <summary>
		/// Gets the current extent for the given map frame. If the map frame is not found null will be returned.
		/// </summary>
		/// <param name="map">A <see cref="LayoutImageDataFrameInfo"/> object representing the map whose extent to retrieve.</param>
		/// <returns>The current extent of the given map frame as <see cref="T:ESRI.ArcGIS.ADF.Web.UI.WebControls.Extent"/> object.</returns>
		public Extent MapExtent(LayoutImageDataFrameInfo map)
		{
			Extent extent = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDescription = MapDescription(map);
				if (mapDescription != null)
				{
					extent = new Extent(mapDescription.MapArea.Extent);
				}
				comReleaser.ManageLifetime(mapDescription);
			}
			return extent;
		}
		#endregion

		#region MapServer Wrapper Propserties
		/// <summary>
		/// Gets the name that identifies the server object.
		/// </summary>
		public string ServerObject{get{return m_serverObject;}}
		/// <summary>
		/// Gets the host machine name where the server object is running.
		/// </summary>
		public string Host{get{return m_connection.Host;}}
		/// <summary>
		/// Gets the default page description of the server object.
		/// </summary>
		public IPageDescription DefaultPageDescription{get{return m_mapserverLayout.DefaultPageDescription;}}
		/// <summary>
		/// Gets the default map description for the server object.
		/// </summary>
		/// <param name="mapName">
		/// The name of the map for which to extract the default map 
		/// description for.
		/// </param>
		/// <returns>The default <see cref="T:ESRI.ArcGIS.Carto.IMapDescription"/> of the 
		/// map frame. If the name is not found null will be returned.</returns>
		public IMapDescription DefaultMapDescription(string mapName)
		{
			IMapDescription mapDescription = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapServerInfo serverInfo = m_mapserver.GetServerInfo(mapName);
				if (serverInfo != null)
				{
					mapDescription = serverInfo.DefaultMapDescription;
				}
				comReleaser.ManageLifetime(serverInfo);
			}
			return mapDescription;
		}

		/// <summary>
		/// Returns a map description of the named map in the current page.
		/// </summary>
		/// <param name="mapName">The name of the map whose map description to retrieve.</param>
		/// <returns>An <see cref="T:ESRI.ArcGIS.Carto.IMapDescription"/> object.</returns>
		public IMapDescription MapDescription(string mapName)
		{
			IMapDescription mapDescription = null;
			// The first frame whose map name matches wins.
			for (int i = 0; i < m_mapFrameDescriptions.Count; i++)
			{
				mapDescription = m_mapFrameDescriptions.get_Element(i).MapDescription;
				if (mapDescription.Name == mapName)
				{
					return mapDescription;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a map description of the named map in the current page.
		/// </summary>
		/// <param name="map">The map whose map description to retrieve.</param>
		/// <returns>An <see cref="T:ESRI.ArcGIS.Carto.IMapDescription"/> object.</returns>
		public IMapDescription MapDescription(LayoutImageDataFrameInfo map)
		{
			if (map == null)
				return null;
			else
				return m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
		}
		/// <summary>
		/// Gets the IMapServer interface of the ESRI ArcGIS Map Server object.
		/// </summary>
		public IMapServer MapServer{get{return m_mapserver;}}
		#endregion

		#region Server Object Wrapper Properties
		/// <summary>
		/// Gets or sets the IPageDescription to be used when drawing.
		/// </summary>
		/// <remarks>If the <c>PageDescription</c> is set to <c>null</c> 
		/// <see cref="T:ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout.PageLayout"/> drawing is disabled until 
		/// the property is set to a valid <see cref="T:ESRI.ArcGIS.Carto.IPageDescription"/> object.
		/// </remarks>
		public IPageDescription PageDescription
		{
			set{m_pageDescription = value;}
			get{return m_pageDescription;}
		}
		/// <summary>
		/// Gets the IPageLayout of the server object.
		/// </summary>
		/// <remarks>
		/// The property is provided for accesing the server object directly.
		/// It usage is not suggested.
		/// </remarks>
		public IPageLayout PageLayout{get{return m_layout;}}
		/// <summary>
		/// Gets the IServerContext interface of the current page. 
		/// </summary>
		public IServerContext ServerContext{get{return m_context;}}
		/// <summary>
		/// Gets the connection object of the ESRI ArcGIS Map Server page.
		/// </summary>
		public AGSServerConnection ServerConnection{get{return m_connection;}}
		#endregion
		
		#region PageConversion methods
		/// <summary>
		/// Converts page coordinates into device/image coordinates using the map server object.
		/// </summary>
		/// <param name="point">The point to convert into the coordinate system of the device.</param>
		/// <returns>A <see cref="Point"/> object with the converted coordinates.</returns>
		/// <remarks>The server object must have a page layout.</remarks>
		public Point FromPagePoint(IPoint point)
		{
			int toX, toY;
			FromPagePoint(point, out toX, out toY);
			return new Point(toX, toY);
		}
		/// <summary>
		/// Converts IPoint from page unit to device coordinate.
		/// </summary>
		/// <remarks>The server object must have a page layout.</remarks>
		public void FromPagePoint(IPoint point, out int toX, out int toY)
		{
			// Brings m_imageDescription.Display in line with the current descriptor before it is
			// used for the conversion.
			initImageDescription();
			toX = 0;
			toY = 0;
			FromPagePoint(m_pageDescription.Extent, m_imageDescription.Display, point, out toX, out toY);
		}

		private void FromPagePoint(IEnvelope pageExtent, IImageDisplay pageDisplay, IPoint pt, out int x, out int y)
		{
			using (ComReleaser comReleaser = new ComReleaser())
			{
				ILongArray xLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
				ILongArray yLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
				IPointCollection multipoint = m_context.CreateObject("esriGeometry.Multipoint") as IPointCollection;
				// The server converts point collections, so a single point is wrapped in a
				// multipoint and the results are read from element 0.
				multipoint.AddPoints(1, ref pt);
				comReleaser.ManageLifetime(xLongArray);
				comReleaser.ManageLifetime(yLongArray);
				comReleaser.ManageLifetime(multipoint);

				m_mapserverLayout.FromPagePoints(
					pageExtent, 
					pageDisplay, 
					multipoint, 
					ref xLongArray, 
					ref yLongArray);
				x = xLongArray.get_Element(0);
				y = yLongArray.get_Element(0);
			}
		}

		/// <summary>
		/// Converts device/image coordinates into page coordinates using the map server object.
		/// </summary>
		/// <param name="fromX">The X device coordinate to convert.</param>
		/// <param name="fromY">The Y device coordinate to convert.</param>
		/// <returns>An IPoint with the converted page coordinates.
		/// </returns>
		/// <remarks>The server object must have a page description.</remarks>
		public IPoint ToPagePoint(int fromX, int fromY)
		{
			this.initImageDescription();

			return this.ToPagePoint(this.m_pageDescription.Extent, this.m_imageDescription.Display, fromX,fromY);
		}

		private IPoint ToPagePoint(IEnvelope pageExtent, IImageDisplay pageDisplay, int x, int y)
		{
				IPoint retPoint = null;
				using (ComReleaser comReleaser = new ComReleaser())
				{
					ILongArray xLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
					ILongArray yLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
					xLongArray.Add(x);
					yLongArray.Add(y);

					/*
				* Convert the device point using pagelayout to page points 
				*/
					IPointCollection points;
					points = m_mapserverLayout.ToPagePoints(
						pageExtent, 
						pageDisplay, 
						xLongArray, 
						yLongArray);
					// If the server returns no collection, the method returns null.
					if (points != null)
					{
						retPoint = points.get_Point(0);
					}
					comReleaser.ManageLifetime(xLongArray);
					comReleaser.ManageLifetime(yLongArray);
					comReleaser.ManageLifetime(points);
				}
				return retPoint;
		}
		#endregion

		#region MapConversion methods

		/// <summary>
		/// Converts a point in 
		/// <see cref="T:System.Drawing.Point"/> coordinates 
		/// into map coordinates using the provided map.
		/// </summary>
		/// <param name="map">The related data frame that the point relates to.</param>
		/// <param name="mapDesc">
		/// The <see cref="T:ESRI.ArcGIS.Carto.IMapDescription"/>  map description object that 
		/// represents the map if it has already been converted, can pass 
		/// in null value to indicate that it should be refereshed.</param>
		/// <param name="point">A <see cref="System.Drawing.Point"/> instance with the point to convert.</param>
		/// <returns>The converted <see cref="T:ESRI.ArcGIS.Geometry.IPoint">map point</see>.</returns>
		public IPoint ToMapPoint(LayoutImageDataFrameInfo map, IMapDescription mapDesc, Point point)
		{
			return ToMapPoint(map,mapDesc,point.X,point.Y);
		}

		/// <summary>
		/// Converts a value in 
		/// <see cref="T:System.Drawing.Point"/> coordinates 
		/// into map coordinates using the provided map.
		/// </summary>
		/// <param name="map">The related data frame that the point relates to.</param>
		/// <param name="mapDesc">
		/// The <see cref="T:ESRI.ArcGIS.Carto.IMapDescription"/>  map description object that 
		/// represents the map if it has already been converted, can pass 
		/// in null value to indicate that it should be refereshed.
		/// </param>
		/// <param name="x">The x value of the point to convert</param>
		/// <param name="y">The y value of the point to convert</param>
		/// <returns>The converted <see cref="T:ESRI.ArcGIS.Geometry.IPoint"/>map point.</returns>
		public IPoint ToMapPoint(LayoutImageDataFrameInfo map, IMapDescription mapDesc, int x, int y)
		{
			IPoint retPoint = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				initImageDescription();

				//check is map description given, if not get it
				if (mapDesc == null)
				{
					// With no description given, the one at the frame's index is used.
					mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				}

				//this is the image display of the current map only
				IImageDisplay imgDisplay = m_context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
				comReleaser.ManageLifetime(imgDisplay);
				imgDisplay.DeviceResolution = m_imageDescriptor.Dpi;
				imgDisplay.Height = map.CompleteLocationOnImage.Height;
				imgDisplay.Width = map.CompleteLocationOnImage.Width;

				// Callers pass coordinates relative to the visible part of the frame. When the
				// frame begins left of the image (negative Left), subtracting Left moves x into
				// the frame's complete rectangle. For example, Left = -20 turns x = 5 into 25. The
				// same applies to y with Top.
				if (map.CompleteLocationOnImage.Left < 0)
				{
					x -= map.CompleteLocationOnImage.Left ;
				}
				if(map.CompleteLocationOnImage.Top <0)
				{
					y -= map.CompleteLocationOnImage.Top ;
				}
				retPoint = PageConverter.ToMapPoint(m_context,m_mapserver,mapDesc,imgDisplay,x,y);
			}
			return retPoint;
		}

		/// <summary>
		/// Convert point in map units to device coordinate.
		/// </summary>
		/// <param name="map">The map frames associated with this point.</param>
		/// <remarks>If no map description is given, it is taken from the
		/// map frame descriptions of the current page.
		/// </remarks>
		public Point FromMapPoint(LayoutImageDataFrameInfo map, IMapDescription mapDesc, IPoint point)
		{
			int x, y;
			FromMapPoint(map, mapDesc, point, out x, out y);
			return new Point(x, y);
		}

		/// <summary>
		/// Convert point in map units to device coordinate.
		/// </summary>
		/// <param name="map">The map frame associated with this point.</param>
		/// <remarks>If no map description is given, it is taken from the
		/// map frame descriptions of the current page.
		/// </remarks>
		public void FromMapPoint(LayoutImageDataFrameInfo map, IMapDescription mapDesc, IPoint point, out int x, out int y)
		{
			using (ComReleaser comReleaser = new ComReleaser())
			{
				initImageDescription();

				//check is map description given, if not get it
				if (mapDesc == null)
				{
					mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				}

				//this is the image display of the current map only
				IImageDisplay imgDisplay = m_context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
				imgDisplay.DeviceResolution = m_imageDescriptor.Dpi;
				imgDisplay.Height = map.CompleteLocationOnImage.Height;
				imgDisplay.Width = map.CompleteLocationOnImage.Width;
				comReleaser.ManageLifetime(imgDisplay);

				x = 0;
				y = 0;
				ILongArray xLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
				ILongArray yLongArray = m_context.CreateObject("esriSystem.LongArray") as ILongArray;
				IPointCollection multipoint = m_context.CreateObject("esriGeometry.Multipoint") as IPointCollection;
				multipoint.AddPoints(1, ref point);
				comReleaser.ManageLifetime(xLongArray);
				comReleaser.ManageLifetime(yLongArray);
				comReleaser.ManageLifetime(multipoint);


				//Call FromMapPoints server method
				m_mapserver.FromMapPoints(mapDesc, 
					imgDisplay, 
					multipoint, 
					ref xLongArray, 
					ref yLongArray);
				x = xLongArray.get_Element(0);
				y = yLongArray.get_Element(0);
				// This reverses the shift in ToMapPoint. The visible Left is the complete Left
				// clamped at 0, so this applies only when Left is negative. For example, Left =
				// -20 turns x = 25 back into 5.
				if (map.CompleteLocationOnImage.Left < map.VisibleLocationOnImage.Left)
					x = x - System.Math.Abs(map.CompleteLocationOnImage.Left);
				if (map.CompleteLocationOnImage.Top < map.VisibleLocationOnImage.Top)
					y = y - System.Math.Abs(map.CompleteLocationOnImage.Top);
			}
		}
		
		/// <summary>
		/// Convert a browser rectangle to an IEnvelope in map units.
		/// </summary>
		/// <param name="map">The map frame associated with this envelope.</param>
		/// <param name="mapDesc">The map description for the map.</param>
		/// <param name="rectangle">The rectangle to convert.</param>
		/// <returns>An <see cref="T:ESRI.ArcGIS.Geometry.IEnvelope" /> instance.</returns>
		public IEnvelope ToMapEnvelope(LayoutImageDataFrameInfo map, IMapDescription mapDesc, Rectangle rectangle)
		{
			return ToMapEnvelope(map, mapDesc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
		}

		/// <summary>
		/// Convert a rectangle to an IEnvelope in map units.
		/// </summary>
		/// <param name="map">The map frame associated with this envelope.</param>
		/// <param name="mapDesc">The map description for the map.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="right">The right coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="bottom">The bottom coordinate.</param>
		/// <returns>An <see cref="T:ESRI.ArcGIS.Geometry.IEnvelope" /> instance.</returns>
		public IEnvelope ToMapEnvelope(LayoutImageDataFrameInfo map, IMapDescription mapDesc, int left, int top, int right, int bottom)
		{
			initImageDescription();

			IPoint ul = ToMapPoint(map, mapDesc, left, top);
			IPoint lr = ToMapPoint(map, mapDesc, right, bottom);
			IEnvelope env = m_context.CreateObject("esriGeometry.Envelope") as IEnvelope;
			// Device y grows downward, so the upper-left point supplies YMax and the lower-right
			// point supplies YMin. PutCoords takes xmin, ymin, xmax, ymax.
			env.PutCoords(ul.X ,lr.Y,lr.X,ul.Y);
			// The temporary points are released right away. The returned envelope is not released,
			// so the caller owns it.
			ComReleaser.ReleaseCOMObject(ul); ul=null;
			ComReleaser.ReleaseCOMObject(lr); lr=null;
			return env;

		}

		/// <summary>
		/// Convert an <see cref="T:ESRI.ArcGIS.Geometry.IEnvelope"/> to
		/// device extent rectangle.
		/// </summary>
		/// <param name="map">The map frame associated with this envelope.</param>
		/// <param name="mapDesc">The map description for the map.</param>
		/// <param name="envelope">The <see cref="T:ESRI.ArcGIS.Geometry.IEnvelope"/> to convert.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="right">The right coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="bottom">The bottom coordinate.</param>
		public void FromMapEnvelope(LayoutImageDataFrameInfo map, IMapDescription mapDesc, IEnvelope envelope, out int left, out int top, out int right, out int bottom)
		{
			initImageDescription();
			// UpperLeft gives left and top, and LowerRight gives right and bottom.
			FromMapPoint(map, mapDesc, envelope.UpperLeft, out left, out top);
			FromMapPoint(map, mapDesc, envelope.LowerRight, out right, out bottom);
		}

		#endregion
	
		#region Serveice Object wrapper methods

		internal bool isSOMimeOnly
		{
			get
			{
				// False when there is no server object. True only when MIME data is the server's
				// sole return type.
				return m_mapserver != null && 
					m_mapserver.GetSupportedImageReturnTypes() == esriImageReturnType.esriImageReturnMimeData;
			}
		}
		
		/// <summary>
		/// Runs on every rebuild of the image description.
		/// </summary>
		internal void checkMIMEOnly()
		{
			if (!m_useMIMEData) 
			{
				//If user sets m_useMIMEData to false and the server is configured for
				//only MIME data then override m_useMIMEData value to see MIME data out 
				if( isSOMimeOnly)
				{
					m_useMIMEData = true;
				}
			}
			else
			{
				// When MIME data is on and a state manager is set, it stays on only if session
				// state is enabled, because refresh keeps MIME images in session.
				if (this.StateManager != null)
					m_useMIMEData = this.StateManager.IsSessionStateEnabled;
			}
		}

		/// <summary>
		/// Draws the current page.
		/// </summary>
		/// <returns> A LayoutImage with the description of the resulting image.</returns>
		public LayoutImage Refresh()
		{
			return refresh(null);
		}
		#endregion

		#region Page only methods
		/// <summary>
		/// Performs the draw of a page using the <c>FullExtent</c> of the
		/// page.
		/// </summary>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageDrawFullExtent()
		{
			// Refresh passes no extent, so the full page extent is drawn without aspect-ratio
			// adjustment.
			m_pageDescription.Extent = m_pageFullExtent.QueryEnvelope(m_context);
			return Refresh();
		}

		/// <summary>
		/// Performs the draw of a page using the default extent of the
		/// page.
		/// </summary>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageDrawDefaultExtent()
		{
			if(m_pageDefaultExtent == null)
			{
				m_pageDefaultExtent = this.PageDefaultExtent;
			}
			m_pageDescription.Extent = m_pageDefaultExtent.QueryEnvelope(m_context);
			return Refresh();
		}

		/// <summary>
		/// Centers the given page point.
		/// </summary>
		/// <param name="x">x point coordinate.</param>
		/// <param name="y">y point coordinate.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageCenterAt(int x, int y)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IPoint point = ToPagePoint(x, y);
				comReleaser.ManageLifetime(point);

				layoutImage = PageCenterAt(point);
			}
			return layoutImage;
		}

		/// <summary>
		/// Centers the given page point.
		/// </summary>
		/// <param name="point">IPoint to center.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageCenterAt(IPoint point)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// The code works on a clone, and the page description only receives the new extent
				// inside refresh.
				IClone iClone = m_pageDescription.Extent as IClone;
				comReleaser.ManageLifetime(iClone);
				IEnvelope pageExtent = iClone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(pageExtent);
				pageExtent.CenterAt(point);
				layoutImage = refresh(pageExtent);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the page's extent by the given factor
		/// </summary>
		/// <param name="factor">The zoom factor.</param>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage PageZoom(double factor)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IClone iClone = m_pageDescription.Extent as IClone;
				comReleaser.ManageLifetime(iClone);
				IEnvelope pageExtent = iClone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(pageExtent);
				// With asRatio true, width and height are multiplied by the factor around the
				// center, so 0.5 halves them.
				pageExtent.Expand(factor,factor, true);
				layoutImage = refresh(pageExtent);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the page's extent by the given factor centered on a specific point.
		/// </summary>
		/// <param name="factor">The zoom factor.</param>
		/// <param name="point">The center point.</param>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage PageZoom(double factor, IPoint point)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IClone clone = m_pageDescription.Extent as IClone;
				comReleaser.ManageLifetime(clone);

				IEnvelope pageExtent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(pageExtent);
				
				// Expand keeps the center, so centering first still leaves the result centered on
				// the point.
				pageExtent.CenterAt(point);
				pageExtent.Expand(factor, factor, true);
				layoutImage = refresh(pageExtent);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the page's extent by the given factor centered on a specific device coordinate.
		/// </summary>
		/// <param name="factor">The zoom factor.</param>
		/// <param name="x">An x value in device coordinates.</param>
		/// <param name="y">A y value in device coordinates.</param>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage PageZoom(double factor, int x, int y)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IPoint point = ToPagePoint(x,y);
				comReleaser.ManageLifetime(point);

				layoutImage = PageZoom(factor, point);
			}
			return layoutImage;
		}

		/// <summary>
		/// Draw the given extent of a page.
		/// </summary>
		/// <param name="extent">The extent to draw.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageDrawExtent(IEnvelope extent)
		{
			// The caller's envelope becomes the page extent and is then reshaped in place by
			// refresh.
			m_pageDescription.Extent = extent;
			return refresh(extent);
		}

		/// <summary>
		/// Draw the given extent of a page.
		/// </summary>
		/// <param name="left">The left point on the device.</param>
		/// <param name="top">The top point on the device.</param>
		/// <param name="right">The right point on the device.</param>
		/// <param name="bottom">The bottom point on the device.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageDrawExtent(int left, int top, int right, int bottom)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Create page page extent clone
				IClone pageClone = m_pageDescription.Extent as IClone;
				IEnvelope pageExtent = pageClone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(pageClone);
				comReleaser.ManageLifetime(pageExtent);


				//Create new page extent
				IPoint ptTopLeft = ToPagePoint(left, top);
				IPoint ptBottomRight = ToPagePoint(right, bottom);
				comReleaser.ManageLifetime(ptTopLeft);
				comReleaser.ManageLifetime(ptBottomRight);

				// Device y grows downward, so the top-left device point has the larger page Y and
				// supplies the envelope's upper bound.
				pageExtent.PutCoords(ptTopLeft.X,ptBottomRight.Y,ptBottomRight.X,ptTopLeft.Y);
				layoutImage = refresh(pageExtent);
			}
			return layoutImage;
		}


		/// <summary>
		/// Zooms out of a rectangular area in device coordinates. The page's
		/// extent is expanded by the ratio between the current page extent
		/// and the given extent; it is limited to the full extent of the page.
		/// </summary>
		/// <param name="extent">The rectangle to zoom out from.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageZoomOut(IEnvelope extent)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Create page page extent clone
				IEnvelope pageExtent = m_pageDescription.Extent;
				comReleaser.ManageLifetime(pageExtent);

				IEnvelope zoomExtent = m_context.CreateObject("esriGeometry.Envelope") as IEnvelope;
				// The coordinates are copied into a new envelope so expanding it does not touch
				// the current page extent.
				zoomExtent.PutCoords(pageExtent.XMin, pageExtent.YMin, pageExtent.XMax, pageExtent.YMax);
				// The zoom factor is the current size divided by the rectangle's size. For
				// example, a page 10 units wide and a rectangle 2 wide give a factor of 5, so the
				// new extent is 50 wide. A rectangle of zero width or height gives an infinite
				// factor.
				zoomExtent.Expand(pageExtent.Width / extent.Width, pageExtent.Height / extent.Height, true);
				comReleaser.ManageLifetime(pageExtent);
				comReleaser.ManageLifetime(zoomExtent);

				// If the result is wider or taller than the full page, the full page is drawn
				// instead.
				if (m_pageFullExtent != null)
				{
					if (!zoomExtent.IsEmpty)
					{
						if (zoomExtent.Width > m_pageFullExtent.Width || zoomExtent.Height > m_pageFullExtent.Height)
						{
							zoomExtent = m_pageFullExtent.QueryEnvelope(m_context);
						}
					}
				}
				layoutImage = refresh(zoomExtent);
			}
			return layoutImage;
		}

		/// <summary>
		/// Performs a zoomout based on the provided rectangle coordinates.
		/// </summary>
		/// <param name="left">The left point on the device.</param>
		/// <param name="top">The top point on the device.</param>
		/// <param name="right">The right point on the device.</param>
		/// <param name="bottom">The bottom point on the device.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageZoomOut(int left, int top, int right, int bottom)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Create page page extent clone
				IEnvelope pageExtent = m_pageDescription.Extent;
				comReleaser.ManageLifetime(pageExtent);

				IPoint ptTopLeft = ToPagePoint(left, top);
				IPoint ptBottomRight = ToPagePoint(right, bottom);
				IEnvelope zoomEnvelope = m_context.CreateObject("esriGeometry.Envelope") as IEnvelope;
				comReleaser.ManageLifetime(ptTopLeft);
				comReleaser.ManageLifetime(ptBottomRight);
				comReleaser.ManageLifetime(zoomEnvelope);

				// As in PageDrawExtent, top-left gives XMin and YMax.
				zoomEnvelope.PutCoords(ptTopLeft.X, ptBottomRight.Y, ptBottomRight.X, ptTopLeft.Y);
				layoutImage = PageZoomOut(zoomEnvelope);
			}
			return layoutImage;
		}

		/// <summary>
		/// Pans the page to a new extent of the same dimensions.
		/// </summary>
		/// <param name="direction">The <see cref="DisplayDirection"/> to pan.</param>
		/// <param name="screenPercentage">The percentage of the extent to pan.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PagePan(DisplayDirection direction, double screenPercentage)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// panScale turns the percentage into a divisor. For example, 25 gives 4, so the
				// extent moves by a quarter of its width or height. Page Y grows upward, so Up
				// adds to Y.
				double panScale = 100 / screenPercentage;
				IClone iClone = m_pageDescription.Extent as IClone;
				IEnvelope pageExtent = iClone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(iClone);
				comReleaser.ManageLifetime(pageExtent);
		
				switch (direction)
				{
					case DisplayDirection.Up:
						pageExtent.Offset(0, pageExtent.Height / panScale);
						break;
					case DisplayDirection.UpRight:
						pageExtent.Offset(pageExtent.Width / panScale, pageExtent.Height / panScale);
						break;
					case DisplayDirection.UpLeft:
						pageExtent.Offset(-(pageExtent.Width / panScale), pageExtent.Height / panScale);
						break;
					case DisplayDirection.Down:
						pageExtent.Offset(0, -(pageExtent.Height / panScale));
						break;
					case DisplayDirection.DownRight:
						pageExtent.Offset(pageExtent.Width / panScale, -(pageExtent.Height / panScale));
						break;
					case DisplayDirection.DownLeft:
						pageExtent.Offset(-(pageExtent.Width / panScale), -(pageExtent.Height / panScale));
						break;
					case DisplayDirection.Left:
						pageExtent.Offset(-(pageExtent.Width / panScale), 0);
						break;
					case DisplayDirection.Right:
						pageExtent.Offset(pageExtent.Width / panScale, 0);
						break;
				}
				layoutImage = refresh(pageExtent);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the page the full size depending the the pages width and height.
		/// </summary>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>The zoom is centered on the centroid of the current page extent.
		/// </remarks>
		public LayoutImage PageZoomToFullSize()
		{		
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{   
				// Using the current centroid keeps the view where it is while the size changes.
				IPoint center = ((IArea)(m_pageDescription.Extent)).Centroid;
				comReleaser.ManageLifetime(center);
				
				layoutImage = PageZoomToFullSize(center);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the page the full size cantered on the provided point.
		/// </summary>
		/// <param name="center">Center point or null to not center the zoom.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage PageZoomToFullSize(IPoint center)
		{
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// Pixels divided by dpi give the page size the image can show. For example, 960
				// pixels at 96 dpi gives 10.
				double height = (double)m_imageDescriptor.Height / m_imageDescriptor.Dpi;
				double width = (double)m_imageDescriptor.Width / m_imageDescriptor.Dpi;
				IEnvelope fullExtent = m_context.CreateObject("esriGeometry.Envelope") as IEnvelope;
				// The envelope starts at the origin. A null center leaves it there, and any other
				// center moves it without changing its size.
				fullExtent.PutCoords(0, 0, width, height);
				
				if(center != null)
				{
					fullExtent.CenterAt(center);
				}
				comReleaser.ManageLifetime(fullExtent);

				layoutImage = refresh(fullExtent);
			}
			return layoutImage;
		}
		#endregion
		
		#region Exporter methods
		/// <summary>
		/// Returns a data source reference to the current page image 
		/// that will be drawn. The reference is returned as a string
		/// URL.
		/// </summary>
		public string Export()
		{
			string src = "";
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IImageType imageType = m_context.CreateObject("esriCarto.ImageType") as IImageType;
				comReleaser.ManageLifetime(imageType);
				src = export(imageType);
			}
			return src;
		}

		/// <summary>
		/// Returns a data source reference to the current page image 
		/// that will be drawn. The reference is returned as a string
		/// URL.
		/// </summary>
		/// <param name="format">The format of the exported image.</param>
		public string Export(esriImageFormat format)
		{
			string src = "";
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IImageType imageType = m_context.CreateObject("esriCarto.ImageType") as IImageType;
				comReleaser.ManageLifetime(imageType);
				imageType.Format = format;
				// Export returns a URL, so the return type is set to URL.
				imageType.ReturnType = esriImageReturnType.esriImageReturnURL;
				src = export(imageType);
			}
			return src;
		}
		#endregion

		#region MapServer wrapper methods
		/// <summary>
		/// Returns the full extent of the given map.
		/// </summary>
		/// <param name="map">The name of the map whose full extent to return.</param>
		/// <returns> A Extent instance.</returns>
		public Extent MapFullExtent(string map)
		{
			IMapServerInfo serverInfo = m_mapserver.GetServerInfo(map);
			Extent extent = new Extent(serverInfo.FullExtent);
			ComReleaser.ReleaseCOMObject(serverInfo);
			return extent;
		}

		/// <summary>
		/// Returns the default extent of the given map.
		/// </summary>
		/// <param name="map">The name of the map whose default extent to return.</param>
		/// <returns> A Extent.</returns>
		public Extent MapDefaultExtent(string map)
		{
			IMapServerInfo serverInfo = m_mapserver.GetServerInfo(map);
			Extent extent = new Extent(serverInfo.DefaultMapDescription.MapArea.Extent);
			ComReleaser.ReleaseCOMObject(serverInfo);
			return extent;
		}
		#endregion

		#region Map methods
	
		/// <summary>
		/// Performs the draw of a map of a page given by an envelope.
		/// </summary>
		/// <param name="map">The map frame to draw from.</param>
		/// <param name="extent">The extent to draw.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapDrawExtent(LayoutImageDataFrameInfo map, IEnvelope extent)
		{
			// A null frame redraws the whole page without any change. The other map methods behave
			// the same way.
			if (map == null)
				return Refresh();
				
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDescription;
				// The description is found through the frame index recorded by the last refresh,
				// so that index must still be valid.
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				// The extent is widened to the frame's complete pixel aspect ratio. The caller's
				// envelope is modified in place.
				adjustExtent(map.CompleteLocationOnImage.Height, map.CompleteLocationOnImage.Width, ref extent);

				//Create a new MapArea from the envelope and the Device
				IMapExtent newMapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				newMapExtent.Extent = extent;
				comReleaser.ManageLifetime(newMapExtent);
				mapDescription.MapArea = newMapExtent as IMapArea;

				// Complete and visible sizes differ when the frame lies partly off the image.
				// After the new area is set, the point at the center of the visible part is
				// measured, and the extent is shifted so the requested centroid lands there. For
				// example, a requested center X of 100 with a measured X of 90 shifts the extent
				// by +10.
				if (map.CompleteLocationOnImage.Height != map.VisibleLocationOnImage.Height ||
					map.CompleteLocationOnImage.Width != map.VisibleLocationOnImage.Width)
				{
					// need to center the location of map by noting where the map display 
					// was drawn (map.VisibleLocationOnImage) vs. where the map display 
					// should've been drawn (extent)

					// center of requested map display
					IPoint original = ((IArea)(extent)).Centroid;
					comReleaser.ManageLifetime(original);
					// center of map on the image
					IPoint current = 
						ToMapPoint(map, mapDescription, map.VisibleLocationOnImage.Width/2, map.VisibleLocationOnImage.Height/2);
					comReleaser.ManageLifetime(current);
					// offset using distance between current map and new map locations
					extent.Offset(original.X-current.X, original.Y-current.Y);
					newMapExtent.Extent = extent;
					mapDescription.MapArea = newMapExtent as IMapArea;
				}
				layoutImage = Refresh();
			}
			return layoutImage;
		}
		/// <summary>
		/// performs the draw of a map of a page on the given device given by the 
		/// left, top, right and bottom coordinate values.
		/// </summary>
		/// <param name="map">The map frame to draw from.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="right">The right coordinate.</param>
		/// <param name="bottom">The bottom coordinate.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapDrawExtent(LayoutImageDataFrameInfo map, int left, int top, int right, int bottom)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// The device rectangle is converted with the frame's current description, before
				// the area changes.
				IEnvelope newEnvelope = ToMapEnvelope(map, null, left, top, right, bottom);
				comReleaser.ManageLifetime(newEnvelope);
				layoutImage = MapDrawExtent(map, newEnvelope);
			}
			return layoutImage;
		}

		/// <summary>
		/// Performs the draw of a map of a page with the default map
		/// extent.
		/// </summary>
		/// <param name="map">The map frame to draw.</param>
		/// <returns>
		/// A LayoutImage.
		/// </returns>
		public LayoutImage MapDrawDefaultExtent(LayoutImageDataFrameInfo map)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Recompute mapDescription on index
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				// get default min and max
				IMapServerInfo serverInfo = m_mapserver.GetServerInfo(map.Name);
				// serverInfo.Extent is the map's default extent. It is cloned so adjusting it
				// leaves the server info unchanged.
				IClone clone = serverInfo.Extent as IClone;
				IEnvelope mapExtent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(serverInfo);
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(mapExtent);

				if (mapExtent!= null)
					adjustExtent(map.CompleteLocationOnImage.Height, map.CompleteLocationOnImage.Width, ref mapExtent);
        
				IMapExtent newMapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				comReleaser.ManageLifetime(newMapExtent);
				newMapExtent.Extent = mapExtent;

				mapDescription.MapArea = newMapExtent as IMapArea;
				layoutImage = Refresh();
			}
			return layoutImage;
			
		}

		/// <summary>
		/// Performs the draw of a map of a page with the complete
		/// map extent.
		/// </summary>
		/// <param name="map">The map frame to draw.</param>
		/// <returns>
		/// A LayoutImage.
		/// </returns>
		public LayoutImage MapDrawFullExtent(LayoutImageDataFrameInfo map)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Recompute mapDescription on index
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;
	
				comReleaser.ManageLifetime(mapDescription);
				IMapServerInfo mapServerInfo = m_mapserver.GetServerInfo(map.Name);
				// The full extent is cloned so adjusting its aspect ratio leaves the server info
				// unchanged.
				IClone clone = mapServerInfo.FullExtent as IClone;
				IEnvelope mapExtent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(mapServerInfo);
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(mapExtent);

				if (mapExtent!= null)
					adjustExtent(map.CompleteLocationOnImage.Height, map.CompleteLocationOnImage.Width, ref mapExtent);

				IMapExtent newMapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				newMapExtent.Extent = mapExtent;
				mapDescription.MapArea = newMapExtent as IMapArea;

				comReleaser.ManageLifetime(newMapExtent);
				
				layoutImage = Refresh ();
			}
			return layoutImage;
		}


		/// <summary>
		/// Centers the given page map point.
		/// </summary>
		/// <param name="map">The map frame to draw from.</param>
		/// <param name="x">x point coordinate.</param>
		/// <param name="y">y point coordinate.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapCenterAt(LayoutImageDataFrameInfo map, int x, int y)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				// The device point is converted with the current description, before the frame is
				// recentered.
				IPoint point = ToMapPoint(map, mapDescription, x, y);
				comReleaser.ManageLifetime(point);

				layoutImage = MapCenterAt(map, point);
			}
			return layoutImage;
		}
		/// <summary>
		/// Centers the given map point.
		/// </summary>
		/// <param name="map">The map frame to center.</param>
		/// <param name="center">IPoint to center.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapCenterAt(LayoutImageDataFrameInfo map, IPoint center)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				IClone clone = mapDescription.MapArea.Extent as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
				// CenterAt moves the extent without changing its width or height.
				extent.CenterAt(center);
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				mapExtent.Extent = extent;
				comReleaser.ManageLifetime(mapExtent);
				mapDescription.MapArea = mapExtent as IMapArea;
				
				if (map.CompleteLocationOnImage.Height != map.VisibleLocationOnImage.Height ||
					map.CompleteLocationOnImage.Width != map.VisibleLocationOnImage.Width)
				{
					// need to center the location of map by noting where the map display 
					// was drawn (map.VisibleLocationOnImage) vs. where the map display 
					// should've been drawn (extent)

					// center of requested map display
					IPoint original = ((IArea)(extent)).Centroid;
					comReleaser.ManageLifetime(original);
					// center of map on the image
					IPoint current = 
						ToMapPoint(map, mapDescription, map.VisibleLocationOnImage.Width/2, map.VisibleLocationOnImage.Height/2);
					comReleaser.ManageLifetime(current);
					// offset using distance between current map and new map locations
					extent.Offset(original.X-current.X, original.Y-current.Y);
					mapExtent.Extent = extent;
					mapDescription.MapArea = mapExtent as IMapArea;
				}
				layoutImage = Refresh();
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms the map's extent by the given factor.
		/// </summary>
		/// <param name="map">The map frame to zoom.</param>
		/// <param name="factor">The zoom factor. </param>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage MapZoom(LayoutImageDataFrameInfo map, double factor)
		{			
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				IClone clone = mapDescription.MapArea.Extent as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
				extent.Expand(factor, factor, true);
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent")
					as IMapExtent;
				mapExtent.Extent = extent;
				comReleaser.ManageLifetime(mapExtent);
				mapDescription.MapArea = mapExtent as IMapArea;
				
				layoutImage = Refresh();
			}
			return layoutImage;
		}

		/// <summary>
		/// Zoom a map frame's extent by the given factor positioned on the given point.
		/// </summary>
		/// <param name="map">The map data frame to zoom.</param>
		/// <param name="factor">The zoom factor.</param>
		/// <param name="point">A <see cref="T:ESRI.ArcGIS.Geometry.IPoint">IPoint</see>that represents where the intended focal point of zoom should be.</param>
		/// <param name="mapDesc">A<see cref="T:ESRI.ArcGIS.Carto.IMapDescription" /> object that represents the map to zoom. If null is passed in that the function will determin the go get it's own description.</param>
		/// <returns> A <see cref="LayoutImage">LayoutImage</see> image with one data frame.</returns>
		/// <remarks>
		/// Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage MapZoom(LayoutImageDataFrameInfo map, double factor, IPoint point, IMapDescription mapDesc)
		{		
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				if (mapDesc == null)
				{
					mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
					if (mapDesc == null)
						return null;
				}

				IClone clone = mapDesc.MapArea.Extent as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
				// Expand keeps the center, so this order gives the same envelope as centering
				// first.
				extent.Expand(factor, factor, true);
				extent.CenterAt(point);
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent")
					as IMapExtent;
				mapExtent.Extent = extent;
				mapDesc.MapArea = mapExtent as IMapArea;
				comReleaser.ManageLifetime(mapExtent);

				if (map.CompleteLocationOnImage.Height != map.VisibleLocationOnImage.Height ||
					map.CompleteLocationOnImage.Width != map.VisibleLocationOnImage.Width)
				{
					// need to center the location of map by noting where the map display 
					// was drawn (map.VisibleLocationOnImage) vs. where the map display 
					// should've been drawn (extent)

					// center of requested map display
					IPoint original = ((IArea)(extent)).Centroid;
					// center of map on the image
					IPoint current = ToMapPoint (map, mapDesc, map.VisibleLocationOnImage.Width/2, map.VisibleLocationOnImage.Height/2);
					comReleaser.ManageLifetime(original);
					comReleaser.ManageLifetime(current);
					// offset using distance between current map and new map locations

					extent.Offset(original.X-current.X, original.Y-current.Y);
					mapExtent.Extent = extent;
					mapDesc.MapArea = mapExtent as IMapArea;
				}
				layoutImage = Refresh();
			}
			return layoutImage;
		}
		
		/// <summary>
		/// Zooms the map's extent by the given factor centered on a specific device coordinate.
		/// </summary>
		/// <param name="map">The map data frame to zoom.</param>
		/// <param name="factor">The zoom factor.</param>
		/// <param name="x">An x value in device coordinates.</param>
		/// <param name="y">A y value in device coordinates.</param>
		/// <returns> A LayoutImage.</returns>
		/// <remarks>
		/// Set the factor to less than 1 for zoom in and to more 
		/// than 1 for zoom out operation.
		/// </remarks>
		public LayoutImage MapZoom(LayoutImageDataFrameInfo map, double factor, int x, int y)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Recompute mapDescription on index
				IMapDescription mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDesc == null)
					return null;
				
				comReleaser.ManageLifetime(mapDesc);
				IPoint point = ToMapPoint(map, mapDesc, x, y);
				comReleaser.ManageLifetime(point);

				layoutImage = MapZoom(map, factor, point, mapDesc);
			}
			return layoutImage;
		}

		/// <summary>
		/// Zooms out of a map based on the provided map extent.
		/// </summary>
		/// <param name="map">The map frame to zoom.</param>
		/// <param name="env">The extent to zoom out from.</param>
		/// <param name="mapDesc">A <see cref="T:ESRI.ArcGIS.Carto.IMapDescription" /> instance that represents the map to zoom in on. If null is passed in that the function will determin the go get it's own description.</param>
		/// <returns>A <see cref="LayoutImage">LayoutImage</see> image with one map.</returns>
		/// <remarks>
		/// If the resulting extent exceeds the map's full extent, the full extent is drawn instead.
		/// </remarks>
		public LayoutImage MapZoomOut(LayoutImageDataFrameInfo map, IEnvelope env, IMapDescription mapDesc)
		{			
			if (map == null)
				return Refresh();
				
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				if (mapDesc == null)
				{
					// use map index and if mapDescription is null return
					mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
					if (mapDesc == null)
						return null;
				}

				IClone clone = mapDesc.MapArea.Extent as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
				// The same ratio is used as in PageZoomOut. If the result exceeds the map's full
				// extent in width or height, the method returns a full-extent draw instead.
				extent.Expand(extent.Width / env.Width, extent.Height / env.Height, true);
				IMapServerInfo serverInfo = m_mapserver.GetServerInfo(mapDesc.Name);
				IEnvelope fullExtent = serverInfo.FullExtent;
				comReleaser.ManageLifetime(serverInfo);
				comReleaser.ManageLifetime(fullExtent);

				if (fullExtent != null && !extent.IsEmpty)
				{
					if (extent.Width > fullExtent.Width || extent.Height > fullExtent.Height)
					{
						// do a full extent draw instead
						return MapDrawFullExtent(map);
					}
				}
        
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				mapExtent.Extent = extent;
				comReleaser.ManageLifetime(mapExtent);
       
				mapDesc.MapArea = mapExtent as IMapArea;

				if (map.CompleteLocationOnImage.Height != map.VisibleLocationOnImage.Height ||
					map.CompleteLocationOnImage.Width != map.VisibleLocationOnImage.Width)
				{
					// need to center the location of map by noting where the map display 
					// was drawn (map.VisibleLocationOnImage) vs. where the map display 
					// should've been drawn (extent)

					// center of requested map display
					IPoint original = ((IArea)(extent)).Centroid;
					// center of map on the image
					IPoint current = ToMapPoint (map, mapDesc, map.VisibleLocationOnImage.Width/2, map.VisibleLocationOnImage.Height/2);
					comReleaser.ManageLifetime(original);
					comReleaser.ManageLifetime(current);
					// offset using distance between current map and new map locations
					extent.Offset(original.X-current.X, original.Y-current.Y);
					mapExtent.Extent = extent;
					mapDesc.MapArea = mapExtent as IMapArea;
				}
				layoutImage = Refresh();
			}
			return layoutImage;
		}
		/// <summary>
		/// Performs a zoomout based on the provided rectangle coordinates.
		/// </summary>
		/// <param name="map">The map frame to zoom.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="right">The right coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="bottom">The bottom coordinate.</param>
		/// <returns> A LayoutImage</returns>
		public LayoutImage MapZoomOut(LayoutImageDataFrameInfo map, int left, int top, int right, int bottom)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDesc = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDesc == null)
					return null;
				IEnvelope envelope = ToMapEnvelope(map , mapDesc , left , top , right , bottom);
				
				comReleaser.ManageLifetime(mapDesc);
				comReleaser.ManageLifetime(envelope);
				layoutImage = MapZoomOut(map, envelope, mapDesc);
 			}
			return layoutImage;
		}

		/// <summary>
		/// Pans the map of a page to a new extent of the same dimensions.
		/// </summary>
		/// <param name="map">The map frame to pan.</param>
		/// <param name="direction">The <see cref="GeographicDirection"/> to pan.</param>
		/// <param name="screenPercentage">The percentage of the extent to pan.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapPan(LayoutImageDataFrameInfo map, ESRI.ArcGIS.ADF.Web.GeographicDirection direction, double screenPercentage)
		{
			if (map == null)
				return Refresh();

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// The same scale as in PagePan. Directions are in map coordinates and ignore map
				// rotation.
				double panScale = 100 / screenPercentage;
				//Recompute mapDescription on index
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				IClone clone = mapDescription.MapArea.Extent  as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
		
				switch (direction)
				{
					case GeographicDirection.Up:
						extent.Offset(0, extent.Height / panScale);
						break;
					case GeographicDirection.UpRight:
						extent.Offset(extent.Width / panScale, extent.Height / panScale);
						break;
					case GeographicDirection.UpLeft:
						extent.Offset(-(extent.Width / panScale), extent.Height / panScale);
						break;
					case GeographicDirection.Down:
						extent.Offset(0, -(extent.Height / panScale));
						break;
					case GeographicDirection.DownRight:
						extent.Offset(extent.Width / panScale, -(extent.Height / panScale));
						break;
					case GeographicDirection.DownLeft:
						extent.Offset(-(extent.Width / panScale), -(extent.Height / panScale));
						break;
					case GeographicDirection.Left:
						extent.Offset(-(extent.Width / panScale), 0);
						break;
					case GeographicDirection.Right:
						extent.Offset(extent.Width / panScale, 0);
						break;
					default:
						break;

				}
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent")
					as IMapExtent;
				mapExtent.Extent = extent;
				comReleaser.ManageLifetime(mapExtent);
       
				mapDescription.MapArea = mapExtent as IMapArea;
				
				layoutImage = Refresh();
			}
			return layoutImage;				
		}
		/// <summary>
		/// Pans the map of a page to a new extent of the same dimensions, taking the map rotation into account.
		/// </summary>
		/// <param name="map">The map frame to pan.</param>
		/// <param name="direction">The <see cref="ESRI.ArcGIS.ADF.Web.DisplayDirection"/> to pan.</param>
		/// <param name="screenPercentage">The percentage of the extent to pan.</param>
		/// <returns> A LayoutImage.</returns>
		public LayoutImage MapPan(LayoutImageDataFrameInfo map, DisplayDirection direction, double screenPercentage)
		{
			if (map == null)
				return Refresh();
				
			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				//Recompute mapDescription on index
				IMapDescription mapDescription;
				mapDescription = m_mapFrameDescriptions.get_Element(map.Index).MapDescription;
				if (mapDescription == null)
					return null;

				comReleaser.ManageLifetime(mapDescription);
				IPoint drawingCenter;
				IPoint upDirection;
				// Rotation values below 0.1 use the plain geographic pan. Any other value, and any
				// direction not listed in the switch, goes through the rotated path below.
				double rotation = mapDescription.MapRotation;
				// adjust direction per rotation
				if (rotation < 0.1)
				{
					// if there is no rotation, just use swift PAN
					switch (direction)
					{
						case DisplayDirection.Up:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.Up, screenPercentage);
						case DisplayDirection.UpRight:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.UpRight, screenPercentage);
						case DisplayDirection.UpLeft:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.UpLeft, screenPercentage);
						case DisplayDirection.Down:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.Down, screenPercentage);
						case DisplayDirection.DownRight:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.DownRight, screenPercentage);
						case DisplayDirection.DownLeft:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.DownLeft, screenPercentage);
						case DisplayDirection.Left:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.Left, screenPercentage);
						case DisplayDirection.Right:
							return MapPan(map, ESRI.ArcGIS.ADF.Web.GeographicDirection.Right, screenPercentage);
					}
				}
				// The same percentage-to-divisor conversion as in the unrotated pan.
				double panScale = 100 / screenPercentage;
				IClone clone = mapDescription.MapArea.Extent  as IClone;
				IEnvelope extent = clone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(clone);
				comReleaser.ManageLifetime(extent);
		
				// need to pan accordingly
				// this means we need to take a rotation matrix of the display directions
				// from the current map rotation value. 
				drawingCenter = ((IArea)(extent)).Centroid;
				upDirection = ((IArea)(extent)).Centroid;
				comReleaser.ManageLifetime(drawingCenter);
				comReleaser.ManageLifetime(upDirection);
				
				switch (direction)
				{
					case DisplayDirection.Up:
						upDirection.Y += extent.Height / panScale;
						break;
					case DisplayDirection.UpRight:
						upDirection.X += extent.Width / panScale;
						upDirection.Y += extent.Height / panScale;
						break;
					case DisplayDirection.UpLeft:
						upDirection.X -= extent.Width / panScale;
						upDirection.Y += extent.Height / panScale;
						break;
					case DisplayDirection.Down:
						upDirection.Y -= extent.Height / panScale;
						break;
					case DisplayDirection.DownRight:
						upDirection.X += extent.Width / panScale;
						upDirection.Y -= extent.Height / panScale;
						break;
					case DisplayDirection.DownLeft:
						upDirection.X -= extent.Width / panScale;
						upDirection.Y -= extent.Height / panScale;
						break;
					case DisplayDirection.Left:
						upDirection.X -= extent.Width / panScale;
						break;
					case DisplayDirection.Right:
						upDirection.X += extent.Width / panScale;
						break;
					default:
						break;
				}
				
				// rotate the pan line by the map rotation
				ILine line = m_context.CreateObject("esriGeometry.Line") as ILine;
				line.PutCoords(drawingCenter, upDirection);
				comReleaser.ManageLifetime(line);
				ITransform2D transformer = line as ITransform2D;
				// Rotating the vector about the center by the negated map rotation turns a screen
				// direction into a map direction. The rotated end point becomes the new center,
				// and the extent keeps its size.
				transformer.Rotate(drawingCenter, -rotation * System.Math.PI / 180.0);
				comReleaser.ManageLifetime(transformer);
				
				extent.CenterAt(line.ToPoint);				
				IMapExtent mapExtent = m_context.CreateObject("esriCarto.MapExtent") as IMapExtent;
				comReleaser.ManageLifetime(mapExtent);
				mapExtent.Extent = extent;
				mapDescription.MapArea = mapExtent as IMapArea;
				
				layoutImage = Refresh();
			}
			return layoutImage;
							
		}

		#endregion

		#region Toc output methods
		/// <summary>
		/// The display is sized to the frame's complete rectangle. The caller owns the returned
		/// object.
		/// </summary>
		private IImageDisplay getImageDisplay(LayoutImageDataFrameInfo map)
		{
			initImageDescription();

			IImageDisplay imgDisplay = m_context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
  
			imgDisplay.DeviceResolution = m_imageDescriptor.Dpi;
			imgDisplay.Height = map.CompleteLocationOnImage.Height;
			imgDisplay.Width = map.CompleteLocationOnImage.Width;
			return imgDisplay;
		}

		

		internal TocDataFrame[] getTocDataframe()
		{
			if (m_mapserver == null)
				return null;
			// Builds a single data frame named after the server object, in which every map becomes
			// one top-level group.
			TocDataFrame[] tocDataFrame = new TocDataFrame[1];
			tocDataFrame[0] = new TocDataFrame();
			tocDataFrame[0].Name  = this.ServerObject;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				for (int i = 0; i < m_mapserver.MapCount; i++)
				{
					//get map information
					IMapServerObjects mapServerObjects = m_mapserver as IMapServerObjects;
					string mapName = m_mapserver.get_MapName(i);
					IMap map = mapServerObjects.get_Map(mapName);
					double scale = map.MapScale;

					//get map description to see if layer is visible. There may be more performance
					//optimal ways of reading this information.
					IMapDescription mapDesc = null;
					int indexFound;
					// Looks for the frame by map name. When no frame matches, mapDesc stays null
					// and every top-level layer of that map is listed as invisible.
					for (indexFound = 0; indexFound < m_mapFrameDescriptions.Count; indexFound++)
					{
						mapDesc = m_mapFrameDescriptions.get_Element(indexFound).MapDescription;
						if (mapDesc.Name == mapName)
						{
							break;
						}
                        mapDesc = null;
					}
					
					//recursivley gathers the rest of the layerinfos for display on the toc
					//Create toclayer group for map
					TocLayer tocLayer = new TocLayer();
					tocLayer.Name = mapName;
					tocLayer.LayerName = mapName;
					// The group ID is the map's index as a string.
					tocLayer.ID = i.ToString();
					tocLayer.Visible = true;
					// The map itself is a fixed group whose visibility cannot be toggled in the
					// table of contents.
					tocLayer.AllowVisibilityChange = false;
					//Create legend info indexed by layerID
					MapServerLegendPatch legendPatch = getDefaultPatch();
					ImageType legendImageType = m_context.CreateObject("esriCarto.ImageType") as ImageType;
					legendImageType.Format = esriImageFormat.esriImageBMP;
					legendImageType.ReturnType = esriImageReturnType.esriImageReturnMimeData;
					IMapServerLegendInfos mapSVRLegendInfos = 
						m_mapserver.GetLegendInfo(mapName, null, legendPatch, legendImageType);
					IMapServerLegendInfo mapSVRLegendInfo = null;
					// Legend infos are keyed by layer ID. Hashtable.Add throws if an ID occurs
					// twice.
					Hashtable hashLegendInfos = new Hashtable(mapSVRLegendInfos.Count);
					for (int j = 0; j < mapSVRLegendInfos.Count; j++)
					{
						mapSVRLegendInfo = mapSVRLegendInfos.get_Element(j);
						hashLegendInfos.Add(mapSVRLegendInfo.LayerID, mapSVRLegendInfo);
					}

					IMapLayerInfos infos = m_mapserver.GetServerInfo(mapName).MapLayerInfos;
					IMapLayerInfo layerInfo = null;
					for (int j = 0; j < infos.Count; j++)
					{
						layerInfo = infos.get_Element(j);
						// A parent ID of -1 marks a top-level layer. Sub-layers are reached
						// through getTocItem's recursion.
						if (layerInfo.ParentLayerID == -1)
						{
							//find visibible property in map description
							bool visible = false;
							if (mapDesc != null)
							{
								ILayerDescriptions layerDescs;
								ILayerDescription layerDesc = null;
								layerDescs = mapDesc.LayerDescriptions;
								comReleaser.ManageLifetime(layerDescs);
								comReleaser.ManageLifetime(layerDesc);
								for (int k = 0; k < layerDescs.Count; k++)
								{
									layerDesc = layerDescs.get_Element(k);
									if (layerInfo.ID == layerDesc.ID)
									{
										visible = layerDesc.Visible;
										break;
									}
								}
							}
							TocLayer tocItem = getTocItem(layerInfo, infos, scale, hashLegendInfos, visible);
							tocLayer.AddTocLayer(tocItem);
						}
					}
					comReleaser.ManageLifetime(mapDesc);
					comReleaser.ManageLifetime(layerInfo);
					comReleaser.ManageLifetime(infos);
					comReleaser.ManageLifetime(mapSVRLegendInfos);
					comReleaser.ManageLifetime(mapSVRLegendInfo);
					comReleaser.ManageLifetime(map);
					comReleaser.ManageLifetime(mapServerObjects);
					tocDataFrame[0].Add(tocLayer);
				}
			}
			return tocDataFrame;
		}
		private TocLayer getTocItem(IMapLayerInfo layerInfo, IMapLayerInfos layerInfos, double mapScale, Hashtable hashLegendInfos, bool visible)
		{
			TocLayer tocItem = new TocLayer();
			using (ComReleaser comReleaser = new ComReleaser())
			{
				tocItem.ID= layerInfo.ID.ToString();
				tocItem.Name= layerInfo.Name;
				tocItem.LayerName = tocItem.Name;
				// A scale of 0 means no limit and is stored as NaN.
				tocItem.MinimumScale = (layerInfo.MinScale == 0) ? double.NaN : layerInfo.MinScale;
				tocItem.MaximumScale = (layerInfo.MaxScale == 0) ? double.NaN : layerInfo.MaxScale;
				tocItem.Visible= visible;

				// Leaf layers get legend symbols. Group layers only get child items.
				if ((layerInfo.SubLayers == null) || (layerInfo.SubLayers.Count == 0))
				{
					IMapServerLegendInfo legendInfo = null;
					IMapServerLegendGroups legendGroups = null;
					IMapServerLegendGroup legendGroup = null;
					IMapServerLegendClasses legendClasses = null;
					IMapServerLegendClass legendClass = null;
					IImageResult imageResult = null;

					//findLegendInfo from hashLegendInfos.
					legendInfo = hashLegendInfos[layerInfo.ID] as IMapServerLegendInfo;
					// A layer without legend info is returned without symbols.
					if (legendInfo == null)
						return tocItem;

					legendGroups = legendInfo.LegendGroups;
					for (int j = 0; j < legendGroups.Count; j++)
					{
						legendGroup = legendGroups.get_Element(j);
						TocSymbolGroup tocSymbolGroup = new TocSymbolGroup();
						tocSymbolGroup.Heading = legendGroup.Heading;
						legendClasses = legendGroup.Classes;
						if (legendClasses != null)
						{
							for (int k = 0; k < legendClasses.Count; k++)
							{
								legendClass = legendClasses.get_Element(k);
								imageResult = legendClass.SymbolImage;
								
								string descr = legendClass.Label;
								// When a label starts with "<", every "<" in it is removed, and
								// the same happens with ">" for a label that ends with it. For
								// example, "<all other values>" becomes "all other values".
								if (descr.StartsWith("<"))
									descr = descr.Replace("<","");
								if (descr.EndsWith(">"))
									descr = descr.Replace(">","");

								byte[] imageBytes = null;
								MimeData md = null;
								CartoImage ci = null;
								imageBytes = imageResult.MimeData;
								WebImageFormat webFormat = WebImageFormat.GIF;
								md = new MimeData(imageBytes, string.Format("image/{0}", webFormat.ToString().ToLower()));
								ci = new CartoImage(md);
								TocSymbol tocSymbol = new TocSymbol(
									descr,
									legendClass.Description,
									ci);
								// The symbol carries the layer's ID so it links back to its item.
								tocSymbol.ID = tocItem.ID;

								tocSymbolGroup.Add(tocSymbol);
							}
						}
						tocItem.AddTocSymbolGroup(tocSymbolGroup);
					}
					comReleaser.ManageLifetime(legendInfo);
					comReleaser.ManageLifetime(legendGroups);
					comReleaser.ManageLifetime(legendGroup);
					comReleaser.ManageLifetime(imageResult);
					comReleaser.ManageLifetime(legendClasses);
					comReleaser.ManageLifetime(legendClass);
				}
				else
				{
					IMapLayerInfo subLayerInfo = null;
					for (int i = 0; i < layerInfo.SubLayers.Count; i++)
					{
						subLayerInfo = layerInfos.get_Element(layerInfo.SubLayers.get_Element(i));
						if (subLayerInfo != null)
						{
							// Sub-layers are always listed as visible. Only top-level visibility
							// comes from the map description.
							TocLayer subItem = getTocItem(subLayerInfo, layerInfos, mapScale, hashLegendInfos, true);
							tocItem.AddTocLayer(subItem);
						}
					}
					comReleaser.ManageLifetime(subLayerInfo);
				}
			}
			return tocItem;
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Appliess the given map description to the server object. 
		/// <seealso cref="T:ESRI.ArcGIS.Carto.IMapServerObjects.ApplyMapDescription"/>
		/// </summary>
        /// <param name="pagelayout">The pagelayout defining the set of MapDescriptions to apply</param>
        /// <returns>Nothing.</returns>
		public void ApplyMapDescriptionToServer(LayoutImageDataFrameInfo pagelayout)
		{
			// Only non-pooled server objects accept this call.
			if(this.IsPooled)
			{
				throw new InvalidOperationException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionOperationNotValidForPoolObject"));
			}

			if (pagelayout == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionPageLayoutControl"));

			using (ComReleaser comReleaser = new ComReleaser())
			{
                initImageDescription();

				IImageDisplay imageDisplay = getImageDisplay(pagelayout);
				comReleaser.ManageLifetime(imageDisplay);
                IMapDescription mapDescription = m_mapFrameDescriptions.get_Element(pagelayout.Index).MapDescription;
				comReleaser.ManageLifetime(mapDescription);
		
				// calls the ApplyMapDescription Api Method
				IMapServerObjects serverObjects = (IMapServerObjects)m_mapserver;
				// Pushes this frame's description into the server object's map, using a display
				// sized to the frame's complete rectangle.
				serverObjects.ApplyMapDescription(mapDescription, imageDisplay);
			}
		}

	
        /// <summary>
		/// Appliess the given page description to the server object. 
		/// <seealso cref="T:ESRI.ArcGIS.Carto.IMapServerObjects.ApplyPageDescription"/>
		/// </summary>
        /// <param name="image">The LayoutImage defining the view to apply</param>
        /// <returns>Nothing.</returns>
		public void ApplyPageDescriptionToServer(LayoutImage image)
		{
			if(this.IsPooled)
			{
				throw new InvalidOperationException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionOperationNotValidForPoolObject"));
			}

			if (image == null)
				throw new ArgumentNullException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionImage"));

			using (ComReleaser comReleaser = new ComReleaser())
			{
				initImageDescription();

                IMapServerObjects serverObjects = (IMapServerObjects)m_mapserver;
				IPageLayout pageLayout = serverObjects.PageLayout;

				comReleaser.ManageLifetime(pageLayout);
				IActiveView activeView = pageLayout as IActiveView;

				comReleaser.ManageLifetime(activeView);

				IClone extentClone = m_pageDescription.Extent as IClone;
				comReleaser.ManageLifetime(extentClone);
				IEnvelope retExtent = extentClone.Clone() as IEnvelope;
				comReleaser.ManageLifetime(retExtent);

				// The layout's view extent is set first to a copy of the current page extent. Then
				// every frame in the image gets its own map description.
				activeView.Extent = retExtent;
				LayoutImageDataFrameInfo frameInfo;

				IMapDescription mapDesc = null;
				IImageDisplay imageDisplay = null;

				// per DataFrame - MXD
				for (int i = 0; image.Maps != null && i < image.Maps.Count; i++)
				{
					frameInfo = image.Maps[i];
					imageDisplay = getImageDisplay(frameInfo);
					mapDesc = m_mapFrameDescriptions.get_Element(frameInfo.Index).MapDescription;
					
					serverObjects.ApplyMapDescription(mapDesc, imageDisplay);
				}
				comReleaser.ManageLifetime(mapDesc);
				comReleaser.ManageLifetime(imageDisplay);
			}
		}

		/// <summary>
		/// Refreshes a map server object's map, layer, symbol, and dateset definitions, as well as refreshing the cache.
		/// </summary>
		public void RefreshServerObjects()
		{
			RefreshServerObjects(true);
		}

		/// <summary>
		/// Refreshes a map server object's map, layer, symbol, and dateset definitions, as well as refreshing the cache.
		/// </summary>
		/// <param name="updatePageDescription">Set this value to <code>false</code> if you wish to keep the same extent for the current page.</param> 
		public void RefreshServerObjects(bool updatePageDescription)
		{
			if(this.IsPooled)
			{
				throw new InvalidOperationException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionOperationNotValidForPoolObject"));
			}

			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapServerObjects serverObjects = (IMapServerObjects)m_mapserver;
				serverObjects.RefreshServerObjects();

				if (updatePageDescription)
				{
					// Replacing the page description with the server default drops the current
					// extent and layer visibility. The extent is then taken from the layout's
					// active view.
					m_mapserverLayout = m_mapserver as IMapServerLayout;
					m_pageDescription = m_mapserverLayout.DefaultPageDescription;
				
					IPageLayout pageLayout = serverObjects.PageLayout;
					comReleaser.ManageLifetime(pageLayout);
					IActiveView activeView = pageLayout as IActiveView;
					comReleaser.ManageLifetime(activeView);
					IClone cloneExtent = activeView.Extent as IClone;
					comReleaser.ManageLifetime(cloneExtent);
					IEnvelope returnExtent = cloneExtent.Clone() as IEnvelope;
					comReleaser.ManageLifetime(returnExtent);

					m_pageDescription.Extent = returnExtent;
				}

				// The changed flag is set whether or not the page description was replaced, and
				// refresh passes it to the control.
				m_pageChanged = true;
			}
		}
		#endregion

		#region Utility methods

		/// <summary>
		/// Copies a object using the fromContext to the server context.
		/// </summary>
		/// <param name="fromContext">The serverContext with the object.</param>
		/// <param name="obj">The object to copy.</param>
		/// <returns> A copied object.</returns>
		/// <remarks>
		/// objects that can be copied:
		/// <see cref="T:ESRI.ArcGIS.Carto.IMapDescription">IMapDescription</see>,
		/// <see cref="T:ESRI.ArcGIS.Carto.IPageDescription">IPageDescription</see>, 
		/// <see cref="T:ESRI.ArcGIS.Carto.IImageDisplay">IImageDisplay</see>. 
		/// </remarks>
		public object CopyObjectToServerContext(IServerContext fromContext, object obj)
		{
			return PageConverter.CopyToServerContext(obj, fromContext, m_context);
		}
		
		/// <summary>
		/// Sets the visibility of a layer at runtime.
		/// </summary>
		/// <param name="map">The name of the map that contains the layer.</param>
		/// <param name="layerID">The ID number of a layer in the given document.</param>
		/// <param name="visible">A <c>TRUE</c> value if the layer should be set 
		/// visible and a <c>FLASE</c> value if the layer should become invisible
		/// the next time the page is drawn.</param>
		public void SetLayerVisibility(string map, int layerID, bool visible)
		{
			using (ComReleaser comReleaser = new ComReleaser())
			{
				IMapDescription mapDesc = null;
				// The first frame with a matching map name wins. An unknown map or layer ID
				// changes nothing, but the page description is still saved.
				for (int i = 0; i < m_mapFrameDescriptions.Count; i++)
				{
					mapDesc = m_mapFrameDescriptions.get_Element(i).MapDescription ;
					if (mapDesc.Name == map)
					{
						break;
					}
                    mapDesc = null;
				}
				if (mapDesc != null)
				{
					ILayerDescriptions layerDescs = mapDesc.LayerDescriptions;
					ILayerDescription layerDesc = null;
					
					comReleaser.ManageLifetime(layerDescs);
					comReleaser.ManageLifetime(layerDesc);

					for (int i = 0; i < layerDescs.Count; i++)
					{
						layerDesc = layerDescs.get_Element(i);
						if(layerDesc.ID == layerID)
						{
							layerDesc.Visible = visible;
							break;
						}
					}
				}

				// Writing the page description back to the control means a WebPageLayout later
				// built from the control sees the change.
				setPageDescription();
				comReleaser.ManageLifetime(mapDesc);
			}
		}

		/// <summary>
		/// Releases a ServerContext for reuse
		/// </summary>
		public void ReleaseServerContext()
		{
			if(m_context != null) 
			{
				m_context.ReleaseContext();
			}

			if(this.StateManager != null)
			{
				// A state manager requires m_control, because the session key is built from the
				// control's host and server object.
				string myServerContextName = PageUtility.GetSessionServerContextName(m_control.Host,m_control.ServerObject);
				object serverContext = this.StateManager.Get(myServerContextName);
				if(serverContext != null) 
				{
					this.StateManager.Remove(myServerContextName);
				}
			}
			// m_context is always null afterwards, so anything that uses the context needs a new
			// instance.
			m_context = null;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Requires m_context, m_connection and m_serverObject to be set, which every constructor
		/// does before calling init.
		/// </summary>
		private void init(string pageDescription)
		{
			using (new ComReleaser())
			{
				m_mapserver = m_context.ServerObject as IMapServer;
				if (m_mapserver == null)
				{
					// A server object that is not a map server is rejected with an
					// ArgumentException that names it.
					throw new ArgumentException(
						string.Format(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionServerObjectIsNotMapServer"), m_serverObject),
						Layout.ResourceUtility.GetStringResource("PageLayoutExceptionServerObject"));
				}
				IMapServerObjects mapserverObjects = m_mapserver as IMapServerObjects;
				m_layout = mapserverObjects.PageLayout;

				m_mapserverLayout = m_mapserver as IMapServerLayout;
				// Null or empty means the server's default page description. Any other string is
				// XML produced by SaveObject and is loaded into this context.
				if (pageDescription == null || pageDescription == "")
				{
					m_pageDescription = m_mapserverLayout.DefaultPageDescription;
				}
				else
				{
					m_pageDescription = m_context.LoadObject(pageDescription) as IPageDescription;
				}

				// The full page extent always starts at 0,0 and spans the page's width and height
				// in page units.
				m_pageFullExtent = new Extent(0, 0, m_pageDescription.Width, m_pageDescription.Height);
				// Frame indexes stored in LayoutImageDataFrameInfo.Index refer to this collection.
				m_mapFrameDescriptions = m_pageDescription.MapFrames;
				
				// Pooling is decided last. It controls how contexts are released after each draw
				// and on Dispose, and it blocks the Apply and RefreshServerObjects methods.
				m_isPooled = m_connection.IsServerObjectPooled(m_serverObject, WebPageLayout.AGS_MAPSERVER_TYPE);		
			}
		}
		
		private void initImageDescription()
		{
			// The description is rebuilt only when there is no snapshot yet or when width, height
			// or Dpi differ from the snapshot. A change of ImageFormat on its own does not trigger
			// a rebuild.
			if (m_setImageDescriptor == null
				|| m_imageDescriptor.Width != m_setImageDescriptor.Width
				|| m_imageDescriptor.Height != m_setImageDescriptor.Height
				|| m_imageDescriptor.Dpi != m_setImageDescriptor.Dpi)
			{
				m_imageDescription = m_context.CreateObject("esriCarto.ImageDescription") as IImageDescription;
				// A rebuild also re-evaluates m_useMIMEData, so the value set through UseMIMEData
				// can be overridden here.
				checkMIMEOnly();
				m_imageDescription.Type = ToIImageType(m_imageDescriptor, m_context);
				m_imageDescription.Display = ToIImageDisplay(m_imageDescriptor, m_context);

				m_setImageDescriptor =
					new ImageDescriptor(m_imageDescriptor.ImageFormat, m_imageDescriptor.Width,
					m_imageDescriptor.Height) { Dpi = m_imageDescriptor.Dpi };
			}
		}

		/// <summary>
		/// Converts the given imageDescriptor to the wanted <see cref="T:ESRI.ArcGIS.Carto.IImageDisplay"/> size.
		/// </summary>
		/// <remarks>The result is created in the given context.
		/// </remarks>
		/// <param name="imageDescriptor">
		/// A <see cref="T:ESRI.ArcGIS.ADF.Web.ImageDescriptor"/> that defines the image.
		/// </param>
		/// <param name="context">
		/// The <see cref="T:ESRI.ArcGIS.Server.IServerContext"/> context that will be used to 
		/// create the <see cref="T:ESRI.ArcGIS.Carto.IImageDisplay"/> object.
		/// </param>
		/// <returns>
		/// The <see cref="T:ESRI.ArcGIS.Carto.IImageDisplay"/> from the given width, 
		/// height and dpi parameters.
		/// </returns>
		public IImageDisplay ToIImageDisplay(ImageDescriptor imageDescriptor, IServerContext context)
		{
			IImageDisplay imageDisplay = context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
			// A Dpi of 0 or less leaves the display's own resolution.
			if (imageDescriptor.Dpi>0)
			{
				imageDisplay.DeviceResolution = imageDescriptor.Dpi;
			}
			imageDisplay.Height = imageDescriptor.Height;
			imageDisplay.Width = imageDescriptor.Width;
			return imageDisplay;
		}

		/// <summary>
		/// Converts the given imageDescriptor to the wanted <see cref="T:ESRI.ArcGIS.Carto.IImageType"/>.
		/// </summary>
		/// <remarks>The result is created in the given context.
		/// </remarks>
		/// <param name="imageDescriptor">
		/// A <see cref="T:ESRI.ArcGIS.ADF.Web.ImageDescriptor"/> that defines the image.
		/// </param>
		/// <param name="context">
		/// The <see cref="T:ESRI.ArcGIS.Server.IServerContext"/> context that will be used to 
		/// create the <see cref="T:ESRI.ArcGIS.Carto.IImageType"/> object.
		/// </param>
		/// <returns>
		/// The <see cref="T:ESRI.ArcGIS.Carto.IImageType"/> converted from the given format 
		/// and retrieve mime data parameters.
		/// </returns>
		public IImageType ToIImageType(ImageDescriptor imageDescriptor, IServerContext context)
		{
			IImageType imageType = context.CreateObject("esriCarto.ImageType") as IImageType;
			imageType.Format = ToEsriImageFormat(imageDescriptor.ImageFormat);
			// The return type follows the descriptor's ReturnMimeData, not UseMIMEData.
			if (imageDescriptor.ReturnMimeData)
			{
				imageType.ReturnType = esriImageReturnType.esriImageReturnMimeData;
			}
			else
			{
				imageType.ReturnType = esriImageReturnType.esriImageReturnURL;
			}
			return imageType;
		}
		/// <summary>
		/// Converts the <see cref="T:ESRI.ArcGIS.ADF.Web.ImageFormat">ADF image format</see> into the
		/// <c>Carto.esriImageFormat</c> format.
		/// </summary>
		/// <param name="format">
		/// An <see cref="T:ESRI.ArcGIS.ADF.Web.ImageFormat">ADF image format</see> to convert.
		/// </param>
		/// <returns>
		/// The converted <c>Carto.esriImageFormat</c>.
		/// </returns>
		public esriImageFormat ToEsriImageFormat(ESRI.ArcGIS.ADF.Web.ImageFormat format)
		{
			// Formats that are not matched fall back to PNG. Note that eps maps to PS and gsd to
			// JPG.
			esriImageFormat esriFormat = esriImageFormat.esriImagePNG;
			switch (format)
			{
					
				case ESRI.ArcGIS.ADF.Web.ImageFormat.AI:
					esriFormat = esriImageFormat.esriImageAI;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.BMP:
					esriFormat = esriImageFormat.esriImageBMP;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.PS:
					esriFormat = esriImageFormat.esriImagePS;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.EMF:
					esriFormat = esriImageFormat.esriImageEMF;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.GIF:
					esriFormat = esriImageFormat.esriImageGIF;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.JPG:
					esriFormat = esriImageFormat.esriImageJPG;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.PDF:
					esriFormat = esriImageFormat.esriImagePDF;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.PNG:
					esriFormat = esriImageFormat.esriImagePNG;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.SVG:
					esriFormat = esriImageFormat.esriImageSVG;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.TIFF:
					esriFormat = esriImageFormat.esriImageTIFF;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.PNG24:
					esriFormat = esriImageFormat.esriImagePNG24;
					break;
				case ESRI.ArcGIS.ADF.Web.ImageFormat.PNG32:
					esriFormat = esriImageFormat.esriImagePNG32;
					break;
				default:
					esriFormat = esriImageFormat.esriImagePNG;
					break;
			}
			return esriFormat;
		}

		/// <summary>
		/// Converts the <c>IEnvelope</c> to a web geometry <c>Envelope</c>.
		/// </summary>
		/// <param name="geomEnvelope">
		/// A <c>IEnvelope</c> to convert.
		/// </param>
		/// <returns>
		/// The converted <c>Envelope</c>.
		/// </returns>
		public ESRI.ArcGIS.ADF.Web.Geometry.Envelope toWebGeometryEnvelope(IEnvelope geomEnvelope)
		{
			ESRI.ArcGIS.ADF.Web.Geometry.Envelope envelope = new ESRI.ArcGIS.ADF.Web.Geometry.Envelope(geomEnvelope.XMin, geomEnvelope.YMin, geomEnvelope.XMax, geomEnvelope.YMax);
			// Z bounds are copied along with X and Y.
			envelope.ZMin = geomEnvelope.ZMin;
			envelope.ZMax = geomEnvelope.ZMax;
			return envelope;
		}

		private string export(IImageType imageType)
		{
			string src = "";
			using (ComReleaser comReleaser = new ComReleaser())
			{
				// A separate description is used so the image description used for drawing is not
				// changed.
				IImageDescription imgDescription = m_context.CreateObject("esriCarto.ImageDescription") as IImageDescription;
				comReleaser.ManageLifetime(imgDescription);
				imgDescription.Type = imageType;
				IImageDisplay imgDisplay = m_context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
				comReleaser.ManageLifetime(imgDisplay);
				
				int dpi = ImageDescriptor.Dpi;
				imgDisplay.DeviceResolution = dpi;
				// The display is sized to the whole page at the descriptor's dpi. For example, a
				// page 8.5 x 11 at 96 dpi gives 816 x 1056 pixels.
				imgDisplay.Height = (int)System.Math.Round(m_pageFullExtent.Height * dpi, 0);
				imgDisplay.Width = (int)System.Math.Round(m_pageFullExtent.Width * dpi, 0);
			
				imgDescription.Display = imgDisplay;

				// A SaveObject/LoadObject round trip gives an independent copy, so setting the
				// full extent here leaves the current page extent untouched.
				string description = this.m_context.SaveObject((object)m_pageDescription);
				IPageDescription pageDescription= m_context.LoadObject(description) as IPageDescription;
				comReleaser.ManageLifetime(pageDescription);

				pageDescription.Extent = m_pageFullExtent.QueryEnvelope(m_context);

				ILayoutImage lyrImage  = m_mapserverLayout.ExportLayout(pageDescription, imgDescription);
				comReleaser.ManageLifetime(lyrImage);
				src = lyrImage.URL;
				// Like refresh, the export releases the context when it is done. For a non-pooled
				// object this sets m_context to null.
				if (m_context!= null && m_isPooled)
				{
					//release pooled objects
					m_context.ReleaseContext();
				}

				//release nonpooled front end objects
				if(m_context!= null && !this.m_isPooled)
				{
					ReleaseServerContext();
				}
			}
			return src;
		}
		private LayoutImage refresh(IEnvelope extent)
		{
			if (m_control != null)
                m_control.OnBeginRefreshWebPageLayout(new WebPageLayoutEventArgs(this));

			LayoutImage layoutImage = null;
			using (ComReleaser comReleaser = new ComReleaser())
			{
				if (extent != null)
				{
					// A non-null extent is first reshaped to the image's aspect ratio, which
					// rewrites the caller's envelope. A null extent redraws the current page
					// extent unchanged.
					adjustExtent(m_imageDescriptor.Height, m_imageDescriptor.Width, ref extent);
				}
				if (extent != null)
				{
					m_pageDescription.Extent = extent;
				}
				initImageDescription();
				this.addCopyrightText();
				ILayoutImage lyrImage  = m_mapserverLayout.ExportLayout(m_pageDescription, m_imageDescription);
				comReleaser.ManageLifetime(lyrImage);
				// The page extent is replaced by the extent the server actually drew. Later
				// device-to-page conversions and the saved page description then match the
				// returned image.
				m_pageDescription.Extent = lyrImage.Extent;


				string mimeType ;
				MimeData mimeData;
				string tempKey;
				int lastEndIndex;

				// In this branch the image bytes are kept in session under a new GUID key, and the
				// client gets a URL that fetches them again. This requires PageLayoutControl and
				// its Page.
				if (m_useMIMEData  && this.StateManager != null) 
				{
					//generate MIME stream to return to the client
					mimeType = "image/"+ Converter.ExtensionFromImageFormat(ImageDescriptor.ImageFormat);
					mimeData = new MimeData (lyrImage.MimeData, mimeType);
					m_cacheCount++;

					//generate the URL so the client can pull back the MIME stream
					string localHostUrl = PageLayoutControl.Page.Request.Url.AbsoluteUri;
					// Keeps everything up to and including the last "/" of the request URL, which
					// drops the page name so the MIME URL is relative to the page's folder.
					lastEndIndex = localHostUrl.LastIndexOf("/") + 1;
					localHostUrl = localHostUrl.Substring(0, lastEndIndex);

					// A fresh key for every draw gives each image its own session entry.
					tempKey = Guid.NewGuid().ToString();
					string urlString = localHostUrl + MimeData.GetMimeUrl(tempKey, WebPageLayout.MIME_CACHE_TIME_LIMIT, false, false);
					PageLayoutControl.Page.Session.Add(tempKey,mimeData);

					//create a layout image for this object which can then be applied to server objects for fast rendering of maps
					layoutImage = new LayoutImage(urlString, mimeData, tempKey);
					layoutImage.Extent = toWebGeometryEnvelope(lyrImage.Extent);
				}
				else if(this.StateManager != null && this.StateManager.IsSessionStateEnabled)
				{
					if(string.IsNullOrEmpty(this.PageLayoutControl.VirtualDirectory))
					{
						string exceptionMessage = Layout.ResourceUtility.GetStringResource("PageLayoutExceptionMakeSureOutputVirtualDirectorySet");
						throw new Exception(exceptionMessage);
					}

  					System.Drawing.Image image = null;
					
                    string basedir = Layout.Utility.MapPath(PageLayoutControl.VirtualDirectory);
					string fileName = Layout.Utility.GetTempFileName(basedir, string.Format(".{0}",Converter.ExtensionFromImageFormat(ImageDescriptor.ImageFormat)));
					if(fileName == null)
					{
						throw new NullReferenceException(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionCouldNotCreateTempFile"), null);
					}

					try
					{
						// Any failure while converting or saving raises an exception whose message
						// names the virtual directory and the Windows identity of the running
						// process.
						image = ESRI.ArcGIS.ADF.Converter.ToImage(lyrImage.MimeData);
						if (image!= null) 
						{
							image.Save(fileName, Converter.ToMicrosoftImageFormat(ImageDescriptor.ImageFormat));
						}
					}
					catch (Exception)
					{
						string message = string.Format(Layout.ResourceUtility.GetStringResource("PageLayoutExceptionErrorSavingToOutputDirectory"),this.PageLayoutControl.VirtualDirectory,WindowsIdentity.GetCurrent().Name);
						throw new Exception(message);
					}

					string fileOnlyName = System.IO.Path.GetFileName(fileName);
					string url = PageLayoutControl.Page.ResolveUrl(this.PageLayoutControl.VirtualDirectory);
					if(!url.EndsWith("/"))
						url += "/";
					url += fileOnlyName;
					layoutImage = new LayoutImage(url, null, null);
					layoutImage.Extent = toWebGeometryEnvelope(lyrImage.Extent);

					if(image != null)
					{
						image.Dispose();
						image = null;
					}
				}
				else
				{
					// With neither MIME data nor session state, the URL produced by the server is
					// returned as is.
					layoutImage = new LayoutImage(toWebGeometryEnvelope(lyrImage.Extent), lyrImage.URL);
				}

				IMapImages serverObjectMapImages = lyrImage.MapImages;
				comReleaser.ManageLifetime(serverObjectMapImages);
				IMapImage mapImage = null; 
				comReleaser.ManageLifetime(mapImage);

				LayoutImageDataFrameInfo frameInfo = null;
				IMapFrameDescription frameDesc = null;
				comReleaser.ManageLifetime(frameDesc);
				IEnvelope frameGeographicExtent  = null;
				comReleaser.ManageLifetime(frameGeographicExtent);

				double[] scalesArray = new double[serverObjectMapImages.Count];
				//iterate over each data frame map image ...
				for (int i = 0; i < serverObjectMapImages.Count; i++)
				{
					// image
					mapImage = serverObjectMapImages.get_Element(i);
					scalesArray[i] = mapImage.MapScale;
					// Map image i is paired with server map i by name, and that frame's scale is
					// stored at index i of scalesArray.
					string mapName = m_mapserver.get_MapName(i);
					int frameIndex = -1;

					// If no name matches, frameDesc is left holding the last element it checked.
					// That is why frameIndex, not frameDesc, decides whether the frame is used.
					for (int index = 0; index < m_mapFrameDescriptions.Count; index++)
					{
						// try to find match based on the name of the map
						// need to iterate over values in m_mapFrameDescription
						// because lyrImage.MapImages only returns visible data references
						frameDesc = m_mapFrameDescriptions.get_Element(index);
						
						if (frameDesc.MapDescription.Name == mapName)
						{
							frameIndex  = index;
							break;
						}
					}

					if (frameIndex	!= -1 && mapImage != null && frameDesc != null )
					{
						frameGeographicExtent = frameDesc.PageLocation;
						// only return map info for frames on the display
						if (!(frameGeographicExtent.XMin >= layoutImage.Extent.XMax ||
							frameGeographicExtent.XMax <= layoutImage.Extent.XMin ||
							frameGeographicExtent.YMin >= layoutImage.Extent.YMax ||
							frameGeographicExtent.YMax <= layoutImage.Extent.YMin)) 
						{
							int x1 = 0, x2= 0, y1 = 0, y2 = 0;
						// y grows downward on the image, so the frame's lower-left corner gives
						// the larger y (y1) and its upper-right corner the smaller y (y2). The
						// complete rectangle therefore starts at (x1, y2) and is y1 - y2 high. For
						// example, x1 = -20, x2 = 180, y2 = 10 and y1 = 110 give a rectangle at
						// (-20, 10) that is 200 wide and 100 high.
						FromPagePoint(m_pageDescription.Extent, m_imageDescription.Display, frameGeographicExtent.LowerLeft, out x1, out y1);
						FromPagePoint(m_pageDescription.Extent, m_imageDescription.Display, frameGeographicExtent.UpperRight, out x2, out y2);
							Rectangle completeLocationOfMapOnImage = new Rectangle(
								x1, y2, 
								x2 - x1,
								y1 - y2);

							// this code has to do with Map Server's ability to draw maps outside 
							// of the boundary of the image.  This is a special Map Server feature
							// to prevent rendering artifacts from blending near image boundaries.

							int imageLeft = ((x1<0) ?  0 : x1);
							int imageRight = ((x2 > m_imageDescriptor.Width) ? m_imageDescriptor.Width : x2);
							int imageTop = ((y2 < 0) ?  0: y2);
							int imageBottom = ((y1 > m_imageDescriptor.Height )?  m_imageDescriptor.Height : y1) ;

							Rectangle visibleLocationOfMapOnImage = new Rectangle(
								imageLeft, imageTop,
								imageRight - imageLeft,
								imageBottom - imageTop);

							
							Extent currentExtent = new Extent(frameDesc.MapDescription.MapArea.Extent);
							frameInfo = new LayoutImageDataFrameInfo(
								frameDesc.MapDescription.Name, 
								frameIndex,
								currentExtent.ToEnvelope(),
								visibleLocationOfMapOnImage, 
								completeLocationOfMapOnImage
								);


							ILongArray idArray = mapImage.VisibleLayers;
							
							comReleaser.ManageLifetime(idArray);
							// Copies the IDs of the layers that were drawn in this frame, in the
							// server's order.
							frameInfo.VisibleLayers = new int[idArray.Count];
							for (int j = 0; j < idArray.Count; j++)
							{
								frameInfo.VisibleLayers[j] = idArray.get_Element(j);
							}
							// Maps is created only when the first frame is added, so it stays null
							// when no frame overlaps the drawn extent.
							if (layoutImage.Maps == null)
							{
								layoutImage.Maps = new LayoutImageDataFrameInfoCollection();
							}
							layoutImage.Maps.Add(frameInfo);
						}
					}
				}

				// The control receives the image, the changed flag, the per-frame scales and the
				// serialized page description.
				if (PageLayoutControl != null)
				{
					PageLayoutControl.LayoutImage = layoutImage;
                    PageLayoutControl.pageChanged = m_pageChanged;
					PageLayoutControl.MapScales = scalesArray;
					setPageDescription();
				}
			}
			// After every draw, a pooled context gets ReleaseContext. A non-pooled one goes
			// through ReleaseServerContext, which also sets m_context to null. The end event fires
			// after this.
			if (m_context!= null && m_isPooled)
			{
				//release pooled objects
				m_context.ReleaseContext();
			}

			//release nonpooled front end objects
			if(m_context!= null && !this.m_isPooled)
			{
				ReleaseServerContext();
			}

			if (m_control != null)
				m_control.OnEndRefreshWebPageLayout(new WebPageLayoutEventArgs(this));

			return layoutImage;
		}

		private void setPageDescription()
		{
			if (PageLayoutControl != null)
			{
				// The saved XML is what the control-based constructor loads again.
				string pageDescription = this.m_context.SaveObject((object)this.m_pageDescription);
				this.m_control.PageDescription = pageDescription;
			}
		}

		internal void addCopyrightText()
		{
		}

		/// <summary>
		/// changes maps a map name to a Hashtable that maps layer ID to a bool visibility.
		/// </summary>
		internal void setLayerVisibility(Hashtable changes) 
		{
			using (ComReleaser comReleaser = new ComReleaser())
			{
				Hashtable ht;
				IMapDescription mapDesc = null;
				ILayerDescriptions layerDescs = null;
				ILayerDescription layerDesc = null;
				int changeCount;
				int counter;

				int changesTotal = changes.Count;
				int changesFound = 0;

				for (int i = 0; i < m_mapFrameDescriptions.Count; i++)
				{
					mapDesc = m_mapFrameDescriptions.get_Element(i).MapDescription;
					if (changes[mapDesc.Name] != null)
					{
						ht = changes[mapDesc.Name] as Hashtable;
						layerDescs = mapDesc.LayerDescriptions;
						changeCount = ht.Count;
						counter = 0;
						for (int j = 0; j < layerDescs.Count; j++)
						{
							layerDesc = layerDescs.get_Element(j);
							// Keys must be boxed ints, because a key of "3" does not match layer
							// ID 3. Values must be bool, or the cast throws.
							object visibleValue = ht[layerDesc.ID];
							if(visibleValue != null)
							{
								layerDesc.Visible = (bool)visibleValue;
								counter ++;
								// The layer scan stops once every listed ID has been applied. IDs
								// that are not present leave the counter short, so the whole list
								// is scanned.
								if (counter == changeCount)
									break;
							}
						}
						changesFound ++;
						// The frame scan stops once every map named in changes has been handled.
						if (changesFound == changesTotal)
							break;
					}
				}
				// Saves the changed visibility into the control's page description.
				setPageDescription();	
				comReleaser.ManageLifetime(mapDesc);
				comReleaser.ManageLifetime(layerDescs);
				comReleaser.ManageLifetime(layerDesc);
			}
		}
		private void adjustExtent(int imageHeight, int imageWidth, ref IEnvelope extentToAdjust)
		{		
			double startHeight = imageHeight;
			double startWidth = imageWidth;
			double xOffset = 0;
			double yOffset = 0;
			double sides;
		
			// Widens the extent, never narrows it, so that its width-to-height ratio matches the
			// image's while the center stays put. sides is map units per pixel. For example, a 200
			// x 100 image with a 100 x 100 extent takes the second branch: sides = 100 / 100 = 1,
			// startWidth = 100 and xOffset = (200 - 100) / 2 = 50, so X grows by 50 on each side
			// to a width of 200. This branch handles an extent that is relatively wider than the
			// image, so the height grows instead.
			if ((imageWidth / (double)imageHeight) < (extentToAdjust.Width / extentToAdjust.Height))
			{
				sides = extentToAdjust.Width / startWidth;
				startHeight = extentToAdjust.Height / sides;
				yOffset = (imageHeight - startHeight)/2;
			} 
			else if ((imageWidth / (double)imageHeight) > (extentToAdjust.Width / extentToAdjust.Height))
			{
				sides = extentToAdjust.Height / startHeight;
				startWidth = extentToAdjust.Width / sides;
				xOffset = (imageWidth - startWidth)/2;
			}
			else
			{
				sides = extentToAdjust.Height / startHeight;
			}

			// The offsets are in pixels. Multiplying them by sides turns them into map units, so
			// each side moves outward by half the missing size.
			double xMin = extentToAdjust.XMin - (xOffset * sides);
			double xMax = extentToAdjust.XMax + (xOffset * sides);
			//invert for display Y is top down
			double yMax = extentToAdjust.YMin - (yOffset * sides);
			double yMin = extentToAdjust.YMax + (yOffset * sides);
			// yMax holds the new lower Y bound and yMin the new upper one. PutCoords takes xmin,
			// ymin, xmax, ymax, so the envelope passed in by reference is rewritten in place.
			extentToAdjust.PutCoords(xMin, yMax, xMax, yMin);
		}

		/// <summary>
		/// Uses the same arithmetic as adjustExtent but returns a new Extent and leaves the
		/// argument unchanged.
		/// </summary>
		private Extent getAdjustedExtent(int imageHeight, int imageWidth, Extent extentToAdjust)
		{		
			double startHeight = imageHeight;
			double startWidth = imageWidth;
			double xOffset = 0;
			double yOffset = 0;
			double sides;
				
			if ((imageWidth / (double)imageHeight) < (extentToAdjust.Width / extentToAdjust.Height))
			{
				sides = extentToAdjust.Width / startWidth;
				startHeight = extentToAdjust.Height / sides;
				yOffset = (imageHeight - startHeight)/2;
			} 
			else if ((imageWidth / (double)imageHeight) > (extentToAdjust.Width / extentToAdjust.Height))
			{
				sides = extentToAdjust.Height / startHeight;
				startWidth = extentToAdjust.Width / sides;
				xOffset = (imageWidth - startWidth)/2;
			}
			else
			{
				sides = extentToAdjust.Height / startHeight;
			}

			double xMin = extentToAdjust.XMin - (xOffset * sides);
			double xMax = extentToAdjust.XMax + (xOffset * sides);
			//invert for display Y is top down
			double yMax = extentToAdjust.YMin - (yOffset * sides);
			double yMin = extentToAdjust.YMax + (yOffset * sides);

			Extent newExtent = new Extent(xMin, yMax, xMax, yMin);
			return newExtent;
		}
		
		private MapServerLegendPatch getDefaultPatch() 
		{
			MapServerLegendPatch patch = null;
			double patchWidth = 10d;
			double patchHeight = 10d;
				
			// Only the patch size is set. The area and line patch shapes are left null.
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(10, 10);
			bmp.Dispose();
			bmp = null;
			patch = m_context.CreateObject("esriCarto.MapServerLegendPatch")as MapServerLegendPatch;
			patch.PatchHeight = patchHeight;
			patch.PatchWidth = patchWidth;
			IAreaPatch areaPatch = m_context.CreateObject("esriCarto.AreaPatch") as IAreaPatch;
			patch.AreaPatch = null;
			patch.LinePatch = null;
			return patch;
		}
						
		#endregion
	}
}
