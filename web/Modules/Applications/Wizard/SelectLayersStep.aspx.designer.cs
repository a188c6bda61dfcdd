public partial class Modules_Applications_Wizard_SelectLayersStep {

    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;

    /// <summary>
    /// dataSourceDiscovery control.
    /// </summary>
    protected Manager_Framework_DataSourceDiscovery dataSourceDiscovery;

    /// <summary>
    /// btnLaunchCoOrdinateSystemWarning control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnLaunchCoOrdinateSystemWarning;

    /// <summary>
    /// btnLaunchConfirmDeleteLayer control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnLaunchConfirmDeleteLayer;

    /// <summary>
    /// btnLaunchNoRemoveSubLayerMsg control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnLaunchNoRemoveSubLayerMsg;

    /// <summary>
    /// btnWarningOk control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnWarningOk;

    /// <summary>
    /// CoOrdinateSystemChangedWarningPanel control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel CoOrdinateSystemChangedWarningPanel;

    /// <summary>
    /// LaunchCoOrdinateSystemWarning control.
    /// </summary>
    protected AjaxControlToolkit.ModalPopupExtender LaunchCoOrdinateSystemWarning;

    /// <summary>
    /// lblNoSubLayerHeader control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblNoSubLayerHeader;

    /// <summary>
    /// lblNoRemoveLayer control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblNoRemoveLayer;

    /// <summary>
    /// btnNoRemoveLayerOK control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnNoRemoveLayerOK;

    /// <summary>
    /// NoRemoveSublayer control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel NoRemoveSublayer;

    /// <summary>
    /// CantRemoveSubLayerPopupExtender control.
    /// </summary>
    protected AjaxControlToolkit.ModalPopupExtender CantRemoveSubLayerPopupExtender;

    /// <summary>
    /// lblRemoveLayerHeader control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblRemoveLayerHeader;

    /// <summary>
    /// lblConfirmDeleteLayer control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblConfirmDeleteLayer;

    /// <summary>
    /// btnRemoveLayerOK control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnRemoveLayerOK;

    /// <summary>
    /// btnRemoveLayerCancel control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnRemoveLayerCancel;

    /// <summary>
    /// ConfirmDeleteLayer control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel ConfirmDeleteLayer;

    /// <summary>
    /// ConfirmDeleteLayerPopupExtender control.
    /// </summary>
    protected AjaxControlToolkit.ModalPopupExtender ConfirmDeleteLayerPopupExtender;

    /// <summary>
    /// Navigation1 control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.Navigation Navigation1;

    /// <summary>
    /// imgZoomSliderTop control.
    /// </summary>
    protected System.Web.UI.WebControls.Image imgZoomSliderTop;

    /// <summary>
    /// imgZoomSliderBottom control.
    /// </summary>
    protected System.Web.UI.WebControls.Image imgZoomSliderBottom;

    /// <summary>
    /// Map2 control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.Map Map2;

    /// <summary>
    /// MapResourceManager1 control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager MapResourceManager1;

    /// <summary>
    /// Label4 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label4;

    /// <summary>
    /// txtLeftX control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtLeftX;

    /// <summary>
    /// txtLeftY control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtLeftY;

    /// <summary>
    /// btnResetMapExtent control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnResetMapExtent;

    /// <summary>
    /// Label5 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label5;

    /// <summary>
    /// txtRightX control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtRightX;

    /// <summary>
    /// txtRightY control.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtRightY;

    /// <summary>
    /// lblRefreshingMap control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblRefreshingMap;

    /// <summary>
    /// btnSetMapExtent control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnSetMapExtent;

    /// <summary>
    /// btnClose control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnClose;

    /// <summary>
    /// MapPreviewPanel control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel MapPreviewPanel;

    /// <summary>
    /// LaunchMapPreviewModalPopupExtender control.
    /// </summary>
    protected AjaxControlToolkit.ModalPopupExtender LaunchMapPreviewModalPopupExtender;

    /// <summary>
    /// btnUpCallback control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnUpCallback;

    /// <summary>
    /// btnDownCallback control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnDownCallback;

    /// <summary>
    /// btnDelete control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnDelete;

    /// <summary>
    /// btnSetPrimaryMapResource control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSetPrimaryMapResource;

    /// <summary>
    /// btnSetMapCustomExtent control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSetMapCustomExtent;

    /// <summary>
    /// btnClearMapExtent control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnClearMapExtent;

    /// <summary>
    /// btnClearMapFullExtent control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnClearMapFullExtent;

    /// <summary>
    /// btnSaveLayerFormatBeforeFinish control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSaveLayerFormatBeforeFinish;

    /// <summary>
    /// btnDisplayPreviewMap control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnDisplayPreviewMap;

    /// <summary>
    /// Label1 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label1;

    /// <summary>
    /// Image1 control.
    /// </summary>
    protected System.Web.UI.WebControls.Image Image1;

    /// <summary>
    /// LinkButton1 control.
    /// </summary>
    protected System.Web.UI.WebControls.LinkButton LinkButton1;

    /// <summary>
    /// Image9 control.
    /// </summary>
    protected System.Web.UI.WebControls.Image Image9;

    /// <summary>
    /// LinkButton2 control.
    /// </summary>
    protected System.Web.UI.WebControls.LinkButton LinkButton2;

    /// <summary>
    /// lblCurrent control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblCurrent;

    /// <summary>
    /// Label6 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label6;

    /// <summary>
    /// NoLayersSelectedMsg control.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlGenericControl NoLayersSelectedMsg;

    /// <summary>
    /// SelectedMapServicesTree control.
    /// </summary>
    protected ESRI.ArcGIS.Manager.Framework.Controls.TreeViewPlus SelectedMapServicesTree;

    /// <summary>
    /// btnUp control.
    /// </summary>
    protected System.Web.UI.WebControls.ImageButton btnUp;

    /// <summary>
    /// btnDown control.
    /// </summary>
    protected System.Web.UI.WebControls.ImageButton btnDown;

    /// <summary>
    /// lblProperties control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblProperties;

    /// <summary>
    /// MapServicePropertiesEditor control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel MapServicePropertiesEditor;

    /// <summary>
    /// LayerFormatEditor control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor LayerFormatEditor;

    /// <summary>
    /// LayerDefinitionEditorPanel control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel LayerDefinitionEditorPanel;

    /// <summary>
    /// Label7 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label7;

    /// <summary>
    /// NoPropertiesForLayerPanel control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel NoPropertiesForLayerPanel;

    /// <summary>
    /// LayerProperties control.
    /// </summary>
    protected System.Web.UI.WebControls.Panel LayerProperties;

    /// <summary>
    /// Label2 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label2;

    /// <summary>
    /// lblPrimaryMapResourcePrompt control.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblPrimaryMapResourcePrompt;

    /// <summary>
    /// lstPrimaryMapResources control.
    /// </summary>
    protected System.Web.UI.WebControls.DropDownList lstPrimaryMapResources;

    /// <summary>
    /// Label3 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label3;

    /// <summary>
    /// rdoUseDefaultExtent control.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton rdoUseDefaultExtent;

    /// <summary>
    /// rdoUseCustomExtent control.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton rdoUseCustomExtent;

    /// <summary>
    /// btnInitialExtentMapLaunch control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnInitialExtentMapLaunch;

    /// <summary>
    /// Label8 control.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label8;

    /// <summary>
    /// rdoUseDefaultFullExtent control.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton rdoUseDefaultFullExtent;

    /// <summary>
    /// rdoUseCustomFullExtent control.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton rdoUseCustomFullExtent;

    /// <summary>
    /// btnFullExtentMapLaunch control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnFullExtentMapLaunch;

    /// <summary>
    /// btnLaunchMapDialog control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnLaunchMapDialog;

    /// <summary>
    /// btnPreviewMapDisplay control.
    /// </summary>
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.AutoExpandButton btnPreviewMapDisplay;

    /// <summary>
    /// imgMapPreviewProgress control.
    /// </summary>
    protected System.Web.UI.WebControls.Image imgMapPreviewProgress;

    /// <summary>
    /// btnPrevious control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnPrevious;

    /// <summary>
    /// btnNext control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnNext;

    /// <summary>
    /// btnFinish control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnFinish;

    /// <summary>
    /// btnCancel control.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnCancel;

    /// <summary>
    /// form1 control.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Profile property.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}
