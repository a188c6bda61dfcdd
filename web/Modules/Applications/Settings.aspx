<%@ Page Language="C#" Inherits="Modules_Applications_Settings" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>Host</td><td><asp:TextBox ID="txtHostName" runat="server" /></td></tr>
            <tr><td>Port</td><td><asp:TextBox ID="txtPortNum" runat="server" /></td></tr>
            <tr><td></td><td><asp:DropDownList ID="httpScheme" runat="server">
                <asp:ListItem Value="http://">http://</asp:ListItem>
                <asp:ListItem Value="https://">https://</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td></td><td><asp:TextBox ID="txtInternetHostName" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblTemplateLanguage" runat="server" /></td><td><asp:DropDownList ID="lstAvailableTemplates" runat="server" /></td></tr>
        </table>
        <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" OnClick="btnCancel_Click" />
    </form>
</body>
</html>
