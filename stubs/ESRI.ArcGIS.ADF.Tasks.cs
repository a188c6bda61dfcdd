// Stand-in for the vendor's task library (ESRI.ArcGIS.ADF.Tasks): the attribute search task that
// the Manager's task catalog (web/App_Data/tasks.xml) lists, the configurator that the wizard's
// tasks step shows for it, and the task that hosts a user control task. The tasks here only carry
// their settings; the search itself runs in the applications the Manager makes, which are not
// hosted here.
using System;
using System.Collections.Generic;
using System.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Tasks
{
    /// <summary>
    /// A task that searches the attributes of a map service of the page.
    /// </summary>
    [WebConfigurator(typeof(SearchAttributesTaskWebConfigurator))]
    public class SearchAttributesTask : System.Web.UI.WebControls.WebControl, ITask
    {
        public string NavigationPath { get; set; }

        public string Title { get; set; }

        /// <summary>The name of the map resource item that is searched.</summary>
        public string SearchResource { get; set; }

        public List<GISResourceItemDependency> GetGISResourceItemDependencies()
        {
            List<GISResourceItemDependency> dependencies = new List<GISResourceItemDependency>();
            if (!string.IsNullOrEmpty(SearchResource))
                dependencies.Add(new GISResourceItemDependency(typeof(MapResourceManager), SearchResource));
            return dependencies;
        }
    }

    /// <summary>
    /// A task made of a user control, which the task loads from TaskControl.
    /// </summary>
    public class UserControlTask : System.Web.UI.WebControls.WebControl, ITask
    {
        public string NavigationPath { get; set; }

        public string Title { get; set; }

        /// <summary>The virtual path of the task's user control.</summary>
        public string TaskControl { get; set; }

        protected override void CreateChildControls()
        {
            if (!string.IsNullOrEmpty(TaskControl))
                Controls.Add(Page.LoadControl(TaskControl));
        }

        /// <summary>A user control task names no resource items of its own.</summary>
        public List<GISResourceItemDependency> GetGISResourceItemDependencies()
        {
            return new List<GISResourceItemDependency>();
        }
    }

    /// <summary>
    /// Sets the task's title and the map service it searches; OK and Cancel are callback buttons
    /// whose clicks raise the completed and canceled events.
    /// </summary>
    public class SearchAttributesTaskWebConfigurator : System.Web.UI.WebControls.CompositeControl, IWebConfigurator
    {
        private TextBox title;
        private DropDownList resource;
        private CallbackButton ok;
        private CallbackButton cancel;

        public ControlCollection AdditionalControls { get; set; }

        public Control ControlToConfigure { get; set; }

        public event WebConfigurationCompleteEventHandler WebConfigurationCompleted;

        public event WebConfigurationCanceledEventHandler WebConfigurationCanceled;

        private List<string> MapResourceNames
        {
            get
            {
                List<string> names = new List<string>();
                if (AdditionalControls != null)
                {
                    foreach (Control control in AdditionalControls)
                    {
                        MapResourceManager manager = control as MapResourceManager;
                        if (manager != null)
                            foreach (MapResourceItem item in manager.ResourceItems)
                                names.Add(item.Name);
                    }
                }
                return names;
            }
        }

        /// <summary>
        /// The task needs a map service to search: without one the page is asked for it.
        /// </summary>
        public bool ValidateResources(out string message)
        {
            message = null;
            if (MapResourceNames.Count == 0)
                throw new SupportingServiceRequiredException("The attribute search task needs a map service to search.");
            return true;
        }

        protected override void CreateChildControls()
        {
            SearchAttributesTask task = (SearchAttributesTask)ControlToConfigure;
            title = new TextBox();
            title.ID = "title";
            title.Text = task.Title;
            resource = new DropDownList();
            resource.ID = "resource";
            foreach (string name in MapResourceNames)
                resource.Items.Add(name);
            if (resource.Items.FindByText(task.SearchResource ?? string.Empty) != null)
                resource.SelectedValue = task.SearchResource;
            ok = new CallbackButton();
            ok.ID = "ok";
            ok.Text = "OK";
            ok.Click += new EventHandler(ok_Click);
            cancel = new CallbackButton();
            cancel.ID = "cancel";
            cancel.Text = "Cancel";
            cancel.Click += new EventHandler(cancel_Click);
            Controls.Add(title);
            Controls.Add(resource);
            Controls.Add(ok);
            Controls.Add(cancel);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The inputs hand their values to the OK button, which sends them in its callback.
            string script = string.Format("document.getElementById('{0}').setAttribute('callbackArguments','title='+encodeURIComponent(document.getElementById('{1}').value)+'&resource='+encodeURIComponent(document.getElementById('{2}').value));",
                ok.ClientID, title.ClientID, resource.ClientID);
            title.Attributes["onchange"] = script;
            resource.Attributes["onchange"] = script;
            ok.Attributes["callbackArguments"] = "title=" + Uri.EscapeDataString(title.Text ?? string.Empty) + "&resource=" + Uri.EscapeDataString(resource.SelectedValue ?? string.Empty);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            SearchAttributesTask task = (SearchAttributesTask)ControlToConfigure;
            task.Title = ok.CallbackArguments["title"];
            task.SearchResource = ok.CallbackArguments["resource"];
            string tag = string.Format("<esriTasks:SearchAttributesTask runat=\"server\" Title=\"{0}\" NavigationPath=\"{1}\" SearchResource=\"{2}\" />",
                SecurityElement.Escape(task.Title ?? string.Empty), SecurityElement.Escape(task.NavigationPath ?? string.Empty), SecurityElement.Escape(task.SearchResource ?? string.Empty));
            if (WebConfigurationCompleted != null)
                WebConfigurationCompleted(ok, new WebConfigurationCompleteEventArgs(task, tag));
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            if (WebConfigurationCanceled != null)
                WebConfigurationCanceled(cancel, EventArgs.Empty);
        }
    }
}
