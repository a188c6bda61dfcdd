/*
 * Drives the wizard step where the user picks map services and sets how they display. A service
 * picked in the data source discovery control becomes a resource item that is kept in two
 * managers: MapResourceManager1, the design-time copy that feeds the preview map Map2, and the
 * application model's first manager. The model item is always found through the design-time item's
 * index, so both lists and the selected-services tree must keep the same order. Selecting a
 * service node fills a property panel. Its edits flow back through the Apply methods into both
 * managers. Layer nodes are fetched when a service is expanded and open a layer format editor,
 * whose result is written into the resource's layer definitions. All results reach the browser as
 * callback scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
using CallbackResult = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult;
using CallbackResultCollection = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using ADFWeb = ESRI.ArcGIS.ADF.Web;
using WebImageFormat = ESRI.ArcGIS.ADF.Web.WebImageFormat;
using ImageFormat = ESRI.ArcGIS.ADF.Web.ImageFormat;
using FeatureType = ESRI.ArcGIS.ADF.Web.FeatureType;
using System.Web.Script.Serialization;

public partial class Modules_Applications_Wizard_SelectLayersStep : ApplicationBuilderWizardStepBase
{
    /// <summary>
    /// Set in CreateChildControls on every request; OnPreRender and RefreshMapServiceProperties
    /// read it and rely on that having run first.
    /// </summary>
    private PropertyPanel mapServicesProperties = null;

    /// <summary>
    /// The property panel is recreated on every request so its PropertyChange handler is wired
    /// before callback events fire.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // Handlers on the discovery control are attached again on each request, because event
        // wiring does not carry over between requests.
        WireUpDataSourceEvents();
        // Clearing first ensures only one panel with this ID ever sits inside the editor
        // container.
        MapServicePropertiesEditor.Controls.Clear();
        mapServicesProperties = new PropertyPanel()
        {
            ID = "MapServicesPropertiesPanel"
        };
        mapServicesProperties.PropertyChange += new PropertyPanel.PropertyChangeEventHandler(mapServicesProperties_PropertyChange);
        MapServicePropertiesEditor.Controls.Add(mapServicesProperties);
    }

    void mapServicesProperties_PropertyChange(object sender, PropertyChangeEventArgs args)
    {
        PropertyPanel pp = sender as PropertyPanel;
        // The edited panel properties are turned back into parameters keyed by property ID, which
        // is the form DataSourceDiscovery takes.
        Dictionary<string, ADFWeb.UIParameter> paramsColl = ConvertPropertiesToUIParameters(args.Properties);
        
        // Only depth-1 nodes are map services; layer nodes below them are handled by the layer
        // format editor instead.
        if (SelectedMapServicesTree.SelectedNode!=null && SelectedMapServicesTree.SelectedNode.Depth == 1)
        {
            MapResourceItem mri = FindMapResourceItemByName(SelectedMapServicesTree.SelectedNode.Value);
            if (mri!=null)
            {
            // The selected depth-1 node is expected to carry ResourceAndDataSourceInfo, as
            // AddMapResourceItemToSelectedMapServicesTree gives every service node.
            ResourceAndDataSourceInfo info = SelectedMapServicesTree.SelectedNode.Data as ResourceAndDataSourceInfo;
            ResourceInfo resInfo = info.ResourceInfo;
            DataSourceInfo dataInfo = info.DataSourceInfo;
            // Applies the edited values to the node's data and resource info in place, so the node
            // keeps the latest configuration.
            DataSourceDiscovery.ApplyResourceConfiguration(dataInfo, resInfo, paramsColl, DataSourceDiscoveryTarget.Admin.ToString());
            info.DataSourceInfo = dataInfo;
            info.ResourceInfo = resInfo;
            string resourceName = SelectedMapServicesTree.SelectedNode.Value;
            // Starts true, so any property ID not listed in the switch leads to the definition
            // rebuild below.
            bool hideAndRefreshMapServiceNode = true;
            string propId = args.PropertyID;
            switch (propId)
            {
                //name change
                case "Name":
                    string oldName = args.OldValue;
                    string newName = args.NewValue;
                    // An empty name is rejected by putting the old name back in the panel and
                    // redisplaying it; no rename happens.
                    if (string.IsNullOrEmpty(newName))
                    {
                        // The edited list is put back into the panel so that everything else the
                        // user typed stays, and only the name is reverted.
                        pp.Properties = args.Properties;
                        foreach (Property p in pp.Properties)
                        {
                            if (string.Compare(p.PropertyID, "Name") == 0)
                            {
                                p.TextBoxValue = oldName;
                                break;
                            }
                        }
                        // The client redisplays the whole panel with the restored name; no other
                        // step runs for this rejected edit.
                        string propertiesJson = pp.GetPropertiesAsJSON();
                        string callbackStr = string.Format("MapResourcesUIManager.DisplayPropertiesForMapService({0});", propertiesJson);
                        pp.CallbackResults.Add(CallbackResult.CreateJavaScript(callbackStr));
                    }
                    else
                    {
                        // resourceName takes the new name here, because Map2.RefreshResource below
                        // must target the renamed resource.
                        resourceName = args.NewValue;
                        // The tree node's text and value change before ApplyMapResourceItemNameChange,
                        // which looks up the model item by the old name.
                        pp.CallbackResults.CopyFrom(RefreshMapResourceItemName(SelectedMapServicesTree.SelectedNode, args.NewValue));

                        ApplyMapResourceItemNameChange(oldName, newName);
                        // The client's record of the selected service moves to the new name;
                        // ToJavaScriptString quotes and escapes the value.
                        pp.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = " + ToJavaScriptString(newName) + ";"));
                        string contenttext = string.Format("RenameMapResource({0}, {1});\r\n\t\t\t\t\t\t\t\t\t\t\t", ToJavaScriptString(oldName), ToJavaScriptString(newName));
                        pp.CallbackResults.Add(CallbackResult.CreateJavaScript(contenttext));
                    }
                    // The named display settings below are applied directly; only unnamed
                    // data-source parameters fall through to a full definition rebuild.
                    hideAndRefreshMapServiceNode = false;
                    break;
                //transparency change
                case "Transparency":
                    // The text is parsed inside ApplyMapResourceTransparencyChange, and a value
                    // that cannot be parsed changes nothing.
                    ApplyMapResourceTransparencyChange(resourceName, args.NewValue);
                    hideAndRefreshMapServiceNode = false;
                    break;
                //image format change
                case "ImageFormat":
                    // The dropdown is filled from Enum.GetNames in RefreshMapServiceProperties, so
                    // its values parse here; any other text makes Enum.Parse throw.
                    WebImageFormat imgFormat = (WebImageFormat)Enum.Parse(typeof(WebImageFormat), args.NewValue);
                    ApplyMapResourceImageFormatChange(resourceName, imgFormat);
                    hideAndRefreshMapServiceNode = false;
                    break;

                //visibility change
                case "Visibility":
                    bool visible = true;
                    // An unparsable value yields false from TryParse, not the initial true.
                    Boolean.TryParse(args.NewValue, out visible);
                    ApplyMapResourceVisibilityChange(resourceName, visible);
                    hideAndRefreshMapServiceNode = false;
                    break;
                //dynamic tiling change
                case "DynamicTiling":
                    bool dynamicTiling = false;
                    // Text that cannot be parsed leaves dynamicTiling false, so tiling is turned
                    // off.
                    Boolean.TryParse(args.NewValue, out dynamicTiling);
                    hideAndRefreshMapServiceNode = false;
                    ApplyDynamicTilingChange(resourceName, dynamicTiling);
                    break;
            }
            if (hideAndRefreshMapServiceNode)
            {
                string webImageFormatJson = string.Empty;
                // A definer for the data source type is needed to turn the edited data source and
                // resource infos into a resource item.
                IDataSourceDefiner dataSourceDefiner = DataSourceDiscovery.CreateDataSourceDefiner(dataInfo.DataSourceType, DataSourceDiscoveryTarget.Admin.ToString(), out webImageFormatJson);
                // Rebuilds a resource item from the edited info just to take its definition; the
                // item itself is discarded.
                MapResourceItem mapResourceItemResult = DataSourceDiscovery.ToResourceItem(dataSourceDefiner, dataInfo, resInfo, resourceName) as MapResourceItem;
                // Only the definition is copied: the design-time item keeps its state, and the
                // model item's live resource also takes the new data source definition.
                ApplyMapResourceDefinitionChange(resourceName, mapResourceItemResult.Definition);
            }
            // After a rename, resourceName holds the new name, so the refresh targets the renamed
            // resource.
            this.Map2.RefreshResource(resourceName);
            // Map2's pending callback results, such as the redrawn resource, travel back with the
            // panel's reply.
            pp.CallbackResults.CopyFrom(this.Map2.CallbackResults);

            
        }
        }
    }

    /// <summary>
    /// Both managers get the same setting: the design-time item by name and the model item at the
    /// same index, so the two lists must keep the same order.
    /// </summary>
    private void ApplyDynamicTilingChange(string mapResourceName, bool enable)
    {
        MapResourceItem mri = FindMapResourceItemByName(mapResourceName);
        int index = FindIndexOfMapResourceByName(mapResourceName);
        if (mri != null)
        {
            // When the item's resource is an IMapResource, its display settings get the same
            // value, so the item and its live resource agree.
            mri.DisplaySettings.EnableDynamicTiling = enable;
            IMapResource mapRS = mri.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.EnableDynamicTiling = enable;

        }
        // An index of -1, meaning the name was not found in MapResourceManager1, or an index past
        // the model count skips the model update.
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            mri1.DisplaySettings.EnableDynamicTiling = enable;
            IMapResource mapRS = mri1.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.EnableDynamicTiling = enable;
        }
        
    }

    /// <summary>
    /// Maps the ADF image format to the web format shown in the UI; PNG8 shows as PNG and any
    /// unlisted value falls back to PNG24.
    /// </summary>
    private WebImageFormat convertFromImageFormat(ImageFormat img)
    {
        WebImageFormat format = WebImageFormat.PNG24;
        // Round trips keep known formats: PNG8 shows as PNG and converts back to PNG8, and PNG24
        // shows and converts back as PNG24.
        switch (img)
        {
            case ImageFormat.PNG24:
                format = WebImageFormat.PNG24;
                break;
            case ImageFormat.GIF:
                format = WebImageFormat.GIF;
                break;
            case ImageFormat.JPG:
                format = WebImageFormat.JPG;
                break;
            case ImageFormat.PNG8:
                format = WebImageFormat.PNG;
                break;
            case ImageFormat.WBMP:
                format = WebImageFormat.WBMP;
                break;
            case ImageFormat.KMZ:
                format = WebImageFormat.KMZ;
                break;
        };
        return format;
    }

    /// <summary>
    /// Inverse of convertFromImageFormat; PNG maps back to PNG8 and unknown values to PNG24.
    /// </summary>
    private ImageFormat convertToImageFormat(WebImageFormat img)
    {
        ImageFormat format = ImageFormat.PNG24;
        switch (img)
        {
            case WebImageFormat.GIF:
                format = ImageFormat.GIF;
                break;
            case WebImageFormat.JPG:
                format = ImageFormat.JPG;
                break;
            case WebImageFormat.PNG:
                format = ImageFormat.PNG8;
                break;
            case WebImageFormat.WBMP:
                format = ImageFormat.WBMP;
                break;
            case WebImageFormat.KMZ:
                format = ImageFormat.KMZ;
                break;
            case WebImageFormat.PNG24:
                format = ImageFormat.PNG24;
                break;
        };
        return format;
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        // Client strings and handlers are set only on full page loads; callbacks and async
        // postbacks reuse what the page already has.
        if (!this.IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            // Resource strings are placed inside single quotes unescaped, so a quote in a
            // localized string would break this script.
            string clientStr = @"            
                                MapResourcesUIManager.MapServiceRequiredMessage = '{0}';
                                MapResourcesUIManager.DefaultTextString = '{1}';
                                MapResourcesUIManager.ConfirmDeleteHost = '{2}';                                                                
                                MapResourcesUIManager.MapServicePropertiesEditorClientID = '{3}';
                                MapResourcesUIManager.LayerDefinitionEditorClientID = '{4}';
                                MapResourcesUIManager.SetInitialExtentHeader = '{5}';
                                MapResourcesUIManager.SetFullExtentHeader = '{6}';
                                MapResourcesUIManager.MapPreviewHeader = '{7}';                                
                                MapResourcesUIManager.CancelButtonText = '{8}';
                                MapResourcesUIManager.CloseButtonText = '{9}';
                                ";

            // Placeholders 0 to 9 are filled in order: three resource strings, the client IDs of
            // the two editors so that client script can find them, and then five more resource
            // strings.
            string jsStr = string.Format(clientStr, Resources.ManagerResources.MapServiceRequired, Resources.ManagerResources.DefaultItem, Resources.ManagerResources.ConfirmRemoveHost,
                mapServicesProperties.ClientID,LayerFormatEditor.ClientID,Resources.ManagerResources.SetInitialExtent,Resources.ManagerResources.SetFullExtent,Resources.ManagerResources.MapPreview,
                Resources.ManagerResources.Cancel,Resources.ManagerResources.Close);

            // The key "ClientIDs" with this page type is registered once per response, and a
            // second registration with the same type and key is ignored.
            System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", jsStr, true);

            // The image buttons run the callback button's click script and then return false so no
            // postback follows.
            this.btnUp.OnClientClick = this.btnUpCallback.Attributes["onclick"] + ";return false;";
            this.btnDown.OnClientClick = this.btnDownCallback.Attributes["onclick"] + ";return false;";
            // Finish returns false, so it never posts back by itself; the named client function
            // takes over the save and the finish.
            this.btnFinish.Attributes["onclick"] = "SaveLayerFormatEditorContentsBeforeFinish();return false;";
            this.btnCancel.Attributes["onclick"] = this.CancelButtonJavascript;
            this.lstPrimaryMapResources.Attributes["onchange"] = "SetPrimaryMapResource(this);";
            this.rdoUseCustomExtent.Attributes["onclick"]= "OnCustomExtentClick();";
            this.rdoUseDefaultExtent.Attributes["onclick"] = "OnDefaultExtentClick();";
            this.rdoUseDefaultFullExtent.Attributes["onclick"] = "OnDefaultFullExtentClick();";
            this.rdoUseCustomFullExtent.Attributes["onclick"] = "OnCustomFullExtentClick();";
            this.btnInitialExtentMapLaunch.Attributes["onclick"] = "ShowMapPreviewPanel('initial');return false;";
            this.btnFullExtentMapLaunch.Attributes["onclick"] = "ShowMapPreviewPanel('full');return false;";
            this.imgZoomSliderTop.Attributes["onclick"] = "ZoomIn();";
            this.imgZoomSliderBottom.Attributes["onclick"] = "ZoomOut();";
        }

    }

    /// <summary>
    /// Returns true only when the service was added to both managers and the tree; duplicates, by
    /// resource and data source definition, are silently ignored.
    /// </summary>
    protected bool AddServiceToSelectedList(CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        bool added = false;
       
        // A null dsInfo returns false without adding any callback script.
        if (dsInfo != null)
        {
            string warningMessage = string.Empty;
           
            // A duplicate also returns false with no callback script, so the client gets no
            // message for it.
            if (!AlreadyAddedMapResource(dsInfo, rsInfo))
            {
                bool success = false;
                MapResourceItem mrItem = null;
                try
                {
                    // The definer turns the data source and resource info into a resource item of
                    // the matching kind.
                    IDataSourceDefiner dsd = ADFWeb.UI.WebControls.DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Admin.ToString(), out warningMessage);
                    mrItem = DataSourceDiscovery.ToResourceItem(dsd, dsInfo, rsInfo, resourceName) as MapResourceItem;
                    // The new item is appended last, which the failure path relies on when it
                    // removes the last item.
                    this.MapResourceManager1.ResourceItems.Add(mrItem);
                    success = true;

                }
                catch (ESRI.ArcGIS.ADF.Web.UI.WebControls.RotationNotSupportedException)
                {
                    // A rotation mismatch is tolerated only while no primary resource is set; then
                    // mrItem may still be null when the success branch reads it.
                    if (string.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
                        success = true;
                    else
                    {
                        // The alert is sent as an invoke result that calls the client's alert
                        // function with the message.
                        sender.CallbackResults.Add(new CallbackResult(null, null, "invoke", new object[] { "alert", Resources.ManagerResources.RotationNotSupportedForPrimaryResource }));
                    }
                }
                catch (Exception ex)
                {
                    // Spatial reference conflicts get a second attempt that rebuilds
                    // MapResourceManager1 with the new item last.
                    if (ex is ESRI.ArcGIS.ADF.Web.UI.WebControls.SpatialReferenceNotSupportedException || ex is ESRI.ArcGIS.ADF.Web.UnsupportedSpatialReferenceException)
                    {
                        // mrItem is still null if ToResourceItem threw, and
                        // handleSpatialReferenceConflictOnAdd then returns false; if only the Add
                        // threw, the item exists and a rebuild is tried.
                        bool result = handleSpatialReferenceConflictOnAdd(mrItem);
                        if (result)
                            success = true;
                        else
                        {
                            // The message is made safe for a script string before it is placed
                            // inside single quotes.
                            string message = string.Format(Resources.ManagerResources.ResourceInitFailed,ex.Message);
                            message = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(message);
                            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", message)));
                        }
                    }
                    else
                    {
                        try
                        {
                            // An error while logging is swallowed, so the failure message below
                            // still reaches the client.
                            LogManager.LogMessage(ex.Message + "\r\n" + ex.StackTrace, LogType.Error);
                        }
                        catch
                        {

                        }
                        string message = string.Format(Resources.ManagerResources.ResourceInitFailed,ex.Message);
                        message = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(message);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", message)));
                    }
                }

                if (success)
                {
                    // Construction can succeed yet leave the item uninitialized; that counts as a
                    // failure and the item is removed again.
                    if (mrItem.FailedToInitialize)
                    {
                        string message = string.Format(Resources.ManagerResources.ResourceInitFailed,mrItem.InitializationFailure.Message);
                        message = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(message);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", message)));
                        success = false;
                    }
                    else
                    {
                        //remove the primaryMR in WebSiteModel. so that Map doesn't create resource with the primary item
                        if (string.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
                            Map2.PrimaryMapResource = null;
                        // The model gets a clone so display changes on the design-time item don't
                        // leak into the model until applied explicitly.
                        MapResourceItem mrItemModel = (MapResourceItem)mrItem.Clone();
                        this.MapResourceManager.ResourceItems.Add(mrItemModel);
                        // The tree node is named by mrItem.Name, which is the name every later
                        // lookup in both managers uses.
                        AddMapResourceItemToSelectedMapServicesTree(mrItem.Name, rsInfo, dsInfo);
                        // The refresh also resets transparent backgrounds, so the newly added last
                        // item becomes the opaque bottom resource.
                        sender.CallbackResults.CopyFrom(RefreshSelectedMapResources());
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("onMapResourceAdded({0});showHideNoLayersSelectedMessage(true);", ToJavaScriptString(mrItem.Name))));
                        added = true;
                    }
                }
                if (!success)
                {
                    // Undoes the append by dropping the last item; after a spatial-reference
                    // rebuild the last item is still the new one.
                    if (mrItem != null && this.MapResourceManager1.ResourceItems.Count > 0 && this.MapResourceManager1.ResourceItems[this.MapResourceManager1.ResourceItems.Count - 1] == mrItem)
                        this.MapResourceManager1.ResourceItems.RemoveAt(this.MapResourceManager1.ResourceItems.Count - 1);
                } 
            }
        }
        return added;
    }

    /// <summary>
    /// Rebuilds MapResourceManager1 as model clones followed by the new item, only while no primary
    /// resource is set; returns false otherwise.
    /// </summary>
    private bool handleSpatialReferenceConflictOnAdd(MapResourceItem mri)
    {
        bool rebuilt = false;
        if (mri != null)
        {
            if (string.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
            {
                try
                {
                    // Removing from the end keeps the remaining indexes valid while the list
                    // shrinks.
                    int _count = this.MapResourceManager1.ResourceItems.Count;
                    //remove all map resources from design time mrm
                    for (int i = _count - 1; i >= 0; i--)
                    {
                        this.MapResourceManager1.ResourceItems.RemoveAt(i);
                    }
                    //add primary mapresource to design time mrm
                    this.MapResourceManager1.ResourceItems.Add(mri);
                    //add existing model map resources
                    foreach (MapResourceItem mriModel in MapResourceManager.ResourceItems)
                    {
                        MapResourceItem mrItemModel = (MapResourceItem)mriModel.Clone();
                        // Inserting at Count - 1 keeps the new item last while model clones keep
                        // their order before it, e.g. items A,B then new N gives A,B,N.
                        this.MapResourceManager1.ResourceItems.Insert(this.MapResourceManager1.ResourceItems.Count - 1, mrItemModel);
                    }

                    rebuilt = true;
                }
                catch
                {
                    //undo design time MRM
                    //remove all map resources from design time mrm
                    int _count = this.MapResourceManager1.ResourceItems.Count;
                    for (int i = _count - 1; i >= 0; i--)
                    {
                        this.MapResourceManager1.ResourceItems.RemoveAt(i);
                    }
                    //add existing model map resources
                    foreach (MapResourceItem mriModel in MapResourceManager.ResourceItems)
                    {
                        MapResourceItem mrItemModel = (MapResourceItem)mriModel.Clone();
                        this.MapResourceManager1.ResourceItems.Add(mrItemModel);
                    }
                }
            }
        }
        return rebuilt;
    }

    protected void RemoveSelectedServiceNode(object sender, EventArgs e)
    {
        // The sender is expected to be a CallbackButton, since its callback results carry the
        // reply.
        CallbackButton btn = sender as CallbackButton;
        TreeViewPlusNode selectedMapServiceNode = SelectedMapServicesTree.SelectedNode;
        
        string sNodeTxt = "";
        string nodeVal = "";
        if (selectedMapServiceNode!=null)
        {
            sNodeTxt = selectedMapServiceNode.Text;
            // Tree text may carry a failure suffix; it is stripped before looking up the model
            // item by name.
            sNodeTxt = sNodeTxt.Replace(" " + Resources.ManagerResources.FailedToInit, "");
            nodeVal = selectedMapServiceNode.Value;
            // The node is removed before the count check below, so removing the last service
            // brings the count to zero.
            SelectedMapServicesTree.Nodes.Remove(selectedMapServiceNode);
            // The model item is found by the stripped text and the design-time item by the node
            // value; these two names differ while the text carries the failure suffix.
            MapResourceItem mrim = FindMapResourceItemByNameInModel(sNodeTxt);
            MapResourceItem mri = FindMapResourceItemByName(nodeVal);
            // With no services left, custom extents are cleared since they no longer refer to any
            // map.
            if (this.SelectedMapServicesTree.Nodes.Count == 0)
            {
                WebSiteModel.WebPage.MapInitialExtent = null;
                WebSiteModel.WebPage.MapFullExtent = null;
            }
            if (mri != null)
            {
                // The live resource is disposed before its item leaves the design-time manager.
                mri.DisposeResource();
                this.MapResourceManager1.ResourceItems.Remove(mri);
                // Clears the primary on the map and in the model when the removed resource was
                // primary.
                if (Map2.PrimaryMapResource == mri.Name)
                    Map2.PrimaryMapResource = null;
                if (WebSiteModel.WebPage.PrimaryMapResource == mri.Name)
                    WebSiteModel.WebPage.PrimaryMapResource = null;
            }
            if (mrim!=null)
            {
                MapResourceManager.ResourceItems.Remove(mrim);
            }
            // Tasks whose dependencies name the removed resource lose their Tag.
            RemoveAllTasksDependentOnMapResource(sNodeTxt);
            btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());
            // The client is told of the removal only when a model item was found, and that item's
            // name is what gets sent.
            if (mrim != null)
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("onMapResourceRemoved({0});", ToJavaScriptString(mrim.Name))));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(@"g_selectedLayerName = """";g_isLayerSelected = false;"));
            }
            // With an empty tree, the client shows the no-layers message and clears its selection
            // state.
            if (this.SelectedMapServicesTree.Nodes.Count == 0)
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showHideNoLayersSelectedMessage(false);")));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(@"g_selectedLayerName = """";g_isLayerSelected = false;"));
            }
        }
    }


    private CallbackResultCollection RefreshMapServiceProperties(TreeViewPlusNode selectedNode)
    {
        CallbackResultCollection callbackResults = new CallbackResultCollection();
        if (selectedNode != null && selectedNode.Data != null)
        {
            // The model item is found by node text, which matches the value because renames update
            // both.
            MapResourceItem mri = FindMapResourceItemByNameInModel(selectedNode.Text);
            if (mri != null)
            {
                ResourceAndDataSourceInfo info = selectedNode.Data as ResourceAndDataSourceInfo;
                ResourceInfo resInfo = info.ResourceInfo;
                DataSourceInfo dataInfo = info.DataSourceInfo;
                List<Property> mapResourceProperties = new List<Property>();
                // Properties are added in panel order: name, visibility, read-only source
                // properties, transparency, image format, dynamic tiling, then the configuration
                // parameters.
                mapResourceProperties.Add(new Property("Name", Resources.ManagerResources.NamePrompt, mri.Name, string.Empty));
                mapResourceProperties.Add(new BooleanProperty("Visibility", Resources.ManagerResources.VisibilityPrompt, string.Empty, mri.DisplaySettings.Visible));
                Dictionary<string, string> propsColl = ADFWeb.UI.WebControls.DataSourceDiscovery.GetResourceProperties(dataInfo, resInfo, DataSourceDiscoveryTarget.Admin.ToString());
                if (propsColl!=null)
                {
                    foreach (string k in propsColl.Keys)
                    {
                        string key = k;
                        // Each source property uses its key as both its ID and its label.
                        mapResourceProperties.Add(new ReadOnlyProperty(key, key, string.Empty, propsColl[key]));
                    }
                }
                // Transparency is shown as text and parsed back on change; unparsable input is
                // ignored.
                mapResourceProperties.Add(new Property("Transparency", Resources.ManagerResources.TransparencyPrompt, Convert.ToString(mri.DisplaySettings.Transparency), Resources.ManagerResources.TransparencyHelpText));
                // A stored PNG8 format shows in the dropdown as "PNG", because of
                // convertFromImageFormat.
                string imageFormat = Enum.GetName(typeof(WebImageFormat), convertFromImageFormat(mri.DisplaySettings.ImageDescriptor.ImageFormat));
                // The dropdown lists every WebImageFormat name, which is also the set that
                // Enum.Parse accepts in the change handler.
                DropDownProperty imageFormatProp = new DropDownProperty("ImageFormat",Resources.ManagerResources.LayerImageFormat,Enum.GetNames(typeof(WebImageFormat)),imageFormat,string.Empty,"150",-1);
                mapResourceProperties.Add(imageFormatProp);
                // A null EnableDynamicTiling counts as off.
                bool dynamicTilingEnabled = mri.DisplaySettings.EnableDynamicTiling.HasValue && mri.DisplaySettings.EnableDynamicTiling.Value;
                mapResourceProperties.Add(new BooleanProperty("DynamicTiling", Resources.ManagerResources.SeamlessPanning, string.Empty, dynamicTilingEnabled));
                Dictionary<string, ADFWeb.UIParameter> paramsColl = new Dictionary<string, ADFWeb.UIParameter>();
                // The configuration parameters are copied key by key into a new dictionary before
                // they are turned into properties.
                Dictionary<string, ADFWeb.UIParameter> configcoll = ADFWeb.UI.WebControls.DataSourceDiscovery.GetResourceConfigParameters(dataInfo, resInfo, DataSourceDiscoveryTarget.Admin.ToString());
                if (configcoll != null)
                {
                    foreach (string key in configcoll.Keys)
                    {
                        string keytext = key;
                        ADFWeb.UIParameter parm = configcoll[keytext];
                        paramsColl.Add(keytext, parm);
                    }
                }
                mapResourceProperties.AddRange(ConvertUIParametersToProperties(paramsColl));
                // The panel keeps this list and renders it as JSON for the client call below.
                mapServicesProperties.Properties = mapResourceProperties;
                string jsonStr = mapServicesProperties.GetPropertiesAsJSON();
                string callbackStr = string.Format("MapResourcesUIManager.DisplayPropertiesForMapService({0});", jsonStr);
                callbackResults.Add(CallbackResult.CreateJavaScript(callbackStr));
            }
        }
        return callbackResults;
    }

    /// <summary>
    /// Parameters with choices become dropdowns when every choice is a plain string, or
    /// multiple-choice groups when any choice carries a nested parameter.
    /// </summary>
    private List<Property> ConvertUIParametersToProperties(Dictionary<string, ADFWeb.UIParameter> paramsColl)
    {
        List<Property> props = new List<Property>();
        if (paramsColl != null)
        {
            foreach (string k in paramsColl.Keys)
            {
                ADFWeb.UIParameter parm = paramsColl[k];
                string key = k;
                Property prop = null;
                if (parm.Choices != null && parm.Choices.Length > 0)
                {
                    // Starts as a multiple-choice property and is replaced by a dropdown when no
                    // choice turns out to be a nested parameter.
                    prop = new MultipleChoiceProperty(key, parm.Label, parm.Help, parm.ChoiceSelectedIndex);
                    int index = 0;
                    List<ADFWeb.Choice> choiceOptions = new List<ADFWeb.Choice>();
                    bool allChoicesAreStrings = true;
                    foreach (string c in parm.Choices)
                    {
                        // Choice.Parse decides for each string whether it is a plain string choice
                        // or a parameter choice.
                        ADFWeb.Choice choice = ADFWeb.Choice.Parse(c);
                        if (choice is ADFWeb.UIParameterChoice)
                            allChoicesAreStrings = false;
                        choiceOptions.Add(choice);
                    }
                    if (allChoicesAreStrings)
                    {
                        // The dropdown keeps the raw choice strings, with DefaultValue as the
                        // selected option.
                        prop = new DropDownProperty(key, parm.Label, parm.Choices,parm.DefaultValue,parm.Help,parm.Width,-1);
                    }
                    else
                    {
                        foreach (ADFWeb.Choice c in choiceOptions)
                        {
                            // Property IDs encode their position as key;index or
                            // key;index;subindex, so group order must match choice order.
                            string propId = key + ";" + index.ToString();
                            PropertyGroup pg = new PropertyGroup(propId, "");
                            Property choiceProperty = null;
                            if (c is ADFWeb.UIParameterChoice)
                            {
                                
                                ADFWeb.UIParameterChoice choiceInfo = c as ADFWeb.UIParameterChoice;
                                ADFWeb.UIParameter choiceParm = choiceInfo.ChoiceParameter;
                                if (choiceParm == null)
                                {
                                    // A nested choice without a parameter is skipped, and index is
                                    // not advanced for it.
                                    continue;
                                }
                                pg.Label = choiceParm.Label;
                                if (choiceParm.Choices != null && choiceParm.Choices.Length > 0)
                                {
                                    choiceProperty = new DropDownProperty(key + ";" + index.ToString(), choiceParm.Label, choiceParm.Choices, choiceParm.DefaultValue, choiceParm.Help, choiceParm.Width, -1);
                                    pg.AddProperty(choiceProperty);
                                }
                                else if (choiceParm.SubParameters != null && choiceParm.SubParameters.Length > 0)
                                {
                                    // The nested group uses the same ID as its parent group and is
                                    // labelled with the choice parameter's label.
                                    PropertyGroup pg2 = new PropertyGroup(key + ";" + index.ToString(), choiceParm.Label);
                                    pg.AddPropertyGroup(pg2);
                                    int index2 = 0;
                                    
                                    foreach (ADFWeb.UIParameter subParm in choiceParm.SubParameters)
                                    {
                                        if (subParm.Choices != null && subParm.Choices.Length > 0)
                                        {
                                            // Sub-parameters with choices become dropdowns that
                                            // keep their own selected index; the others become
                                            // text properties holding their default value.
                                            choiceProperty = new DropDownProperty(key + ";" + index.ToString() + ";" + index2.ToString(), subParm.Label, subParm.Choices, subParm.DefaultValue, subParm.Help, subParm.Width, subParm.ChoiceSelectedIndex);
                                        }
                                        else
                                        {
                                            choiceProperty = new Property(key + ";" + index.ToString() + ";" + index2.ToString(), subParm.Label, subParm.DefaultValue, subParm.Help);
                                        }
                                        pg2.AddProperty(choiceProperty);
                                        index2++;
                                    }
                                }
                                else
                                {
                                    choiceProperty = new Property(key + ";" + index.ToString(), choiceParm.Label, choiceParm.DefaultValue, choiceParm.Help);
                                    // A fresh list replaces the group's properties so that it
                                    // holds only this one text property.
                                    pg.Properties = new List<Property>();
                                    pg.Properties.Add(choiceProperty);
                                }
                            }
                            else if (c is ADFWeb.StringChoice)
                            {
                                ADFWeb.StringChoice choiceInfo = c as ADFWeb.StringChoice;
                                // A plain string choice becomes a property labelled with its text
                                // and an empty value.
                                choiceProperty = new Property(key + ";" + index.ToString(), choiceInfo.Text, "", "");
                                pg.AddProperty(choiceProperty);
                            }
                            (prop as MultipleChoiceProperty).PropertyGroups.Add(pg);
                            index++;
                        }
                    }

                }
                else
                {
                    // A parameter without choices becomes a plain text property holding its
                    // default value.
                    prop = new Property(key, parm.Label, parm.DefaultValue, parm.Help);
                }
                props.Add(prop);
            }
        }
        return props;
    }

    /// <summary>
    /// Reverses ConvertUIParametersToProperties; the first property with a given ID wins and later
    /// duplicates are dropped.
    /// </summary>
    private Dictionary<string, ADFWeb.UIParameter> ConvertPropertiesToUIParameters(List<Property> props)
    {
        Dictionary<string,ADFWeb.UIParameter> paramsColl = new Dictionary<string,ADFWeb.UIParameter>();
        if (props != null)
        {
            foreach (Property p in props)
            {
                string key = p.PropertyID;
                string val = p.TextBoxValue;
                // A dropdown reports its selected option instead of its textbox value.
                if (p is DropDownProperty)
                    val = (p as DropDownProperty).SelectedOption;
                ADFWeb.UIParameter parm = new ADFWeb.UIParameter(true, p.LabelText, p.HelpText, val);
                if (p is MultipleChoiceProperty)
                {
                    MultipleChoiceProperty cp = p as MultipleChoiceProperty;
                    // The selected index tells which choice group is active.
                    parm.ChoiceSelectedIndex = cp.SelectedIndex;
                    List<string> choiceList = new List<string>();
                    foreach (PropertyGroup pg in cp.PropertyGroups)
                    {
                        // Each group becomes one UIParameterChoice, turned into a string so that
                        // it fits the string Choices array that Choice.Parse reads back.
                        ADFWeb.UIParameterChoice choiceType = new ADFWeb.UIParameterChoice();
                        if (pg.Properties != null)
                        {
                            
                            foreach (Property cp2 in pg.Properties)
                            {
                                Property prop = cp2;
                                ADFWeb.UIParameter parm2 = new ADFWeb.UIParameter(true, prop.LabelText, prop.HelpText, prop.TextBoxValue);
                                if (prop is DropDownProperty)
                                {
                                    parm2.Choices = (prop as DropDownProperty).DropDownOptions;
                                    parm2.DefaultValue = (prop as DropDownProperty).SelectedOption;
                                    parm2.ChoiceSelectedIndex = (prop as DropDownProperty).SelectedIndex;
                                }
                                // Only the last property in a group survives as the choice
                                // parameter.
                                choiceType.ChoiceParameter = parm2;
                            }
                        }
                        if (pg.SubProperties!=null)
                        {
                            // A group with subgroups gets a fresh parameter labelled with the
                            // group label, which replaces any choice parameter built from its
                            // direct properties.
                            choiceType.ChoiceParameter = new ADFWeb.UIParameter(true,pg.Label,"","");
                            foreach (PropertyGroup pg2 in pg.SubProperties)
                            {
                                if (pg2.Properties!=null)
                                {
                                    List<ADFWeb.UIParameter> subParameter = new List<ADFWeb.UIParameter>();
                                    foreach (Property subProp in pg2.Properties)
                                    {
                                        Property prop = subProp;
                                        ADFWeb.UIParameter parm2 = new ADFWeb.UIParameter(true, prop.LabelText, prop.HelpText, prop.TextBoxValue);
                                        if (prop is DropDownProperty)
                                        {
                                            parm2.Choices = (prop as DropDownProperty).DropDownOptions;
                                            parm2.DefaultValue = (prop as DropDownProperty).SelectedOption;
                                            parm2.ChoiceSelectedIndex = (prop as DropDownProperty).SelectedIndex;
                                        }
                                        subParameter.Add(parm2);
                                    }
                                    // Each subgroup replaces SubParameters, so only the last
                                    // subgroup is kept.
                                    choiceType.ChoiceParameter.SubParameters = subParameter.ToArray();
                                }
                            }
                        }
                        choiceList.Add(choiceType.ToString());
                    }
                    // Choices is set only when the property had at least one group.
                    if (choiceList.Count > 0)
                        parm.Choices = choiceList.ToArray();
                }
                if(!paramsColl.ContainsKey(key))
                    paramsColl.Add(key,parm);
            }
          
        }
        return paramsColl;
    }


    protected void MapServiceSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlusNode node = this.SelectedMapServicesTree.SelectedNode;
        
        if (node != null)
        {
            // Depth-1 nodes are services and deeper nodes are layers; the client globals record
            // which kind is selected.
            if (node.Depth == 1)
            {
                SelectedMapServicesTree.CallbackResults.CopyFrom(RefreshMapServiceProperties(node));
                SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = " + ToJavaScriptString(node.Text) + ";g_isLayerSelected = true;g_isSubLayerSelected = false;"));
            }
            else
            {
                SelectedMapServicesTree.CallbackResults.CopyFrom(DisplayPropertiesForLayer(node));
                SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript(@"g_selectedLayerName = """";g_isLayerSelected = false;g_isSubLayerSelected = true;"));
            }
        }
        else
        {
            // With nothing selected, all client selection flags are cleared.
            SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript(@"g_selectedLayerName = """";g_isLayerSelected = false;g_isSubLayerSelected = false;"));
        }
        
    }

    private CallbackResultCollection DisplayPropertiesForLayer(TreeViewPlusNode layerNode)
    {
        CallbackResultCollection callbackResults = new CallbackResultCollection();
        if (layerNode!= null)
        {
            // A node without a LayerDefinition, such as a message node, shows the no-properties
            // panel instead of the editor.
            LayerDefinition layerDef = layerNode.Data as LayerDefinition;
            if (layerDef!=null)
            {
                // The format goes to the client as JSON, and the editor is filled from it.
                string layerformat = layerDef.LayerFormat.ToJson();
                string callbackStr = string.Format("MapResourcesUIManager.DisplayLayerFormatEditor({0});", layerformat);
                callbackResults.Add(CallbackResult.CreateJavaScript(callbackStr));
            }
            else
            {
                callbackResults.Add(CallbackResult.CreateJavaScript("MapResourcesUIManager.DisplayNoPropertiesForLayerPanel()"));
            }

        }
        return callbackResults;
    }

    protected void LayerDefinitionApplyChanges(object sender, LayerFormat layerFormat)
    {
        // Used by the format editor's apply; SaveLayerFormatBeforeFinish reaches the same method
        // for the finish path.
        SetLayerDefinitionOnSelectedMapServicesTreeNode(layerFormat);
    }

    protected void SaveLayerFormatBeforeFinish(object sender, EventArgs e)
    {
        CallbackButton clkBtn = sender as CallbackButton;
        // The sender is expected to be a CallbackButton whose callback arguments carry the
        // editor's JSON.
        string layerFormatJson = clkBtn.CallbackArguments["layerFormatAsJSON"];
        if (!string.IsNullOrEmpty(layerFormatJson))
        {
            // The client replaces "&" with "__amp__" before sending; this restores it before
            // deserializing.
            layerFormatJson = layerFormatJson.Replace("__amp__", "&");
            LayerFormat layerFormat = new LayerFormat();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // A JSON object deserializes to Dictionary<string, object>; any other JSON value gives
            // null through the as cast.
            Dictionary<string, object> dict = serializer.DeserializeObject(layerFormatJson) as Dictionary<string, object>;
            layerFormat.FromJson(dict);
            SetLayerDefinitionOnSelectedMapServicesTreeNode(layerFormat);
        }
        // The finish script is added even when no format was sent, so the wizard always goes on to
        // finish.
        clkBtn.CallbackResults.Add(CallbackResult.CreateJavaScript("FinishWizardAfterLayerFormatSave();"));
    }

    /// <summary>
    /// Stores the edited format on the selected layer node, then writes the node data of the whole
    /// path into the resource's layer definitions.
    /// </summary>
    private void SetLayerDefinitionOnSelectedMapServicesTreeNode(LayerFormat layerFormat)
    {
        TreeViewPlusNode node = this.SelectedMapServicesTree.SelectedNode;
        if (node != null)
        {
            LayerDefinition layerDef = node.Data as LayerDefinition;
            if (layerDef == null)
            {
                // A node with no definition yet gets a new one, so the format always has a place
                // to live.
                layerDef = new LayerDefinition();
            }
            layerDef.LayerFormat = layerFormat;
            node.Data = layerDef;
            // Layer definitions belong to the service, so the top-level service node is needed to
            // find the resource item.
            TreeViewPlusNode mapresourceNode = FindParentMapResourceNodeForLayerNode(node);
            if (mapresourceNode != null)
            {
                MapResourceItem mri = FindMapResourceItemByName(mapresourceNode.Value);
                if (mri != null)
                {
                    // Layer definitions are refreshed on the item before the tree node data is
                    // copied into them.
                    mri.UpdateLayerDefinitions();
                    LayerDefinitionCollection layerDefs = mri.LayerDefinitions;
                    // A format equal to the default contents is stored as null so the default is
                    // used.
                    if (layerDef != null && layerDef.LayerFormat.Contents == layerDef.LayerFormat.Fields.GetDefaultContents(true))
                        layerDef.LayerFormat.Contents = null;
                    SetLayerFormatInLayerDefinitionSubTree(layerDefs, mapresourceNode, node, layerDef);
                    // Both managers receive the edited collection through
                    // ApplyLayerDefinitionChange.
                    ApplyLayerDefinitionChange(mapresourceNode.Value, layerDefs);
                }
            }
          
        }

    }

    /// <summary>
    /// Walks the node's value path from its second segment, copying each tree node's definition
    /// into the matching definition node; the final node gets layerDef.
    /// </summary>
    private void SetLayerFormatInLayerDefinitionSubTree(LayerDefinitionCollection layerDefinitions, TreeViewPlusNode mapServiceNode, TreeViewPlusNode layerNode, LayerDefinition layerDef)
    {
        //normalize layerDef to the orig one in mapservice node

        string nodeValuePath = layerNode.ValuePath;
        ADFWeb.TreeNode<LayerDefinition> currLayerDef = null;
        TreeViewPlusNode currNode = null;
        // For example, the path "Svc/Group/Roads" looks up "Group" at the top level with FindNode,
        // then "Roads" among its children. Each visited definition takes its tree node's data, and
        // the last one gets layerDef.
        string[] nodes = nodeValuePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        if (nodes != null)
        {
            // Assumes the path has at least two segments, a service and a layer; a shorter path
            // throws.
            string second = nodes[1];
            currLayerDef = layerDefinitions.FindNode(second);
            currNode = FindChildTreeViewPlusNodeByText(mapServiceNode, second);
            if (currLayerDef != null && currNode !=null)
            {
                currLayerDef.Data = currNode.Data as LayerDefinition;
            }
            // The walk stops at the first segment with no matching definition, and layerDef is
            // then not written.
            for (int i = 2, count = nodes.Length; i < count && currLayerDef!=null; i++)
            {
                string s = nodes[i];
                currLayerDef = FindChildNodeByText(currLayerDef, s);
                currNode = FindChildTreeViewPlusNodeByText(currNode, s);
                if (currLayerDef != null && currNode != null)
                {
                    currLayerDef.Data = currNode.Data as LayerDefinition;
                }
            }
            if (currLayerDef != null)
            {
                currLayerDef.Data = layerDef;
            }
        }
    }

    private TreeViewPlusNode FindChildTreeViewPlusNodeByText(TreeViewPlusNode parentNode, string text)
    {
        TreeViewPlusNode childNode = null;
        if (parentNode != null)
        {
            foreach (TreeViewPlusNode node in parentNode.Nodes)
            {
                // Names are compared with a case-sensitive culture comparison, and the first
                // matching child wins.
                if (string.Compare(node.Text, text) == 0)
                {
                    childNode = node;
                    break;
                }
            }
        }
        return childNode;
    }

    private ADFWeb.TreeNode<LayerDefinition> FindChildNodeByText(ADFWeb.TreeNode<LayerDefinition> parentNode, string text)
    {
        ADFWeb.TreeNode<LayerDefinition> childNode = null;
        if (parentNode != null)
        {
            foreach (ADFWeb.TreeNode<LayerDefinition> node in parentNode.Nodes)
            {
                if (string.Compare(node.Text, text) == 0)
                {
                    childNode = node;
                    break;
                }
            }
        }
        return childNode;
    }

    /// <summary>
    /// Climbs to the top-level ancestor, which is the map service node.
    /// </summary>
    private TreeViewPlusNode FindParentMapResourceNodeForLayerNode(TreeViewPlusNode layerNode)
    {
        TreeViewPlusNode parent = layerNode.Parent as TreeViewPlusNode;
        // A top-level node passed in yields null, because its own parent is not a
        // TreeViewPlusNode.
        while (parent != null && (parent.Parent as TreeViewPlusNode)!=null)
        {
            parent = parent.Parent as TreeViewPlusNode;
        }
        return parent;
    }

    

    protected void MapServiceExpanded(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlusNode node = args.Node;
        try
        {
            // Only service nodes load layers; deeper nodes already got their children when the
            // service was expanded.
            if (node.Depth == 1)
            {
                // Layers are fetched when only the placeholder node remains or when any child
                // lacks data.
                bool retrieveLayers = node.Nodes.Count == 1 && string.Compare(node.Nodes[0].Text, Resources.ManagerResources.RetrievingLayersMessage) == 0;
                if (!retrieveLayers)
                {
                    bool hasLayerdefs = true;
                    if (node.Nodes.Count > 0)
                    {
                        foreach (TreeViewPlusNode childNode in node.Nodes)
                        {
                            if (childNode.Data == null)
                            {
                                hasLayerdefs = false;
                                break;
                            }
                        }
                    }
                    retrieveLayers = !hasLayerdefs;
                }
                if (retrieveLayers)
                {
                    // Clearing removes the placeholder and any children without data before the
                    // tree is filled again.
                    node.Nodes.Clear();
                    
                    MapResourceItem mri = FindMapResourceItemByName(node.Value);
                    if (mri != null)
                    {
                        //get Layer Definitions
                        mri.UpdateLayerDefinitions();
                        LayerDefinitionCollection layerDefs = mri.LayerDefinitions;
                        // Updated is reset after reading so later updates can be detected.
                        mri.LayerDefinitions.Updated = false;
                        // Missing or empty definitions show one message node that cannot be
                        // clicked.
                        if (layerDefs == null || layerDefs.Nodes.Count == 0)
                        {
                            TreeViewPlusNode childNode = new TreeViewPlusNode();
                            childNode.ShowCheckBox = childNode.ShowClearButton = false;
                            childNode.ClickBehavior = TreeViewPlusNodeClickBehavior.NoAction;
                            childNode.Text = Resources.ManagerResources.NoLayersForService;
                            node.Nodes.Add(childNode);
                        }
                        else if (layerDefs.Nodes.Count > 0)
                        {
                            addNodes(node, layerDefs.Nodes);
                        }
                    }
                }
            }
        }
        catch(Exception ex)
        {
            // The exception text is made safe for a script string, because the alert puts it
            // inside single quotes.
            string message = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(ex.Message);
            string msg = string.Format(Resources.ManagerResources.RetrieveLayersFailed, message);
            string jsStr = string.Format("alert('{0}');", msg);

            // The sender is expected to be the TreeViewPlus that raised the expand.
            TreeViewPlus tv = sender as TreeViewPlus;
            tv.CallbackResults.Add(CallbackResult.CreateJavaScript(jsStr));
            tv.Refresh();
        }
       

        // Refreshes the node even after a failure so the client tree stays in step.
        node.Refresh();

    }

    /// <summary>
    /// Searches only the design-time manager, and the first item whose name matches wins.
    /// </summary>
    private MapResourceItem FindMapResourceItemByName(string name)
    {
        MapResourceItem mri = null;
        foreach (MapResourceItem tmpMri in MapResourceManager1.ResourceItems)
        {
            if (string.Compare(tmpMri.Name, name) == 0)
            {
                mri = tmpMri;
                break;
            }
        }
        return mri;
    }

    /// <summary>
    /// Same search as FindMapResourceItemByName, but over the model's manager.
    /// </summary>
    private MapResourceItem FindMapResourceItemByNameInModel(string name)
    {
        MapResourceItem mri = null;
        foreach (MapResourceItem tmpMri in MapResourceManager.ResourceItems)
        {
            if (string.Compare(tmpMri.Name, name) == 0)
            {
                mri = tmpMri;
                break;
            }
        }
        return mri;
    }

    /// <summary>
    /// Gives the position in MapResourceManager1, or -1 when absent; callers use it to index the
    /// model manager, which relies on both lists keeping the same order.
    /// </summary>
    private int FindIndexOfMapResourceByName(string name)
    {
        int index = -1;
        int i = 0;
        foreach (MapResourceItem tmpMri in MapResourceManager1.ResourceItems)
        {
            if (string.Compare(tmpMri.Name, name) == 0)
            {
                index = i;
                break;
            }
            i++;
        }
        return index;
    }

    private void addNodes(TreeViewPlusNode node, List<ADFWeb.TreeNode<LayerDefinition>> nodes)
    {
        foreach (ADFWeb.TreeNode<LayerDefinition> n in nodes)
        {
            TreeViewPlusNode childnode = createLayerNode(n.Text, n.Data);
            // Nodes with children expand when clicked and are filled recursively in the same
            // order; leaf nodes select when clicked.
            if (n.Nodes.Count > 0)
            {
                childnode.ClickBehavior = TreeViewPlusNodeClickBehavior.ToggleExpand;
                addNodes(childnode, n.Nodes);
            }
            else
            {
                childnode.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
            }
            node.Nodes.Add(childnode);
        }
    }

    private TreeViewPlusNode createLayerNode(string text, LayerDefinition data)
    {
        TreeViewPlusNode mappedLayerNode = new TreeViewPlusNode(text);
        mappedLayerNode.ShowClearButton=mappedLayerNode.ShowCheckBox = false;
        mappedLayerNode.Data = data;
        string imgUrl;
        // Tables get the table icon; a layer, or a node with no data, gets the layer icon.
        if(data!=null)
            imgUrl = string.Format("./images/{0}", (data.FeatureType == FeatureType.Table) ? "table.gif" : "Layer.gif");
        else
            imgUrl = "./images/Layer.gif";
        mappedLayerNode.LegendCollapsedImage = mappedLayerNode.LegendExpandedImage = imgUrl;
        return mappedLayerNode;
    }
    protected void DisplayPreviewMap(object sender, EventArgs args)
    {
        CallbackButton sourceButton = sender as CallbackButton;
        if (sourceButton != null)
        {
            // Only "full" and "initial" set an extent, and only when the model has that extent;
            // otherwise the map keeps its current extent.
            string extType = sourceButton.CallbackArguments["extentType"];
            if (string.IsNullOrEmpty(this.WebSiteModel.WebPage.PrimaryMapResource))
            {
                // Without a primary resource the preview map is reset before showing.
                this.Map2.Reset();
            }
            if (extType == "full" && this.WebSiteModel.WebPage.MapFullExtent != null)
            {
                // Extents are cloned so map navigation does not alter the stored model extents.
                this.Map2.Extent = (ADFWeb.Geometry.Envelope)this.WebSiteModel.WebPage.MapFullExtent.Clone();
            }
            else if (extType == "initial" && this.WebSiteModel.WebPage.MapInitialExtent != null)
            {
                this.Map2.Extent = (ADFWeb.Geometry.Envelope)this.WebSiteModel.WebPage.MapInitialExtent.Clone();
            }
            // Map2's results carry the redrawn preview, and then the client shows the panel.
            sourceButton.CallbackResults.CopyFrom(Map2.CallbackResults);
            sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript("DisplayPreviewMap();"));
        } 
       
    }

    protected void SetPrimaryMapResourceLayer(object sender, EventArgs args)
    {
        CallbackButton sourceButton = sender as CallbackButton;
        string mapResourceName = sourceButton.CallbackArguments["primarymapresource"];
        // On a spatial-reference or rotation failure Map2 goes back to the model's previous
        // primary, which is only updated after the map initializes.
        Map2.Reset();
        try
        {
            // Setting the primary and initializing both functionalities is what raises the spatial
            // reference and rotation exceptions caught below.
            this.Map2.PrimaryMapResource = mapResourceName;
            this.Map2.InitializeFunctionalities();
            this.Map2.InitializeTileFunctionalities();
            WebSiteModel.WebPage.PrimaryMapResource = mapResourceName;
            
            if (WebSiteModel.WebPage.MapInitialExtent != null)
            {
                // An existing initial extent may be in a different coordinate system than the new
                // primary, so the user is warned.
                sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript("ShowCoOrdinateSystemChangedWarningMessage();"));
            }
            sourceButton.CallbackResults.CopyFrom(this.Map2.CallbackResults);
        }
        catch (ADFWeb.UnsupportedSpatialReferenceException ex)
        {
            // The recorded server error is cleared so the callback reply still goes out normally.
            Server.ClearError();
            sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", ex.Message)));
            // The map goes back to the model's primary, which the failed attempt left unchanged.
            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }
        catch (ADFWeb.UI.WebControls.SpatialReferenceNotSupportedException ex)
        {
            Server.ClearError();
            sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", ex.Message)));
            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }
        catch (ADFWeb.UI.WebControls.RotationNotSupportedException ex)
        {
            // The rotation message also names the resource, and ToJavaScriptString quotes and
            // escapes it for the alert.
            string message = string.Format("{0}  {1} {2}", ex.Message, Resources.ManagerResources.PrimaryMapResourcePrompt, ex.ResourceName);
            Server.ClearError();
            sourceButton.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert({0});", ToJavaScriptString(message))));
            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }

    }

    /// <summary>
    /// JSON-serializes to a quoted, escaped script literal; null becomes an empty string.
    /// </summary>
    private static string ToJavaScriptString(string value)
    {
        return new JavaScriptSerializer().Serialize(value ?? string.Empty);
    }

    private void dataSourceDiscovery_DataSourceAdd(CompositeControl sender, DataSourceInfo dsi)
    {
        // Adding or removing a data source only notifies the wizard through client script; no
        // resource item changes.
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_DataSourceRemove(CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_ServicePicked(CompositeControl sender, ResourceInfo rInfo, string resourceName, DataSourceInfo dsInfo)
    {
        if (AddServiceToSelectedList(sender, rInfo, resourceName, dsInfo))
        {
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddedMessage('{0}');", Resources.ManagerResources.LayerAdded)));
            // After a successful add, the discovery dialog closes if the setting asks for it.
            if (AppSettings.AutoCloseBrowserOnDoubleClick)
                sender.CallbackResults.Add(CallbackResult.CreateJavaScript("hideDataSourceDiscoveryModalDialog();"));
        }
    }

    protected void MoveLayerNodeUp(object sender, EventArgs args)
    {
        TreeViewPlusNode node = this.SelectedMapServicesTree.SelectedNode;
        if (node != null)
        {
            CallbackButton btn = sender as CallbackButton;
            // The tree index is used directly as the manager index, which relies on the tree and
            // both managers keeping the same order.
            int selNodeIndex = SelectedMapServicesTree.Nodes.IndexOf(node);
            // Index 0 is already first, so nothing moves.
            if (selNodeIndex > 0)
            {
                // The managers move first, then the tree, so all three agree before the refresh.
                SwapMapResources(selNodeIndex, selNodeIndex - 1);
                SwapMapResourceItemsInSelectedMapServices(selNodeIndex, selNodeIndex - 1, node);
                btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());
            }

        }

    }

    /// <summary>
    /// Both managers move together so index-based lookups stay aligned with the tree.
    /// </summary>
    private void SwapMapResources(int pos, int pos2)
    {
        this.MapResourceManager.ResourceItems.Move(pos, pos2);
        this.MapResourceManager1.ResourceItems.Move(pos, pos2);
    }

    protected void MoveLayerNodeDown(object sender, EventArgs args)
    {
        TreeViewPlusNode node = this.SelectedMapServicesTree.SelectedNode;
        if (node != null)
        {
            CallbackButton btn = sender as CallbackButton;
            int selNodeIndex = SelectedMapServicesTree.Nodes.IndexOf(node);
            // The bound comes from the model count, assuming it equals the tree node count.
            int lastIndex = this.MapResourceManager.ResourceItems.Count;
            // With three items, index 2 equals lastIndex - 1 and stays where it is; a node not at
            // the top level gives -1 and is ignored.
            if (selNodeIndex > -1 && selNodeIndex != lastIndex - 1)
            {
                SwapMapResources(selNodeIndex, selNodeIndex + 1);
                SwapMapResourceItemsInSelectedMapServices(selNodeIndex, selNodeIndex + 1, node);
                btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());
            }

        }

    }

    /// <summary>
    /// Removing then reinserting the same node moves it from removePos to insertFrom.
    /// </summary>
    private void SwapMapResourceItemsInSelectedMapServices(int removePos, int insertFrom, TreeViewPlusNode node)
    {
        SelectedMapServicesTree.Nodes.RemoveAt(removePos);
        SelectedMapServicesTree.Nodes.Insert(insertFrom, node);
    }

    private void AddMapResourceItemToSelectedMapServicesTree(string resourceName, ResourceInfo rsInfo, DataSourceInfo dsInfo)
    {
        TreeViewPlusNode nd = new TreeViewPlusNode();
        // Value and Text start out equal, and a rename sets both, which keeps name lookups by
        // either one working.
        nd.Value = resourceName;
        nd.Text = resourceName;
        // The stored infos are what the duplicate check, the property panel and the change handler
        // all read.
        nd.Data = new ResourceAndDataSourceInfo(rsInfo, dsInfo);
        nd.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectNode;
        nd.ShowCheckBox = nd.ShowClearButton = false;
        nd.LegendCollapsedImage = nd.LegendExpandedImage = "./images/LayerGroup.gif";
        // A placeholder child makes the node expandable; its layers are fetched on first expand.
        nd.Nodes.Add(AddRetrievingLayersNode());
        this.SelectedMapServicesTree.Nodes.Add(nd);
    }


   

    private TreeViewPlusNode AddRetrievingLayersNode()
    {
        // Its text is the message MapServiceExpanded compares against to recognise a service whose
        // layers are not loaded yet.
        TreeViewPlusNode childNode = new TreeViewPlusNode(string.Empty,Resources.ManagerResources.RetrievingLayersMessage);
        childNode.ClickBehavior = TreeViewPlusNodeClickBehavior.NoAction;
        childNode.ShowCheckBox = childNode.ShowClearButton = false;
        childNode.LegendCollapsedImage = childNode.LegendExpandedImage = "./images/callbackActivityIndicator.gif";
        return childNode;
    }




    #region Map Resource manipulation methods

    private CallbackResultCollection RefreshMapResourceItemName(TreeViewPlusNode selectedNode, string newName)
    {
        CallbackResultCollection callbackResults = new CallbackResultCollection();
        if (!string.IsNullOrEmpty(newName))
        {
            // Both text and value take the new name; an empty name returns an empty collection and
            // changes nothing.
            selectedNode.Text = newName;
            selectedNode.Value = newName;

            // Refreshing the node puts the new label into the tree's callback results, which are
            // copied out next.
            selectedNode.Refresh();
            callbackResults.CopyFrom(this.SelectedMapServicesTree.CallbackResults);
        }
        return callbackResults;
    }

    private void ApplyMapResourceTransparencyChange(string mapResourceName, string transparency)
    {
        float transparencyValue = 0f;
        // Parsing follows the current culture, so "0.5" may not parse where a comma is the decimal
        // mark; text that fails to parse changes nothing.
        if (float.TryParse(transparency, out transparencyValue))
        {
            MapResourceItem mri = FindMapResourceItemByName(mapResourceName);
            int index = FindIndexOfMapResourceByName(mapResourceName);
            if (mri != null)
            {
                mri.DisplaySettings.Transparency = transparencyValue;
                IMapResource mapRS = mri.Resource as IMapResource;
                // The live resource gets the value too, keeping it in step with the item's
                // settings.
                if (mapRS != null) mapRS.DisplaySettings.Transparency = transparencyValue;
            }
            if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
            {
                MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
                mri1.DisplaySettings.Transparency = transparencyValue;
                IMapResource mapRS = mri1.Resource as IMapResource;
                if (mapRS != null) mapRS.DisplaySettings.Transparency = transparencyValue;
            }
        }
    }

    private void ApplyMapResourceVisibilityChange(string mapResourceName, bool visible)
    {
        MapResourceItem mri = FindMapResourceItemByName(mapResourceName);
        int index = FindIndexOfMapResourceByName(mapResourceName);
        if (mri != null)
        {
            mri.DisplaySettings.Visible = visible;
            IMapResource mapRS = mri.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.Visible = visible;
        }
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            mri1.DisplaySettings.Visible = visible;
            IMapResource mapRS = mri1.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.Visible = visible;
        }
        
    }

    private void ApplyMapResourceImageFormatChange(string mapResourceName, WebImageFormat webImageFormat)
    {
        MapResourceItem mri = FindMapResourceItemByName(mapResourceName);
        int index = FindIndexOfMapResourceByName(mapResourceName);
        // Conversion only happens when the item is found; since the index comes from the same
        // manager, the model branch is then skipped as well.
        ADFWeb.ImageFormat imgFormat = ADFWeb.ImageFormat.PNG24;
        if (mri != null)
        {
            imgFormat = convertToImageFormat(webImageFormat);
            mri.DisplaySettings.ImageDescriptor.ImageFormat = imgFormat;
            IMapResource mapRS = mri.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.ImageDescriptor.ImageFormat = imgFormat;
        }
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            mri1.DisplaySettings.ImageDescriptor.ImageFormat = imgFormat;
            IMapResource mapRS = mri1.Resource as IMapResource;
            if (mapRS != null) mapRS.DisplaySettings.ImageDescriptor.ImageFormat = imgFormat;
        }
    }

    private void ApplyMapResourceItemNameChange(string oldName, string newName)
    {
        MapResourceItem mri = FindMapResourceItemByName(oldName);
        // The index is read by the old name before any rename, because both lookups depend on it.
        int index = FindIndexOfMapResourceByName(oldName);
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            RenameMapResourceItem(mri1, newName);
        }
        if (mri != null)
            RenameMapResourceItem(mri, newName);
        // When the renamed resource was the primary, the model and the map both follow the new
        // name.
        if (WebSiteModel.WebPage.PrimaryMapResource == oldName)
            WebSiteModel.WebPage.PrimaryMapResource = Map2.PrimaryMapResource = newName;
    }

    /// <summary>
    /// Gives the item and its map resource the new name.
    /// </summary>
    private static void RenameMapResourceItem(MapResourceItem mri, string newName)
    {
        mri.Name = newName;
        IMapResource mapRS = mri.Resource as IMapResource;
        if (mapRS != null) mapRS.Name = newName;
    }

    private void ApplyLayerDefinitionChange(string name, LayerDefinitionCollection layerDefColl)
    {
        MapResourceItem mri = FindMapResourceItemByName(name);
        int index = FindIndexOfMapResourceByName(name);
        if (mri!=null)
        {
            // Each manager's item takes the collection as its layer definitions.
            mri.LayerDefinitions = layerDefColl;
        }
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            mri1.LayerDefinitions = layerDefColl;
        }

    }

    private void ApplyMapResourceDefinitionChange(string mapResourceName, GISResourceItemDefinition definition)
    {
        MapResourceItem mri = FindMapResourceItemByName(mapResourceName);
        int index = FindIndexOfMapResourceByName(mapResourceName);
        if (mri != null)
        {
            mri.Definition = definition;

        }
        if (index > -1 && index < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mri1 = MapResourceManager.ResourceItems[index];
            mri1.Definition = definition;
            // Only the model's live resource gets the new data source definition.
            IMapResource resource = mri1.Resource as IMapResource;
            if (resource != null)
                resource.DataSource.DataSourceDefinition = definition.DataSourceDefinition;
        }

    }


        

    

    /// <summary>
    /// Two services match when both resource and data source definitions are equal under ordinal
    /// comparison.
    /// </summary>
    private bool AlreadyAddedMapResource(DataSourceInfo dsInfo, ResourceInfo resourceInfo)
    {
        foreach (TreeViewPlusNode node in SelectedMapServicesTree.Nodes)
        {
            ResourceAndDataSourceInfo info = node.Data as ResourceAndDataSourceInfo;
            // Nodes without full infos never match; names are compared with a case-sensitive
            // culture comparison.
            if (info != null && info.DataSourceInfo!=null && info.ResourceInfo!=null && 
                string.Compare(resourceInfo.ResourceDefinition, info.ResourceInfo.ResourceDefinition) == 0 && string.Compare(dsInfo.DataSourceDefinition, info.DataSourceInfo.DataSourceDefinition) == 0)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Recurses up the parents to the nearest node whose data is DataSourceInfo; reaching the root
    /// throws.
    /// </summary>
    private DataSourceInfo getDataSourceInfo(TreeViewPlusNode resourceNode)
    {

        TreeViewPlusNode dataSourceNode = resourceNode.Parent as TreeViewPlusNode;
        if (dataSourceNode!=null && dataSourceNode.Data is DataSourceInfo)
            return dataSourceNode.Data as DataSourceInfo;
        else
            return getDataSourceInfo(dataSourceNode);
        
    }

    private CallbackResultCollection RefreshSelectedMapResources()
    {
        CallbackResultCollection callbackResults = new CallbackResultCollection();
        // Order: the tree refreshes, then transparency is reset, which refreshes every resource on
        // Map2, and the results of both are collected.
        this.SelectedMapServicesTree.Refresh();
        callbackResults.CopyFrom(SelectedMapServicesTree.CallbackResults);
        
        AdjustTransparentBackgroundOnMapResources();
        callbackResults.CopyFrom(Map2.CallbackResults);
       
        
        // Any earlier "map service required" error on the client is cleared once the list changes.
        callbackResults.Add(CallbackResult.CreateJavaScript("MapResourcesUIManager.ClearMapResourcesRequiredError(document);"));
        return callbackResults;
    }

    /// <summary>
    /// Every resource except the last draws with a transparent background keyed on one color, so
    /// the bottom resource stays opaque.
    /// </summary>
    private void AdjustTransparentBackgroundOnMapResources()
    {
        int index = 0;
        int designTimeCount = this.MapResourceManager1.ResourceItems.Count;
        foreach (MapResourceItem mri in this.MapResourceManager1.ResourceItems)
        {
            // With three items, the first two get transparent backgrounds in the same fixed color
            // and the third stays opaque.
            if (index == designTimeCount - 1)
            {
                //make ms style transparency to be false always for last layer. 
                mri.DisplaySettings.ImageDescriptor.TransparentBackground = false;
            }
            else
            {
                mri.DisplaySettings.ImageDescriptor.TransparentBackground = true;
                mri.DisplaySettings.ImageDescriptor.TransparentColor = System.Drawing.Color.FromArgb(1, 3, 7);
            }
            // Each design-time resource is refreshed on Map2 so the preview redraws with its new
            // background.
            Map2.RefreshResource(mri.Name);
            index++;
        }
        index = 0;
        int count = this.MapResourceManager.ResourceItems.Count;
        // The model items get the same settings, by position, without any map refresh.
        foreach (MapResourceItem mri in this.MapResourceManager.ResourceItems)
        {
            if (index == count - 1)
            {
                //make ms style transparency to be false always for last layer. 
                mri.DisplaySettings.ImageDescriptor.TransparentBackground = false;
            }
            else
            {
                mri.DisplaySettings.ImageDescriptor.TransparentBackground = true;
                mri.DisplaySettings.ImageDescriptor.TransparentColor = System.Drawing.Color.FromArgb(1, 3, 7);
            }
            index++;
        }
    }

    #endregion

    private void WireUpDataSourceEvents()
    {
        dataSourceDiscovery.DataSourceAdd += new Manager_Framework_DataSourceDiscovery.DataSource_OnAdd(dataSourceDiscovery_DataSourceAdd);
        dataSourceDiscovery.DataSourceRemove += new Manager_Framework_DataSourceDiscovery.DataSource_OnRemove(dataSourceDiscovery_DataSourceRemove);
        dataSourceDiscovery.ServicePicked += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePicked(dataSourceDiscovery_ServicePicked);
        // A one-element array holds the enum's default value as the only resource type offered.
        dataSourceDiscovery.ResourceTypes = new ResourceType[1];
    }

    private void RemoveAllTasksDependentOnMapResource(string mapResourceName)
    {
        foreach (TaskInfo taskInfo in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
        {
            // Only tasks with a Tag are checked; each is built as a control so that its
            // dependencies can be read.
            if (!string.IsNullOrEmpty(taskInfo.Tag))
            {
                ITask task = taskInfo.CreateTaskControl();
                List<GISResourceItemDependency> dependencies = task.GetGISResourceItemDependencies();
                bool dependsOnMapResource = false;
                foreach (GISResourceItemDependency dependency in dependencies)
                {
                    // A dependency matches when it names the map resource manager type and this
                    // exact item name.
                    if (dependency.ManagerType.Equals(typeof(MapResourceManager)) && mapResourceName.Equals(dependency.ItemName))
                    {
                        dependsOnMapResource = true;
                        break;
                    }
                }
                if (dependsOnMapResource)
                    taskInfo.Tag = null;
            }
        }
    }

    /// <summary>
    /// The model's first map resource manager; MapResourceManager1 is the design-time copy on this
    /// page.
    /// </summary>
    private MapResourceManager MapResourceManager
    {
        get
        {
            // Index 0 assumes the model holds at least one map resource manager.
            return WebSiteModel.WebPage.MapResourceManagers[0];
        }
    }

    private ADFWebApplication WebSiteModel
    {
        get
        {
            // Read from WizardState.Current on each access, so it always reflects the current
            // wizard state.
            return WizardState.Current.ApplicationModel;
        }
    }
}
