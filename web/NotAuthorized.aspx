<%@ Page Language="C#" Inherits="NotAuthorized" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.NotAuthorized %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Literal runat="server" Text="<%$ Resources:ManagerResources, NotAuthorized %>" />
    </form>
</body>
</html>
