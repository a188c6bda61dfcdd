<%@ Page Language="C#" %>
<script runat="server">
    // Loads the modules as the shell does, keeps a disposable entry in the session, and with
    // ?abandon ends the session.
    protected void Page_Load(object sender, EventArgs e)
    {
        ESRI.ArcGIS.Manager.Framework.ManagerApplication.GetModulesForUser();
        Session["entry"] = new Probe.DisposableEntry();
        if (Request["abandon"] != null)
            Session.Abandon();
        Response.Write(Session.SessionID);
    }
</script>
