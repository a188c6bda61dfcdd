<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_SelectLayersStep" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<%@ Register TagPrefix="mgr" Namespace="ESRI.ArcGIS.Manager.Framework.Controls" Assembly="Framework" %>
<%@ Register TagPrefix="mgr" TagName="DataSourceDiscovery" Src="~/Manager/Framework/DataSourceDiscovery.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true">
            <Scripts><asp:ScriptReference Path="javascript/MapResourcesUIManager.js" /></Scripts>
        </asp:ScriptManager>
        <mgr:DataSourceDiscovery ID="dataSourceDiscovery" runat="server" />
        <div style="display:none">
            <esri:CallbackButton ID="btnUpCallback" runat="server" OnClick="MoveLayerNodeUp" />
            <esri:CallbackButton ID="btnDownCallback" runat="server" OnClick="MoveLayerNodeDown" />
            <esri:CallbackButton ID="btnDelete" runat="server" OnClick="RemoveSelectedServiceNode" />
            <esri:CallbackButton ID="btnSetPrimaryMapResource" runat="server" OnClick="SetPrimaryMapResourceLayer" />
            <esri:CallbackButton ID="btnSetMapCustomExtent" runat="server" OnClick="SetMapCustomExtent" />
            <esri:CallbackButton ID="btnClearMapExtent" runat="server" OnClick="ClearMapExtent" />
            <esri:CallbackButton ID="btnClearMapFullExtent" runat="server" OnClick="ClearMapFullExtent" />
            <esri:CallbackButton ID="btnSaveLayerFormatBeforeFinish" runat="server" OnClick="SaveLayerFormatBeforeFinish" />
            <esri:CallbackButton ID="btnDisplayPreviewMap" runat="server" OnClick="DisplayPreviewMap" />
            <asp:Button ID="btnLaunchCoOrdinateSystemWarning" runat="server" />
            <asp:Button ID="btnLaunchConfirmDeleteLayer" runat="server" />
            <asp:Button ID="btnLaunchNoRemoveSubLayerMsg" runat="server" />
            <asp:Button ID="btnLaunchMapDialog" runat="server" />
        </div>
        <asp:Panel ID="CoOrdinateSystemChangedWarningPanel" runat="server" CssClass="modalPopup" Style="display:none">
            The primary map service changed: the initial extent may be in another coordinate system.
            <asp:Button ID="btnWarningOk" runat="server" Text="OK" OnClientClick="return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="LaunchCoOrdinateSystemWarning" runat="server" TargetControlID="btnLaunchCoOrdinateSystemWarning"
            PopupControlID="CoOrdinateSystemChangedWarningPanel" OkControlID="btnWarningOk" BackgroundCssClass="modalBackground" />
        <asp:Panel ID="NoRemoveSublayer" runat="server" CssClass="modalPopup" Style="display:none">
            <asp:Label ID="lblNoRemoveLayer" runat="server" Text="A layer of a service cannot be removed alone; remove its service." />
            <asp:Button ID="btnNoRemoveLayerOK" runat="server" Text="OK" OnClientClick="return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="CantRemoveSubLayerPopupExtender" runat="server" TargetControlID="btnLaunchNoRemoveSubLayerMsg"
            PopupControlID="NoRemoveSublayer" OkControlID="btnNoRemoveLayerOK" BackgroundCssClass="modalBackground" />
        <asp:Panel ID="ConfirmDeleteLayer" runat="server" CssClass="modalPopup" Style="display:none">
            <asp:Label ID="lblConfirmDeleteLayer" runat="server" Text="<%$ Resources:ManagerResources, RemoveLayerAsk %>" />
            <asp:Button ID="btnRemoveLayerOK" runat="server" Text="OK" OnClientClick="return false;" />
            <asp:Button ID="btnRemoveLayerCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" OnClientClick="return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="ConfirmDeleteLayerPopupExtender" runat="server" TargetControlID="btnLaunchConfirmDeleteLayer"
            PopupControlID="ConfirmDeleteLayer" OkControlID="btnRemoveLayerOK" OnOkScript="RemoveSelectedLayer();" CancelControlID="btnRemoveLayerCancel" BackgroundCssClass="modalBackground" />
        <asp:Panel ID="MapPreviewPanel" runat="server" CssClass="modalPopup" Style="display:none">
            <esri:MapResourceManager ID="MapResourceManager1" runat="server" />
            <asp:Image ID="imgZoomSliderTop" runat="server" ImageUrl="images/blank.gif" />
            <asp:Image ID="imgZoomSliderBottom" runat="server" ImageUrl="images/blank.gif" />
            <esri:Map ID="Map2" runat="server" MapResourceManager="MapResourceManager1" Width="400px" Height="300px" />
            <asp:TextBox ID="txtLeftX" runat="server" /> <asp:TextBox ID="txtLeftY" runat="server" />
            <asp:TextBox ID="txtRightX" runat="server" /> <asp:TextBox ID="txtRightY" runat="server" />
            <esri:CallbackButton ID="btnResetMapExtent" runat="server" OnClick="ResetMapExtent" Text="Reset" />
            <asp:Button ID="btnSetMapExtent" runat="server" Text="OK" OnClientClick="SetMapExtent();return false;" />
            <asp:Button ID="btnClose" runat="server" Text="<%$ Resources:ManagerResources, Close %>" OnClientClick="return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="LaunchMapPreviewModalPopupExtender" runat="server" TargetControlID="btnLaunchMapDialog"
            PopupControlID="MapPreviewPanel" CancelControlID="btnClose" BackgroundCssClass="modalBackground" />

        <div id="NoLayersSelectedMsg" runat="server"><%= Resources.ManagerResources.MapServiceRequired %></div>
        <input type="button" value="..." onclick="showDataSourceDiscoveryModalDialog();" />
        <mgr:TreeViewPlus ID="SelectedMapServicesTree" runat="server" OnNodeSelected="MapServiceSelected" OnNodeExpanded="MapServiceExpanded" />
        <asp:ImageButton ID="btnUp" runat="server" ImageUrl="images/blank.gif" AlternateText="Up" />
        <asp:ImageButton ID="btnDown" runat="server" ImageUrl="images/blank.gif" AlternateText="Down" />
        <input type="button" value="Remove" onclick="ConfirmRemoveSelectedLayer();" />
        <asp:Panel ID="MapServicePropertiesEditor" runat="server" />
        <asp:Panel ID="LayerDefinitionEditorPanel" runat="server" Style="display:none">
            <esri:LayerFormatEditor ID="LayerFormatEditor" runat="server" OnApplyChanges="LayerDefinitionApplyChanges" />
        </asp:Panel>
        <asp:Panel ID="NoPropertiesForLayerPanel" runat="server" Style="display:none" />
        <asp:Label ID="lblPrimaryMapResourcePrompt" runat="server" Text="<%$ Resources:ManagerResources, PrimaryMapResourcePrompt %>" />
        <asp:DropDownList ID="lstPrimaryMapResources" runat="server" />
        <asp:RadioButton ID="rdoUseDefaultExtent" runat="server" GroupName="initialExtent" />
        <asp:RadioButton ID="rdoUseCustomExtent" runat="server" GroupName="initialExtent" />
        <asp:Button ID="btnInitialExtentMapLaunch" runat="server" Text="..." />
        <asp:RadioButton ID="rdoUseDefaultFullExtent" runat="server" GroupName="fullExtent" />
        <asp:RadioButton ID="rdoUseCustomFullExtent" runat="server" GroupName="fullExtent" />
        <asp:Button ID="btnFullExtentMapLaunch" runat="server" Text="..." />
        <asp:Button ID="btnFinish" runat="server" Text="Finish" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
</body>
</html>
