<%@ Control Language="C#" Inherits="ArcGISDataSourceDiscovery" %>
<asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
<asp:Button ID="btnLaunchDatasourceModalPopup" runat="server" Style="display: none" />
<asp:Panel ID="DataSourceDiscoveryDialog" runat="server" CssClass="modalPopup" />
<ajaxToolkit:ModalPopupExtender ID="LaunchDatasourceModalPopupExtender" runat="server" TargetControlID="btnLaunchDatasourceModalPopup"
    PopupControlID="DataSourceDiscoveryDialog" BackgroundCssClass="modalBackground" />
