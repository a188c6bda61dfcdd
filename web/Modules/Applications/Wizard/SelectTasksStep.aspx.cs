/*
 * Drives one step of an application-building wizard in which the user picks tasks for a web page,
 * groups them into folders, configures each task, and chooses the geocoding and geoprocessing
 * services those tasks may use. Two tree views hold the working state: the available-tasks tree
 * lists installed tasks, and the selected-tasks tree mirrors the model's TaskInfo list, where
 * folder nodes become slash-separated Path values when the tree is saved back. Most actions arrive
 * as callbacks from buttons or trees; each handler changes the tree or model, then queues
 * JavaScript on the sender's CallbackResults so client-side globals and button states follow. The
 * services tree sits beside two resource-manager lists, one on the page and one in the model,
 * which are edited by the same index and so must stay in the same order. A task being configured
 * is remembered in TempSettings so Page_Init can rebuild its configurator on each request until it
 * completes or is cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Text;

// ADF Web control specific namespaces
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
using CallbackResult = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult;
using XmlHelper = ESRI.ArcGIS.ADF.Web.UI.XmlHelper;

// ArcGIS Server Manager core namespaces
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.ApplicationManager.Configuration;
using ESRI.ArcGIS.Manager.Framework;

public partial class Modules_Applications_Wizard_SelectTasksStep : ApplicationBuilderWizardStepBase
{
    /// <summary>
    /// Help topic identifier passed to the client help function when the zoom-to-point explanation
    /// link is clicked.
    /// </summary>
    private const string CONFIGURING_TASKS_HELP_TOPIC = "Help_Applications_Configuring_Tasks";
    /// <summary>
    /// Keys into TempSettings: one for the TaskInfo whose configurator is open, one for that task's
    /// ID. btnConfigure_Click sets both together and ClearDisplayedTask removes both together.
    /// TryLoadAndShowTaskConfigurator reads the ID entry as soon as a configurator exists, so a
    /// missing ID throws inside its try block and ends in the failure dialog.
    /// </summary>
    private const string displayedTaskKey = "DisplayedTask";
    private const string displayedTaskIDKey = "DisplayedTaskID";
    /// <summary>
    /// Marker stored in a node's Value to make it a folder; isFolderNode and
    /// UpdateTasksFromTreeNodes test for this exact value, so any node whose Value equals it is
    /// handled as a folder.
    /// </summary>
    private const string _folder = "folder";

    public override string WizardStepID
    {
        get { return "SelectTasksStep"; }
    }

    /// <summary>
    /// Wizard-wide scratch table from WizardState.Current; entries written here are read back by
    /// Page_Init on later requests of this step.
    /// </summary>
    private Hashtable TempSettings
    {
        get
        {
            return WizardState.Current.TempSettings;
        }
    }

    /// <summary>
    /// Each read calls TaskConfiguration.GetTasks again, and ShowAvailableTasks reads it on every
    /// loop pass, so that loop assumes each call returns the same tasks in the same order.
    /// </summary>
    private TaskInfo[] InstalledTasks
    {
        get
        {
            return TaskConfiguration.GetTasks();
        }
    }

    #region Event handler methods
    protected void Page_Init(object sender, EventArgs e)
    {
        // On a first load no dialog is shown; on postbacks the hidden field keeps whatever value
        // the client sent back.
        if (!IsPostBack)
        {
            visibleDialog.Value = "none";
        }

        // Redisplay previously displayed task configurator as-is if user navigated to another page and then returned to this step
        TaskInfo displayedTask = TempSettings[displayedTaskKey] as TaskInfo;
        if (displayedTask != null)
        {
            // validate is false, so resources are not checked again and the dialog choice posted
            // by the client stands. Rebuilding during Init attaches the completed and cancelled
            // handlers before ASP.NET raises control events later in the page lifecycle, which is
            // how OnWebConfigurationCompleted and OnWebConfigurationCanceled get called.
            TryLoadAndShowTaskConfigurator(displayedTask, false);
        }
    }

    protected override void CreateChildControls()
    {
        // Child controls are built before the discovery control's events are wired, since
        // WireUpDataSourceEvents works on dataSourceDiscovery.
        base.CreateChildControls();
        WireUpDataSourceEvents();
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Attributes reach the browser only when these controls are rendered, which happens on
        // full loads rather than on callbacks or async postbacks, so they are set only then.
        if (!Page.IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            // Each move button first stores its operation name in the client hidden field
            // 'reArrangeSelectedTaskType', then runs the rearrange button's own onclick so
            // ReArrangeSelectedTask gets that name as a callback argument, and returns false so no
            // normal postback follows. Example: clicking btnUp stores 'moveUp', which the server
            // switch maps to MoveNodeUp.
            string reArrangeSelectedNodeOnClick = btnReArrangeSelectedTasks.Attributes["onclick"];

            btnUp.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveUp';{1};return false;", btnReArrangeSelectedTasks.ClientID, reArrangeSelectedNodeOnClick);
            btnDown.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveDown';{1};return false;", btnReArrangeSelectedTasks.ClientID, reArrangeSelectedNodeOnClick);
            btnLeft.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveLeft';{1};return false;", btnReArrangeSelectedTasks.ClientID, reArrangeSelectedNodeOnClick);
            btnRight.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveRight';{1};return false;", btnReArrangeSelectedTasks.ClientID, reArrangeSelectedNodeOnClick);
            btnAddFolder.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'addFolder';{1};return false;", btnReArrangeSelectedTasks.ClientID, reArrangeSelectedNodeOnClick);
            // Removing a folder stores its operation name but calls the client function
            // ShowRemoveFolder instead of running the rearrange button's handler directly.
            btnRemoveFolder.Attributes["onclick"] = "$get('reArrangeSelectedTaskType').value = 'deleteFolder';ShowRemoveFolder();return false;";

            btnFinish.Attributes["onclick"] = FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = CancelButtonJavascript;
            txtMinCandidateScore.Attributes["onchange"] = "SetGeocodeSericeMinCandidateScore(this);";
            txtMinMatchScore.Attributes["onchange"] = "SetGeocodeSericeMinMatchScore(this);";
            ddlShowAll.Attributes["onchange"] = "SetGeocodeSericeShowAllCandidates(this);";
            zoomToPointExplainThisLink.Attributes["onclick"] = string.Format("top.ManagerApplication._showHelpTopicByTopicId('{0}');return false;", CONFIGURING_TASKS_HELP_TOPIC);

            // Registered under the key "ClientIDs" on full loads so the client global
            // ConfirmDeleteHost holds the localized confirmation text.
            string js = string.Format("var ConfirmDeleteHost = '{0}';", Resources.ManagerResources.ConfirmRemoveHost);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "ClientIDs", js, true);
        }
    }

    #region Available Tasks
    // Populate 'available tasks' tree with installed tasks
    private void ShowAvailableTasks()
    {
        // Cleared first so calling this again rebuilds the list instead of appending duplicates.
        AvailableTasks.Nodes.Clear();
        for (int i = 0; i < InstalledTasks.GetLength(0); i++)
        {
            TaskInfo taskInfo = InstalledTasks[i];
            // Value is the task Name and Data the task control path; AddTaskToSelectedList reads
            // both back to look the task up. Double-click runs the client AvailableTasks_OnPicked.
            TreeViewPlusNode node = CreateNewTaskNode(taskInfo.DisplayName, taskInfo.Name, taskInfo.Name, taskInfo.TaskControl, btnSelectCallbackString);
            node.TextCellAttributes["ondblclick"] = "AvailableTasks_OnPicked();";
            AvailableTasks.Nodes.Add(node);
        }
    }
    #endregion

    #region Selected Tasks
    private TreeViewPlusNode CreateFolderNode(string folderText)
    {
        // Folder nodes start expanded with open and closed folder icons, show an expand button
        // even when empty, and share the edit double-click used by task nodes, so a folder can be
        // renamed in place through FinishEditNode.
        TreeViewPlusNode node = new TreeViewPlusNode();

        node.Text = folderText;
        node.Value = _folder;
        node.LegendExpandedImage = "./images/folder_open.gif";
        node.LegendCollapsedImage = "./images/folder.gif";
        node.Expanded = true;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
        node.ShowCheckBox = false;
        node.ToolTip = folderText;
        node.AlwaysShowExpandCollapseButton = true;
        node.TextCellAttributes["ondblclick"] = btnEditDoubleClick;
        return node;
    }

    /// <summary>
    /// Returns a client statement listing the NodeIDs of every folder in the selected tree, or an
    /// empty string when there are no folders. The builder writes 'id', per folder and then swaps
    /// the final comma for ']'; with folder IDs a and b the result is g_folderNodeIds=['a','b'].
    /// </summary>
    private string getJavaScriptToInitializeFolderIds()
    {
        List<string> folderNodeIds = new List<string>();
        getFolderIdsInSelectedNodes(SelectedTasks.Nodes, ref folderNodeIds);
        StringBuilder jsString = new StringBuilder();
        if (folderNodeIds.Count > 0)
        {
            jsString.Append("g_folderNodeIds=[");
            foreach (string s in folderNodeIds)
                jsString.AppendFormat("'{0}',", s);
            jsString.Replace(',', ']', jsString.Length - 1, 1);
        }
        return jsString.ToString();
    }

    /// <summary>
    /// Depth-first walk that adds each folder's NodeID before descending into its children; any
    /// node with children is searched. The ref list is created when null, so callers may pass
    /// either.
    /// </summary>
    private void getFolderIdsInSelectedNodes(TreeViewPlusNodeCollection nodes, ref List<string> folderNodeIds)
    {
        if (folderNodeIds == null)
            folderNodeIds = new List<string>();
        foreach (TreeViewPlusNode node in nodes)
        {
            if (isFolderNode(node))
                folderNodeIds.Add(node.NodeID);
            if (node.Nodes.Count > 0)
                getFolderIdsInSelectedNodes(node.Nodes, ref folderNodeIds);
        }
    }

    // Populate the 'selected tasks' tree with tasks that user has previously chosen
    private void ShowSelectedTasks()
    {
        SelectedTasks.Nodes.Clear();
        // Returning here leaves the tree empty and registers no client script.
        if (WizardState.Current == null || WizardState.Current.ApplicationModel == null) return;
        List<TaskInfo> tasks = WizardState.Current.ApplicationModel.WebPage.TaskInfos;
        TreeViewPlusNode node = null;
        foreach (TaskInfo t in tasks)
        {
            // Tasks with no Path go to the root; others go under folders named by splitting Path
            // on '/'. Example: Path "Find/Advanced" finds or creates root folder "Find", then
            // "Advanced" inside it, and adds the task there; a second task with the same Path
            // reuses both folders. Tasks keep the model's list order within each folder.
            if (string.IsNullOrEmpty(t.Path))
            {
                // Value holds the HTML-encoded configuration tag when there is one, otherwise the
                // task Name; UpdateTasksFromTreeNodes decodes it and keeps it as a tag only if it
                // begins with '<'.
                string value = string.IsNullOrEmpty(t.Tag) ? t.Name : Server.HtmlEncode(t.Tag);
                node = CreateNewTaskNode(t.Title, value, t.Name, t.TaskControl, btnEditDoubleClick);
                // Data points at the model's TaskInfo, which later handlers read to find and
                // update that task.
                node.Data = t;
                SelectedTasks.Nodes.Add(node);
            }
            else
            {
                string[] folders = t.Path.Split('/');
                TreeViewPlusNodeCollection neededNodes = SelectedTasks.Nodes;
                for (int i = 0; i < folders.Length; i++)
                {
                    neededNodes = getFolder(neededNodes, folders[i]);
                }
                string value = string.IsNullOrEmpty(t.Tag) ? t.Name : Server.HtmlEncode(t.Tag);
                node = CreateNewTaskNode(t.Title, value, t.Name, t.TaskControl, btnEditDoubleClick);
                node.Data = t;
                neededNodes.Add(node);
            }
        }

        // Load up the client side selected tasks array and tasks node count
        string nodeName = "";
        // After a rebuild the first root node, task or folder, becomes selected; the rearrange
        // flag sent to the client is false when that node is a folder or the tree is empty.
        string hasTasksText = "true";
        bool reArrangeButtonsEnabled = false;
        if (SelectedTasks.Nodes.Count == 0)
        {
            hasTasksText = "false";
            SelectedTasks.SelectedNode = null;
        }
        else
        {
            SelectedTasks.SelectedNode = SelectedTasks.Nodes[0];
            nodeName = SelectedTasks.SelectedNode.Text;
            reArrangeButtonsEnabled = !isFolderNode(SelectedTasks.SelectedNode);
        }

        // One startup script sets the selected name, quoted through ToJavaScriptString so quotes
        // in titles are escaped, declares the folder IDs, toggles the no-tasks message and sets
        // each rearrange button's state. It uses the key "TasksMsg", the same key
        // btnConfigure_Click registers under.
        Page.ClientScript.RegisterStartupScript(GetType(), "TasksMsg", String.Format("g_selectedNodeName = {0};{1};showHideNoTasksSelectedMessage({2}, {3});{4};",
                                                                                        ToJavaScriptString(nodeName), 
                                                                                        getJavaScriptToInitializeFolderIds(), 
                                                                                        hasTasksText, 
                                                                                        reArrangeButtonsEnabled.ToString().ToLower(),
                                                                                        GetEnableDisableReArrangeSelectedTaskButtonsJavascript()),
                                                                                        true);
    }

    /// <summary>
    /// Returns the child collection of the first folder in nodes whose text equals folderName
    /// exactly (case-sensitive), appending a new folder when none matches. Task nodes with the same
    /// text are passed over.
    /// </summary>
    private TreeViewPlusNodeCollection getFolder(TreeViewPlusNodeCollection nodes, string folderName)
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            if (isFolderNode(node) && node.Text.Equals(folderName))
                return node.Nodes;
        }
        TreeViewPlusNode newNode = CreateFolderNode(folderName);
        nodes.Add(newNode);
        return newNode.Nodes;
    }

    /// <summary>
    /// Rebuilds the task list depth-first, so list order follows the visual order and each task's
    /// Path is the chain of folder names above it. Example: root folder "A" holding folder "B"
    /// holding task T gives T.Path "A/B"; a root-level task gets the empty Path passed by the first
    /// call.
    /// </summary>
    private void UpdateTasksFromTreeNodes(List<TaskInfo> tasks, TreeViewPlusNodeCollection nodes, string parentPath)
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            if (node.Value.Equals(_folder))
            {
                string folderPath = null;
                if (string.IsNullOrEmpty(parentPath))
                    folderPath = node.Text;
                else
                    folderPath = parentPath + "/" + node.Text;
                UpdateTasksFromTreeNodes(tasks, node.Nodes, folderPath);
            }
            else
            {
                // Every non-folder node is expected to carry a TaskInfo in Data here; the title
                // comes from the node text, which may have been renamed in the tree.
                TaskInfo ti = node.Data as TaskInfo;
                ti.Title = node.Text;
                ti.Path = parentPath;
                // Only a decoded value beginning with '<' is kept as the tag, with its
                // NavigationPath set to the folder path; a value that holds only the task Name
                // leaves Tag null.
                string tag = Server.HtmlDecode(node.Value);
                string newTag = null;
                if (tag.StartsWith("<"))
                {
                    newTag = tag;
                }
                if(!string.IsNullOrEmpty(newTag))
                    newTag = ControlTagParsingUtility.SetProperty(newTag, "NavigationPath", parentPath);
                ti.Tag = newTag;
                tasks.Add(ti);
            }
        }
    }

    #endregion

    #region Methods working with the task configurator

    // Load up the selected task withing an instance of the TaskConfigurator control
    // Scroll down to show the configurator to the user
    private void TryLoadAndShowTaskConfigurator(TaskInfo t, bool validate)
    {
        // Builds the configurator for a task and places it in pnlTaskConfigurator. With validate
        // true it checks resources and picks the dialog to show; with validate false, the rebuild
        // from Page_Init, it leaves visibleDialog as posted, so the configurator exists only to
        // receive its events. Any exception is logged, clears the displayed task and shows the
        // failure dialog with the message.
        IWebConfigurator configurator = t.CreateConfigurator() as IWebConfigurator;
        if (configurator != null)
        {
            try
            {
                // set the ID of the task control based on the selected node's item so that
                // the configurator ID match the item
                (configurator as Control).ID = TempSettings[displayedTaskIDKey].ToString();

                // assign the ADF controls collection
                configurator.AdditionalControls = GetADFControlsCollectionFromModel();

                // Create task that will be configured by TaskConfigurator
                ITask task = t.CreateTaskControl();
                // Navigation path and title come from the TaskInfo, so the configurator opens on
                // the task as it is currently named and placed.
                task.NavigationPath = t.Path;
                task.Title = t.Title;
                lblTaskTitle.Text = t.Title;
                configurator.ControlToConfigure = task as Control;
                
                // verify the resource managers before going into the task configurator
                string msg = string.Empty;
                bool showConfigurator = false;
                if (validate)
                {
                    try
                    {
                        // ValidateResources decides whether the configurator may open; a false
                        // result drops the displayed task and shows its message in the failure
                        // dialog.
                        showConfigurator = configurator.ValidateResources(out msg);
                        msg = string.IsNullOrEmpty(msg) ? string.Empty : msg;
                        if (!showConfigurator)
                        {
                            ClearDisplayedTask();
                            visibleDialog.Value = "fail";
                            configuratorMessage.Value = msg;
                        }
                    }
                    catch (SupportingServiceRequiredException err)
                    {
                        // A required supporting service switches to the services dialog instead;
                        // unlike the false case, the displayed task stays in TempSettings.
                        msg = err.Message;
                        visibleDialog.Value = "servicesDialog";
                        configuratorMessage.Value = msg;
                    }

                }

                // Set event handlers to handle the cases where the configurationion is completed or the task is cancelled
                configurator.WebConfigurationCompleted += new WebConfigurationCompleteEventHandler(OnWebConfigurationCompleted);
                // Handlers are attached and the configurator is added to the panel even when it
                // will not be shown, so its events can still be raised on this request.
                configurator.WebConfigurationCanceled += new WebConfigurationCanceledEventHandler(OnWebConfigurationCanceled);

                // And finally show the taks configurator to the user
                pnlTaskConfigurator.Controls.Clear();
                Control configuratorAsControl = configurator as Control;
                // The panel child gets a fixed ID, so the control tree is the same on every
                // request, which ASP.NET needs in order to route events and posted data back to
                // it.
                configuratorAsControl.ID = "taskConfigurator";
                pnlTaskConfigurator.Controls.Add(configuratorAsControl);
                // Only a successful validation opens the configurator dialog, and it clears any
                // earlier message.
                if (showConfigurator)
                {
                    visibleDialog.Value = "taskConfigurator";
                    configuratorMessage.Value = string.Empty;
                }
            }
            catch (Exception e)
            {
                LogManager.LogMessage(e.Message, LogType.Error);
                ClearDisplayedTask();
                visibleDialog.Value = "fail";
                configuratorMessage.Value = Resources.ManagerResources.ConfiguratorExceptionMsg + " " + e.Message;
            }
        }
        else
        {
            // A task without a web configurator shows the failure dialog; the TempSettings entries
            // are left as they were.
            visibleDialog.Value = "fail";
            configuratorMessage.Value = Resources.ManagerResources.NoConfiguratorMsg;
            
        }
    }

    // if the configurator is completed applied the changes to the underlying data model
    // then update the pertaining treeviewnode to reflect the changes in tasks or connections
    protected void OnWebConfigurationCompleted(object sender, WebConfigurationCompleteEventArgs args)
    {
        // Applies a finished configuration. The design-time tag goes to the TaskInfo in
        // TempSettings and to the selected node's TaskInfo. The node shows the new title and
        // stores the encoded tag that UpdateTasksFromTreeNodes reads back. This relies on the
        // selected tree node still being the task that was opened for configuration.
        if (args == null)
            throw new System.ArgumentNullException("args cannot be null");

        // get the configured tag
        string configuration = args.DesignTimeTag;

        TaskInfo ti = TempSettings[displayedTaskKey] as TaskInfo;
        ti.Tag = configuration;
        ITask t = args.ConfiguredWebControl as ITask;
        if (t == null)
            throw new System.ApplicationException("Configured web control is null or doesnt implement ITask");
        
        //update our selected node/task with the new display name
        TaskInfo selectedTaskInfo = SelectedTasks.SelectedNode.Data as TaskInfo;
        
        // Update the saved TaskInfo object in the web model
        if (Session.Mode != System.Web.SessionState.SessionStateMode.InProc)
        {
            // Outside in-process session state the model's list is searched by Name, Path, Title
            // and Type rather than by reference. This must run before the titles below change,
            // since the old title is part of the match; only the first match is updated.
            foreach (TaskInfo tmp in WebSiteModel.WebPage.TaskInfos)
            {
                if (String.Compare(tmp.Name, selectedTaskInfo.Name) == 0 &&
                    String.Compare(tmp.Path, selectedTaskInfo.Path) == 0 &&
                    String.Compare(tmp.Title, selectedTaskInfo.Title) == 0 &&
                    String.Compare(tmp.Type, selectedTaskInfo.Type) == 0)
                {
                    tmp.Title = t.Title;
                    tmp.Tag = configuration;
                    break;
                }
            }
        }
        ti.Title = t.Title;
        selectedTaskInfo.Tag = configuration;
        XmlHelper xmlHelper = new XmlHelper();        
        selectedTaskInfo.Title = t.Title;
        SelectedTasks.SelectedNode.Text = t.Title;        
        // Value holds the encoded tag and ToolTip the decoded title, the same pairing
        // FinishEditNode uses.
        SelectedTasks.SelectedNode.Value = xmlHelper.Encode(configuration);
        SelectedTasks.SelectedNode.ToolTip = xmlHelper.Decode(t.Title);

        // Clearing the displayed task stops Page_Init from rebuilding the configurator on the next
        // request.
        ClearDisplayedTask();

        HandleEventRaisedOnPartialPagePostback(sender);
    }

    // if the configurator is cancelled, hide it and call any other code needed for a callback
    protected void OnWebConfigurationCanceled(object sender, EventArgs args)
    {
        // Cancelling closes the configurator and keeps whatever tag the task already had.
        ClearDisplayedTask();
        HandleEventRaisedOnPartialPagePostback(sender);
    }

    /// <summary>
    /// Sends the close script plus the selected node's refresh output through whichever control
    /// raised the event, a CallbackButton or a CompositeControl. On full postbacks nothing is
    /// queued here; both callers have already called ClearDisplayedTask, which registered a startup
    /// script that hides the configurator.
    /// </summary>
    private void HandleEventRaisedOnPartialPagePostback(object sender)
    {
        //make sure this is a partial page post back, the event was raised by a callback
        if (ScriptManager1.IsInAsyncPostBack || Page.IsCallback)
        {
            CallbackButton web_sender = sender as CallbackButton;
            if (web_sender != null)
            {
                web_sender.CallbackResults.Add(CallbackResult.CreateJavaScript("HideTaskConfigurator();"));
                SelectedTasks.SelectedNode.Refresh();
                web_sender.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            }
            else
            {
                CompositeControl composite_sender = sender as CompositeControl;
                if (composite_sender != null)
                {
                    composite_sender.CallbackResults.Add(CallbackResult.CreateJavaScript("HideTaskConfigurator();"));
                    SelectedTasks.SelectedNode.Refresh();
                    composite_sender.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
                }
            }
        }
    }
    #endregion

    #region Methods working with the Resource Manager

    private void dataSourceDiscovery_DataSourceAdd(CompositeControl sender, DataSourceInfo dsi)
    {
        // Data source changes only notify the client; the page's own trees are not touched here.
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_DataSourceRemove(CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

	private void dataSourceDiscovery_ServicePickCancelled(CompositeControl sender, EventArgs args)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("OnServicePickCancelled();"));
	}
    
	/// <summary>
	/// A picked service goes straight to AddServiceToSelectedList with the discovery control as
	/// sender, so results return on that control's callback.
	/// </summary>
	private void dataSourceDiscovery_ServicePicked(CompositeControl sender, ResourceInfo args, string resourceName, DataSourceInfo dsInfo)
    {
        AddServiceToSelectedList(sender, args, resourceName, dsInfo);
    }

    /// <summary>
    /// For each manager on the model's page, every item is initialized before CreateResources and
    /// Initialize run on that manager. Null managers are skipped. Map managers are walked as a
    /// list; geocode and geoprocessing each have a single manager.
    /// </summary>
    private void InitializeResourcesForResourceManagers()
    {
        //Map services
        foreach (MapResourceManager mapRm in WizardState.Current.ApplicationModel.WebPage.MapResourceManagers)
        {
            if (mapRm != null)
            {
                foreach (MapResourceItem item in mapRm.ResourceItems)
                {
                    item.InitializeResource();
                }
                mapRm.CreateResources();
                mapRm.Initialize();
            }
        }

        //Geocode services
        GeocodeResourceManager geoRm = WizardState.Current.ApplicationModel.WebPage.GeocodeResourceManager;
        if (geoRm != null)
        {
            foreach (GeocodeResourceItem item in geoRm.ResourceItems)
            {
                item.InitializeResource();
            }
            geoRm.CreateResources();
            geoRm.Initialize();
        }

        //GP services
        GeoprocessingResourceManager gpRm = WizardState.Current.ApplicationModel.WebPage.GeoprocessingResourceManager;
        if (gpRm != null)
        {
            foreach (GeoprocessingResourceItem item in gpRm.ResourceItems)
            {
                item.InitializeResource();
            }
            gpRm.CreateResources();
            gpRm.Initialize();
        }

    }
    #endregion

    #region  Event Handlers for 'Available Tasks' and 'Selected Tasks' tree views
    [WebMethod]
    public static bool HasLocalArcGISConnections(string randomNumber)
    {
        // Page method that client script can call; it reports whether the current wizard state
        // holds local ArcGIS data sources.
        return WizardState.Current.HasArcGISLocalDatasources();
    }

    // When an available task is selected, highlight and make changes so the user knows they can add it
    protected void AvailableTasks_NodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlus tree = sender as TreeViewPlus;
        // Selecting an available task only tells the client to run AvailableTasks_OnClick;
        // server-side state does not change.
        tree.CallbackResults.Add(new CallbackResult(null,null, "javascript", new object[] { "AvailableTasks_OnClick();" }));
    }

    // Selection changed in 'Selected Tasks', make changes so the edit/configure buttons and rearrange buttons are enabled or disabled
    // appropriately
    protected void SelectedTasks_NodeClicked(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlus tree = sender as TreeViewPlus;
        string nodeName = SelectedTasks.SelectedNode == null ? "" : SelectedTasks.SelectedNode.Text;
        // Sends the newly selected node's name and the matching rearrange button states.
        tree.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("g_selectedNodeName = {0};{1};", ToJavaScriptString(nodeName), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
    }

    private static string ToJavaScriptString(string value)
    {
        // Serializes to a JSON string literal with surrounding double quotes, treating null as
        // empty. Example: the title He said "hi" becomes "He said \"hi\"", ready to follow an
        // assignment in a script.
        return new JavaScriptSerializer().Serialize(value ?? string.Empty);
    }

    /// <summary>
    /// Works out the five button flags from where the selected node sits among its siblings.
    /// Example: root [T1, F, T2] with T1 selected gives up false (first), down true, left false (no
    /// folder above), right true (F follows) and remove-folder false. With no selection all five
    /// stay false.
    /// </summary>
    private string GetEnableDisableReArrangeSelectedTaskButtonsJavascript()
    {
        // Enable/disable the rearrange buttons
        string moveSelectedTaskUpEnabled = "false";
        string moveSelectedTaskDownEnabled = "false";
        string moveSelectedTaskLeftEnabled = "false";
        string moveSelectedTaskRightEnabled = "false";
        string removeSelectedFolderEnabled = "false";

        if (SelectedTasks.SelectedNode != null)
        {
            int selectedNodeIndex = GetIndexOfNode(SelectedTasks.SelectedNode);
            if (selectedNodeIndex > 0) // It's not the first node
            {
                moveSelectedTaskUpEnabled = "true";
            }

            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(SelectedTasks.SelectedNode);
            // index > -1 rules out a node that its parent collection does not hold.
            if (selectedNodeIndex > -1 && selectedNodeIndex < (nodes.Count - 1))
            {
                moveSelectedTaskDownEnabled = "true";
            }
            if (FindNearestParentFolder(SelectedTasks.SelectedNode, false) != null)
            {
                moveSelectedTaskLeftEnabled = "true";
            }
            if (FindNearestFolderSiblingAfter(SelectedTasks.SelectedNode) != null)
            {
                moveSelectedTaskRightEnabled = "true";
            }

            if (isFolderNode(SelectedTasks.SelectedNode))
            {
                removeSelectedFolderEnabled = "true";
            }
        }

        return String.Format("EnableDisableReArrangeSelectedTaskButtons({0},{1},{2},{3},{4})", 
                                                                    moveSelectedTaskUpEnabled, 
                                                                    moveSelectedTaskDownEnabled,
                                                                    moveSelectedTaskLeftEnabled,
                                                                    moveSelectedTaskRightEnabled,
                                                                    removeSelectedFolderEnabled);
    }

    private TreeViewPlusNode CreateNewTaskNode(string text, string value, string taskName, string taskControlRelativePath, string dblClickAction)
    {
        // Creates a task node whose Value is a name or tag and whose Data holds the control path;
        // selected-tree callers then replace Data with the TaskInfo. The icon is a .gif beside the
        // task control. Example: control ~/Tasks/Find/Find.ascx looks for ~/Tasks/Find/Find.gif.
        // Without a control path it looks for ~/Modules/Applications/images/Tasks/{taskName}.gif.
        // When no file is found the default custom task icon stays.
        TreeViewPlusNode node = new TreeViewPlusNode();
        node.Text = text;
        node.Value = value;
        node.ToolTip = text;
        node.Data = taskControlRelativePath;
        node.ShowCheckBox = false;

        string imagePath = "../images/Tasks/customTask.gif"; //default image
        string physicalImagePath = string.Empty;
        if (!string.IsNullOrEmpty(taskControlRelativePath))
        {
            string directory = VirtualPathUtility.GetDirectory(taskControlRelativePath);
            string filename = System.IO.Path.GetFileNameWithoutExtension(taskControlRelativePath) + ".gif";
            string imagePathInAppDirectory = VirtualPathUtility.Combine(directory, filename);
            // Controls already under the user-control destination path resolve against the target
            // website's root, built from its name, and are then made relative to this request's
            // path. That relative path is mapped through this application's Server for the
            // existence check.
            if (taskControlRelativePath.StartsWith(ESRI.ArcGIS.Manager.Framework.AppSettings.UserControlTasksDestinationPath) &&
                !string.IsNullOrEmpty(WizardState.Current.ApplicationModel.Website.Name) && !string.IsNullOrEmpty(WizardState.Current.ApplicationModel.WebsitePhysicalPath))
            {
                string virtualImagePath = VirtualPathUtility.MakeRelative(Request.Path, VirtualPathUtility.ToAbsolute(imagePathInAppDirectory, "\\" + WizardState.Current.ApplicationModel.Website.Name));
                if (!string.IsNullOrEmpty(virtualImagePath))
                {
                    if (System.IO.File.Exists(Server.MapPath(virtualImagePath)))
                    {                        
                        imagePath = virtualImagePath;
                    }
                }
            }
            else
            {
                // Any other control path is looked up inside this application.
                physicalImagePath = imagePathInAppDirectory;
            }
        }
        else
        {
            physicalImagePath = string.Format("~/Modules/Applications/images/Tasks/{0}.gif", taskName);
        }

        if (!string.IsNullOrEmpty(physicalImagePath))
        {
            if (System.IO.File.Exists(Server.MapPath(physicalImagePath)))
            {
                imagePath = VirtualPathUtility.MakeRelative(Request.Path, physicalImagePath);
            }
        }

        node.LegendExpandedImage = imagePath;
        node.LegendCollapsedImage = imagePath;
        node.AlwaysShowExpandCollapseButton = false;
        
        
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
        node.TextCellAttributes["ondblclick"] = dblClickAction;
        node.TextCellStyleAttributes["padding"] = "4px 0px 3px 0px";
        return node;
    }


    private TreeViewPlusNode FindNearestParentFolder(TreeViewPlusNode node, bool includeSelfInParentSearch)
    {
        // Returns the nearest folder above node, or node itself when includeSelfInParentSearch is
        // true and it is a folder; a null node gives null. Example: folder A holding folder B
        // holding task T gives B when searching from T, gives A from B with includeSelf false, and
        // gives null from a root-level task.
        if(isFolderNode(node) && includeSelfInParentSearch)
            return node;
        else if(node == null)
            return null;        
        else
        {            
            TreeViewPlusNode parent = node.Parent as TreeViewPlusNode;
            if (parent == null)
            {
                return null;
            }
            else if(isFolderNode(parent))
            {
                return parent;
            }
            else
            {
                return FindNearestParentFolder(parent, false);
            }
        }
    }
    // User selected a new task, add it to the selected task list
    protected void AddTaskToSelectedList(object sender, EventArgs args)
    {
        // Value is the task Name and Data the control path, as set by ShowAvailableTasks; together
        // they look up the catalog task. The new TaskInfo gets a GUID without dashes, 32 hex
        // digits, as its ID, so two copies of the same task stay distinct.
        TreeViewPlusNode node = AvailableTasks.SelectedNode;
        if (node != null)
        {
            //Retrieve a new task description and assign our new display name
            string taskNavigPath = string.Empty;
            if (node.Data is string)
                taskNavigPath = (string)node.Data;
            TaskInfo newTask = TaskConfiguration.FindTask(node.Value, taskNavigPath).Clone();
            newTask.ID = Guid.NewGuid().ToString().Replace("-", ""); //assign a unique ID for every task
            newTask.Title = node.Text;

            // Create a default node and make some modifications to it
            TreeViewPlusNode newNode = CreateNewTaskNode(node.Text, node.Value, newTask.Name, newTask.TaskControl, btnEditDoubleClick);
            TreeViewPlusNode currentSelectedNode = SelectedTasks.SelectedNode;
            // With no selection, or when the selection is not inside any folder, the task goes at
            // the end of the root. Otherwise it goes at the end of the selected folder, or of the
            // nearest folder above the selected task.
            if (currentSelectedNode == null)
            {
                SelectedTasks.Nodes.Add(newNode);
            }
            else
            {
                TreeViewPlusNode parentFolder = FindNearestParentFolder(currentSelectedNode, true);
                if (parentFolder == null)
                {
                    SelectedTasks.Nodes.Add(newNode);
                }
                else
                {
                    parentFolder.Expanded = true;
                    parentFolder.Nodes.Add(newNode);

                    //calculate new path
                    StringBuilder fullPath = new StringBuilder();
                    // Climbs from the folder toward the root and stops at the tree itself, which
                    // is not a node, collecting names child first. The split and reverse then give
                    // root-first order. Example: folder Sub inside Top gives "Sub/Top", then Path
                    // "Top/Sub".
                    for (ITreeViewPlusNodeContainer container = parentFolder;
                         container != null && container is TreeViewPlusNode;
                         container = (container as TreeViewPlusNode).Parent)
                    {
                        if (fullPath.Length > 0) fullPath.Append("/");
                        fullPath.AppendFormat("{0}", (container as TreeViewPlusNode).Text);
                    }
                    string[] paths = fullPath.ToString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    StringBuilder newPath = new StringBuilder();
                    if (paths != null)
                    {
                        for (int i = paths.Length - 1; i >= 0; i--)
                        {
                            string p = paths[i];
                            if (newPath.Length > 0) newPath.Append("/");
                            newPath.Append(p);
                        }
                    }
                    newTask.Path = newPath.ToString();
                }
            }

            // Data becomes the TaskInfo, which later handlers expect on every selected task node.
            newNode.Data = newTask; // Assign the taskinfo object to the postback data of the new node
            SelectedTasks.SelectedNode = newNode;
            SelectedTasks.Refresh();

            //add an action that copies the task control to the site folder when the wizard finishes
            if (!string.IsNullOrEmpty(newTask.TaskControl))
            {
                // The control folder is copied into the site only when the wizard finishes,
                // through an action queued on the model; RemoveSelectedTaskNode queues the
                // matching delete.
                string taskControlSiteRelativePath = newTask.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath);
                TaskControlDirectoryCopyDelete copyControl = new TaskControlDirectoryCopyDelete();
                copyControl.SetDirectoryCopy(HttpContext.Current.Server.MapPath(newTask.TaskControl), taskControlSiteRelativePath);
                WebSiteModel.Actions.Add(copyControl, ActionCategory.OnConfigureFinish);
            }
            // Add the selected task to the model for saving to the wizard's temp settings later
            WebSiteModel.WebPage.TaskInfos.Add(newTask);

            // Update client side selected tasks array and client side reference to the tasks node count
            string nodeName = SelectedTasks.SelectedNode.Text;

            // Tree refresh output is copied first, then the globals and button states.
            // g_tasksNodeCnt counts root nodes only, so tasks inside folders are not included.
            btnAddTask.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            btnAddTask.CallbackResults.Add(CallbackResult.CreateJavaScript(
                            String.Format("g_tasksNodeCnt = {0};g_selectedNodeName = {1};{2}", 
                            SelectedTasks.Nodes.Count, ToJavaScriptString(nodeName), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));

            
            btnAddTask.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("showHideNoTasksSelectedMessage(true, true);")));
        }
    }

    // User removed the current task from the selected task list
    protected void RemoveSelectedTaskNode(object sender, EventArgs args)
    {
        TreeViewPlusNode t = SelectedTasks.SelectedNode;
        // Only task nodes are removed here; folders go through DeleteFolder. After removal the
        // first root node becomes selected.
        if (t != null && !isFolderNode(t))
        {
            GetParentNodeCollection(t).Remove(t);

            // Load up the selected task in the client side array and tasks node count
            bool reArrangeButtonsEnabled = false;
            if (SelectedTasks.Nodes.Count > 0)
            {
                SelectedTasks.SelectedNode = SelectedTasks.Nodes[0];
                reArrangeButtonsEnabled = !isFolderNode(SelectedTasks.SelectedNode);
            }
            SelectedTasks.Refresh();
            // Remove the selected task from the existing tasks collection
            TaskInfo selectedTask = t.Data as TaskInfo;

            if (selectedTask != null)
            {
                // In-process sessions find the model entry by ID; other modes match on Name, Path,
                // Title and Type and remove by position, taking the first match.
                if (Session.Mode == System.Web.SessionState.SessionStateMode.InProc)
                {
                    foreach (TaskInfo tmp in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (selectedTask.ID == tmp.ID)
                        {
                            WebSiteModel.WebPage.TaskInfos.Remove(selectedTask);
                            break;
                        }
                    }
                }
                else
                {
                    int index = 0;
                    foreach (TaskInfo tmp in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (String.Compare(tmp.Name, selectedTask.Name) == 0 &&
                            String.Compare(tmp.Path, selectedTask.Path) == 0 &&
                            String.Compare(tmp.Title, selectedTask.Title) == 0 &&
                            String.Compare(tmp.Type, selectedTask.Type) == 0)
                        {
                            WebSiteModel.WebPage.TaskInfos.RemoveAt(index);
                            break;
                        }
                        index++;
                    } 
                }
                // remove the task control from the folder (only if this control is not being used elsewhere in the wizard)
                if (!string.IsNullOrEmpty(selectedTask.TaskControl))
                {
                    string taskControlSiteRelativePath = selectedTask.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath);
                    if (!string.IsNullOrEmpty(taskControlSiteRelativePath) && !WebSiteModel.WebPage.IsTaskControlInUse(taskControlSiteRelativePath))
                    {
                        TaskControlDirectoryCopyDelete deleteControl = new TaskControlDirectoryCopyDelete();
                        deleteControl.SetDirectoryDelete(taskControlSiteRelativePath, true);
                        WebSiteModel.Actions.Add(deleteControl, ActionCategory.OnConfigureFinish);
                    }
                }
            }

            // Update client side selected tasks array and client side reference to the tasks node count
            btnDeleteTask.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            // Because selection moved to the first root node, the name sent is that node's text,
            // or empty when the tree is empty.
            string nodeName = SelectedTasks.SelectedNode == null ? "" : SelectedTasks.SelectedNode.Text;
            
            btnDeleteTask.CallbackResults.Add(CallbackResult.CreateJavaScript(
                String.Format("g_tasksNodeCnt = {0};g_selectedNodeName = {1};", SelectedTasks.Nodes.Count, ToJavaScriptString(nodeName))));            

            // With an empty tree the client is told to show the no-tasks message; the rearrange
            // flag computed above is false in that case.
            if (SelectedTasks.Nodes.Count == 0)
            {
                btnDeleteTask.CallbackResults.Add(
                CallbackResult.CreateJavaScript(String.Format("showHideNoTasksSelectedMessage(false,{0});{1}", reArrangeButtonsEnabled.ToString().ToLower(),
                                                                   GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
            }
            else
            {
                btnDeleteTask.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("showHideNoTasksSelectedMessage(true,{0});{1}",
                                        reArrangeButtonsEnabled.ToString().ToLower(),
                                        GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
            }

        }
    }

    // User picked a new service, add it to 'selected services' list
    protected void AddServiceToSelectedList(CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        // Services already in the tree are skipped. Otherwise a resource item is built through
        // DataSourceDiscovery and added to the page-level manager and the model's manager in the
        // same step, so both lists keep matching positions. A tree node is added even when
        // initialization failed; the client gets the failure flag and message through
        // OnServicePicked.
        if (!IsNodeInCurrentNodes(rsInfo))
        {
            // Create a resource item based on name selected from dataSourceDiscovery, and add it to 'Selected Services' tree
            string message = string.Empty;
            IDataSourceDefiner definer = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Application.ToString(), out message);
            GISResourceItem resourceItem = DataSourceDiscovery.ToResourceItem(definer, dsInfo, rsInfo, resourceName);

            bool error = true;
            string errMsg = string.Empty;
            string imageUrl = String.Empty;

            TreeViewPlusNode newNode = null;
            // Any resource that is not geocode is handled as geoprocessing, the only other type
            // allowed by WireUpDataSourceEvents.
            if (rsInfo.Type == ResourceType.GeocodeResource)
            {
                GeocodeResourceItem newRi = resourceItem as GeocodeResourceItem;
                
                GeocodeResourceManager.ResourceItems.Add(newRi);
                GeocodeResourceManager.CreateResource(newRi);                

                WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.Add(newRi);
                
                //Check if the new resource failed to load
                error = newRi.FailedToInitialize;
                if (error)
                {
                    errMsg = newRi.InitializationFailure.Message;
                }
                imageUrl = "../../../Framework/images/ServiceTypes/GeocodeServer.gif";
                
                // Create tree view item
                newNode = CreateNewNode(resourceName, newRi, resourceItem.Name, imageUrl);
            }
            else
            {
                GeoprocessingResourceItem newRi = resourceItem as GeoprocessingResourceItem;
                
                GeoprocessingResourceManager.ResourceItems.Add(newRi);
                GeoprocessingResourceManager.CreateResource(newRi);

                WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.Add(newRi);

                //Check if the new resource failed to load
                error = newRi.FailedToInitialize;
                if (error)
                {
                    errMsg = newRi.InitializationFailure.Message;
                }
                imageUrl = "../../../Framework/images/ServiceTypes/GPServer.gif";
                
                // Create tree view item
                newNode = CreateNewNode(resourceName, newRi, resourceItem.Name, imageUrl);
            }

           
            // Add to the tree views
            SelectedServicesTree.Nodes.Add(newNode);
            SelectedServicesTree.Refresh();

            // passed back to client side to add/delete option to selected data source array

            sender.CallbackResults.CopyFrom(SelectedServicesTree.CallbackResults);
            // errMsg is escaped before being placed in a single-quoted JavaScript string.
            string callbackResult = string.Format("OnServicePicked('{0}','{1}');", error ? "true" : "false", ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(errMsg));
            // The error flag is sent as the quoted string 'true' or 'false', not a boolean
            // literal.
            sender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(callbackResult));
        }
    }

    /// <summary>
    /// Removes the geocode item at one index from both the page-level manager and the model's
    /// manager, disposing the page manager's item first. The index is checked only against the
    /// model's list, so both lists must share length and order; LoadFromModel and
    /// AddServiceToSelectedList keep that by adding to both together.
    /// </summary>
    private void RemoveGeocodeResourceFromModel(int index)
    {
        if (index >= 0 && index < WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.Count)
        {
            GeocodeResourceItem gri = GeocodeResourceManager.ResourceItems[index];
            gri.DisposeResource();
            GeocodeResourceManager.ResourceItems.RemoveAt(index);
            WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.RemoveAt(index);
        }
    }
    /// <summary>
    /// Same removal for geoprocessing items, under the same rule that both lists share positions.
    /// </summary>
    private void RemoveGeoprocessingResourceFromModel(int index)
    {
        if (index >= 0 && index < WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.Count)
        {
            GeoprocessingResourceItem gri = GeoprocessingResourceManager.ResourceItems[index];
            gri.DisposeResource();
            GeoprocessingResourceManager.ResourceItems.RemoveAt(index);
            WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.RemoveAt(index);
        }
    }

    /// <summary>
    /// Removes the selected service node, clears the Tag of each task that depends on that service,
    /// and then removes the item from both manager lists by its model position. A dependency
    /// matches when its manager type fits the service kind and its item name equals the node's
    /// Text.
    /// </summary>
    protected void RemoveSelectedServiceNode(object sender, EventArgs e)
    {
        TreeViewPlusNode t = SelectedServicesTree.SelectedNode;
        CallbackButton callbackButton = sender as CallbackButton;
        if (t != null)
        {
            int idx = SelectedServicesTree.Nodes.IndexOf(t);
            // IndexOf gives -1 for a node that is not at the root, and the method then ends with
            // nothing changed.
            if (idx < 0 || idx >= SelectedServicesTree.Nodes.Count)
                return;
            SelectedServicesTree.Nodes.RemoveAt(idx);
            SelectedServicesTree.Refresh();
            callbackButton.CallbackResults.CopyFrom(SelectedServicesTree.CallbackResults);
            if (t.Data is GeocodeResourceItem)
            {
                //reset the geocode service from any tasks that may be using it
                foreach (TaskInfo ti in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
                {
                    // The geocode branch skips tasks that have no tag; the geoprocessing branch
                    // below builds a control for every task.
                    if (string.IsNullOrEmpty(ti.Tag))
                        continue;
                    // Dependencies are read from a task control built from the TaskInfo, so the
                    // current tag decides what a task depends on.
                    ITask t1 = ti.CreateTaskControl();
                    List<GISResourceItemDependency> dependencies = t1.GetGISResourceItemDependencies();
                    bool taskHasDependencyOnServiceToDelete = false;
                    foreach (GISResourceItemDependency rid in dependencies)
                    {
                        if(rid.ManagerType.Equals( typeof(GeocodeResourceManager))
                            && t.Text.Equals(rid.ItemName))
                        {
                            taskHasDependencyOnServiceToDelete = true;
                            break;
                        }
                    }
                    if (taskHasDependencyOnServiceToDelete)
                        ti.Tag = null;
                }
                //find the position of the geocode service to be removed in the resource manager
                // Services tree nodes omit items that failed to load, so the item's position in
                // the model's geocode list is used rather than its tree index.
                int geocodeResourceItemIdx = WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.IndexOf((GeocodeResourceItem)t.Data);
                RemoveGeocodeResourceFromModel(geocodeResourceItemIdx);                
            }
            else if (t.Data is GeoprocessingResourceItem)
            {
                //reset the geoprocessing service from any tasks that may be using it
                foreach (TaskInfo ti in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
                {
                    ITask t1 = ti.CreateTaskControl();
                    List<GISResourceItemDependency> dependencies = t1.GetGISResourceItemDependencies();
                    bool taskHasDependencyOnServiceToDelete = false;
                    foreach (GISResourceItemDependency rid in dependencies)
                    {
                        if (rid.ManagerType.Equals(typeof(GeoprocessingResourceManager))
                            && t.Text.Equals(rid.ItemName))
                        {
                            taskHasDependencyOnServiceToDelete = true;
                            break;
                        }
                    }
                    if (taskHasDependencyOnServiceToDelete)
                        ti.Tag = null;
                }
                //find the position of the geoprocessing service to be removed in the resource manager
                // As for geocode, the item's position in the model's geoprocessing list is used.
                int geoprocessingResourceItemIdx = WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.IndexOf((GeoprocessingResourceItem)t.Data);
                RemoveGeoprocessingResourceFromModel(geoprocessingResourceItemIdx);
            }
        }
    }
    #endregion

    #region Methods on the existing tasks page to manage the selected tasks
    protected void btnConfigure_Click(object sender, EventArgs e)
    {
        // Stale entries are cleared first, so an earlier task cannot reappear when the selection
        // is a folder or carries no TaskInfo.
        TempSettings.Remove(displayedTaskKey);
        TempSettings.Remove(displayedTaskIDKey);
        TreeViewPlusNode t = SelectedTasks.SelectedNode;
        if (t != null &&
            SelectedTasks.Nodes.Count > 0 &&
            !t.Value.Equals(_folder))
        {
            TaskInfo ti = t.Data as TaskInfo;
            if (ti != null)
            {
                TempSettings[displayedTaskKey] = ti;
                TempSettings[displayedTaskIDKey] = ti.ID;

                // Both TempSettings entries are set before the configurator is built, because it
                // reads the ID entry and Page_Init rebuilds from the task entry on later requests.
                TryLoadAndShowTaskConfigurator(ti, true);
            }


        }
        string hasTasksText = "true";
        if (SelectedTasks.Nodes.Count == 0)
        {
            hasTasksText = "false";
        }
        // Uses the "TasksMsg" key also used by ShowSelectedTasks; ASP.NET ignores a second
        // registration with the same type and key.
        Page.ClientScript.RegisterStartupScript(GetType(), "TasksMsg", String.Format("showHideNoTasksSelectedMessage({0}, true);", hasTasksText), true);
    }

    protected void FinishEditNode(object sender, EventArgs args)
    {
        CallbackButton callbackBtn = sender as CallbackButton;
        // The new name arrives with '&' replaced by "__amp__" and is restored before XmlHelper
        // encoding. Text stores the encoded form and ToolTip its decoding. Example: "Roads __amp__
        // Rails" becomes "Roads & Rails" before encoding. An empty value is assigned unencoded.
        string nodeValue = callbackBtn.CallbackArguments["editNodeValue"];

        XmlHelper xmlHelper = new XmlHelper();
        if (!string.IsNullOrEmpty(nodeValue))
        {
            nodeValue = nodeValue.Replace("__amp__", "&");
            nodeValue = xmlHelper.Encode(nodeValue);
        }
        TreeViewPlusNode selectedNode = SelectedTasks.SelectedNode;
        if (selectedNode != null)
        {
            string sourceName = selectedNode.Text;
            selectedNode.Text = nodeValue;
            selectedNode.ToolTip = xmlHelper.Decode(nodeValue);

            TaskInfo selectedTaskInfo = selectedNode.Data as TaskInfo;
            // Folder nodes carry no TaskInfo, so renaming a folder saves the whole tree back to
            // the model, which recomputes the Path of every task under it from the new name.
            if (selectedTaskInfo == null)
            {
                SaveTaskChangesToModel();
            }
            else
            {
                // Update the saved TaskInfo object in the web model
                if (Session.Mode != System.Web.SessionState.SessionStateMode.InProc)
                {
                    // Matched on the title before the rename, kept in sourceName, since the model
                    // entry still has the old title.
                    foreach (TaskInfo tmp in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (String.Compare(tmp.Name, selectedTaskInfo.Name) == 0 &&
                            String.Compare(tmp.Path, selectedTaskInfo.Path) == 0 &&
                            String.Compare(tmp.Title, sourceName) == 0 &&
                            String.Compare(tmp.Type, selectedTaskInfo.Type) == 0)
                        {
                            tmp.Title = nodeValue;
                            break;
                        }
                    }
                }
                selectedTaskInfo.Title = nodeValue;
            }
            selectedNode.Refresh();

            callbackBtn.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);

            // Update client side selected tasks array with new task title
            callbackBtn.CallbackResults.Add(
                        CallbackResult.CreateJavaScript(String.Format("g_selectedNodeName = {0};", ToJavaScriptString(nodeValue))));
        }
    }

    #endregion

    #region Methods on the existing services tree
    private bool isFolderNode(TreeViewPlusNode node)
    {
        // A null node counts as not a folder, which lets callers pass a missing selection
        // directly.
        return node != null && node.Value.CompareTo(_folder) == 0;
    }

    private TreeViewPlusNode CreateNewNode(string text, object data, string value, string iconUrl)
    {
        // Data keeps the resource item, which duplicate checks, removal and the geocode settings
        // handlers read back.
        TreeViewPlusNode newNode = new TreeViewPlusNode(text);
        newNode.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
        newNode.ShowCheckBox = false;
        newNode.Data = data;
        newNode.ToolTip = text;
        newNode.Value = value;
        newNode.LegendCollapsedImage = newNode.LegendExpandedImage = iconUrl;
        return newNode;
    }

    // Check if there is an existing service with the same resource type and definition
    // so the same service is not added twice
    private bool IsNodeInCurrentNodes(ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo newNodeInfo)
    {
        foreach (TreeViewPlusNode node in SelectedServicesTree.Nodes)
        {
            GISResourceItem currentItem = node.Data as GISResourceItem;
            if (currentItem != null)
            {
                // The existing item's type is inferred from its class: geocode items map to
                // GeocodeResource and every other item to GeoprocessingResource.
                if (newNodeInfo.Type == (currentItem is GeocodeResourceItem ? ResourceType.GeocodeResource : ResourceType.GeoprocessingResource))
                {
                    // Services are considered duplicates when both type and resource definition
                    // match. The node's Data holds the service's resource item.
                    if (newNodeInfo.ResourceDefinition == currentItem.Definition.ResourceDefinition)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #endregion

    private int GetIndexOfNode(TreeViewPlusNode node)
    {
        // Position of node among its siblings, or -1 when its parent collection does not hold it.
        return FindNodeIndexInNodeCollection(node, GetParentNodeCollection(node));
    }

    private int FindNodeIndexInNodeCollection(TreeViewPlusNode node, TreeViewPlusNodeCollection parentNodes)
    {
        int nodeCnt = parentNodes.Count;
        for (int i = 0; i < nodeCnt; i++)
        {
            TreeViewPlusNode aNode = parentNodes[i];
            // Compares references, so only the very same node object matches.
            if (node == aNode)
                return i;
        }
        return -1;
    }
    
    private TreeViewPlusNodeCollection GetParentNodeCollection(TreeViewPlusNode node)
    {
        // Null and root-level nodes both map to the root collection; AddFolder relies on the null
        // case to add a folder at the root.
        if (node == null)
            return SelectedTasks.Nodes;
        
        TreeViewPlusNode parent = node.Parent as TreeViewPlusNode;
        if (parent == null)
        {
            return SelectedTasks.Nodes;
        }
        else
        {
            return parent.Nodes;
        }
    }

    private void ClearDisplayedTask()
    {
        // Dropping both entries stops Page_Init from rebuilding the configurator.
        TempSettings.Remove(displayedTaskKey);
        TempSettings.Remove(displayedTaskIDKey);

        //hide the configurator once and for all
        visibleDialog.Value = "none";
        string nodeName = SelectedTasks.SelectedNode == null ? "" : SelectedTasks.SelectedNode.Text;
        // ScriptManager registration also runs after async postbacks. The script resynchronizes
        // the selected name, folder IDs and button states before hiding the configurator on the
        // client.
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), 
                                                    "HideTaskConfigurator", 
                                                    string.Format("g_selectedNodeName = {0};{1};{2};HideTaskConfigurator();", 
                                                    ToJavaScriptString(nodeName), 
                                                    getJavaScriptToInitializeFolderIds(), 
                                                    GetEnableDisableReArrangeSelectedTaskButtonsJavascript()), true);
    }

    private void SaveTaskChangesToModel()
    {
        // Replaces the model's task list with one rebuilt from the tree, so the tree's order,
        // folder paths, titles and tags become the saved state; tasks no longer in the tree leave
        // the model here.
        List<TaskInfo> tasks = new List<TaskInfo>();
        UpdateTasksFromTreeNodes(tasks, SelectedTasks.Nodes, string.Empty);
        WizardState.Current.ApplicationModel.WebPage.TaskInfos = tasks;
    }

    private DataSourceInfo getDataSourceInfo(TreeViewPlusNode resourceNode)
    {
        // Climbs from a resource node until it reaches a parent whose Data is a DataSourceInfo.
        TreeViewPlusNode parent = resourceNode.Parent as TreeViewPlusNode;
        if(parent != null && parent.Data is DataSourceInfo)
            return parent.Data as DataSourceInfo;
        return getDataSourceInfo(parent);
    }

    private void WireUpDataSourceEvents()
    {
        dataSourceDiscovery.DataSourceAdd += new Manager_Framework_DataSourceDiscovery.DataSource_OnAdd(dataSourceDiscovery_DataSourceAdd);
        dataSourceDiscovery.DataSourceRemove += new Manager_Framework_DataSourceDiscovery.DataSource_OnRemove(dataSourceDiscovery_DataSourceRemove);
        dataSourceDiscovery.ServicePicked += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePicked(dataSourceDiscovery_ServicePicked);
        dataSourceDiscovery.ServicePickCancelled += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePickCancelled(dataSourceDiscovery_ServicePickCancelled);
        // Limits discovery to geocode and geoprocessing services, the two kinds
        // AddServiceToSelectedList handles.
        dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.GeocodeResource, ResourceType.GeoprocessingResource };
    }

    private ControlCollection GetADFControlsCollectionFromModel()
    {
        ADFWebPage webPage = WizardState.Current.ApplicationModel.WebPage;
        return webPage.GetADFControlsCollection();
    }
    
    private ADFWebApplication WebSiteModel
    {
        get { return WizardState.Current.ApplicationModel; }
    }

    private string btnEditDoubleClick
    {
        get
        {
            // Double-click on a selected-tree node starts client editing, passing the client ID of
            // btnEditPreviewNodeFinishCallback.
            return string.Format("StartEdit(this,'{0}');", btnEditPreviewNodeFinishCallback.ClientID);
        }
    }

    private string btnSelectCallbackString
    {
        get
        {
            // Double-click on an available task fires btnAddTask's client click, the same path as
            // pressing the add button.
            return string.Format("document.getElementById('{0}').onclick();", btnAddTask.ClientID);
        }
    }
    #endregion

    // Pulls in server side controls prior to webconfiguration step, setup map service controls
    public override void LoadFromModel(ADFWebApplication model)
    {
        // Fills the page from the model: both task trees, the task results settings, then
        // resources. The services part refills the page-level geocode and geoprocessing managers
        // from the model in the model's order, keeping the index pairing that service removal and
        // geocode settings rely on.
        ShowAvailableTasks();
        ShowSelectedTasks();

        SetTaskResultsSettings();

        //initialize the resource managers for access oustide the scope of the task configurator
        if (WizardState.Current.WizardMode == WizardMode.Edit)
        {
            // In edit mode each map resource is initialized separately; a failure or exception is
            // logged as a warning and the loop moves to the next item.
            foreach (MapResourceManager mapRM in model.WebPage.MapResourceManagers)
            {
                if (mapRM != null)
                {
                    foreach (MapResourceItem rItem in mapRM.ResourceItems)
                    {
                        try
                        {
                            rItem.InitializeResource();
                            //this is required in case the map service is not in the current tasks tree
                            if (rItem.FailedToInitialize)
                            {
                                string errMsg = "MapResource failed to initialize\r\n" + rItem.InitializationFailure.Message + "\r\n" + rItem.InitializationFailure.StackTrace;
                                System.Console.WriteLine(errMsg);
                                LogManager.LogMessage(errMsg, LogType.Warning);
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            string errMsg = "MapResource failed to initialize\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                            System.Console.WriteLine(errMsg);
                            LogManager.LogMessage(errMsg, LogType.Warning);
                            
                            continue;
                        }
                    }
                }
            }
        }

        // Counts are read before the loops. Each item is added to the page-level manager before
        // CreateResource runs, so an item that later throws still keeps its position and the two
        // lists stay aligned.
        int geocodeInitialItemsCount = model.WebPage.GeocodeResourceManager.ResourceItems.Count;
        int gpInitialItemsCount = model.WebPage.GeoprocessingResourceManager.ResourceItems.Count;
        

        SelectedServicesTree.Nodes.Clear();
        //initialize the resource managers for access oustide the scope of the task configurator
        GeocodeResourceManager.ResourceItems.Clear();        
        for (int i = 0; i < geocodeInitialItemsCount; i++)
        {
            GeocodeResourceItem gri = model.WebPage.GeocodeResourceManager.ResourceItems[i];
            try
            {
                GeocodeResourceManager.ResourceItems.Add(gri);
                GeocodeResourceManager.CreateResource(gri);
                gri.InitializeResource();

                //Check if the new resource failed to load
                if (!gri.FailedToInitialize)
                {
                    string name = gri.Name;
                    // A fixed substring of the name is replaced in the node text only; Value and
                    // the item keep the original name.
                    if (name.Contains("Microsoft Virtual Earth"))
                        name = name.Replace("Microsoft Virtual Earth", "Bing Maps");
                    string resourceDefinition = gri.Name;
                    string imageUrl = "../../../Framework/images/ServiceTypes/GeocodeServer.gif";
                    TreeViewPlusNode newNode = CreateNewNode(name, gri, resourceDefinition, imageUrl);
                    SelectedServicesTree.Nodes.Add(newNode);
                }
                else
                {
                    System.Console.WriteLine("Geocode Resource failed to init" + gri.Name);
                    LogManager.LogMessage("Geocode Resource failed to init", LogType.Warning);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Geocode Resource failed to init\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                LogManager.LogMessage("Failed to init resource" + ex.Message + "\r\n" + ex.StackTrace, LogType.Information);
            }
        }

        GeoprocessingResourceManager.ResourceItems.Clear();
        for (int i = 0; i < gpInitialItemsCount; i++)
        {
            GeoprocessingResourceItem gri = model.WebPage.GeoprocessingResourceManager.ResourceItems[i];
            try
            {
                GeoprocessingResourceManager.ResourceItems.Add(gri);
                GeoprocessingResourceManager.CreateResource(gri);
                gri.InitializeResource();

                //Check if the new resource failed to load
                if (!gri.FailedToInitialize)
                {
                    string name = gri.Name;
                    string resourceDefinition = gri.Name;
                    string imageUrl = "../../../Framework/images/ServiceTypes/GPServer.gif";
                    TreeViewPlusNode newNode = CreateNewNode(name, gri, resourceDefinition, imageUrl);
                    SelectedServicesTree.Nodes.Add(newNode);
                }
                else
                {
                    System.Console.WriteLine("GP Resource failed to init" + gri.Name);
                    LogManager.LogMessage("GP Resource failed to init", LogType.Warning);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GP Resource failed to init\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                LogManager.LogMessage("Failed to init resource" + ex.Message + "\r\n" + ex.StackTrace, LogType.Information);
            }
        }
    }

    protected void ValidateTaskConfigurations(object sender, EventArgs e)
    {
        CallbackButton btnSender = sender as CallbackButton;
        bool taskConfigsAreValid = true;
        CallbackResult clientJavaScript = null;

        string error;
        // Asks the model whether every task configuration is valid and returns either the success
        // call or the failure call carrying the escaped error text.
        taskConfigsAreValid = WebSiteModel.AreTaskConfigurationsValid(out error);
        if (taskConfigsAreValid)
        {
            clientJavaScript = CallbackResult.CreateJavaScript("TaskValidator.OnValidationSuccess();");
        }
        else
        {
            //if there were configurations errors, turn them into safe javascript and queue the js method to be applied on client
            //when it returns
            error = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(error);
            clientJavaScript = CallbackResult.CreateJavaScript(string.Format("TaskValidator.OnValidationFailure(document, '{0}');", error));
        }
        btnSender.CallbackResults.Add(clientJavaScript);
    }

    #region Methods rearranging the selected tasks tree
    private void MoveNodeUp(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null) return;
        // Swaps the node with its previous sibling in the same collection; a first node stays put.
        // Example: [A, B, C] with C selected becomes [A, C, B].
        int index = GetIndexOfNode(selectedNode);
        if (index > 0)
        {
            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
            nodes.RemoveAt(index);
            nodes.Insert(index - 1, selectedNode);
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    private void MoveNodeDown(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null) return;
        // Example: [A, B, C] with A selected becomes [B, A, C]; a last node stays put.
        int index = GetIndexOfNode(selectedNode);
        TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
        if (index > -1 && index < nodes.Count - 1)
        {
            nodes.RemoveAt(index);
            nodes.Insert(index + 1, selectedNode);
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    // Move the node out of its folder, right after that folder
    private void MoveNodeLeft(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null) return;
        // Moves the node out to sit right after its folder. Example: root [A, F[x, y], B] with x
        // selected becomes [A, F[y], x, B].
        TreeViewPlusNode parentFolder = FindNearestParentFolder(selectedNode, false);
        if (parentFolder != null)
        {
            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
            int parentFolderIndex = GetIndexOfNode(parentFolder);
            TreeViewPlusNodeCollection parentFolderNodes = GetParentNodeCollection(parentFolder);
            // Removing the node does not shift the folder's index, because the node lived inside
            // the folder, not beside it.
            nodes.Remove(selectedNode);
            if (parentFolderNodes.Count == parentFolderIndex)
            {
                parentFolderNodes.Add(selectedNode);
            }
            else
            {
                parentFolderNodes.Insert(parentFolderIndex + 1, selectedNode);
            }
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    // Move the node into the next folder below it
    private void MoveNodeRight(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null) return;
        // The node goes to the end of the first folder after it at the same level, passing over
        // tasks in between. Example: root [x, T, F[y]] with x selected becomes [T, F[y, x]].
        TreeViewPlusNode folder = FindNearestFolderSiblingAfter(selectedNode);
        if (folder != null)
        {
            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
            nodes.Remove(selectedNode);
            folder.Nodes.Add(selectedNode);
            folder.Expanded = true;
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    private TreeViewPlusNode FindNearestFolderSiblingAfter(TreeViewPlusNode selectedNode)
    {
        // Only later siblings in the same collection are searched; a folder before the node or at
        // another level is not found.
        int index = GetIndexOfNode(selectedNode);
        TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
        for (int i = index + 1; i < nodes.Count; i++)
        {
            if (isFolderNode(nodes[i]))
            {
                return nodes[i];
            }
        }
        return null;
    }

    private void AddFolder(TreeViewPlusNode selectedNode)
    {
        TreeViewPlusNode parentFolder = null;
        // The new folder takes the localized default name and starts collapsed.
        TreeViewPlusNode newFolder = CreateFolderNode(Resources.ManagerResources.NewFolder);
        newFolder.Expanded = false;
        // A selected folder gets the new folder as a child and is expanded. Otherwise the new
        // folder becomes a sibling of the nearest folder above the selection, appended to that
        // folder's collection, or is appended to the root when there is none or nothing is
        // selected. Example: task T inside root folder F gives a new root-level folder after F.
        if (isFolderNode(selectedNode))
        {
            parentFolder = selectedNode;
            parentFolder.Nodes.Add(newFolder);
            parentFolder.Expanded = true;
        }
        else
        {
            parentFolder = FindNearestParentFolder(selectedNode, false);
            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(parentFolder);
            nodes.Add(newFolder);
        }
        SelectedTasks.SelectedNode = newFolder;
    }

    private void DeleteFolder(TreeViewPlusNode selectedNode)
    {
        // Removes a folder with everything inside it; the save that follows drops the tasks it
        // held from the model.
        if (selectedNode != null && isFolderNode(selectedNode))
        {
            TreeViewPlusNodeCollection nodes = GetParentNodeCollection(selectedNode);
            int index = GetIndexOfNode(selectedNode);
            nodes.Remove(selectedNode);
            // Selection moves to the previous sibling, else the new first sibling, else the first
            // root node, else none. Example: [A, F, B] deleting F selects A; [F, B] deleting F
            // selects B.
            if (index > 0)
            {
                SelectedTasks.SelectedNode = nodes[index - 1];
            }
            else if (index == 0 && nodes.Count > 0)
            {
                SelectedTasks.SelectedNode = nodes[0];
            }
            else
            {
                SelectedTasks.SelectedNode = SelectedTasks.Nodes.Count > 0 ? SelectedTasks.Nodes[0] : null;
            }
        }
    }

    protected void ReArrangeSelectedTask(object sender, EventArgs e)
    {
        // Runs when a node is selected or the tree counts as empty. On an empty tree selectedNode
        // is null, so adding a folder puts it at the root.
        bool treeIsEmpty = IsTreeEmpty();
        TreeViewPlusNode selectedNode = treeIsEmpty ? null : SelectedTasks.SelectedNode;
        if (selectedNode != null || treeIsEmpty)
        {
            CallbackButton callbackBtn = sender as CallbackButton;
            // The key matches the hidden field written by the button scripts set in
            // Page_PreRender.
            string reArrangeType = callbackBtn.CallbackArguments["reArrangeSelectedTaskType"];
            switch (reArrangeType)
            {
                case "moveUp":
                    MoveNodeUp(SelectedTasks.SelectedNode);
                    break;
                case "moveDown":
                    MoveNodeDown(SelectedTasks.SelectedNode);
                    break;
                case "moveLeft":
                    MoveNodeLeft(SelectedTasks.SelectedNode);
                    break;
                case "moveRight":
                    MoveNodeRight(SelectedTasks.SelectedNode);
                    break;
                case "addFolder":
                    AddFolder(selectedNode);
                    // AddFolder selects the new folder, so its NodeID is what folderNodeAdded
                    // receives.
                    callbackBtn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("folderNodeAdded('{0}');", SelectedTasks.SelectedNode.NodeID)));
                    break;
                case "deleteFolder":
                    // The NodeID is read before deletion, while the folder is still the selected
                    // node.
                    callbackBtn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("folderNodeRemoved('{0}');", SelectedTasks.SelectedNode.NodeID)));
                    DeleteFolder(SelectedTasks.SelectedNode);
                    break;
            }

            SelectedTasks.Refresh();
            // Saving after every operation keeps each task's Path in step with folder moves and
            // renames.
            SaveTaskChangesToModel();
            callbackBtn.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);

            string hasTasksText = "true";
            if (SelectedTasks.Nodes.Count == 0)
            {
                hasTasksText = "false";
            }
            bool reArrangeButtonsEnabled = SelectedTasks.SelectedNode != null && !isFolderNode(SelectedTasks.SelectedNode);
            string nodeName = SelectedTasks.SelectedNode == null ? "" : SelectedTasks.SelectedNode.Text;
            callbackBtn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                String.Format("g_selectedNodeName = {0};showHideNoTasksSelectedMessage({1}, {2});{3};",
                                ToJavaScriptString(nodeName),
                                hasTasksText,
                                reArrangeButtonsEnabled.ToString().ToLower(),
                                GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
        }
    }

    // The tree is empty when the model holds no tasks and no folder contains any nodes
    private bool IsTreeEmpty()
    {
        // A tree that holds only empty folders, with no tasks in the model, still counts as empty,
        // so the selection is ignored and addFolder works at the root.
        bool isEmpty = true;
        foreach (TreeViewPlusNode node in SelectedTasks.Nodes)
        {
            if (isFolderNode(node) && node.Nodes.Count > 0)
            {
                isEmpty = false;
                break;
            }
        }
        return WebSiteModel.WebPage.TaskInfos.Count == 0 && isEmpty;
    }
    #endregion

    #region Methods on the existing task detail splitter for the supporting services dropdown
    protected void SupportingServiceSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        // Shows geocode settings for a selected geocode service node and hides them for any other
        // node.
        TreeViewPlus treeView = sender as TreeViewPlus;
        if (treeView != null)
        {
            TreeViewPlusNode selectedNode = treeView.SelectedNode;
            if (selectedNode != null)
            {
                if (selectedNode.Data is GeocodeResourceItem)
                {
                    GeocodeResourceItem item = (GeocodeResourceItem)selectedNode.Data;
                    bool useArcGISOnlineSettings = false;
                    //ArcGIS Online geocode services do not have these values for MinCandidateScore or MinMatchScore
                    if (item.MinCandidateScore < 0 && item.MinMatchScore < 0 && !item.ShowAllCandidates)
                        useArcGISOnlineSettings = true;

                    string showArcGISOnlineDefaultsString = useArcGISOnlineSettings ? "true" : "false";
                    string showAllCandidatesString = item.ShowAllCandidates ? "true" : "false";
                    // Negative scores mean unset and are sent as empty strings. Example: scores -1
                    // and -1 with ShowAllCandidates false give ShowGeocodeServiceDetails(true, '',
                    // '', false); scores 20 and 80 with it false give
                    // ShowGeocodeServiceDetails(false, '20', '80', false).
                    string minCandidateScoreString = item.MinCandidateScore >= 0 ? item.MinCandidateScore.ToString() : "";
                    string minMatchScoreString = item.MinMatchScore >= 0 ? item.MinMatchScore.ToString() : "";
                    string jsString =
                        String.Format("ShowGeocodeServiceDetails({0}, '{1}', '{2}', {3});",
                                        showArcGISOnlineDefaultsString, minCandidateScoreString, minMatchScoreString, showAllCandidatesString);
                    treeView.CallbackResults.Add(CallbackResult.CreateJavaScript(jsString));
                }
                else
                    treeView.CallbackResults.Add(CallbackResult.CreateJavaScript("HideGeocodeServiceDetails();"));
            }
        }
    }
    #endregion

    #region Methods on the supporting geocode service details control (on the lower right of the page)
    
    protected void SetGeocodeServiceMinCandidateScore(object sender, EventArgs e)
    {
        CallbackButton btnSender = sender as CallbackButton;
        string minCandidateScoreString = btnSender.CallbackArguments["minCandidateScore"];

        int score = -1;
        // Accepts an integer from 0 to 100 inclusive; empty or non-integer input and out-of-range
        // values each get their own alert. Example: "101" is out of range and "7.5" is invalid. A
        // save that returns false with no message, as when no geocode node is selected, sends
        // nothing.
        if (string.IsNullOrEmpty(minCandidateScoreString) || !int.TryParse(minCandidateScoreString, out score))
        {
            btnSender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                    Resources.ManagerResources.GeocodeServiceMinCandidateScoreInvalidInput)));
        }
        else if(score < 0 || score > 100 )
        {
            btnSender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                    Resources.ManagerResources.GeocodeServiceMinCandidateScoreOutOfRange + ": " + 
                                                    Resources.ManagerResources.GeocodeServiceMinCandidateScoreRange)));
        }
        else
        {
            string error;
            bool success = SetGeocodeServiceProperties(minCandidateScoreString, null, null, false, out error);
            if (!success)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    btnSender.CallbackResults.Add(
                        CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                            Resources.ManagerResources.GeocodeServiceMinCandidateSaveFailed)));
                }
            }
        }
    }
    protected void SetGeocodeServiceMinMatchScore(object sender, EventArgs e)
    {
        CallbackButton btnSender = sender as CallbackButton;
        string minMatchScoreString = btnSender.CallbackArguments["minMatchScore"];

        int score = -1;
        // Same checks as the minimum candidate score; the value goes in as the second argument, so
        // the other settings stay as they are.
        if (string.IsNullOrEmpty(minMatchScoreString) || !int.TryParse(minMatchScoreString, out score))
        {
            btnSender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                    Resources.ManagerResources.GeocodeServiceMinMatchScoreInvalidInput)));
        }
        else if(score < 0 || score > 100 )
        {
            btnSender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                    Resources.ManagerResources.GeocodeServiceMinMatchScoreOutOfRange + ": " + 
                                                    Resources.ManagerResources.GeocodeServiceMinMatchScoreRange)));
        }
        else
        {
            string error;
            bool success = SetGeocodeServiceProperties(null, minMatchScoreString, null, false, out error);
            if (!success)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    btnSender.CallbackResults.Add(
                        CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                            Resources.ManagerResources.GeocodeServiceMinMatchScoreSaveFailed)));
                }
            }
        }
    }
    protected void SetGeocodeServiceShowAllCandidates(object sender, EventArgs e)
    {
        CallbackButton btnSender = sender as CallbackButton;
        string showAllCandidatesString = btnSender.CallbackArguments["showAllCandidates"];
        if (string.IsNullOrEmpty(showAllCandidatesString))
        {
            btnSender.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                    Resources.ManagerResources.GeocodeServiceShowAllCandidatesInvalidInput)));
        }
        else
        {
            bool b = false;
            // Accepts only text that bool.TryParse reads, such as "true" or "False"; anything else
            // gets the out-of-range alert.
            if (!bool.TryParse(showAllCandidatesString, out b))
            {
                btnSender.CallbackResults.Add(
                    CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                        Resources.ManagerResources.GeocodeServiceShowAllCandidatesOutOfRange)));
            }
            else
            {
                string error;
                bool success = SetGeocodeServiceProperties(null, null, showAllCandidatesString, false, out error);
                if (!success)
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        btnSender.CallbackResults.Add(
                            CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                                Resources.ManagerResources.GeocodeServiceShowAllCandidatesSaveFailed)));
                    }
                }
            }
        }
    }   
    protected void ResetGeocodeServiceProperties(object sender, EventArgs e)
    {
        CallbackButton btnSender = sender as CallbackButton;
        string error;
        // Reset puts all three settings back to the unset values -1, -1 and false.
        bool success = SetGeocodeServiceProperties(null, null, null, true, out error);
        if (!success)
        {
            if (!string.IsNullOrEmpty(error))
            {
                btnSender.CallbackResults.Add(
                    CallbackResult.CreateJavaScript(string.Format("alert('{0}');",
                                                        Resources.ManagerResources.GeocodeServiceSettingsResetFailed)));
            }
        }
    }

    private bool SetGeocodeServiceProperties(string minCandidateScore, string minMatchScore, string showAllCandidates, bool reset, out string errorMsg)
    {
        // Updates the geocode item behind the selected service node. Null or empty arguments leave
        // that setting unchanged, and reset overrides all three. Parse exceptions become the error
        // message. It returns false with an empty message when no geocode node is selected or the
        // index is out of range.
        try
        {
            errorMsg = string.Empty;
            TreeViewPlusNode selectedNode = SelectedServicesTree.SelectedNode;
            int selectedGeocodeIndex = -1;
            if (selectedNode != null && selectedNode.Data is GeocodeResourceItem)
            {
                GeocodeResourceItem item = (GeocodeResourceItem)selectedNode.Data;
                // The position comes from the model's list and is checked against the page-level
                // list; the item is then written back at that index into both, which relies on
                // their shared order.
                selectedGeocodeIndex = WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.IndexOf(item);
                if (selectedGeocodeIndex < 0 || selectedGeocodeIndex >= GeocodeResourceManager.ResourceItems.Count)
                    return false;
                if (reset)
                {
                    item.MinCandidateScore = -1;
                    item.MinMatchScore = -1;
                    item.ShowAllCandidates = false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(minCandidateScore))
                        item.MinCandidateScore = Int32.Parse(minCandidateScore);
                    if (!string.IsNullOrEmpty(minMatchScore))
                        item.MinMatchScore = Int32.Parse(minMatchScore);
                    if (!string.IsNullOrEmpty(showAllCandidates))
                        item.ShowAllCandidates = bool.Parse(showAllCandidates);
                }
                GeocodeResourceManager.ResourceItems[selectedGeocodeIndex] = item;
                WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems[selectedGeocodeIndex] = item;
                return true;
            }
        }
        catch (Exception ex)
        {
            errorMsg = ex.Message;
        }
        return false;
    }
    #endregion

    #region Methods on task results settings
    private void SetTaskResultsSettings()
    {
        // Skipped when any link from wizard state to TaskResults is null; otherwise the client
        // popup is filled with the current factor.
        if (WizardState.Current == null || WizardState.Current.ApplicationModel == null ||
            WizardState.Current.ApplicationModel.WebPage == null || WizardState.Current.ApplicationModel.WebPage.TaskResults == null) 
                return;
        double zoomToPointFactor = WizardState.Current.ApplicationModel.WebPage.TaskResults.ZoomToPointFactor;

        Page.ClientScript.RegisterStartupScript(GetType(), "TaskResultsMsg", string.Format("PopulateTaskResultsSettingsPopup('{0}');", zoomToPointFactor.ToString()), true);
    }
    private bool SetZoomToPointFactor(double zoomToPointFactor, out string errorMsg)
    {
        try
        {
            errorMsg = string.Empty;
            if (WebSiteModel != null && WebSiteModel.WebPage != null && WebSiteModel.WebPage.TaskResults != null)
            {
                // Stores the factor and records the property name ZoomToPointFactor for
                // TaskResults, index 0, in the page's SetProperties. Without TaskResults the
                // method returns false with the resource message.
                WebSiteModel.WebPage.TaskResults.ZoomToPointFactor = zoomToPointFactor;
                WebSiteModel.WebPage.SetProperties.AddADFWebControlProperty(typeof(TaskResults),
                                                                0,
                                                                "ZoomToPointFactor");
                return true;
            }
            errorMsg = Resources.ManagerResources.TaskResultsControlDoesNotExsist;
        }
        catch (Exception ex)
        {
            errorMsg = ex.Message;
        }
        return false;
    }

    protected void TaskResultsSettingsFinish(object sender, EventArgs args)
    {
        CallbackButton callbackBtn = sender as CallbackButton;
        string zoomToPointFactorString = callbackBtn.CallbackArguments["zoomToPointFactor"];

        double zoomToPointFactor = -1;
        // Accepts any number greater than zero. Example: "abc" is invalid, "0" and "-2" are out of
        // range, and "1.5" is saved and echoed to TaskResultsSettingsSaveSuccess. Only a failed
        // save that carries a message stops before the success call.
        if (string.IsNullOrEmpty(zoomToPointFactorString) || !double.TryParse(zoomToPointFactorString, out zoomToPointFactor))
        {
            callbackBtn.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("TaskResultsSettingsSaveFailed('{0}');",
                                                    Resources.ManagerResources.TaskResultsZoomToPointFactorInvalidInput)));
        }
        else if (zoomToPointFactor <= 0)
        {
            callbackBtn.CallbackResults.Add(
                CallbackResult.CreateJavaScript(string.Format("TaskResultsSettingsSaveFailed('{0}');",
                                                    Resources.ManagerResources.TaskResultsZoomToPointFactorOutOfRange)));
        }
        else
        {
            string error;
            bool success = SetZoomToPointFactor(zoomToPointFactor, out error);
            if (!success)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callbackBtn.CallbackResults.Add(
                        CallbackResult.CreateJavaScript(string.Format("TaskResultsSettingsSaveFailed('{0}');",
                                                            Resources.ManagerResources.TaskResultsZoomToPointFactorSaveFailed)));
                    return;
                }
            }
            callbackBtn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("TaskResultsSettingsSaveSuccess('{0}');", zoomToPointFactor.ToString())));
        }
    }


    #endregion
}
