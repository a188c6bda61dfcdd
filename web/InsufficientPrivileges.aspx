<%@ Page Language="C#" Inherits="InsufficientPrivileges" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.InsufficientPrivileges %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
