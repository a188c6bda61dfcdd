<%@ Page Language="C#" Inherits="DebugConsole" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Debug console</title>
    <script type="text/javascript">
        function WriteInitialMessage(message) {
            var line = document.createElement("div");
            line.appendChild(document.createTextNode(message));
            document.getElementById("console").appendChild(line);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="console"></div>
    </form>
</body>
</html>
