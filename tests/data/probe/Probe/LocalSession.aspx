<%@ Page Language="C#" %>
<script runat="server">
    // With ?context keeps a non-pooled server context in the session (and in a static field), with
    // ?abandon ends the session, with ?check tells whether the context has been released.
    static ESRI.ArcGIS.Server.IServerContext held;

    protected void Page_Load(object sender, EventArgs e)
    {
        ESRI.ArcGIS.Manager.Framework.ManagerApplication.GetModulesForUser();
        if (Request["context"] != null)
        {
            held = new ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection("localhost", null, true).ServerObjectManager.CreateServerContext("Samples/Towns", "MapServer");
            Session["servercontext_localhost_Samples/Towns"] = held;
        }
        if (Request["abandon"] != null)
            Session.Abandon();
        if (Request["check"] != null)
        {
            try
            {
                Response.Write(held.ServerObject.ConfigurationName);
            }
            catch (InvalidOperationException)
            {
                Response.Write("released");
            }
        }
    }
</script>
