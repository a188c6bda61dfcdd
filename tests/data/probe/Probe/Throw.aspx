<%@ Page Language="C#" %>
<script runat="server">
    // Throws the exception that ?type= names, with ?message= as its message.
    protected void Page_Load(object sender, EventArgs e)
    {
        string message = Request["message"];
        switch (Request["type"])
        {
            case "socket": throw new System.Net.Sockets.SocketException(10061);
            case "nosom": throw new ESRI.ArcGIS.Manager.Framework.NoSOMConnectionException(message);
            case "version": throw new ESRI.ArcGIS.Manager.Framework.SOMVersionMismatchException(message);
            case "licence": throw new ESRI.ArcGIS.Manager.Framework.InsufficientLicenseLevelException(message);
            case "session": throw new ESRI.ArcGIS.Manager.Framework.SessionExpiredException(message);
            case "wrapped": throw new HttpException("outer", new ESRI.ArcGIS.Manager.Framework.NoSOMConnectionException(message));
            default: throw new InvalidOperationException(message);
        }
    }
</script>
