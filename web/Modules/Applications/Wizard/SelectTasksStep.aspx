<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_SelectTasksStep" EnableEventValidation="false" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<%@ Register TagPrefix="mgr" Namespace="ESRI.ArcGIS.Manager.Framework.Controls" Assembly="Framework" %>
<%@ Register TagPrefix="mgr" TagName="DataSourceDiscovery" Src="~/Manager/Framework/DataSourceDiscovery.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true">
            <Scripts><asp:ScriptReference Path="javascript/TaskValidator.js" /></Scripts>
        </asp:ScriptManager>
        <mgr:DataSourceDiscovery ID="dataSourceDiscovery" runat="server" />
        <esri:GeocodeResourceManager ID="GeocodeResourceManager" runat="server" />
        <esri:GeoprocessingResourceManager ID="GeoprocessingResourceManager" runat="server" />
        <asp:HiddenField ID="visibleDialog" runat="server" />
        <asp:HiddenField ID="configuratorMessage" runat="server" />
        <input type="hidden" id="reArrangeSelectedTaskType" />
        <div style="display:none">
            <esri:CallbackButton ID="btnAddTask" runat="server" OnClick="AddTaskToSelectedList" />
            <esri:CallbackButton ID="btnDeleteTask" runat="server" OnClick="RemoveSelectedTaskNode" />
            <esri:CallbackButton ID="btnEditPreviewNodeFinishCallback" runat="server" OnClick="FinishEditNode" />
            <esri:CallbackButton ID="btnReArrangeSelectedTasks" runat="server" OnClick="ReArrangeSelectedTask" />
            <esri:CallbackButton ID="btnRemoveService" runat="server" OnClick="RemoveSelectedServiceNode" />
            <esri:CallbackButton ID="btnValidateTasks" runat="server" OnClick="ValidateTaskConfigurations" />
            <esri:CallbackButton ID="btnSetMinCandidateScore" runat="server" OnClick="SetGeocodeServiceMinCandidateScore" />
            <esri:CallbackButton ID="btnSetMinMatchScore" runat="server" OnClick="SetGeocodeServiceMinMatchScore" />
            <esri:CallbackButton ID="btnSetShowAllCandidates" runat="server" OnClick="SetGeocodeServiceShowAllCandidates" />
            <esri:CallbackButton ID="btnTaskResultsSettingsFinish" runat="server" OnClick="TaskResultsSettingsFinish" />
        </div>
        <table>
            <tr>
                <td style="vertical-align:top">
                    <mgr:TreeViewPlus ID="AvailableTasks" runat="server" OnNodeSelected="AvailableTasks_NodeSelected" />
                    <input type="button" id="btnAddSelectedTask" value="&gt;" onclick="AvailableTasks_OnPicked();" disabled="disabled" />
                </td>
                <td style="vertical-align:top">
                    <div id="NoTasksSelectedMsg">No tasks selected.</div>
                    <mgr:TreeViewPlus ID="SelectedTasks" runat="server" OnNodeClicked="SelectedTasks_NodeClicked" />
                    <asp:Button ID="btnUp" runat="server" Text="Up" />
                    <asp:Button ID="btnDown" runat="server" Text="Down" />
                    <asp:Button ID="btnLeft" runat="server" Text="Out of folder" />
                    <asp:Button ID="btnRight" runat="server" Text="Into folder" />
                    <asp:Button ID="btnAddFolder" runat="server" Text="<%$ Resources:ManagerResources, NewFolder %>" />
                    <asp:Button ID="btnRemoveFolder" runat="server" Text="Remove folder" />
                    <input type="button" value="Rename" onclick="StartEdit(null, 'btnEditPreviewNodeFinishCallback');" />
                    <input type="button" value="Remove" onclick="callbackButton('btnDeleteTask', {});" />
                    <asp:Button ID="btnConfigure" runat="server" Text="Configure" OnClick="btnConfigure_Click" />
                </td>
            </tr>
        </table>
        <div id="taskConfiguratorDialog" style="display:none">
            <asp:Label ID="lblTaskTitle" runat="server" />
            <asp:Panel ID="pnlTaskConfigurator" runat="server" />
        </div>
        <div id="servicesDialog" style="display:none">
            <div id="servicesDialogMessage"></div>
            <input type="button" value="..." onclick="showDataSourceDiscoveryModalDialog();" />
        </div>
        <mgr:TreeViewPlus ID="SelectedServicesTree" runat="server" OnNodeSelected="SupportingServiceSelected" />
        <input type="button" value="Remove" onclick="if (confirm(ConfirmDeleteHost)) callbackButton('btnRemoveService', {});" />
        <div id="geocodeServiceDetails" style="display:none">
            <asp:TextBox ID="txtMinCandidateScore" runat="server" />
            <asp:TextBox ID="txtMinMatchScore" runat="server" />
            <asp:DropDownList ID="ddlShowAll" runat="server">
                <asp:ListItem Value="false" Text="false" />
                <asp:ListItem Value="true" Text="true" />
            </asp:DropDownList>
            <esri:CallbackButton ID="btnResetGeocodeProperties" runat="server" OnClick="ResetGeocodeServiceProperties" Text="Reset" />
        </div>
        <input type="text" id="zoomToPointFactor" />
        <input type="button" value="OK" onclick="callbackButton('btnTaskResultsSettingsFinish', { zoomToPointFactor: $get('zoomToPointFactor').value });" />
        <asp:HyperLink ID="zoomToPointExplainThisLink" runat="server" NavigateUrl="#" Text="?" />
        <div id="taskValidationMessage"></div>
        <input type="button" value="Next" onclick="TaskValidator.Validate();" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
</body>
</html>
