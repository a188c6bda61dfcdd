<%@ Page Language="C#" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.LogIn %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="Login1" runat="server" FailureText="<%$ Resources:ManagerResources, InvalidUserPassword %>" OnLoggingIn="Login1_LoggingIn" OnLoggedIn="Login1_LoggedIn">
            <LayoutTemplate>
                <table>
                    <tr><td colspan="2"><asp:Label ID="lblInstruction" runat="server" /></td></tr>
                    <tr>
                        <td><asp:Label ID="UserNameLabel" runat="server" AssociatedControlID="UserName" Text="<%$ Resources:ManagerResources, UserNamePrompt %>" /></td>
                        <td>
                            <asp:TextBox ID="UserName" runat="server" />
                            <asp:RequiredFieldValidator ID="UserNameRequired" runat="server" ControlToValidate="UserName" ValidationGroup="Login1" Text="*" />
                        </td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="PasswordLabel" runat="server" AssociatedControlID="Password" Text="<%$ Resources:ManagerResources, ArcGISServerServicesBrowserPasswordLabel %>" /></td>
                        <td><asp:TextBox ID="Password" runat="server" TextMode="Password" /></td>
                    </tr>
                    <tr id="AGSInputRow">
                        <td><asp:Label ID="AGSLabel" runat="server" AssociatedControlID="txtAGS" Text="<%$ Resources:ManagerResources, GISServerPrompt %>" /></td>
                        <td>
                            <asp:TextBox ID="txtAGS" runat="server" />
                            <asp:RequiredFieldValidator ID="AGSRequired" runat="server" ControlToValidate="txtAGS" ValidationGroup="Login1" Text="*" />
                        </td>
                    </tr>
                    <tr><td colspan="2" class="failure"><asp:Literal ID="FailureText" runat="server" EnableViewState="false" /></td></tr>
                    <tr><td colspan="2"><asp:Button ID="LoginButton" runat="server" CommandName="Login" ValidationGroup="Login1" Text="<%$ Resources:ManagerResources, LogIn %>" /></td></tr>
                </table>
            </LayoutTemplate>
        </asp:Login>
    </form>
</body>
</html>
