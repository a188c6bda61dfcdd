<%@ Page Language="C#" Inherits="NotConnected" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.NoSOMConnection %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
