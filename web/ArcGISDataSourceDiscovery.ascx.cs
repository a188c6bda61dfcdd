/*
 * Hosts a services browser inside a dialog panel, pops it up with a modal extender, and relays the
 * browser's events to this control's own subscribers. CreateChildControls clears the panel and
 * builds the browser, loads its data sources from server connection configuration, and wires its
 * six events to private handlers. The add and remove handlers first write the change to
 * configuration under impersonation, then re-raise the event. The list-reset handler reloads the
 * list from the same configuration. OnPreRender publishes the client IDs of the extender and the
 * browser to page script, so it depends on the browser created earlier.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;

using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.Manager.Framework.Controls;
using ESRI.ArcGIS.Manager.Framework.HelperClasses;
using System.Resources;
using ESRI.ArcGIS.ADF.Web.DataSources;
using AjaxControlToolkit;
using ASP;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;


public class ArcGISDataSourceDiscovery : System.Web.UI.UserControl
{
    protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
    protected System.Web.UI.WebControls.Panel DataSourceDiscoveryDialog;
    protected System.Web.UI.WebControls.Button btnLaunchDatasourceModalPopup;
    protected AjaxControlToolkit.ModalPopupExtender LaunchDatasourceModalPopupExtender;

    /// <summary>
    /// The cast throws InvalidCastException if the context profile is not a DefaultProfile.
    /// </summary>
    new protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    new protected global_asax ApplicationInstance
    {
        get
        {
            return (global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Stays null until CreateChildControls runs, and OnPreRender reads its ClientID.
    /// </summary>
    ArcGISServerServicesBrowser servicesBrowser = null;

    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        // initialize the arc gis server services browser
        DataSourceDiscoveryDialog.Controls.Clear();
        servicesBrowser = new ArcGISServerServicesBrowser();

        // get the data sources and populate the browser
        servicesBrowser.DataSources = ServerConnectionInfoConfiguration.GetDataSources();
        // TitleText is copied once here, so a value set after the child controls are built does
        // not reach the browser.
        servicesBrowser.TitleText = TitleText;
        // The fixed ID gives the browser a predictable ClientID, which is written into the startup
        // script.
        servicesBrowser.ID = "ArcGISServerServicesBrowser";
        servicesBrowser.DataSourceAdd += new ArcGISServerServicesBrowser.OnDataSourceAdd(OnControlDataSourceAdd);
        servicesBrowser.DataSourceRemove += new ArcGISServerServicesBrowser.OnDataSourceRemove(OnControlDataSourceRemove);
        servicesBrowser.ServicePickCancelled += new ArcGISServerServicesBrowser.OnServicePickCancelled(OnControlServicePickCancelled);
        servicesBrowser.ServicePicked += new ArcGISServerServicesBrowser.OnServicePicked(OnControlServicePicked);
        servicesBrowser.FilterServices += new ArcGISServerServicesBrowser.OnFilterServices(OnFilterServices);
        servicesBrowser.DataSourceListReset += new ArcGISServerServicesBrowser.OnDataSourceListReset(OnDataSourceListReset);
        DataSourceDiscoveryDialog.Controls.Add(servicesBrowser);
    }

    /// <summary>
    /// Defaults to the resource prompt until a caller sets TitleText.
    /// </summary>
    private string _titleText = Resources.ManagerResources.AvailableServicesPrompt;
    public string TitleText
    {
        get { return _titleText; }
        set { _titleText = value; }
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Setup JavaScript variable references to ModalPopupExtender so that it's visibility can be controlled from client-side

        if (!System.Web.UI.ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
        {
            // The script assigns two global JavaScript variables: ModalExtenderID holds the
            // extender's client ID and ServicesBrowserID holds the browser's client ID.
            string startupScript = string.Format(@"ModalExtenderID = '{0}';
                                        ServicesBrowserID = '{1}';", LaunchDatasourceModalPopupExtender.ClientID, servicesBrowser.ClientID);
            // The type and key pair "_startup" identifies the script, so a second registration
            // with the same pair during this request is not added again.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "_startup", startupScript, true);
        }

        
    }

    /// <summary>
    /// The tree root is passed by ref, so a subscriber may replace the node the browser shows. With
    /// no subscribers the root is left unchanged.
    /// </summary>
    private void OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root)
    {
        if (this.onFilterServices != null)
            onFilterServices(sender, ref root);
    }

    public delegate void DataSource_OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root);
    /// <summary>
    /// This private field backs the explicit add and remove accessors below. Those accessors only
    /// combine delegates into it.
    /// </summary>
    event DataSource_OnFilterServices onFilterServices;
    /// <summary>
    /// An event raised when a DataSource item is filered when it is added to the tree
    /// </summary>
    public event DataSource_OnFilterServices FilterServices
    {
        add { onFilterServices += value; }
        remove { onFilterServices -= value; }
    }

    /// <summary>
    /// Every argument is forwarded unchanged to this control's subscribers.
    /// </summary>
    private void OnControlServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo)
    {
        if (this.onServicePicked != null)
            onServicePicked(sender, resourceInfo, resourceName, dataSourceInfo);
    }

    public delegate void DataSource_OnServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo);
    event DataSource_OnServicePicked onServicePicked;
    /// <summary>
    /// An event raised when a DataSource item has been picked
    /// </summary>
    public event DataSource_OnServicePicked ServicePicked
    {
        add { onServicePicked += value; }
        remove { onServicePicked -= value; }
    }

    private void OnControlServicePickCancelled(CompositeControl sender, EventArgs args)
    {
        // Subscribers always receive EventArgs.Empty, not the args passed in by the browser.
        if (this.onServicePickCancelled != null)
            onServicePickCancelled(sender, EventArgs.Empty);
    }

    public delegate void DataSource_OnServicePickCancelled(CompositeControl sender, EventArgs args);
    event DataSource_OnServicePickCancelled onServicePickCancelled;
    /// <summary>
    /// An event raised when ArcGIS services pickin process was cancelled
    /// </summary>
    public event DataSource_OnServicePickCancelled ServicePickCancelled
    {
        add { onServicePickCancelled += value; }
        remove { onServicePickCancelled -= value; }
    }


    private void OnControlDataSourceRemove(CompositeControl sender, DataSourceInfo dsi)
    {
        // The configuration write runs while impersonating. The finally block undoes the
        // impersonation even if RemoveDataSource throws. In that case the exception propagates and
        // DataSourceRemove is not raised.
        WindowsVistaImpersonation wi = new WindowsVistaImpersonation();
        wi.Impersonate();
        try
        {
            ServerConnectionInfoConfiguration.RemoveDataSource(dsi);
        }
        finally
        {
            wi.UndoImpersonation();
        }

        // Subscribers are notified only after the configuration removal returned normally.
        if (this.onDataSourceRemove != null)
            onDataSourceRemove(sender, dsi);
    }

    public delegate void DataSource_OnRemove(CompositeControl sender, DataSourceInfo dsi);
    event DataSource_OnRemove onDataSourceRemove;
    /// <summary>
    /// An event raised when a DataSource is removed
    /// </summary>
    public event DataSource_OnRemove DataSourceRemove
    {
        add { onDataSourceRemove += value; }
        remove { onDataSourceRemove -= value; }
    }


    private void OnControlDataSourceAdd(CompositeControl sender, DataSourceInfo dsi)
    {
        // This follows the same pattern as removal: the configuration is written under
        // impersonation, and DataSourceAdd is raised only if AddNewDataSource does not throw.
        WindowsVistaImpersonation wi = new WindowsVistaImpersonation();
        wi.Impersonate();
        try
        {
            ServerConnectionInfoConfiguration.AddNewDataSource(dsi);
        }
        finally
        {
            wi.UndoImpersonation();
        }

        if (this.onDataSourceAdd != null)
            onDataSourceAdd(sender, dsi);
    }

    public delegate void DataSource_OnAdd(CompositeControl sender, DataSourceInfo dsi);
    event DataSource_OnAdd onDataSourceAdd;
    /// <summary>
    /// An event raised when a new DataSource is added
    /// </summary>
    public event DataSource_OnAdd DataSourceAdd
    {
        add { onDataSourceAdd += value; }
        remove { onDataSourceAdd -= value; }
    }

    /// <summary>
    /// No subscriber event is raised here. The out parameter hands the browser a fresh collection
    /// read from configuration, so earlier adds and removes are reflected.
    /// </summary>
    private void OnDataSourceListReset(CompositeControl sender, out DataSourceInfoCollection args)
    {
        args = ServerConnectionInfoConfiguration.GetDataSources();
    }
}
