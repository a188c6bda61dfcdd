using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// The model of the map page of a web application: the web controls on it, with the
	/// properties that were set on each, and the tasks of its task manager.
	/// </summary>
	[Serializable]
	public class ADFWebPage
	{
		private ControlPropertiesCollection _setProperties = new ControlPropertiesCollection();
		private List<MapResourceManager> _mapResourceManagers = new List<MapResourceManager>();
		private List<TaskInfo> _taskInfos = new List<TaskInfo>();
		private List<HoverExpandExtender> _hoverExpandExtenders = new List<HoverExpandExtender>();
		private List<DockExtender> _dockExtenders = new List<DockExtender>();

		/// <summary>
		/// The properties set on the page's controls.
		/// </summary>
		public ControlPropertiesCollection SetProperties
		{
			get { return _setProperties; }
		}

		/// <summary>The map.</summary>
		public Map Map { get; set; }

		/// <summary>The name of the map's primary resource.</summary>
		public string PrimaryMapResource { get; set; }

		/// <summary>The extent the map opens at.</summary>
		public Envelope MapInitialExtent { get; set; }

		/// <summary>The extent of the full-extent command.</summary>
		public Envelope MapFullExtent { get; set; }

		/// <summary>The magnifier.</summary>
		public Magnifier Magnifier { get; set; }

		/// <summary>The map tips.</summary>
		public MapTips MapTips { get; set; }

		/// <summary>The overview map.</summary>
		public OverviewMap OverviewMap { get; set; }

		/// <summary>The scale bar.</summary>
		public ScaleBar ScaleBar { get; set; }

		/// <summary>The table of contents.</summary>
		public Toc Toc { get; set; }

		/// <summary>The zoom level control.</summary>
		public ZoomLevel ZoomLevel { get; set; }

		/// <summary>The copyright text.</summary>
		public MapCopyrightText MapCopyrightText { get; set; }

		/// <summary>The zoom-to-scale control.</summary>
		public ZoomToScale ZoomToScale { get; set; }

		/// <summary>The label with the page's title.</summary>
		public Label PageTitle { get; set; }

		/// <summary>The navigation control.</summary>
		public Navigation Navigation { get; set; }

		/// <summary>The toolbar.</summary>
		public Toolbar Toolbar { get; set; }

		/// <summary>The task manager.</summary>
		public TaskManager TaskManager { get; set; }

		/// <summary>The task results.</summary>
		public TaskResults TaskResults { get; set; }

		/// <summary>The geocode resource manager.</summary>
		public GeocodeResourceManager GeocodeResourceManager { get; set; }

		/// <summary>The geoprocessing resource manager.</summary>
		public GeoprocessingResourceManager GeoprocessingResourceManager { get; set; }

		/// <summary>The menu of the links of the page's title bar.</summary>
		public Menu WebMapAppLinksMenu { get; set; }

		/// <summary>
		/// Whether the map resource managers keep the layer information of their resources in the
		/// application state for a time.
		/// </summary>
		public bool IsCacheTimeOutEnabled { get; set; }

		/// <summary>The map resource managers, the map's own first.</summary>
		public List<MapResourceManager> MapResourceManagers
		{
			get { return _mapResourceManagers; }
			set { _mapResourceManagers = value; }
		}

		/// <summary>The tasks of the task manager.</summary>
		public List<TaskInfo> TaskInfos
		{
			get { return _taskInfos; }
			set { _taskInfos = value; }
		}

		/// <summary>The hover expand extenders.</summary>
		public List<HoverExpandExtender> HoverExpandExtenders
		{
			get { return _hoverExpandExtenders; }
			set { _hoverExpandExtenders = value; }
		}

		/// <summary>The dock extenders.</summary>
		public List<DockExtender> DockExtenders
		{
			get { return _dockExtenders; }
			set { _dockExtenders = value; }
		}

		/// <summary>
		/// Every resource item of the map, geocode and geoprocessing resource managers.
		/// </summary>
		public IEnumerable<GISResourceItem> GetResourceItemsEnumerator()
		{
			foreach (MapResourceManager manager in MapResourceManagers)
			{
				if (manager != null)
					foreach (GISResourceItem item in manager.ResourceItems)
						yield return item;
			}
			if (GeocodeResourceManager != null)
				foreach (GISResourceItem item in GeocodeResourceManager.ResourceItems)
					yield return item;
			if (GeoprocessingResourceManager != null)
				foreach (GISResourceItem item in GeoprocessingResourceManager.ResourceItems)
					yield return item;
		}

		/// <summary>
		/// The page's map, resource managers and task results in one collection, for the
		/// configurators of its tasks.
		/// </summary>
		public System.Web.UI.ControlCollection GetADFControlsCollection()
		{
			System.Web.UI.ControlCollection controls = new System.Web.UI.ControlCollection(new System.Web.UI.Control());
			foreach (System.Web.UI.Control control in new System.Web.UI.Control[] { Map, GeocodeResourceManager, GeoprocessingResourceManager, TaskResults })
				if (control != null)
					controls.Add(control);
			foreach (MapResourceManager manager in MapResourceManagers)
				if (manager != null)
					controls.Add(manager);
			return controls;
		}

		/// <summary>
		/// True when a task of the page uses the user control at the given site-relative path.
		/// </summary>
		public bool IsTaskControlInUse(string taskControlSiteRelativePath)
		{
			foreach (TaskInfo task in TaskInfos)
			{
				if (!String.IsNullOrEmpty(task.TaskControl) &&
					string.Compare(task.GenerateTaskControlRelativePath(ESRI.ArcGIS.Manager.Framework.AppSettings.UserControlTasksDestinationPath), taskControlSiteRelativePath, true) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when every task of the page can make its task control; else the titles of those
		/// that cannot, as an HTML list.
		/// </summary>
		public bool AreTaskConfigurationsValid(out string errorMessagesHtml)
		{
			StringBuilder errors = new StringBuilder();
			foreach (TaskInfo task in TaskInfos)
			{
				bool valid;
				try { valid = task.CreateTaskControl() != null; }
				catch (Exception) { valid = false; }
				if (!valid)
					errors.AppendFormat("<li>{0}</li>", HttpUtility.HtmlEncode(String.IsNullOrEmpty(task.Title) ? task.Name : task.Title));
			}
			errorMessagesHtml = errors.Length == 0 ? string.Empty : String.Format("<ul>{0}</ul>", errors);
			return errors.Length == 0;
		}

		/// <summary>
		/// Removes what the page's map and resource managers keep in the session, under keys that
		/// begin with their IDs.
		/// </summary>
		public void ClearStateFromSession()
		{
			HttpContext context = HttpContext.Current;
			if (context == null || context.Session == null)
				return;
			List<string> ids = new List<string>();
			if (Map != null && !String.IsNullOrEmpty(Map.ID))
				ids.Add(Map.ID);
			foreach (MapResourceManager manager in MapResourceManagers)
				if (manager != null && !String.IsNullOrEmpty(manager.ID))
					ids.Add(manager.ID);
			List<string> keys = new List<string>();
			foreach (string key in context.Session.Keys)
				foreach (string id in ids)
					if (key.StartsWith(id, StringComparison.OrdinalIgnoreCase))
						keys.Add(key);
			foreach (string key in keys)
				context.Session.Remove(key);
		}
	}
}
