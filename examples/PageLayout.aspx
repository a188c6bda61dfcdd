<%@ Page Language="C#" AutoEventWireup="true" EnableSessionState="True" Inherits="Examples.PageLayoutPage" %>
<%@ Register Assembly="PageLayout" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout" TagPrefix="esri" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Page layout</title><script type="text/javascript" src="PageLayout.js"></script></head>
<body>
<form id="form1" runat="server">
  <div id="Toolbar1">
    <button type="button" onclick="PageDragRectangle('PageLayout1','PageZoomIn',true)">Page zoom in</button>
    <button type="button" onclick="PageDragRectangle('PageLayout1','PageZoomOut',true)">Page zoom out</button>
    <button type="button" onclick="PageDragImage('PageLayout1','PagePan',true)">Page pan</button>
    <button type="button" onclick="pageCommand('PageLayout1','ZoomToFullExtent')">Full extent</button>
    <asp:Button ID="FullSize" runat="server" Text="Full size" OnClick="FullSize_Click" />
    <button type="button" onclick="PageMapDragRectangle('PageLayout1','PageMapZoomIn',true)">Map zoom in</button>
    <button type="button" onclick="PageMapDragRectangle('PageLayout1','PageMapZoomOut',true)">Map zoom out</button>
    <button type="button" onclick="PageMapDragImage('PageLayout1','PageMapPan',true)">Map center</button>
    <asp:DropDownList ID="Frames" runat="server" />
    <asp:Button ID="MapFullExtent" runat="server" Text="Map full extent" OnClick="MapFullExtent_Click" />
    <asp:Button ID="Export" runat="server" Text="Export" OnClick="Export_Click" />
  </div>
  <esri:PageLayout ID="PageLayout1" runat="server" Width="400px" Height="500px" />
  <asp:Literal ID="Toc" runat="server" EnableViewState="false" />
  <asp:Literal ID="Result" runat="server" EnableViewState="false" />
</form>
</body>
</html>
