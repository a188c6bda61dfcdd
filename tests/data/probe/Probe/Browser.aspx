<%@ Page Language="C#" %>
<%@ Register TagPrefix="mgr" TagName="DataSourceDiscovery" Src="~/Manager/Framework/DataSourceDiscovery.ascx" %>
<script runat="server">
    // Hosts the data source dialog as the wizard steps do and writes what it hears to probe.log.
    protected void Page_Init(object sender, EventArgs e)
    {
        Discovery.ServicePicked += delegate(ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl c, ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo r, string name, ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo d)
        {
            Log("picked " + r.ResourceDefinition + " " + name + " " + d.DataSourceDefinition);
        };
        Discovery.ServicePickCancelled += delegate { Log("cancelled"); };
    }

    private void Log(string text)
    {
        System.IO.File.AppendAllText(Server.MapPath("~/App_Data/probe.log"), text + "\n");
    }
</script>
<html>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <mgr:DataSourceDiscovery ID="Discovery" runat="server" />
    </form>
</body>
</html>
