/*
 * Loads this wizard step from the application model and lets the user adjust the map it will show.
 * LoadFromModel rebuilds the page's own MapResourceManager1 from the MapResourceManager resource
 * items. It lists each resource in the services tree, and those that initialize also go into the
 * primary-resource drop-down. It then restores the primary resource and the two extent radio
 * groups. Callback handlers later write custom or cleared extents back to WebSiteModel.WebPage,
 * and a static web method reports whether any layer has been selected.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security;
using System.Security.AccessControl;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
using CallbackResult = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult;
using CallbackResultCollection = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using ESRI.ArcGIS.Manager.Framework;
using ADFWeb = ESRI.ArcGIS.ADF.Web;
using System.Web.Services;

public partial class Modules_Applications_Wizard_SelectLayersStep : ApplicationBuilderWizardStepBase
{
    public override string WizardStepID
    {
        get
        {
            return "SelectLayersStep";
        }
    }

    /// <summary>
    /// Clearing session state and every list first keeps resources from an earlier visit from being
    /// duplicated. The drop-down always keeps the default item, whose empty value means no primary
    /// resource.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
        MapResourceManager1.StateManager.RemoveAllSessionState(true);
        this.MapResourceManager1.ResourceItems.Clear();
        this.SelectedMapServicesTree.Nodes.Clear();
        this.lstPrimaryMapResources.Items.Clear();
        this.lstPrimaryMapResources.Items.Add(new ListItem(Resources.ManagerResources.DefaultItem, string.Empty));

        string hasItems = "true";
        // hasItems reflects only the count of resource items. A list whose items all fail to
        // initialize still yields "true".
        if (MapResourceManager.ResourceItems.Count == 0)
        {
            hasItems = "false";
        }
        else
        {
            foreach (MapResourceItem mri in MapResourceManager.ResourceItems)
            {
                string resourceName = mri.Name;
                bool resourceInitialized = false;
                // A resource that throws during setup is logged as a warning and then shown as
                // unavailable rather than stopping the whole load.
                try
                {
                    this.MapResourceManager1.ResourceItems.Add(mri);
                    this.MapResourceManager1.CreateResource(mri);
                    mri.InitializeResource();
                    resourceInitialized = !mri.FailedToInitialize;
                }
                catch(Exception ex)
                {
                    LogManager.LogMessage("Failed to init resource" + ex.Message + "\r\n" + ex.StackTrace, LogType.Warning);
                }
                if (resourceInitialized)
                {
                    ADFWeb.DataSources.IGISDataSource ds = mri.Resource.DataSource;
                    FIPSCompliantIdentity fid = FIPSCompliantIdentity.FromString(ds.Identity);
                    DataSourceInfo dsInfo = new DataSourceInfo(ds.DataSourceDefinition, fid, mri.Definition.DataSourceType);
                    string warningMessage = string.Empty;
                    IDataSourceDefiner dsd = ADFWeb.UI.WebControls.DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Admin.ToString(), out warningMessage);
                    ResourceInfo rsInfo = null;
                    // Discovery fills dsInfo and rsInfo from the resource item, overwriting the
                    // dsInfo built above. The tree node is built from these results.
                    ADFWeb.UI.WebControls.DataSourceDiscovery.FromResourceItem(mri, dsd, DataSourceDiscoveryTarget.Admin.ToString(), out dsInfo, out rsInfo);
                    AddMapResourceItemToSelectedMapServicesTree(resourceName, rsInfo, dsInfo);
                    // Display text is shortened but the value keeps the full name. For example, a
                    // 40-character name shows its first 34 characters, while selection by value
                    // still matches the whole name.
                    string text = resourceName.Length > 35 ? resourceName.Substring(0, 34) : resourceName;
                    this.lstPrimaryMapResources.Items.Add(new ListItem(text, resourceName));
                }
                else
                {
                    // Failed resources get a tree node with no check box or clear button and no
                    // drop-down entry, so they cannot be chosen as the primary resource.
                    TreeViewPlusNode tn = new TreeViewPlusNode(string.Format("{0} ({1})", resourceName, Resources.ManagerResources.LayerUnavailable));
                    tn.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
                    tn.ShowCheckBox = tn.ShowClearButton = false;
                    this.SelectedMapServicesTree.Nodes.Add(tn);
                }
            }
        }
        // hasItems is emitted as a bare JavaScript boolean literal in the startup script.
        this.Page.ClientScript.RegisterStartupScript(GetType(), "layersMsg", string.Format("showHideNoLayersSelectedMessage({0});", hasItems), true);
        string primaryMapResource = model.WebPage.PrimaryMapResource;
        if (string.IsNullOrEmpty(primaryMapResource))
        {
            this.lstPrimaryMapResources.SelectedIndex = 0;
        }
        else
        {
            // The drop-down selects the stored name, but the map preview gets it only if a
            // resource item has exactly that name.
            ESRI.ArcGIS.Manager.Framework.Utility.SelectDropDownListItemByValue(this.lstPrimaryMapResources, primaryMapResource);
            SetPrimaryMapResourceOnMapOnLoad(primaryMapResource);
        }
        // A stored initial extent selects the custom option, moves the preview map there and fills
        // the coordinate boxes. With no stored extent, the default option is chosen and the launch
        // button is disabled.
        if(WebSiteModel.WebPage.MapInitialExtent!=null)
        {
           this.rdoUseCustomExtent.Checked = true;
           this.btnInitialExtentMapLaunch.Enabled = true;
           ESRI.ArcGIS.ADF.Web.Geometry.Envelope env = WebSiteModel.WebPage.MapInitialExtent;
           this.Map2.Extent = env;
           SetExtentValues(env);
        }
        else
        {
           this.rdoUseDefaultExtent.Checked = true;
           this.btnInitialExtentMapLaunch.Enabled = false;
        }
        if(WebSiteModel.WebPage.MapFullExtent!=null)
        {
           this.rdoUseCustomFullExtent.Checked = true;
           this.btnFullExtentMapLaunch.Enabled = true;
        }
        else
        {
           this.rdoUseDefaultFullExtent.Checked = true;
           this.btnFullExtentMapLaunch.Enabled = false;
        }
    }

    private void SetPrimaryMapResourceOnMapOnLoad(string primaryMapResource)
    {
        foreach(MapResourceItem mri in MapResourceManager.ResourceItems)
        {
           // This is a case-sensitive comparison, and it stops at the first match.
           if(string.Compare(mri.Name,primaryMapResource)==0)
           {
              this.Map2.PrimaryMapResource = primaryMapResource;
              break;
           }
        }
    }

    /// <summary>
    /// Fills the lower-left boxes from XMin/YMin and the upper-right boxes from XMax/YMax,
    /// formatted with the current culture.
    /// </summary>
    private void SetExtentValues(ESRI.ArcGIS.ADF.Web.Geometry.Envelope env)
    {
        txtLeftX.Text = Convert.ToString(env.XMin);
        txtLeftY.Text = Convert.ToString(env.YMin);
        txtRightX.Text = Convert.ToString(env.XMax);
        txtRightY.Text = Convert.ToString(env.YMax);
    }

    /// <summary>
    /// Every coordinate must parse; one that does not is taken as NaN, and the extent is then
    /// left as it was.
    /// </summary>
    protected void SetMapCustomExtent(object sender, EventArgs e)
    {
        CallbackButton sourceButton = sender as CallbackButton;
        string xMinValue = sourceButton.CallbackArguments["minXString"];
        string yMinValue = sourceButton.CallbackArguments["minYString"];
        string xMaxValue = sourceButton.CallbackArguments["maxXString"];
        string yMaxValue = sourceButton.CallbackArguments["maxYString"];
        string extentType = sourceButton.CallbackArguments["extentType"];
        double xMax = Double.NaN;
        // TryParse with no format arguments uses the current culture. A value such as "1,5" may
        // therefore parse differently depending on the server's locale.
        if (!Double.TryParse(xMaxValue, out xMax)) xMax = Double.NaN;
        double yMax = Double.NaN;
        if (!Double.TryParse(yMaxValue, out yMax)) yMax = Double.NaN;
        double xMin = Double.NaN;
        if (!Double.TryParse(xMinValue, out xMin)) xMin = Double.NaN;
        double yMin = Double.NaN;
        if (!Double.TryParse(yMinValue, out yMin)) yMin = Double.NaN;
        if (Double.IsNaN(xMin) || Double.IsNaN(yMin) || Double.IsNaN(xMax) || Double.IsNaN(yMax)) return;
        ESRI.ArcGIS.ADF.Web.Geometry.Envelope env = new ESRI.ArcGIS.ADF.Web.Geometry.Envelope(xMin, yMin, xMax, yMax);
        // Only the exact string "full" sets the full extent, and that leaves the preview map where
        // it is. Any other extentType is treated as the initial extent and moves Map2.
        if (extentType == "full")
        {
           WebSiteModel.WebPage.MapFullExtent = env;
        }
        else
        {
           WebSiteModel.WebPage.MapInitialExtent = env;
           this.Map2.Extent = env;
        }
        // The client success script runs only when all four values parsed; the early return sends
        // no result.
        sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript("OnSetMapExtentSuccess();"));
    }

    protected void ClearMapExtent(object sender, EventArgs e)
    {
        // Nulling the extent makes the next LoadFromModel select the default-extent option.
        WebSiteModel.WebPage.MapInitialExtent = null;
    }

    protected void ClearMapFullExtent(object sender, EventArgs e)
    {
        WebSiteModel.WebPage.MapFullExtent = null;
    }

    protected void ResetMapExtent(object sender, EventArgs e)
    {
        CallbackButton sourceButton = sender as CallbackButton;
        // The default extent needs a primary map resource with map information. Without one, the
        // callback returns no results.
        if(this.Map2.PrimaryMapResourceInstance!=null && this.Map2.PrimaryMapResourceInstance.MapInformation!=null)
        {
            ESRI.ArcGIS.ADF.Web.Geometry.Envelope env = this.Map2.PrimaryMapResourceInstance.MapInformation.DefaultExtent;
            this.Map2.Extent = env;
            // Map2's callback results are copied onto the button so the client redraws the map.
            // The model's stored extent is not changed.
            sourceButton.CallbackResults.CopyFrom(this.Map2.CallbackResults);
        }
    }

    [WebMethod()]
    public static bool HasAtleastOneLayer(string randomNumber)
    {
        // Reads the first map resource manager of the current wizard state's model, not this
        // page's MapResourceManager1.
        return WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0].ResourceItems.Count>0;
    }
}
