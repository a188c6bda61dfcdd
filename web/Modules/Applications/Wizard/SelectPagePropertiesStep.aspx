<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_SelectPagePropertiesStep" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title>
    <script type="text/javascript">
        function Random() { return String(Math.random()); }

        function SetPageTitle(element) {
            PageMethods.SetWebApplicationPageTitle(element.value, Random());
        }

        function SetThemeBackgroundImage(url) {
            $get('themeBannerRowCell').style.backgroundImage = "url('" + url + "')";
        }

        function SetWebSiteTheme(themeName, image) {
            PageMethods.SetWebApplicationTheme(themeName, Random(), function (ok) {
                if (ok) SetThemeBackgroundImage(image.src);
                $find('LaunchThemeSelectorModalPopupExtender').hide();
            });
        }

        // The links menu: each change goes to the model, then the grid is drawn again from it.
        function Reload() { window.location.reload(); }

        function UpdateWebSiteLink(index) {
            PageMethods.UpdateWebSiteLink(index, $get('MenuLinksGrid_text_' + index).value, $get('MenuLinksGrid_url_' + index).value, Random(), Reload);
        }

        function MoveWebSiteLinkUp(index) { PageMethods.MoveWebSiteLinkUp(index, Random(), Reload); }

        function MoveWebSiteLinkDown(index) { PageMethods.MoveWebSiteLinkDown(index, Random(), Reload); }

        function DeleteWebSiteLinkRow(index) { PageMethods.DeleteWebSiteLinkRow(index, Random(), Reload); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblStepTitle" runat="server" />
        <table>
            <tr><td><asp:Label ID="Label4" runat="server" Text="Title" /></td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label2" runat="server" Text="Theme" /></td>
                <td id="themeBannerRowCell" style="height:40px;background-repeat:no-repeat">
                    <asp:Button ID="btnShowThemeSelector" runat="server" Text="..." /></td></tr>
            <tr><td><asp:Label ID="lblLink1" runat="server" Text="Links" /></td><td><asp:PlaceHolder ID="menuGridPlaceHolder" runat="server" /></td></tr>
        </table>
        <asp:Panel ID="pnlThemeSelector" runat="server" style="display:none;background:white;border:1px solid gray">
            <asp:Panel ID="pnlImageList" runat="server">
                <asp:DataList ID="imageList" runat="server" OnItemDataBound="imageList_ItemDataBound">
                    <ItemTemplate><asp:Image ID="imgItem" runat="server" AlternateText="<%# Container.DataItem %>" /></ItemTemplate>
                </asp:DataList>
            </asp:Panel>
            <asp:Button ID="btnThemeCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="LaunchThemeSelectorModalPopupExtender" runat="server" BehaviorID="LaunchThemeSelectorModalPopupExtender" TargetControlID="btnShowThemeSelector" PopupControlID="pnlThemeSelector" CancelControlID="btnThemeCancel" />
        <asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClientClick="parent.ApplicationBuilderWizard.PreviousStep();return false;" />
        <asp:Button ID="btnNext" runat="server" Text="Next" OnClientClick="parent.ApplicationBuilderWizard.NextStep();return false;" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </form>
</body>
</html>
