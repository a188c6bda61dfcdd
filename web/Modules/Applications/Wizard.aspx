<%@ Page Language="C#" Inherits="Applications_WebApplicationWizard" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true">
            <Scripts><asp:ScriptReference Path="javascript/ApplicationBuilderWizard.js" /></Scripts>
        </asp:ScriptManager>
        <div style="display:none">
            <esri:CallbackButton ID="btnFinishWizard" runat="server" OnClick="FinishWizard" />
            <esri:CallbackButton ID="btnCancelWizard" runat="server" OnClick="CancelWizard" />
            <span id="msgMapServiceRequired"><asp:Literal runat="server" Text="<%$ Resources:ManagerResources, MapServiceRequired %>" /></span>
            <span id="msgInvalidTask"><asp:Literal runat="server" Text="<%$ Resources:ManagerResources, InvalidTaskMessage %>" /></span>
        </div>
        <ajaxToolkit:TabContainer ID="TabContainer" runat="server" />
        <h3 id="WizardStepCaption"></h3>
        <div id="WizardStatus" style="color:red"></div>
        <iframe id="WizardFrame" name="WizardFrame" src="Wizard/blank.aspx" style="width:100%;height:600px;border:0"></iframe>
    </form>
</body>
</html>
