<%@ Page Language="C#" Inherits="ESRI.ArcGIS.Manager.Framework.ManagerWebPageBase" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Probe</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
    </form>
</body>
</html>
