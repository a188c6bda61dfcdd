<%@ Page Language="C#" %>
<%@ Import Namespace="ESRI.ArcGIS.Manager.ApplicationManager" %>
<script runat="server">
    // Puts the template's model into the wizard state as a new application does; with ?save=name
    // writes the model into a copy of the template under App_Data.
    protected void Page_Load(object sender, EventArgs e)
    {
        string template = Server.MapPath("~/App_Data/Templates/MapViewer");
        if (Request["save"] == null)
        {
            WizardState.Clear();
            WizardState.Current.ApplicationModel = new ADFWebApplication(template);
            WizardState.Current.ApplicationModel.LoadWebApplicationFromPhysicalPath(false);
            WizardState.Current.ApplicationModel.Website = new ESRI.ArcGIS.Manager.Framework.Site { Name = "probe" };
            return;
        }
        string target = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "wizard-" + Request["save"] + "-" + Guid.NewGuid().ToString("N"));
        string status;
        ApplicationBuilderFactory.GetApplicationBuilder().CopyWebsiteContentFiles(target, template, out status);
        WizardState.Current.SaveToPhysicalPath(target);
        Response.Write(System.IO.File.ReadAllText(System.IO.Path.Combine(target, "Default.aspx")));
        System.IO.Directory.Delete(target, true);
    }
</script>
