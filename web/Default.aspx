<%@ Page Language="C#" Inherits="Default" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title></title>
    <link rel="stylesheet" type="text/css" href="App_Themes/Default/Default.css" />
    <script type="text/javascript" src="Framework/javascript/pngfix.js"></script>
</head>
<body class="shell">
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Scripts>
                <asp:ScriptReference Path="Framework/javascript/ManagerApplication.js" />
            </Scripts>
        </asp:ScriptManager>
        <div id="Banner">
            <img id="Logo" alt="" src="" />
            <span id="AppTitle"></span>
            <asp:Label ID="lblDateTime" runat="server" CssClass="date" />
            <asp:HyperLink ID="AboutHelpLink" runat="server" NavigateUrl="#" onclick="ManagerApplication.ShowHelp();return false;" />
            <asp:HyperLink ID="ResourceCenterLink" runat="server" Target="_blank" />
            <asp:HyperLink ID="ContactLink" runat="server" Target="_blank" Text="<%$ Resources:ManagerResources, ContactUs %>" />
        </div>
        <div id="Menu">
            <ajaxToolkit:Accordion ID="MenuAccordion" runat="server">
                <Panes>
                    <ajaxToolkit:AccordionPane ID="Home" runat="server">
                        <Header><a href="#" onclick="ManagerApplication.LoadHome();return false;"><%= Resources.ManagerResources.Home %></a></Header>
                        <Content></Content>
                    </ajaxToolkit:AccordionPane>
                </Panes>
            </ajaxToolkit:Accordion>
            <asp:Panel ID="ServerStatusPanel" runat="server" CssClass="serverStatus">
                <asp:Label ID="lblServer" runat="server" />
                <span id="SOMServerStatus"></span>
                <span id="SOMStartTime"></span>
                <mgr:CallbackButton ID="btnPollSOMStatus" runat="server" OnClick="PollSOMForStatus" style="display:none" />
            </asp:Panel>
        </div>
        <div id="HelpTopicsSection" runat="server" class="helpTopics" style="display:none"></div>
        <div id="Content">
            <h1 id="PageTitle"></h1>
            <iframe id="ContentFrame" name="ContentFrame" frameborder="0" src="about:blank"></iframe>
        </div>
    </form>
</body>
</html>
