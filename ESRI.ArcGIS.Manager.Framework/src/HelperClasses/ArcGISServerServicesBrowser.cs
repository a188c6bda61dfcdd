/*
 * Shows the saved server connections as a tree and lets the user add a connection, remove one,
 * inspect a service and pick it. CreateChildControls builds the title, one hidden definer with a
 * toggle button for each shown connection type, the tree, a details area and the pick and cancel
 * buttons. A connection node loads its folders and services only the first time it is expanded.
 * Selecting a service writes its details into the details area through callback JavaScript. The
 * host keeps the list itself: it is told through DataSourceAdd and DataSourceRemove, and then
 * returns the new list through DataSourceListReset.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using Resources;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using CallbackResult = ESRI.ArcGIS.Manager.Framework.Controls.CallbackResult;

namespace ESRI.ArcGIS.Manager.Framework.HelperClasses
{
    /// <summary>
    /// Lists the saved GIS server connections as a tree, expands a connection into its folders and
    /// services, shows a service's details, adds and removes connections and lets the user pick a
    /// service. The host saves the connections: it hears of them through the events.
    /// </summary>
    public class ArcGISServerServicesBrowser : CompositeControl
    {
        /// <summary>The type of a connection to the server on this machine.</summary>
        public const string LocalDataSourceType = "ArcGIS Server Local";

        /// <summary>The type of a connection to a server by its services URL.</summary>
        public const string InternetDataSourceType = "ArcGIS Server Internet";

        /// <summary>
        /// The add and remove handlers get the host's own saved instance when one matches, as found
        /// by FindSaved.
        /// </summary>
        public delegate void OnDataSourceAdd(CompositeControl sender, DataSourceInfo dsi);
        public delegate void OnDataSourceRemove(CompositeControl sender, DataSourceInfo dsi);
        public delegate void OnServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo);
        public delegate void OnServicePickCancelled(CompositeControl sender, EventArgs args);
        /// <summary>
        /// A handler may change, replace or null the root. A null root adds no children to the
        /// expanded connection.
        /// </summary>
        public delegate void OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root);
        /// <summary>
        /// The handler must assign the out parameter, and its value replaces DataSources even if it
        /// is null.
        /// </summary>
        public delegate void OnDataSourceListReset(CompositeControl sender, out DataSourceInfoCollection dataSources);

        /// <summary>Raised when the user adds a connection that is new and reachable.</summary>
        public event OnDataSourceAdd DataSourceAdd;

        /// <summary>Raised when the user removes a connection.</summary>
        public event OnDataSourceRemove DataSourceRemove;

        /// <summary>Raised when the user picks the selected service.</summary>
        public event OnServicePicked ServicePicked;

        /// <summary>Raised when the user cancels the pick.</summary>
        public event OnServicePickCancelled ServicePickCancelled;

        /// <summary>Raised with the services of a connection before they are shown.</summary>
        public event OnFilterServices FilterServices;

        /// <summary>Raised after a connection is added or removed, to get the list again.</summary>
        public event OnDataSourceListReset DataSourceListReset;

        /// <summary>
        /// tree and details exist only after CreateChildControls. The event handlers and
        /// GetCallbackResult use them, which is why OnLoad calls EnsureChildControls.
        /// </summary>
        private TreeViewPlus tree;
        private HtmlGenericControl details;
        /// <summary>
        /// By default only map resources are asked for when a connection is expanded or checked.
        /// </summary>
        private ResourceType[] resourceTypes = new ResourceType[] { ResourceType.MapResource };

        /// <summary>The saved connections to list.</summary>
        public DataSourceInfoCollection DataSources { get; set; }

        /// <summary>The text above the tree.</summary>
        public string TitleText { get; set; }

        /// <summary>The kinds of resource listed under a connection.</summary>
        public ResourceType[] ResourceTypes
        {
            get { return resourceTypes; }
            set { resourceTypes = value; }
        }

        /// <summary>Whether connections of the type are listed and can be added.</summary>
        protected virtual bool ShowsDataSourceType(string dataSourceType)
        {
            // A subclass may narrow this list. Only these two types ever get an add button, but
            // any type accepted here is still listed in the tree.
            return dataSourceType == LocalDataSourceType || dataSourceType == InternetDataSourceType;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The child controls must exist before any callback event reaches the tree or the
            // definers.
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            HtmlGenericControl title = new HtmlGenericControl("div");
            title.InnerText = TitleText;
            Controls.Add(title);

            HtmlGenericControl buttons = new HtmlGenericControl("div");
            Controls.Add(buttons);
            // Each shown type gets its own definer and a button that opens it. The definer is what
            // the user fills in to describe a new connection.
            foreach (string type in new string[] { LocalDataSourceType, InternetDataSourceType })
            {
                if (!ShowsDataSourceType(type))
                    continue;
                // isLocal selects the definer's mode, the IDs and the button label. For example,
                // the local type gives "localDefiner" and "addLocal".
                bool isLocal = type == LocalDataSourceType;
                ArcGISServerDataSourceDefiner definer = new ArcGISServerDataSourceDefiner(isLocal);
                definer.ID = isLocal ? "localDefiner" : "internetDefiner";
                definer.DataSourceType = type;
                // The definer starts hidden, and the button and the completion handlers toggle it
                // on the client.
                definer.Style[HtmlTextWriterStyle.Display] = "none";
                definer.DefinitionCompleted += new DataSourceDefinitionCompletedEventHandler(definer_DefinitionCompleted);
                definer.DefinitionCanceled += new DataSourceDefinitionCanceledEventHandler(definer_DefinitionCanceled);
                Controls.Add(definer);
                HtmlInputButton show = new HtmlInputButton();
                show.ID = isLocal ? "addLocal" : "addInternet";
                show.Attributes["class"] = "button";
                show.Value = string.Format("{0} {1}", ManagerResources.ArcGISServerServicesBrowserAdd,
                    isLocal ? ManagerResources.ArcGISServerServicesBrowserLocalDataSourceLabel : ManagerResources.ArcGISServerServicesBrowserInternetDataSourceLabel);
                // Returning false keeps the button from submitting the form, so opening the
                // definer stays on the client.
                show.Attributes["onclick"] = string.Format("expandCollapseElement(null, '{0}'); return false;", definer.ClientID);
                buttons.Controls.Add(show);
            }

            tree = new TreeViewPlus();
            tree.ID = "tree";
            tree.NodeExpanded += new TreeViewPlusNodeExpandedEventHandler(tree_NodeExpanded);
            tree.NodeSelected += new TreeViewPlusNodeSelectedEventHandler(tree_NodeSelected);
            tree.NodeCleared += new TreeViewPlusNodeClearedEventHandler(tree_NodeCleared);
            Controls.Add(tree);
            // The nodes are kept in session for the page; a new visit lists the saved connections.
            if (!Page.IsPostBack || tree.Nodes.Count == 0)
            {
                // The tree is rebuilt from DataSources, and connections of types that
                // ShowsDataSourceType rejects are skipped.
                tree.Nodes.Clear();
                if (DataSources != null)
                {
                    foreach (DataSourceInfo dsi in DataSources)
                    {
                        if (ShowsDataSourceType(dsi.DataSourceType))
                            tree.Nodes.Add(CreateDataSourceNode(dsi));
                    }
                }
            }

            // details is given an ID so that ShowDetails can find it by its client ID.
            details = new HtmlGenericControl("div");
            details.ID = "details";
            Controls.Add(details);

            HtmlGenericControl pickButtons = new HtmlGenericControl("div");
            pickButtons.Attributes["align"] = "right";
            Controls.Add(pickButtons);
            // Pick and cancel go through a callback rather than a postback and end up in
            // GetCallbackResult.
            pickButtons.Controls.Add(CreateCallbackButton("pick", ManagerResources.ArcGISServerServicesBrowserAdd));
            pickButtons.Controls.Add(CreateCallbackButton("cancel", ManagerResources.ArcGISServerServicesBrowserCancel));
        }

        private HtmlInputButton CreateCallbackButton(string eventArg, string text)
        {
            HtmlInputButton button = new HtmlInputButton();
            button.ID = eventArg + "Button";
            button.Attributes["class"] = "button";
            button.Value = text;
            // The button sets the client variable argument to "EventArg=pick", for example, and
            // then runs the callback script. GetCallbackResult reads EventArg back with
            // CallbackUtility.
            button.Attributes["onclick"] = string.Format("var argument='EventArg={0}';var context;{1};return false;", eventArg, CallbackFunctionString);
            return button;
        }

        private TreeViewPlusNode CreateDataSourceNode(DataSourceInfo dsi)
        {
            // The clear button is what raises NodeCleared. The expand button is always shown
            // because children are added only when the node is first expanded.
            TreeViewPlusNode node = ArcGISServerServicesDiscovery.CreateNewDataSourceNode(dsi, dsi.DataSourceDefinition);
            node.ShowClearButton = true;
            node.AlwaysShowExpandCollapseButton = true;
            node.LegendCollapsedImage = Page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/DataSource.gif");
            node.LegendExpandedImage = node.LegendCollapsedImage;
            return node;
        }

        /// <summary>The connection that a node of the tree belongs to.</summary>
        private static DataSourceInfo DataSourceOf(TreeViewPlusNode node)
        {
            // Walks up from any service or folder node to the nearest ancestor whose Data is a
            // DataSourceInfo. It returns null for a null node or a node outside every connection.
            while (node != null && !(node.Data is DataSourceInfo))
                node = node.Parent as TreeViewPlusNode;
            return node == null ? null : (DataSourceInfo)node.Data;
        }

        /// <summary>The saved connection equal to the one given, or the one given.</summary>
        private DataSourceInfo FindSaved(DataSourceInfo dsi)
        {
            // Connections match on type, definition and identity, and identities are compared by
            // ToString with null treated as "". When nothing matches, the new instance itself is
            // returned.
            string identity = dsi.Identity == null ? "" : dsi.Identity.ToString();
            if (DataSources != null)
            {
                foreach (DataSourceInfo saved in DataSources)
                {
                    if (saved.DataSourceType == dsi.DataSourceType && saved.DataSourceDefinition == dsi.DataSourceDefinition
                        && (saved.Identity == null ? "" : saved.Identity.ToString()) == identity)
                        return saved;
                }
            }
            return dsi;
        }

        private void ResetDataSourceList()
        {
            // With no handler attached, DataSources keeps its old list.
            if (DataSourceListReset != null)
            {
                DataSourceInfoCollection dataSources;
                DataSourceListReset(this, out dataSources);
                DataSources = dataSources;
            }
        }

        /// <summary>Sends the details HTML and the scripts it needs to the client.</summary>
        private void ShowDetails(CompositeControl target, string html, ScriptTag[] scripts)
        {
            StringBuilder script = new StringBuilder();
            // JavaScriptStringEncode with true adds the quotes, so the HTML is set as one string
            // literal. A null html empties the details area.
            script.AppendFormat("document.getElementById('{0}').innerHTML = {1};", details.ClientID, HttpUtility.JavaScriptStringEncode(html ?? string.Empty, true));
            if (scripts != null)
            {
                foreach (ScriptTag tag in scripts)
                {
                    // Scripts set through innerHTML do not run, so each script is appended as a
                    // new script element instead.
                    if (!string.IsNullOrEmpty(tag.Text))
                        script.AppendFormat("var s = document.createElement('script'); s.text = {0}; document.body.appendChild(s);", HttpUtility.JavaScriptStringEncode(tag.Text, true));
                }
            }
            // The JavaScript travels with the target's callback results, and every caller passes
            // the tree.
            target.CallbackResults.Add(CallbackResult.CreateJavaScript(script.ToString()));
        }

        private void tree_NodeExpanded(object sender, TreeViewPlusNodeEventArgs args)
        {
            TreeViewPlusNode node = args.Node;
            DataSourceInfo dsi = node.Data as DataSourceInfo;
            // Only connection nodes load children, and only once: a node that already has children
            // keeps them.
            if (dsi == null || node.Nodes.Count > 0)
                return;
            string error;
            DataSourceInfoTree dsTree = ArcGISServerServicesDiscovery.GetDataSourceInfo(dsi.DataSourceDefinition, dsi.DataSourceType,
                dsi.Identity, ResourceTypes, WebResourceLocation.Client, true, Page, out error);
            // When discovery fails, the node is collapsed again and the HTML-encoded error is
            // shown in the details area.
            if (dsTree == null)
            {
                node.Expanded = false;
                ShowDetails(tree, HttpUtility.HtmlEncode(error), null);
            }
            else
            {
                TreeViewPlusNode root = ArcGISServerServicesDiscovery.ToTreeViewPlusNode(dsTree, WebResourceLocation.Client, Page);
                if (FilterServices != null)
                    FilterServices(this, ref root);
                if (root != null)
                {
                    // Only root's children go under the connection node, so the discovery root
                    // itself is never shown. The loop runs over a copy of the collection.
                    foreach (TreeViewPlusNode child in root.Nodes.ToArray())
                        node.Nodes.Add(child);
                }
            }
            // Refresh sends the changed node to the client in the callback.
            node.Refresh();
        }

        private void tree_NodeSelected(object sender, TreeViewPlusNodeEventArgs args)
        {
            ResourceInfo resourceInfo = args.Node.Data as ResourceInfo;
            DataSourceInfo dsi = DataSourceOf(args.Node);
            string html = null;
            ScriptTag[] scripts = null;
            // Details are fetched only for a resource inside a connection. Any other node leaves
            // html null, which clears the details area.
            if (resourceInfo != null && dsi != null)
                html = ArcGISServerServicesDiscovery.GetResourceDetails(resourceInfo, WebResourceLocation.Client, out scripts, dsi.DataSourceDefinition, dsi.Identity, Page);
            ShowDetails(tree, html, scripts);
        }

        private void tree_NodeCleared(object sender, TreeViewPlusNodeEventArgs args)
        {
            DataSourceInfo dsi = args.Node.Data as DataSourceInfo;
            if (dsi == null)
                return;
            // The host hears of the removal first, then the list is fetched again and the details
            // area is cleared.
            if (DataSourceRemove != null)
                DataSourceRemove(this, FindSaved(dsi));
            ResetDataSourceList();
            ShowDetails(tree, null, null);
        }

        /// <summary>
        /// Adds the connection that the definer describes, unless it is saved already or its server
        /// cannot be reached; the user is told why.
        /// </summary>
        private void definer_DefinitionCompleted(object sender, EventArgs e)
        {
            ArcGISServerDataSourceDefiner definer = (ArcGISServerDataSourceDefiner)sender;
            // The new connection is built from what the definer collected and is checked before it
            // is added.
            DataSourceInfo dsi = new DataSourceInfo(definer.DataSourceDefinition, definer.Identity, definer.DataSourceType);
            string message = null;
            // A duplicate is reported by name. Otherwise a discovery run checks that the server is
            // reachable: its result is discarded, and only the error message counts.
            if (ServerConnectionInfoConfiguration.CheckDataSourceExsitst(dsi, false))
                message = string.Format(ManagerResources.ArcGISServerServicesBrowserDataSourceExists, dsi.DataSourceDefinition);
            else
                ArcGISServerServicesDiscovery.GetDataSourceInfo(dsi.DataSourceDefinition, dsi.DataSourceType, dsi.Identity, ResourceTypes,
                    WebResourceLocation.Client, true, Page, out message);
            // The progress bar is hidden in every outcome, whether the connection is added or
            // rejected.
            string script = string.Format("document.getElementById('{0}').style.visibility = 'hidden';", definer.FindControl("progressBar").ClientID);
            if (message != null)
            {
                // On an error the user gets an alert, the definer stays open, and nothing is
                // added.
                definer.CallbackResults.Add(CallbackResult.CreateJavaScript(script + "alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");"));
                return;
            }
            if (DataSourceAdd != null)
                DataSourceAdd(this, dsi);
            ResetDataSourceList();
            // The node is built from the host's saved instance when one exists, so that a later
            // removal passes that same instance.
            tree.Nodes.Add(CreateDataSourceNode(FindSaved(dsi)));
            tree.Refresh();
            // The tree's pending results are copied into the definer's results, so the client gets
            // the new node together with the definer's response.
            definer.CallbackResults.AddRange(tree.CallbackResults);
            // The definer is closed only after a connection has been added.
            definer.CallbackResults.Add(CallbackResult.CreateJavaScript(script + string.Format("expandCollapseElement(null, '{0}');", definer.ClientID)));
        }

        private void definer_DefinitionCanceled(object sender, EventArgs e)
        {
            ArcGISServerDataSourceDefiner definer = (ArcGISServerDataSourceDefiner)sender;
            // Cancelling only hides the progress bar and closes the definer, and nothing is added.
            definer.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("document.getElementById('{0}').style.visibility = 'hidden';expandCollapseElement(null, '{1}');",
                definer.FindControl("progressBar").ClientID, definer.ClientID)));
        }

        /// <summary>Picks the selected service, or cancels.</summary>
        public override string GetCallbackResult()
        {
            // The argument comes from the pick and cancel buttons built in CreateCallbackButton.
            NameValueCollection args = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
            switch (args["EventArg"])
            {
                case "pick":
                    TreeViewPlusNode node = tree.SelectedNode;
                    // Picking needs a selected node that holds a ResourceInfo. The node's text
                    // becomes the resource name, and its connection is found through DataSourceOf.
                    ResourceInfo resourceInfo = node == null ? null : node.Data as ResourceInfo;
                    if (resourceInfo != null && ServicePicked != null)
                        ServicePicked(this, resourceInfo, node.Text, DataSourceOf(node));
                    break;
                case "cancel":
                    if (ServicePickCancelled != null)
                        ServicePickCancelled(this, EventArgs.Empty);
                    break;
            }
            // Every path, including an unknown EventArg, returns the base result, which carries
            // any callback results added above.
            return base.GetCallbackResult();
        }
    }
}
