<%@ Page Language="C#" Inherits="ErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.Error %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
    </form>
</body>
</html>
