<%@ Page Language="C#" Inherits="Modules_Applications_Wizard_MapPageElements_ImageUpload" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title>
    <script type="text/javascript">
        // The page that holds this one in a frame hears of the outcome where it asks to.
        function UploadSuccess(fileName) {
            if (parent != window && parent.UploadSuccess) parent.UploadSuccess(fileName);
            else document.getElementById('uploadStatus').appendChild(document.createTextNode(fileName));
        }

        function UploadFailure(message) {
            if (parent != window && parent.UploadFailure) parent.UploadFailure(message);
            else document.getElementById('uploadStatus').appendChild(document.createTextNode(message));
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="uploadImage" runat="server" />
        <asp:HiddenField ID="directoryPhysicalPath" runat="server" />
        <asp:HiddenField ID="imagesSubFolder" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="<%$ Resources:ManagerResources, Upload %>" OnClick="btnUpload_Click" />
        <span id="uploadStatus"></span>
    </form>
</body>
</html>
