using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Compilation;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using ESRI.ArcGIS.Manager.Framework.Controls;
using ESRI.ArcGIS.Manager.Framework;
using System.Web.Configuration;

public partial class Default : System.Web.UI.Page
{
    /// <summary>
    /// This will keep an instance of ISOMStatusProviderFactory that is used by the page to get the SOM status.
    /// </summary>
    private ISOMStatusProviderFactory _somStatusFactory = null;
    
    private string _LogoImageUrl;
    private int _accordionIndex = 0;

    protected string ApplicationHelpTopicsSerializedAsJSONString;
    protected string ModulesSerializedAsJSONString;

    #region Page Event Handlers

    /// <summary>
    /// Performs the following:
    /// 1. Loads the accordion panes
    /// 2. Loads the help topics
    /// 3. Loads SOMStatus Information
    /// 4. Loads the Javascript Manager Application configuration
    /// 5. Set the default logo to display
    /// 6. Set text and urls on hyperlinks.
    /// 7. Performs database migration if necessary.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["LoggedInUser"] == null)
            throw new SessionExpiredException("The session has ended.");
        if (IsPostBack || this.Page.IsCallback || ScriptManager1.IsInAsyncPostBack)
            return;

        MigrationStatus status = MigrationManager.GetMigrationStatus();

        if (status == MigrationStatus.MigrationRequired)
        {
            MigrationManager.PerformMigration();
        }
       
        Type somStatusFactoryType = BuildManager.GetType("ESRI.ArcGIS.Manager.ServerManager.SOMStatusProviderFactory", false, true);
        
        if (somStatusFactoryType != null)
        {
			 _somStatusFactory = System.Activator.CreateInstance(somStatusFactoryType) as ISOMStatusProviderFactory;
			if (_somStatusFactory != null)
			{
				_somStatusFactory.StoreSOMStatus();
			}
        }

        List<IManagerModule> managerModules = ManagerApplication.GetModulesForUser();
        List<IHelpTopic> appHelpTopics = ManagerApplication.GetManagerApplicationHelpTopics();
        
        // mainly for page refreshes, to keep UI in sync with the selected state.
        SetSelectedAccordionPane(managerModules);
        
        foreach (var module in managerModules)
        {
            AddManagerModuleInAccordionPane(module);
        }

