<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_NewWebSiteStep" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <esri:CallbackButton ID="btnValidate" runat="server" OnClick="ValidateWebApplication" style="display:none" />
        <table>
            <tr><td>Host</td><td><asp:TextBox ID="txtHostName" runat="server" /></td></tr>
            <tr><td>Internet host</td><td><asp:TextBox ID="txtInternetHostName" runat="server" onchange="parent.ApplicationBuilderWizard.WebSite.InternetHost = this.value;" /></td></tr>
            <tr><td>Port</td><td><asp:TextBox ID="txtPortNum" runat="server" /></td></tr>
            <tr><td></td><td><asp:DropDownList ID="httpScheme" runat="server" onchange="OnSchemeChange(this);">
                <asp:ListItem Value="http://">http://</asp:ListItem>
                <asp:ListItem Value="https://">https://</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>Name</td><td><asp:TextBox ID="txtSiteName" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
            <tr id="templatesRow"><td>Template</td><td><asp:DropDownList ID="lstAvailableTemplates" runat="server" /></td></tr>
        </table>
        <div id="errorMessage" style="color:red"></div>
        <input type="button" value="Next" onclick="NextClicked();" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
    <script type="text/javascript">
        var wizard = parent.ApplicationBuilderWizard;

        // A new application is checked on the server (and its template loaded) before the next step.
        function NextClicked() {
            if (wizard.IsEditMode) { wizard.NextStep(); return; }
            var args = { hostName: $get('txtHostName').value, portNum: $get('txtPortNum').value, virtualDir: $get('txtSiteName').value,
                templateLanguage: $get('lstAvailableTemplates').value, templateLoaded: wizard.TemplateLoaded };
            var parts = [];
            for (var name in args) parts.push(name + '=' + encodeURIComponent(args[name]));
            var button = $get('btnValidate');
            button.setAttribute('callbackArguments', parts.join('&'));
            button.click();
        }

        // "success::<application folder>::<template folder>" or "<kind>Error::<message>".
        function ValidationOnReturn(result) {
            var parts = result.split('::');
            if (parts[0] != 'success') { $get('errorMessage').innerHTML = ''; $get('errorMessage').appendChild(document.createTextNode(parts[1])); return; }
            var site = wizard.WebSite;
            site.Host = $get('txtHostName').value;
            site.Port = parseInt($get('txtPortNum').value, 10);
            site.HttpScheme = $get('httpScheme').value;
            site.InternetHost = $get('txtInternetHostName').value;
            site.Name = site.Path = $get('txtSiteName').value;
            site.Description = $get('txtDescription').value;
            site.PhysicalPath = parts[1];
            wizard.TemplateDirectoryPath = parts[2];
            wizard.TemplateLoaded = true;
            $get('btnFinish').style.display = '';
            wizard.NextStep();
        }

        function SaveChangesToDescription(element) {
            wizard.WebSite.Description = element.value;
        }

        function OnTemplateChange() {
            wizard.TemplateLoaded = false;
        }

        function OnSchemeChange(list) {
            $get('txtPortNum').value = list.value == 'https://' ? g_DefaultHttpsPort : g_DefaultHttpPort;
        }
    </script>
</body>
</html>
