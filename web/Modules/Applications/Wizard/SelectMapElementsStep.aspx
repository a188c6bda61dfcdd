<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_SelectMapElementsStep" EnableEventValidation="false" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<%@ Register TagPrefix="mgr" TagName="DataSourceDiscovery" Src="~/Manager/Framework/DataSourceDiscovery.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true">
            <Scripts><asp:ScriptReference Path="javascript/MapPageElements.js" /></Scripts>
        </asp:ScriptManager>
        <mgr:DataSourceDiscovery ID="dataSourceDiscovery" runat="server" />
        <esri:MapResourceManager ID="MapResourceManager1" runat="server" />
        <table>
            <tr>
                <td style="vertical-align:top"><div id="mapPageElementsList"></div></td>
                <td style="vertical-align:top"><asp:Panel ID="pageElementsConfigurator" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
</body>
</html>
