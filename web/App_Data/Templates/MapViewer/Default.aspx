<%@ Page Language="C#" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls, Version=10.0.0.0, Culture=neutral" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Map Viewer</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="TitleBar">
            <asp:Label ID="PageTitle" runat="server" Text="Map Viewer" />
            <asp:Menu ID="TitleMenu" runat="server" Orientation="Horizontal">
                <Items>
                    <asp:MenuItem Text="Help" NavigateUrl="~/Help.htm" />
                </Items>
            </asp:Menu>
        </div>
        <esri:MapResourceManager ID="MapResourceManager1" runat="server">
            <ResourceItems>
                <esri:MapResourceItem Name="World" Definition="&lt;Definition DataSourceDefinition=&quot;localhost&quot; DataSourceType=&quot;ArcGIS Server Internet&quot; Identity=&quot;&quot; ResourceDefinition=&quot;World&quot; DataSourceShared=&quot;True&quot; /&gt;" />
            </ResourceItems>
        </esri:MapResourceManager>
        <esri:GeocodeResourceManager ID="GeocodeResourceManager1" runat="server">
            <ResourceItems>
                <esri:GeocodeResourceItem Name="Addresses" Definition="&lt;Definition DataSourceDefinition=&quot;localhost&quot; DataSourceType=&quot;ArcGIS Server Internet&quot; Identity=&quot;&quot; ResourceDefinition=&quot;Addresses&quot; DataSourceShared=&quot;True&quot; /&gt;" />
            </ResourceItems>
        </esri:GeocodeResourceManager>
        <esri:GeoprocessingResourceManager ID="GeoprocessingResourceManager1" runat="server" />
        <esri:Toolbar ID="Toolbar1" runat="server" Width="300px" Height="32px">
            <ToolbarItems>
                <esri:Tool Name="MapZoomIn" Text="Zoom In" ToolTip="Zoom In" ClientAction="DragRectangle" DefaultImage="~/images/zoom-in.png" ServerActionAssembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" ServerActionClass="ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapZoomIn" />
                <esri:Command Name="MapFullExtent" Text="Full Extent" ToolTip="Full Extent" DefaultImage="~/images/full-extent.png" ServerActionAssembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" ServerActionClass="ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools.MapFullExtent" />
            </ToolbarItems>
            <BuddyControls>
                <esri:BuddyControl Name="Map1" />
            </BuddyControls>
        </esri:Toolbar>
        <esri:Toc ID="Toc1" runat="server" Map="Map1" Width="200px" Height="400px" />
        <esri:Map ID="Map1" runat="server" MapResourceManager="MapResourceManager1" Width="600px" Height="400px" />
        <esri:TaskManager ID="TaskManager1" runat="server" />
        <esri:TaskResults ID="TaskResults1" runat="server" Map="Map1" ZoomToPointFactor="4" />
        <%-- The map page of a web application made by the Manager. --%>
    </form>
</body>
</html>
