using System;
using System.Collections;
using System.Web;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// What the wizard of a web application holds between its steps, kept in the session: the
	/// model of the application, whether it is new, and the steps' own values.
	/// </summary>
	[Serializable]
	public class WizardState
	{
		private const string SessionKey = "ApplicationManager.WizardState";

		private ADFWebApplication _applicationModel = new ADFWebApplication();
		private WizardMode _wizardMode = WizardMode.New;
		private Hashtable _tempSettings = new Hashtable();

		/// <summary>
		/// The state of the session's wizard, made when there is none.
		/// </summary>
		public static WizardState Current
		{
			get
			{
				HttpContext context = HttpContext.Current;
				WizardState state = context.Session[SessionKey] as WizardState;
				if (state == null)
				{
					state = new WizardState();
					context.Session[SessionKey] = state;
				}
				return state;
			}
		}

		/// <summary>
		/// Drops the session's wizard state.
		/// </summary>
		public static void Clear()
		{
			HttpContext.Current.Session.Remove(SessionKey);
		}

		/// <summary>The model of the application.</summary>
		public ADFWebApplication ApplicationModel
		{
			get { return _applicationModel; }
			set { _applicationModel = value; }
		}

		/// <summary>Whether the wizard makes a new application or edits one.</summary>
		public WizardMode WizardMode
		{
			get { return _wizardMode; }
			set { _wizardMode = value; }
		}

		/// <summary>Values that the steps keep for themselves.</summary>
		public Hashtable TempSettings
		{
			get { return _tempSettings; }
		}

		/// <summary>
		/// Loads the model from an application's folder, with its title.
		/// </summary>
		public void LoadFromPhysicalPath(string physicalPath, Site site)
		{
			ADFWebApplication model = new ADFWebApplication(physicalPath);
			model.Website = site;
			model.LoadWebApplicationFromPhysicalPath();
			model.LoadBrowserTitleForWebApp();
			_applicationModel = model;
		}

		/// <summary>
		/// Runs the queued actions on an application's folder and saves the model into it.
		/// </summary>
		public void SaveToPhysicalPath(string physicalPath)
		{
			_applicationModel.WebsitePhysicalPath = physicalPath;
			_applicationModel.Website.PhysicalPath = physicalPath;
			_applicationModel.PerformWebsiteHousekeeping();
			_applicationModel.SaveToPhysicalPath();
		}

		/// <summary>
		/// True when the application uses resources of a local server connection.
		/// </summary>
		public bool HasArcGISLocalDatasources()
		{
			return _applicationModel.HasArcGISLocalDatasources();
		}

		/// <summary>
		/// Sets the identity that the application runs under.
		/// </summary>
		public void ChangeWebApplicationIdentity(FIPSCompliantIdentity identity)
		{
			_applicationModel.WebApplicationIdentity = identity;
		}
	}
}
