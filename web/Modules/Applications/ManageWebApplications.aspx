<%@ Page Language="C#" Inherits="Applications_ManageWebApplications" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Scripts><asp:ScriptReference Path="javascript/SiteManager.js" /></Scripts>
        </asp:ScriptManager>
        <div style="display:none">
            <esri:CallbackButton ID="btnSwitchPageNumber" runat="server" OnClick="SwitchPageNumber" />
            <esri:CallbackButton ID="btnRenameSite" runat="server" OnClick="RenameSite" />
            <esri:CallbackButton ID="btnValidateSiteBeforeEdit" runat="server" OnClick="ValidateSiteBeforeEdit" />
            <esri:CallbackButton ID="btnValidateSiteBeforeSecuring" runat="server" OnClick="ValidateSiteBeforeSecuring" />
            <esri:CallbackButton ID="btnDeleteSite" runat="server" OnClick="DeleteSite" />
            <esri:CallbackButton ID="btnRestartSite" runat="server" OnClick="RestartSite" />
            <esri:CallbackButton ID="btnCopySite" runat="server" OnClick="CopySite" />
            <esri:CallbackButton ID="btnUpgradeSite" runat="server" OnClick="UpgradeSite" />
            <esri:CallbackButton ID="btnMigrateAllSites" runat="server" OnClick="MigrateAllSites" />
            <asp:Button ID="btnModalWarning" runat="server" />
            <asp:Button ID="btnShowIncompatibleDialog" runat="server" />
            <asp:Button ID="btnCopyWebApplicationDialogLaunch" runat="server" />
            <asp:Button ID="btnMigrateApplicationsDialogLaunch" runat="server" />
            <asp:Button ID="btnProgressBarDialogLaunch" runat="server" />
        </div>
        <asp:HyperLink ID="cmdCreateApplication" runat="server" NavigateUrl="Wizard.aspx" Text="<%$ Resources:ManagerResources, NewWebApplication %>" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:Panel ID="SitesListingPanel" runat="server" />
        <table style="display:none">
            <tr id="editPermissionsRow" runat="server"><td></td></tr>
            <tr id="templateLanguageRow"><td></td></tr>
        </table>
        <asp:Panel ID="WarnBeforeEditingPanel" runat="server" CssClass="dialog" style="display:none">
            <asp:Label ID="lblErrorInfo" runat="server" Text="<%$ Resources:ManagerResources, CannotEditSite %>" />
            <asp:Button ID="btnYes" runat="server" Text="OK" />
            <asp:Button ID="btnNo" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="WarnAboutEditExtender" runat="server" BehaviorID="WarnAboutEditExtender" TargetControlID="btnModalWarning" PopupControlID="WarnBeforeEditingPanel" OkControlID="btnYes" OnOkScript="SiteManager.EditModifiedWebSiteOnSuccess();" CancelControlID="btnNo" />
        <asp:Panel ID="IncompatibleWebApplicacationDialog" runat="server" CssClass="dialog" style="display:none">
            <asp:Label ID="desc" runat="server" />
            <asp:DropDownList ID="lstAvailableTemplates" runat="server" />
            <asp:Button ID="btnUpgradeApp" runat="server" Text="OK" OnClientClick="SiteManager.UpgradeSite();return false;" />
            <asp:Button ID="btnIncompatibleCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="IncompatibleAppDialogExtender" runat="server" BehaviorID="IncompatibleAppDialogExtender" TargetControlID="btnShowIncompatibleDialog" PopupControlID="IncompatibleWebApplicacationDialog" CancelControlID="btnIncompatibleCancel" />
        <asp:Panel ID="CopyWebApplicationDialogPanel" runat="server" CssClass="dialog" style="display:none">
            <input type="text" id="txtCopyName" />
            <span id="copyError"></span>
            <asp:Button ID="btnCopyOk" runat="server" Text="OK" OnClientClick="SiteManager.CopySite();return false;" />
            <asp:Button ID="btnCopyCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="CopyWebApplicationDialogExtender" runat="server" BehaviorID="CopyWebApplicationDialogExtender" TargetControlID="btnCopyWebApplicationDialogLaunch" PopupControlID="CopyWebApplicationDialogPanel" CancelControlID="btnCopyCancel" />
        <asp:Panel ID="UnMigratedApplicationsDialog" runat="server" CssClass="dialog" style="display:none">
            <pre id="migrateReport"></pre>
            <asp:Button ID="btnMigrateAllApps" runat="server" Text="OK" OnClientClick="SiteManager.MigrateAllSites();return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="MigrateApplicationsLaunch" runat="server" BehaviorID="MigrateApplicationsLaunch" TargetControlID="btnMigrateApplicationsDialogLaunch" PopupControlID="UnMigratedApplicationsDialog" />
        <asp:Panel ID="ProgressBarPanel" runat="server" CssClass="dialog" style="display:none">
            <asp:Label ID="lblVerifyingSite" runat="server" Text="..." />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="ProgressBarDialogLaunch" runat="server" BehaviorID="ProgressBarDialogLaunch" TargetControlID="btnProgressBarDialogLaunch" PopupControlID="ProgressBarPanel" />
        <asp:PlaceHolder ID="permissionDialogPlaceHolder" runat="server" />
    </form>
</body>
</html>
