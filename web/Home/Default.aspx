<%@ Page Language="C#" Inherits="ManagerHome" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.Home %></title>
    <link rel="stylesheet" type="text/css" href="../App_Themes/Default/Default.css" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlNormal" runat="server">
            <h2><%= Resources.ManagerResources.DefaultWelcome %></h2>
            <asp:Repeater ID="HomePageLinksRepeater" runat="server">
                <ItemTemplate>
                    <div class="homePageLink">
                        <a href="#" onclick="top.ManagerApplication.LoadMenuItem('<%# Eval("ModuleId") %>','<%# Eval("OnClickMenuItem_id") %>');return false;"><img alt="" src="<%# ResolveUrl("~/Modules/" + Eval("ModuleId") + "/" + Eval("IconPath")) %>" /><%# HttpUtility.HtmlEncode((string)Eval("DisplayText")) %></a>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </asp:Panel>
        <asp:Panel ID="pnlNoHost" runat="server">
            <%= Resources.ManagerResources.DefaultServerLink %>
        </asp:Panel>
        <asp:Panel ID="NotConnectedToSOMDialog" runat="server" CssClass="dialog" style="display:none">
            <%= Resources.ManagerResources.NoSOMConnection %>
            <asp:Button ID="btnCloseNotConnected" runat="server" Text="OK" OnClientClick="top.ManagerApplication.StopModalPopUp();return false;" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="NotConnectedToSOMDialogExtender" runat="server" BehaviorID="LaunchNotConnectedToSOMDialog" PopupControlID="NotConnectedToSOMDialog" OkControlID="btnCloseNotConnected" />
    </form>
</body>
</html>