        SerializeModuleInformationAsJSONString(managerModules);
        SerializeApplicationHelpTopicsAsJSONString(appHelpTopics);

        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "CallPngFix", 
            string.Format("pngFix(\"{0}\");ManagerApplication.BaseURL='{1}';",
                this.Page.ResolveUrl("~/Framework/images/blank.gif"), Request.ApplicationPath), 
                true);

        LoadHelpTopicsSection(managerModules, appHelpTopics);
        AddServerStatusControl();
        LogoImageUrl = AppSettings.LogoImageUrl;            
       
        // Get Current Date and time and set the label.
        lblDateTime.Text = System.DateTime.Now.ToString("f");

        AboutHelpLink.Text = string.Format("{0} {1}",
            AppSettings.IsArcIMSWebManager ? Resources.ManagerResources.ArcIMSVersion : Resources.ManagerResources.ServerVersion, Utility.GetADFVersion()
            );

        // Setup links
        ResourceCenterLink.Text = AppSettings.IsArcIMSWebManager ? Resources.ManagerResources.ArcIMSResourceCenter : Resources.ManagerResources.ServerResourceCenter;
        ResourceCenterLink.NavigateUrl = AppSettings.ResourceCenterUrl;
        ContactLink.NavigateUrl = AppSettings.ContactUsLink;

        WriteOutStartupScript();
    }


    /// <summary>
    /// Writes out the startup scripts needed by the ManagerApplication.
    /// </summary>
    private void WriteOutStartupScript()
    {
        string appTitle;
        appTitle = HttpContext.GetGlobalResourceObject(
            "ManagerResources", 
            AppSettings.ApplicationTitleResourceID) as string;
        
        string startup = @"ManagerApplication.LoadConfiguration({1}, {2}, '{3}', '{4}', '{5}');Sys.Application.add_init(ManagerApplication.OnPageLoad);";
        string startupScript = string.Format(startup, appTitle, ModulesSerializedAsJSONString, ApplicationHelpTopicsSerializedAsJSONString, HelpFileLocation, SelectedModuleId, LogoImageUrl);
        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "startup", startupScript, true);
        
        (this.Head1.Controls[0] as HtmlTitle).Text = appTitle;
    }

    /// <summary>
    /// Create child controls of the page.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        this.Controls.Add(new ClientSideMessageDisplay());
    }

    #endregion

    #region Private Member
    /// <summary>
    /// Add the server status control.
    /// </summary>
    private void AddServerStatusControl()
    {
        if( AppSettings.IsArcIMSWebManager || _somStatusFactory == null )
        {
            ServerStatusPanel.Visible = false;
            return;
        }
        

        string arcgisServer = Session["ArcGISServer"] as string;
        if (!String.IsNullOrEmpty(arcgisServer))
            lblServer.Text = arcgisServer.ToLower();
        
        bool somStatusOnline = _somStatusFactory != null && _somStatusFactory.IsSOMOnline();
        string somStatusOnlineMessage = "false";
        string somStatusTime = string.Empty;

        //default to offline.
        string somStatus = Resources.ManagerResources.Offline;
        if (somStatusOnline == true )
        {
            DateTime somStartTime = DateTime.MinValue;

            if (_somStatusFactory != null)
                somStartTime = _somStatusFactory.GetStartDateTime();

            somStatusTime = String.Format("{0} {1}", somStartTime.ToString("d"), somStartTime.ToString("t"));
            somStatus = Resources.ManagerResources.Online;
            somStatusOnlineMessage = "true";
        }


        //poll settings: negative is stop polling, > 0 is polling interval in seconds.
        int somStatusPollInterval = AppSettings.SOMStatusPollInterval;
       
        //draw som status initial state
        string somStatusPollingEnabled = somStatusPollInterval >= 0 ? "true" : "false";
        string somStatusPollerScript = String.Format(@"            
                            ManagerApplication.IsSOMStatusPollingEnabled = {0};                            
                            ManagerApplication.SOMStatusPollInterval = {1};"
                ,somStatusPollingEnabled
                , somStatusPollInterval
                    );

        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "SOMStatusPollerScript", somStatusPollerScript, true); 

        string somStatusStart = String.Format(@"
                            ManagerApplication.SetSOMServerStatus('{0}');
                            ManagerApplication.SetSOMStartTime('{1}');
                            ManagerApplication.IsSOMOnline = {2};                               
                                                    ", somStatus, somStatusTime, somStatusOnlineMessage);

        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "SOMStatusStartupScript", somStatusStart, true); 
    }

    /// <summary>
    /// Add manager modules to accordion pane.
    /// </summary>
    /// <param name="module">The module to add.</param>
    private void AddManagerModuleInAccordionPane(IManagerModule module)
    {
        AccordionPane pane = new AccordionPane();
        pane.ID = module.ID;
        pane.Header = new AccordionPaneHeaderTemplate(module);
        pane.Content = new AccordionPaneContentTemplate(module);
        MenuAccordion.Panes.Add(pane);
    }

    /// <summary>
    /// Serialize helptopics as JSON string.
    /// </summary>
    /// <param name="helpTopics">The help topics to serialize.</param>
    private void SerializeApplicationHelpTopicsAsJSONString(List<IHelpTopic> helpTopics)
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        ApplicationHelpTopicsSerializedAsJSONString = serializer.Serialize(helpTopics);
    }

   /// <summary>
    /// Serialize modules as JSON string.
    /// </summary>
    /// <param name="ManagerModules">The modules to serialize.</param>
    private void SerializeModuleInformationAsJSONString(List<IManagerModule> ManagerModules)
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        ModulesSerializedAsJSONString = serializer.Serialize(ManagerModules);
    }
    
    /// <summary>
    /// Accesor to LogoImageUrl property.
    /// </summary>
    protected string LogoImageUrl
    {
        get { return _LogoImageUrl; }
        set { _LogoImageUrl = value; }
    }

    /// <summary>
    /// Get the selected module id.
    /// </summary>
    protected string SelectedModuleId
    {
        get 
        {
            String targetModuleId = Session["CurrentPageBeingViewed"] as String;
            string moduleId = "Home";
            if (!String.IsNullOrEmpty(targetModuleId))
            {
                int index = targetModuleId.IndexOf(':');
                if (index > -1)
                    moduleId = targetModuleId.Substring(0, index);
            }

            return moduleId;
        }
    }

    /// <summary>
    /// setup the selected accordion pane - by moduleid.
    /// </summary>
    private void SetSelectedAccordionPane(List<IManagerModule> userModules)
    {
        String targetPageFile = Session["CurrentPageBeingViewed"] as String;
        if (!String.IsNullOrEmpty(targetPageFile))
        {
            int index = targetPageFile.IndexOf(':');
            if (index > -1)
            {
                string moduleId = targetPageFile.Substring(0, index);
                string appRelativePageName = targetPageFile.Substring(index + 1);

                //'nothing' is zero
                //'modules' are based at 1.
                SelectedAccordionIndex = 1;
                foreach (var module in userModules)
                {
                    if (String.Compare(module.ID, moduleId) == 0)
                    {
                        break;
                    }

                    SelectedAccordionIndex++;
                }
            }
        }

        MenuAccordion.SelectedIndex = SelectedAccordionIndex;
    }

    /// <summary>
    /// Selected accordion index
    /// </summary>
    private int SelectedAccordionIndex
    {
        set { _accordionIndex = value; }
        get { return _accordionIndex; }
    }
    /// <summary>
    /// Get the help file location.
    /// </summary>
    protected string HelpFileLocation
    {
        get { return Utility.GetHelpFileLocation(); }
    }

    /// <summary>
    /// Generate the help topics section for a module.
    /// </summary>
    /// <param name="moduleId">The module id.</param>
    /// <param name="helpTopics">The help topics of the module.</param>
    /// <returns>The generated help topics section.</returns>
    private HtmlGenericControl GenerateHelpTopicsForModule(string moduleId, List<IHelpTopic> helpTopics)
    {
        HtmlGenericControl helpTopicSection = new HtmlGenericControl("div");
        helpTopicSection.ID = string.Format("HelpTopics_Module_{0}", moduleId);

        HtmlTable table = new HtmlTable();
        table.CellPadding = table.CellSpacing = 3;
        helpTopicSection.Controls.Add(table);

        foreach (var topic in helpTopics)
        {
            if (!topic.Visible)
                continue;

            HtmlTableRow row = new HtmlTableRow();
            table.Rows.Add(row);

            HtmlTableCell cell = new HtmlTableCell();
            row.Cells.Add(cell);
            
            HyperLink helpTopicLink = new HyperLink();
            helpTopicLink.ToolTip = helpTopicLink.Text = topic.DisplayText;
            helpTopicLink.Attributes["onclick"] = string.Format("ManagerApplication._showHelpTopic('{0}');ManagerApplication.HideHelp();return false;", topic.HelpLinkUrl);
            cell.Controls.Add(helpTopicLink);
        }

        HtmlTableRow topHelpRow = new HtmlTableRow();
        table.Rows.Add(topHelpRow);

        HtmlTableCell topHelpTableCell = new HtmlTableCell();
        topHelpRow.Cells.Add(topHelpTableCell);

        HyperLink topHelpLink = new HyperLink();
        topHelpLink.ToolTip = topHelpLink.Text = Resources.ManagerResources.HelpContents;
        topHelpLink.Attributes["onclick"] = "ManagerApplication._showHelpTopic();";
        topHelpTableCell.Controls.Add(topHelpLink);

        return helpTopicSection;
    }


    private void LoadHelpTopicsSection(List<IManagerModule> modules, List<IHelpTopic> applHelpTopics)
    {
        HtmlGenericControl application = GenerateHelpTopicsForModule("Home", applHelpTopics);
        this.HelpTopicsSection.Controls.Add(application);

        foreach (var item in modules)
        {
            if (item.HelpTopics == null)
                continue;

            if (item.HelpTopics.Count <= 0)
                continue;

            application = GenerateHelpTopicsForModule(item.ID, item.HelpTopics);
            this.HelpTopicsSection.Controls.Add(application);
        }
    }

    #endregion

    #region Callback Handlers

    /// <summary>
    /// This handles the polling for SOM Status. Its initiated by the client side.
    /// We sever side code is required here because the SOM status is currently only avaialble in the Server Manager on the server side
    /// </summary>
    protected void PollSOMForStatus(object sender, EventArgs e)
    {
        string somOnline = string.Empty;
        string somOnlineMessage = string.Empty;
        string somTime = string.Empty;

		if (_somStatusFactory == null)
		{
			Type somStatusFactoryType = BuildManager.GetType("ESRI.ArcGIS.Manager.ServerManager.SOMStatusProviderFactory", false, true);

			if (somStatusFactoryType != null)
			{
				_somStatusFactory = System.Activator.CreateInstance(somStatusFactoryType) as ISOMStatusProviderFactory;
			}
		}
		
       if (_somStatusFactory != null && _somStatusFactory.IsSOMOnline()) {      
            //Som Status is Online
            somOnline = "true";
            somOnlineMessage = Resources.ManagerResources.Online;            
            somTime = _somStatusFactory.GetStartDateTime().ToString();        
       }
        else
        {
            // Som Status is Offline/error
            somOnline = "false";
            somOnlineMessage = Resources.ManagerResources.Offline;                        
            somTime = String.Empty;
        }

        string callbackScript = String.Format("ManagerApplication.On_SOMStatusMessageRecieved({0},'{1}','{2}');",
            somOnline, somOnlineMessage, somTime);

        (sender as CallbackButton).CallbackResults.Add(new CallbackResult(null, null, "javascript", new object[] { callbackScript }));
    }
    #endregion
}
