<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_SummaryStep" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <table>
            <tr><td><asp:Label ID="lblHostPrompt" runat="server" Text="Host" /></td><td id="summaryHost"></td></tr>
            <tr><td><asp:Label ID="lblSiteNamePrompt" runat="server" Text="Name" /></td><td id="summaryName"></td></tr>
            <tr><td><asp:Label ID="lblUrlPrompt" runat="server" Text="URL" /></td><td id="summaryUrl"></td></tr>
            <tr><td><asp:Label ID="lblPhysDirPrompt" runat="server" Text="Folder" /></td><td id="summaryFolder"></td></tr>
        </table>
        <asp:CheckBox ID="chkViewSite" runat="server" Text="Open" />
        <asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClientClick="parent.ApplicationBuilderWizard.PreviousStep();return false;" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
    <script type="text/javascript">
        function ToggleLaunchApplicationInNewWindow(checkBox) {
            parent.ApplicationBuilderWizard.OpenSiteOnFinish = checkBox.checked;
        }

        (function () {
            var site = parent.ApplicationBuilderWizard.WebSite;
            var port = (site.HttpScheme == 'https://' ? 443 : 80) == site.Port ? '' : ':' + site.Port;
            var values = { summaryHost: site.Host, summaryName: site.Name, summaryUrl: site.HttpScheme + (site.InternetHost || site.Host) + port + '/' + site.Path, summaryFolder: site.PhysicalPath };
            for (var id in values) document.getElementById(id).appendChild(document.createTextNode(values[id] || ''));
            document.getElementById('chkViewSite').checked = parent.ApplicationBuilderWizard.OpenSiteOnFinish;
        })();
    </script>
</body>
</html>
