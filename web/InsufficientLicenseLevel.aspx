<%@ Page Language="C#" Inherits="InsufficientLicenseLevel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Resources.ManagerResources.InsufficientLicenseLevel %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblMessage" runat="server" Text="<%$ Resources:ManagerResources, InsufficientLicenseLevelMsg %>" />
    </form>
</body>
</html>
