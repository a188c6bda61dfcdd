<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_LocalServersStep" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <table>
            <tr><td>Identity</td><td><asp:TextBox ID="txtUserName" runat="server" Enabled="false" />
                <span id="passwordRow" style="display:none"><input type="password" id="txtPassword" /></span>
                <asp:HyperLink ID="lnkChange" runat="server" NavigateUrl="#" Text="Change" />
                <asp:HyperLink ID="lnkSave" runat="server" NavigateUrl="#" Text="<%$ Resources:ManagerResources, Save %>" style="display:none" />
                <asp:HyperLink ID="lnkCancel" runat="server" NavigateUrl="#" Text="<%$ Resources:ManagerResources, Cancel %>" style="display:none" />
                <asp:HyperLink ID="showLocalServerIdentityHelp" runat="server" NavigateUrl="#" Text="?" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chkCacheLayerInfoInAppState" runat="server" Text="Cache" onclick="PageMethods.EnableCacheTimeOut($get('chkCacheLayerInfoInAppState').checked);" />
                <asp:HyperLink ID="showCacheTimeOutHelp" runat="server" NavigateUrl="#" Text="?" /></td></tr>
        </table>
        <input type="button" value="Previous" onclick="parent.ApplicationBuilderWizard.PreviousStep();" />
        <input type="button" value="Next" onclick="parent.ApplicationBuilderWizard.NextStep();" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
    <script type="text/javascript">
        function ShowIdentityEditing(editing) {
            $get('txtUserName').disabled = !editing;
            $get('passwordRow').style.display = $get('lnkSave').style.display = $get('lnkCancel').style.display = editing ? '' : 'none';
            $get('lnkChange').style.display = editing ? 'none' : '';
        }

        function EnableUserIdentityEditing() {
            ShowIdentityEditing(true);
        }

        function CancelIdentityChange() {
            PageMethods.GetWebApplicationUserIdentityUserName(String(Math.random()), function (name) { $get('txtUserName').value = name; });
            ShowIdentityEditing(false);
        }

        function SaveNewApplicationIdentity() {
            PageMethods.ChangeApplicationIdentity($get('txtUserName').value, $get('txtPassword').value, String(Math.random()), function () { ShowIdentityEditing(false); });
        }
    </script>
</body>
</html>
