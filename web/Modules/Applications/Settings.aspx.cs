/*
 * Shows and saves the application builder defaults (host, port, HTTP scheme, internet host) and
 * the active site template. Page_Load fills the form once, reading ApplicationBuilderConfiguration
 * and TemplateConfiguration inside an impersonation scope. btnOK_Click writes the edited values
 * back through the same two classes and returns to the web application list. btnCancel_Click
 * returns to that list without saving. A read refused with UnauthorizedAccessException sends the
 * user to the insufficient-privileges page instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;

public partial class Modules_Applications_Settings : ManagerWebPageBase
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling only on the first full request keeps postbacks from overwriting what the user
        // typed before btnOK_Click reads the boxes.
        if (!Page.IsPostBack && !ScriptManager1.IsInAsyncPostBack)
        {
            try
            {
                using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
                {
                    impersonation.Impersonate();
                    var settings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;
                    string host = settings.DefaultHost;
                    // An empty configured host falls back to the machine name and is then
                    // lower-cased, so a blank setting on a machine named WEBSRV shows websrv.
                    if (string.IsNullOrEmpty(host))
                        host = System.Environment.MachineName;
                    host = host.ToLower();
                    txtHostName.Text = host;
                    txtPortNum.Text = Convert.ToString(settings.DefaultPort);
                    // Only a non-empty stored scheme is applied; otherwise the drop-down keeps the
                    // selection it already has.
                    if (!string.IsNullOrEmpty(settings.DefaultHttpScheme))
                    {
                        httpScheme.SelectedValue = settings.DefaultHttpScheme;
                    }
                    string internetHost = settings.DefaultInternetHost;
                    if (string.IsNullOrEmpty(internetHost))
                        internetHost = System.Environment.MachineName;
                    internetHost = internetHost.ToLower();
                    txtInternetHostName.Text = internetHost;
                    // get list of available templates
                    var templateInfo = TemplateConfiguration.GetTemplateConfiguration();
                    // Name serves as both text and value, which btnOK_Click relies on when it
                    // looks the template up by the selected item's text.
                    lstAvailableTemplates.DataSource = templateInfo.Templates;
                    lstAvailableTemplates.DataTextField = "Name";
                    lstAvailableTemplates.DataValueField = "Name";
                    lstAvailableTemplates.DataBind();
                    string activeTemplateName = templateInfo.ActiveTemplateName;
                    Utility.SelectDropDownListItemByText(lstAvailableTemplates, activeTemplateName);
                    // The prompt text replaces the label only when custom templates are allowed;
                    // otherwise the label keeps its markup text.
                    if (AppSettings.AllowCustomTemplates)
                    {
                        lblTemplateLanguage.Text = Resources.ManagerResources.TemplatePrompt;
                    }
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // An access failure while reading either configuration lands here rather than
                // showing a partly filled form.
                Response.Redirect("~/InsufficientPrivileges.aspx?resource=ManagerResources&msgid=UnableToChangeSettings");
            }
        }
    }

    protected void btnOK_Click(object sender, EventArgs e)
    {
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
        {
            impersonation.Impersonate();
            var applicationBuilderSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;
            applicationBuilderSettings.DefaultHost = txtHostName.Text;
            applicationBuilderSettings.DefaultHttpScheme = httpScheme.SelectedValue;
            applicationBuilderSettings.DefaultInternetHost = txtInternetHostName.Text;
            int testPortNum;
            // Text that Int32.TryParse rejects, such as an empty box or "abc", is stored as port
            // 80.
            if (!Int32.TryParse(txtPortNum.Text, out testPortNum))
                testPortNum = 80; // default val
            applicationBuilderSettings.DefaultPort = testPortNum;
            // Host settings are saved before the template is resolved, so a failure in the
            // template steps below leaves the new host values already persisted.
            ApplicationBuilderConfiguration.SaveApplicationBuilderSettings(applicationBuilderSettings);

            // update template parameters
            string selectedTemplateName = lstAvailableTemplates.SelectedItem.Text;
            TemplateConfiguration templateInfo = TemplateConfiguration.GetTemplateConfiguration();
            // The selected text is resolved back to a Template, and that template's Name is what
            // gets stored as the active template.
            Template selectedTemplate = TemplateConfiguration.GetTemplateByName(selectedTemplateName);
            templateInfo.ActiveTemplateName = selectedTemplate.Name;
            TemplateConfiguration.SaveTemplateConfiguration(templateInfo);
        }
        // The redirect runs only after the using block has ended, so the impersonation scope is
        // already disposed.
        Response.Redirect("~/Modules/Applications/ManageWebApplications.aspx");
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/Modules/Applications/ManageWebApplications.aspx");
    }
}
