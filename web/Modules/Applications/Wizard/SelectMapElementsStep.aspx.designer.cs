public partial class Modules_Applications_Wizard_SelectMapElementsStep {

    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;

    /// <summary>
    /// dataSourceDiscovery control.
    /// </summary>
    protected Manager_Framework_DataSourceDiscovery dataSourceDiscovery;

    /// <summary>
    /// MapResourceManager1 control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager MapResourceManager1;

    /// <summary>
    /// pageElementsConfigurator control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel pageElementsConfigurator;

    /// <summary>
    /// btnFinish control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnFinish;

    /// <summary>
    /// btnCancel control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnCancel;
}
