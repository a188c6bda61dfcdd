<%@ Control Language="C#" %>
<%@ Implements Interface="ESRI.ArcGIS.ADF.Web.UI.WebControls.IWebConfigurator" %>
<%@ Implements Interface="ESRI.ArcGIS.ADF.Web.UI.WebControls.IDefaultWebConfiguration" %>
<%@ Import Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" %>
<%@ Register TagPrefix="esri" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="Stubs" %>
<script runat="server">
    // A task made of a user control: a place name to look for on the map. The Manager's wizard
    // copies its folder into the application and shows it as its own configurator, which sets
    // the task's title.
    public ControlCollection AdditionalControls { get; set; }

    public Control ControlToConfigure { get; set; }

    public event WebConfigurationCompleteEventHandler WebConfigurationCompleted;

    public event WebConfigurationCanceledEventHandler WebConfigurationCanceled;

    public bool ValidateResources(out string message)
    {
        message = null;
        return true;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        configuration.Visible = ControlToConfigure != null;
        title.Attributes["onchange"] = string.Format("document.getElementById('{0}').setAttribute('callbackArguments','title='+encodeURIComponent(this.value));", ok.ClientID);
    }

    protected void ok_Click(object sender, EventArgs e)
    {
        ITask task = (ITask)ControlToConfigure;
        task.Title = ok.CallbackArguments["title"];
        string tag = string.Format("<esriTasks:UserControlTask runat=\"server\" TaskControl=\"~/UserControlTasks/FindPlace/FindPlace.ascx\" Title=\"{0}\" NavigationPath=\"{1}\" />",
            System.Security.SecurityElement.Escape(task.Title ?? string.Empty), System.Security.SecurityElement.Escape(task.NavigationPath ?? string.Empty));
        if (WebConfigurationCompleted != null)
            WebConfigurationCompleted(ok, new WebConfigurationCompleteEventArgs(ControlToConfigure, tag));
    }

    protected void cancel_Click(object sender, EventArgs e)
    {
        if (WebConfigurationCanceled != null)
            WebConfigurationCanceled(cancel, EventArgs.Empty);
    }
</script>
<asp:TextBox ID="placeName" runat="server" />
<asp:Panel ID="configuration" runat="server">
    <asp:TextBox ID="title" runat="server" />
    <esri:CallbackButton ID="ok" runat="server" Text="OK" OnClick="ok_Click" />
    <esri:CallbackButton ID="cancel" runat="server" Text="Cancel" OnClick="cancel_Click" />
</asp:Panel>
