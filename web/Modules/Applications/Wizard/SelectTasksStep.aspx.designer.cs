public partial class Modules_Applications_Wizard_SelectTasksStep {

    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;

    /// <summary>
    /// dataSourceDiscovery control.
    /// </summary>
    protected Manager_Framework_DataSourceDiscovery dataSourceDiscovery;

    /// <summary>
    /// GeocodeResourceManager control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.GeocodeResourceManager GeocodeResourceManager;

    /// <summary>
    /// GeoprocessingResourceManager control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.GeoprocessingResourceManager GeoprocessingResourceManager;

    /// <summary>
    /// visibleDialog control.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField visibleDialog;

    /// <summary>
    /// configuratorMessage control.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField configuratorMessage;

    /// <summary>
    /// AvailableTasks control.
    /// </summary>
    protected ESRI.ArcGIS.Manager.Framework.Controls.TreeViewPlus AvailableTasks;

    /// <summary>
    /// SelectedTasks control.
    /// </summary>
    protected ESRI.ArcGIS.Manager.Framework.Controls.TreeViewPlus SelectedTasks;

    /// <summary>
    /// SelectedServicesTree control.
    /// </summary>
    protected ESRI.ArcGIS.Manager.Framework.Controls.TreeViewPlus SelectedServicesTree;

    /// <summary>
    /// btnAddTask control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnAddTask;

    /// <summary>
    /// btnDeleteTask control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnDeleteTask;

    /// <summary>
    /// btnEditPreviewNodeFinishCallback control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnEditPreviewNodeFinishCallback;

    /// <summary>
    /// btnReArrangeSelectedTasks control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnReArrangeSelectedTasks;

    /// <summary>
    /// btnUp control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnUp;

    /// <summary>
    /// btnDown control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnDown;

    /// <summary>
    /// btnLeft control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnLeft;

    /// <summary>
    /// btnRight control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnRight;

    /// <summary>
    /// btnAddFolder control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnAddFolder;

    /// <summary>
    /// btnRemoveFolder control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnRemoveFolder;

    /// <summary>
    /// lblTaskTitle control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblTaskTitle;

    /// <summary>
    /// pnlTaskConfigurator control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlTaskConfigurator;

    /// <summary>
    /// txtMinCandidateScore control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtMinCandidateScore;

    /// <summary>
    /// txtMinMatchScore control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtMinMatchScore;

    /// <summary>
    /// ddlShowAll control.
    /// </summary>
    protected System.Web.UI.WebControls.DropDownList ddlShowAll;

    /// <summary>
    /// zoomToPointExplainThisLink control.
    /// </summary>
    protected System.Web.UI.WebControls.HyperLink zoomToPointExplainThisLink;

    /// <summary>
    /// btnFinish control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnFinish;

    /// <summary>
    /// btnCancel control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnCancel;
}
