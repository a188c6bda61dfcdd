/*
 * Hosts a ServicesBrowser inside the DataSourceDiscoveryDialog panel and connects it to the stored
 * server connection configuration. CreateChildControls builds the browser, gives it the configured
 * data sources, copies this control's filter settings into it and subscribes to its events. Adding
 * or removing a data source writes the change to the configuration under impersonation, then
 * raises this control's matching event. Picking, cancelling and filtering are passed straight
 * through to this control's own subscribers. On full page loads, OnPreRender sends the client IDs
 * of the popup extender and the browser to client script.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using ESRI.ArcGIS.Manager.Framework;
using AjaxControlToolkit;
using System.Web.Security;
using System.Web.Profile;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;

public class Manager_Framework_DataSourceDiscovery : UserControl
{
    protected DefaultProfile Profile
    {
        // The hard cast throws InvalidCastException if the current profile is not a
        // DefaultProfile.
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    public delegate void DataSource_OnAdd(CompositeControl sender, DataSourceInfo dsi);
    public delegate void DataSource_OnRemove(CompositeControl sender, DataSourceInfo dsi);
    public delegate void DataSource_OnServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo);
    public delegate void DataSource_OnServicePickCancelled(CompositeControl sender, EventArgs args);
    /// <summary>
    /// The root node is passed by ref, so a handler can replace the whole tree and not only edit
    /// its nodes.
    /// </summary>
    public delegate void DataSource_OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root);

    /// <summary>
    /// DataSourceAdd Event.  Raised when user adds a DataSource.
    /// </summary>
    public event DataSource_OnAdd DataSourceAdd;
    /// <summary>
    /// DataSourceRemove Event.  Raised when user removes a DataSource.
    /// </summary>
    public event DataSource_OnRemove DataSourceRemove;

    /// <summary>
    /// ServicePicked Event.  Raised when user selects a service resource, and
    /// not when they are selecting a datasource in which C# code is linked to handle the OK
    /// click.  This is client side JavaScript specific.   
    /// </summary>
    public event DataSource_OnServicePicked ServicePicked;

    /// <summary>
    /// ServicePickCancelled Event.  Raised when user cancels the service selection.
    /// </summary>
    public event DataSource_OnServicePickCancelled ServicePickCancelled;

    public event DataSource_OnFilterServices FilterServices;

    /// <summary>
    /// Stays null until CreateChildControls runs; OnPreRender reads its ClientID, so it depends on
    /// the child controls being created first.
    /// </summary>
    ServicesBrowser servicesBrowser = null;

    #region Public Properties
    /// <summary>
    /// only show ArcGIS Server DataSources.
    /// </summary>
    bool _ArcGISServerOnly = false;
    /// <summary>
    /// This and the other filter properties are copied into the browser only inside
    /// CreateChildControls, so changing them after the child controls exist does not reach the
    /// browser.
    /// </summary>
    public bool ArcGISServerOnly
    {
        set
        {
            _ArcGISServerOnly = value;
        }
        get
        {
            return _ArcGISServerOnly;
        }
    }

    /// <summary>
    /// only show ArcGIS Server DataSources over the Internet.
    /// </summary>
    bool _ArcGISServerInternetOnly = false;
    public bool ArcGISServerInternetOnly
    {
        set
        {
            _ArcGISServerInternetOnly = value;
        }
        get
        {
            return _ArcGISServerInternetOnly;
        }
    }

    /// <summary>
    /// Include OGC WMS DataSources
    /// </summary>
    bool _Include_OGC_WMS_DataSources = true;
    public bool Include_OGC_WMS_DataSources
    {
        set
        {
            _Include_OGC_WMS_DataSources = value;
        }
        get
        {
            return _Include_OGC_WMS_DataSources;
        }
    }

    /// <summary>
    /// get/set the Resource Types to restrict the visible browser nodes.
    /// </summary>
    ResourceType[] _ResourceTypes = new ResourceType[3] { ResourceType.Any, ResourceType.MapResource, ResourceType.ImageResource };
    /// <summary>
    /// Defaults to Any, MapResource and ImageResource; the same array reference is passed on to the
    /// browser, not a copy.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public ResourceType[] ResourceTypes
    {
        set
        {
            _ResourceTypes = value;
        }
        get
        {
            return _ResourceTypes;
        }
    }

    /// <summary>
    /// The default title comes from the AvailableServicesPrompt resource string.
    /// </summary>
    string _titleText = Resources.ManagerResources.AvailableServicesPrompt;
    public string TitleText
    {
        get
        {
            return _titleText;
        }
        set
        {
            _titleText = value;
        }
    }

    #endregion

    protected ScriptManagerProxy ScriptManagerProxy1;
    protected System.Web.UI.WebControls.Panel DataSourceDiscoveryDialog;
    protected System.Web.UI.WebControls.Button btnLaunchDatasourceModalPopup;
    protected ModalPopupExtender LaunchDatasourceModalPopupExtender;

    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // Clearing first means a second call to CreateChildControls does not leave two browsers
        // with the same ID in the panel.
        DataSourceDiscoveryDialog.Controls.Clear();

        servicesBrowser = new ServicesBrowser();
        // The data source list is read again from the configuration each time the child controls
        // are built, so it reflects earlier adds and removes.
        servicesBrowser.DataSources = ServerConnectionInfoConfiguration.GetDataSources();
        servicesBrowser.ArcGISServerOnly = this.ArcGISServerOnly;
        servicesBrowser.ArcGISServerInternetOnly = this.ArcGISServerInternetOnly;
        servicesBrowser.Include_OGC_WMS_DataSources = this.Include_OGC_WMS_DataSources;
        servicesBrowser.ResourceTypes = this.ResourceTypes;
        servicesBrowser.TitleText = this.TitleText;
        // A fixed ID keeps the browser's ClientID stable across postbacks, which the startup
        // script depends on.
        servicesBrowser.ID = "ServicesBrowser";
        servicesBrowser.DataSourceAdd += new ServicesBrowser.OnDataSourceAdd(OnControlDataSourceAdd);
        servicesBrowser.DataSourceRemove += new ServicesBrowser.OnDataSourceRemove(OnControlDataSourceRemove);
        servicesBrowser.ServicePickCancelled += new ServicesBrowser.OnServicePickCancelled(OnControlServicePickCancelled);
        servicesBrowser.ServicePicked += new ServicesBrowser.OnServicePicked(OnControlServicePicked);
        servicesBrowser.FilterServices += new ServicesBrowser.OnFilterServices(OnFilterServices);
        servicesBrowser.DataSourceListReset += new ServicesBrowser.OnDataSourceListReset(OnDataSourceListReset);
        DataSourceDiscoveryDialog.Controls.Add(servicesBrowser);
    }

    protected override void OnPreRender(EventArgs e)
    {
        // On async postbacks the script is skipped, since the client variables were already set on
        // the full page load; GetCurrent returns null when the page has no ScriptManager.
        if (!ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
        {
            // Sets the global client variables ModalExtenderID and ServicesBrowserID, which client
            // script uses to find the popup and the browser.
            string startupScript = string.Format
                        ( @"ModalExtenderID = '{0}';
                                        ServicesBrowserID = '{1}';", this.LaunchDatasourceModalPopupExtender.ClientID, servicesBrowser.ClientID);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "_startup", startupScript, true);
        }
    }

    /// <summary>
    /// With no subscribers the root reference comes back unchanged, so the browser keeps its
    /// unfiltered tree.
    /// </summary>
    void OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root)
    {
        if (FilterServices != null)
            FilterServices(sender, ref root);
    }

    void OnControlServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo)
    {
        if (ServicePicked != null)
            ServicePicked(sender, resourceInfo, resourceName, dataSourceInfo);
    }

    void OnControlServicePickCancelled(CompositeControl sender, EventArgs args)
    {
        // Outward subscribers always get EventArgs.Empty, whatever args the browser passed in.
        if (ServicePickCancelled != null)
            ServicePickCancelled(sender, EventArgs.Empty);
    }

    void OnControlDataSourceRemove(CompositeControl sender, DataSourceInfo dsi)
    {
        // The configuration write runs under impersonation, and the finally block undoes it even
        // if the write throws; in that case the exception propagates and DataSourceRemove is not
        // raised.
        WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
        impersonation.Impersonate();
        try
        {
            ServerConnectionInfoConfiguration.RemoveDataSource(dsi);
        }
        finally
        {
            impersonation.UndoImpersonation();
        }
        if (DataSourceRemove != null)
            DataSourceRemove(sender, dsi);
    }

    void OnControlDataSourceAdd(CompositeControl sender, DataSourceInfo dsi)
    {
        WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
        impersonation.Impersonate();
        try
        {
            ServerConnectionInfoConfiguration.AddNewDataSource(dsi);
        }
        finally
        {
            impersonation.UndoImpersonation();
        }

        // DataSourceAdd is raised only after AddNewDataSource has returned, so subscribers see the
        // source already saved.
        if (DataSourceAdd != null)
            DataSourceAdd(sender, dsi);
    }

    void OnDataSourceListReset(CompositeControl sender, out DataSourceInfoCollection args)
    {
        // Answers the browser's reset request with a fresh list from the configuration, including
        // changes made by the add and remove handlers above.
        args = ServerConnectionInfoConfiguration.GetDataSources();
    }
}
