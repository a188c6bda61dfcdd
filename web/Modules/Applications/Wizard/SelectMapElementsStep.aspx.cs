using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using System.Web.Script.Serialization;
using System.Web.Services;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
public partial class Modules_Applications_Wizard_SelectMapElementsStep : ApplicationBuilderWizardStepBase
{
    #region Member Variables
    /// <summary>
    /// Configurator references, assigned anew in CreateChildControls on every request. Outside that
    /// method only ovcfg is read, for its ClientID in callback scripts.
    /// </summary>
    TocConfigurator toccfg = null;
    ScaleBarConfigurator sbcfg = null;
    OverviewMapConfigurator ovcfg = null;
    MagnifierConfigurator magcfg = null;
    NavigationConfigurator navcfg = null;
    ToolbarConfigurator tbcfg = null;
    ZoomLevelConfigurator zcfg = null;
    MapCopyrightTextConfigurator mcfg = null;
    ZoomToScaleConfigurator zscfg = null;
    #endregion
    #region Properties
    /// <summary>
    /// Hides the inherited Profile with a typed view; the as-cast yields null when the context
    /// profile is of another type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return Context.Profile as System.Web.Profile.DefaultProfile;
        }
    }
    /// <summary>
    /// Typed view of the application instance; null when the running instance is not
    /// ASP.global_asax.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance as ASP.global_asax;
        }
    }
    #endregion
    #region Protected members
    /// <summary>
    /// Runs on every request, so all event subscriptions are rebuilt each time. The base call comes
    /// first, then the data source events, then the configurators, and finally the page model
    /// values and image paths are handed to the configurators.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // Wiring the data source browser here lets a service picked in it reach
        // dataSourceDiscovery_ServicePicked, which feeds the overview map.
        WireUpDataSourceEvents();
        //Instantiate and configure Toc
        toccfg = new TocConfigurator();
        // The configurator joins pageElementsConfigurator before its ID and handlers are set; both
        // handlers for TOC changes create the Toc on demand through EnsureToc.
        this.pageElementsConfigurator.Controls.Add(toccfg);
        toccfg.ID = "TocConfigurator";
        toccfg.TocTypeChanged += new TocConfigurator.OnTocTypeChanged(TocTypeChanged);
        toccfg.ShowLayerCheckboxesChanged += new TocConfigurator.OnShowLayerCheckboxesChanged(ShowLayerCheckboxesChanged);

        //Instantiate and configure Scale bar
        sbcfg = new ScaleBarConfigurator();
        this.pageElementsConfigurator.Controls.Add(sbcfg);
        sbcfg.ID = "ScaleBarConfigurator";
        // All six scale bar handlers call EnsureScaleBar first, so a style, digit, label, unit or
        // colour change works even when no scale bar exists yet.
        sbcfg.ScaleBarStyleChanged += new ScaleBarConfigurator.OnScaleBarStyleChanged(ScaleBarStyleChanged);
        sbcfg.SignificantDigitsChanged += new ScaleBarConfigurator.OnSignificantDigitsChanged(SignificantDigitsChanged);
        sbcfg.LabelTextChanged += new ScaleBarConfigurator.OnLabelTextChanged(ScaleBarLabelTextChanged);
        sbcfg.ScaleBarUnitConversionGroupChanged += new ScaleBarConfigurator.OnScaleBarUnitConversionGroupChanged(ScaleBarUnitConversionGroupChanged);
        sbcfg.BarColorChanged += new ScaleBarConfigurator.OnBarColorChanged(BarColorChanged);
        sbcfg.ForeColorChanged += new ScaleBarConfigurator.OnForeColorChanged(ForeColorChanged);

        //Instantiate and configure overview map
        ovcfg = new OverviewMapConfigurator();
        this.pageElementsConfigurator.Controls.Add(ovcfg);
        // This ID fixes ovcfg.ClientID, which dataSourceDiscovery_ServicePicked embeds in its
        // $find(...) scripts.
        ovcfg.ID = "OverviewMapConfigurator";
        ovcfg.OverviewMapResourceChanged += new OverviewMapConfigurator.OnOverviewMapResourceChanged(OverviewMapResourceChanged);
        // The resources-load handler fills the configurator through out parameters: resource
        // names, the current selection, whether the main manager is used, and the image format.
        ovcfg.OverviewMapResourcesLoad += new OverviewMapConfigurator.OnOverviewMapResourcesLoad(OverviewMapResourcesLoad);
        ovcfg.MapResourceImageTypeChanged += new OverviewMapConfigurator.OnMapResourceImageTypeChanged(OverviewMapResourceImageTypeChanged);
        ovcfg.OverviewMapModeChanged += new OverviewMapConfigurator.OnOverviewMapModeChanged(OverviewMapModeChanged);

        //Instantiate and configure magnifier
        magcfg = new MagnifierConfigurator();
        this.pageElementsConfigurator.Controls.Add(magcfg);
        magcfg.ID = "MagnifierConfigurator";
        // The magnifier always lists and binds to resources of the main manager at index 0.
        magcfg.MagnifierResourceChanged += new MagnifierConfigurator.OnMagnifierResourceChanged(MagnifierResourceChanged);
        magcfg.MagnifierResourcesLoad += new MagnifierConfigurator.OnMagnifierResourcesLoad(MagnifierResourcesLoad);

        //Instantiate and configure navigation
        navcfg = new NavigationConfigurator();
        this.pageElementsConfigurator.Controls.Add(navcfg);
        navcfg.ID = "NavigationConfigurator";
        // All three navigation handlers call EnsureNavigationControl first, so the Navigation
        // object exists before any value is written.
        navcfg.DisplayCharacterChanged += new NavigationConfigurator.OnDisplayCharacterChanged(DisplayCharacterChanged);
        navcfg.DisplayImageChanged += new NavigationConfigurator.OnDisplayImageChanged(DisplayImageChanged);
        navcfg.NavigationDisplayTypeChanged += new NavigationConfigurator.OnNavigationDisplayTypeChanged(NavigationDisplayTypeChanged);

        //Instantiate toolbar

        tbcfg = new ToolbarConfigurator();
        // No events are wired for the toolbar, zoom level or zoom-to-scale configurators here; in
        // this class those elements change only through ToggleMapElementVisibility.
        this.pageElementsConfigurator.Controls.Add(tbcfg);
        tbcfg.ID = "ToolbarConfigurator";

        //Instantiate Zoom level

        zcfg = new ZoomLevelConfigurator();
        this.pageElementsConfigurator.Controls.Add(zcfg);
        zcfg.ID = "ZoomLevelConfigurator";

        //Instantiate MapCopyrightText
        mcfg = new MapCopyrightTextConfigurator();
        this.pageElementsConfigurator.Controls.Add(mcfg);
        mcfg.ID = "MapCopyrightTextConfigurator";
        mcfg.LabelTextChanged += new MapCopyrightTextConfigurator.OnLabelTextChanged(LabelTextChanged);
        mcfg.DescriptionTextChanged += new MapCopyrightTextConfigurator.OnDescriptionTextChanged(DescriptionTextChanged);

        //Instantiate ZoomToScale

        zscfg = new ZoomToScaleConfigurator();
        this.pageElementsConfigurator.Controls.Add(zscfg);
        zscfg.ID = "ZoomToScaleConfigurator";
        //Set the current wepage into the controls
        toccfg.Toc = CurrentWebPage.Toc;
        sbcfg.Scalebar = CurrentWebPage.ScaleBar;
        ovcfg.OverviewMap = CurrentWebPage.OverviewMap;
        navcfg.Navigation = CurrentWebPage.Navigation;
        mcfg.MapCopyrightText = CurrentWebPage.MapCopyrightText;
        magcfg.Magnifier = CurrentWebPage.Magnifier;

        //Set image paths for navigation
        navcfg.NavigationImagesDirectoryPath = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
        // The same physical path and images subfolder pair is returned again by
        // NavigationDisplayTypeChanged through its out parameters.
        navcfg.ImagesFolderName = WizardState.Current.ApplicationModel.ImagesSubFolder;
    }
    /// <summary>
    /// Adding or removing a data source leaves the page model unchanged; it only queues a client
    /// script on the sender's callback results so the wizard can react.
    /// </summary>
    private void dataSourceDiscovery_DataSourceAdd(CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_DataSourceRemove(CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    /// <summary>
    /// The dialog-closing script is queued in every case, including after a failure alert. The
    /// overview map is switched to a separate manager only when AddResourceForOverviewMap reports a
    /// newly initialized resource.
    /// </summary>
    private void dataSourceDiscovery_ServicePicked(CompositeControl sender, ResourceInfo rInfo, string resourceName, DataSourceInfo dsInfo)
    {
        //Add resource to the overview map
        if (AddResourceForOverviewMap(sender, rInfo, resourceName, dsInfo))
        {
            //Set the overview map resource
            ChangeMapResourceForOverviewMap(false, resourceName);

            //Change Map resource manager used by the overview map
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._onSeperateMapResourcePicked('{1}');", ovcfg.ClientID, resourceName)));
        }
        //Close services browser
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._closeServicesBrowserDialog();", ovcfg.ClientID)));
    }

    /// <summary>
    /// Returns true only when dsInfo is non-null, the resource is not already present, and it
    /// initializes without failure. The duplicate check runs only while the overview map shares the
    /// main manager; with a separate manager, the picked item always replaces that manager's
    /// contents. A failure reported by FailedToInitialize, or a thrown exception, ends in the same
    /// alert script, and this method never throws to its caller.
    /// </summary>
    private bool AddResourceForOverviewMap(CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        bool newResourceInit = false;
        //Add resource from services browser
        if (dsInfo != null)
        {
            string message = string.Empty;
            // The definer is built for a map target and turns the chosen data source and resource
            // into a resource item.
            IDataSourceDefiner definer = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Map.ToString(), out message);

            MapResourceItem newMapResourceItem = DataSourceDiscovery.ToResourceItem(definer, dsInfo, rsInfo, resourceName) as MapResourceItem;

            bool resourceExists = false;
            bool usingResourceFromMap = true;
            // usingResourceFromMap is true when the overview map's manager is the main one at
            // index 0, or when its ID matches no manager.
            MapResourceManager mapResourceManagerForOvMap = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);

            if (usingResourceFromMap)
            {
                foreach (MapResourceItem item in mapResourceManagerForOvMap.ResourceItems)
                {
                    // string.Compare without options is case-sensitive and culture-aware, so
                    // "Roads" and "roads" count as different resources.
                    if (string.Compare(item.Name, resourceName) == 0)
                    {
                        resourceExists = true;
                        break;
                    }
                }
            }
            if (!resourceExists)
            {
                string newMessage;
                try
                {
                    //MapResourceManager1 held on the aspx page is used to initialize the new resource
                    MapResourceManager1.ResourceItems.Clear();
                    MapResourceManager1.ResourceItems.Add(newMapResourceItem);
                    // Creating and initializing the resource can fail in either of two ways:
                    // through the FailedToInitialize flag checked next, or by throwing into the
                    // catch below.
                    MapResourceManager1.CreateResource(newMapResourceItem);
                    newMapResourceItem.InitializeResource();
                    if (newMapResourceItem.FailedToInitialize)
                    {
                        newMessage = string.Format(Resources.ManagerResources.ResourceInitFailed, newMapResourceItem.InitializationFailure.Message);
                        // Escaped so the message can sit between the single quotes of the alert
                        // call queued next.
                        newMessage = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(newMessage);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", newMessage)));
                    }
                    else
                    {
                        // The overview manager receives the Clone() result, not the instance that
                        // MapResourceManager1 holds and clears on the next pick.
                        MapResourceItem clonedMapResourceItem = newMapResourceItem.Clone() as MapResourceItem;
                        // The main map's manager keeps its items: while the overview map shares
                        // it, the overview map is first given its own manager.
                        if (usingResourceFromMap)
                        {
                            ChangeMapResourceForOverviewMap(false, resourceName);
                            // Looked up again because ChangeMapResourceForOverviewMap may have
                            // appended a manager; the Clear below then acts on the separate
                            // manager, not the main one.
                            mapResourceManagerForOvMap = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);
                        }
                        // Clearing before adding leaves exactly one item, so a previously chosen
                        // overview resource is replaced rather than accumulated.
                        mapResourceManagerForOvMap.ResourceItems.Clear();
                        mapResourceManagerForOvMap.ResourceItems.Add(clonedMapResourceItem);
                        newResourceInit = true;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                    // The full stack trace goes to the log; the user's alert carries only the
                    // exception message.
                    LogManager.LogMessage(ex.Message + "\r\n" + ex.StackTrace, LogType.Error);
                    newMessage = string.Format(Resources.ManagerResources.ResourceInitFailed, ex.Message);
                    newMessage = ESRI.ArcGIS.Manager.Framework.Utility.MakeStringJavascriptSafe(newMessage);
                    sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", newMessage)));
                }
            }
        }
        return newResourceInit;
    }
    /// <summary>
    /// Returns through out parameters what the navigation configurator needs for the chosen display
    /// type. In image mode, the file name is the last non-empty segment of DisplayImageUrl:
    /// "~/img/arrow.png" splits on '/' into "~", "img", "arrow.png", giving "arrow.png". With no
    /// URL set, the default north arrow file is returned and the URL is pointed at it inside the
    /// images subfolder. In character mode, displayCharacter is the page model's object, created if
    /// missing, and any image URL is cleared.
    /// </summary>
    private void NavigationDisplayTypeChanged(object sender, bool useDisplayImage, out string displayImageDirectoyPhysicalPath, out string displayImagesFolder, out string fileName, out DisplayCharacter displayCharacter)
    {
        EnsureNavigationControl();
        displayCharacter = null;
        fileName = string.Empty;
        // Both paths are returned for either display type; displayCharacter stays null in image
        // mode and fileName stays empty in character mode.
        displayImageDirectoyPhysicalPath = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
        displayImagesFolder = WizardState.Current.ApplicationModel.ImagesSubFolder;
        //check if using display image, if so then get the file name. If not then initialize display character                   
        if (useDisplayImage)
        {
            string displayImageUrl = CurrentWebPage.Navigation.DisplayImageUrl;
            if (!string.IsNullOrEmpty(displayImageUrl))
            {
                string[] fileNameComponents = displayImageUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (fileNameComponents.Length > 0)
                {
                    fileName = fileNameComponents[fileNameComponents.Length - 1];
                }
            }
            else
            {
                //Set the name of default north arrow
                fileName = AppSettings.DefaultNorthArrowFileName;
                //Associate the default image
                CurrentWebPage.Navigation.DisplayImageUrl = string.Format("~/{0}/{1}", WizardState.Current.ApplicationModel.ImagesSubFolder, fileName);
            }
        }
        else
        {
            if (CurrentWebPage.Navigation.DisplayCharacter == null)
                CurrentWebPage.Navigation.DisplayCharacter = new DisplayCharacter();
            //Remove any image associated
            CurrentWebPage.Navigation.DisplayImageUrl = string.Empty;
            // Clearing the URL is recorded so the emptied value is carried as a set property
            // rather than left out.
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayImageUrl");
            displayCharacter = CurrentWebPage.Navigation.DisplayCharacter;
        }
    }
    private void DisplayImageChanged(object sender, string displayImageUrl)
    {
        EnsureNavigationControl();
        // Each handler pairs the model write with AddADFWebControlProperty(type, 0, name), listing
        // that property in SetProperties; every such call in this class passes 0 as the second
        // argument.
        CurrentWebPage.Navigation.DisplayImageUrl = displayImageUrl;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayImageUrl");
    }

    private void DisplayCharacterChanged(object sender, DisplayCharacter displayCharacter)
    {
        EnsureNavigationControl();
        // The object the configurator supplies replaces the model's DisplayCharacter outright.
        CurrentWebPage.Navigation.DisplayCharacter = displayCharacter;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayCharacter");
    }
    /// <summary>
    /// Creates a Navigation only when none exists, binding it to the map ID ("Map1" when that ID is
    /// empty) with Size 44. An existing Navigation is left untouched. Unlike
    /// ToggleMapElementVisibility, it sets no ID or Visible.
    /// </summary>
    private void EnsureNavigationControl()
    {
        if (CurrentWebPage.Navigation == null)
        {
            CurrentWebPage.Navigation = new Navigation();
            CurrentWebPage.Navigation.Map = string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Map");
            CurrentWebPage.Navigation.Size = 44;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Size");
        }
    }
    /// <summary>
    /// Names are listed from the main manager at index 0, whichever manager the overview map uses.
    /// The selection falls back to the overview manager's first item when none is stored, with that
    /// item's image format. Otherwise the format is taken from the item matching the stored name,
    /// and stays PNG24 when no item matches. With no overview map, the selection is empty, the
    /// format is PNG24 and usingResourceFromMap is true.
    /// </summary>
    private void OverviewMapResourcesLoad(object sender, out List<string> mapResourceNames, out string selectedOvMapResource, out bool usingResourceFromMap, out ESRI.ArcGIS.ADF.Web.ImageFormat resourceImageFormat)
    {
        selectedOvMapResource = string.Empty;
        resourceImageFormat = ESRI.ArcGIS.ADF.Web.ImageFormat.PNG24;
        if (CurrentWebPage.OverviewMap != null && CurrentWebPage.OverviewMap.OverviewMapResource != null)
        {
            selectedOvMapResource = CurrentWebPage.OverviewMap.OverviewMapResource;
        }
        mapResourceNames = new List<string>();
        // Requires at least one resource manager on the page; index 0 is read unconditionally.
        foreach (MapResourceItem item in CurrentWebPage.MapResourceManagers[0].ResourceItems)
        {
            mapResourceNames.Add(item.Name);
        }

        if (CurrentWebPage.OverviewMap != null)
        {
            MapResourceManager mapResourceManagerForOvMap = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);
            // Writes the resolved manager ID back to the model. If the stored ID matched no
            // manager, the lookup fell back to index 0, so after this the overview map names the
            // main manager.
            CurrentWebPage.OverviewMap.MapResourceManager = mapResourceManagerForOvMap.ID;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "MapResourceManager");

            if (string.IsNullOrEmpty(selectedOvMapResource))
            {
                // An empty manager leaves the selection empty and the format at PNG24.
                if (mapResourceManagerForOvMap.ResourceItems.Count > 0)
                {
                    selectedOvMapResource = mapResourceManagerForOvMap.ResourceItems[0].Name;
                    resourceImageFormat = mapResourceManagerForOvMap.ResourceItems[0].DisplaySettings.ImageDescriptor.ImageFormat;
                }
            }
            else
            {
                foreach (MapResourceItem item in mapResourceManagerForOvMap.ResourceItems)
                {
                    if (string.Compare(item.Name, selectedOvMapResource) == 0)
                    {
                        resourceImageFormat = item.DisplaySettings.ImageDescriptor.ImageFormat;
                        break;
                    }
                }
            }
        }
        else
        {
            usingResourceFromMap = true;
        }
    }

    private void OverviewMapResourceChanged(object sender, bool useResourceFromMap, string mapResourceName)
    {
        // The configurator's choice goes straight through; ChangeMapResourceForOverviewMap creates
        // the overview map if needed and records both properties.
        ChangeMapResourceForOverviewMap(useResourceFromMap, mapResourceName);
    }

    /// <summary>
    /// The format is stored on the matching resource item in the overview's manager, not on the
    /// OverviewMap control. The loop continues past the first match, so every item with that name
    /// is updated.
    /// </summary>
    private void OverviewMapResourceImageTypeChanged(CompositeControl sender, ESRI.ArcGIS.ADF.Web.ImageFormat imageFormat, string selectedOvMapResourceName)
    {
        //Set Image Format
        bool usingResourceFromMap = true;
        MapResourceManager mapResourceManagerForOvMap = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);
        if (mapResourceManagerForOvMap != null)
        {
            foreach (MapResourceItem item in mapResourceManagerForOvMap.ResourceItems)
            {
                if (string.Compare(item.Name, selectedOvMapResourceName) == 0)
                {
                    item.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
                }
            }
        }
    }

    private void OverviewMapModeChanged(CompositeControl sender, bool useStaticMode)
    {
        // A mode change is ignored while no overview map exists, instead of creating one.
        if (CurrentWebPage.OverviewMap == null)
            return;
        CurrentWebPage.OverviewMap.StaticMode = useStaticMode;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "StaticMode");
    }

    /// <summary>
    /// Returns the manager the overview map draws from and reports whether it is the main map's
    /// manager (index 0).
    /// </summary>
    private MapResourceManager FindMapResourceManagerForOverviewMap(out bool usingResourceFromMap)
    {
        // Callers must ensure OverviewMap is non-null, since its MapResourceManager is read
        // directly. IDs match case-insensitively, and the flag reflects the matched index:
        // managers "MapResourceManager1" and "MapResourceManager2" with stored ID
        // "mapresourcemanager2" match at index 1, giving false.
        MapResourceManager mapResourceManagerForOvMap = null;
        usingResourceFromMap = true;
        string mapResourceManagerIdUsedByOvMap = CurrentWebPage.OverviewMap.MapResourceManager;
        int resourceManagerCounter = 0;
        foreach (MapResourceManager mapResourceManager in CurrentWebPage.MapResourceManagers)
        {
            if (string.Compare(mapResourceManager.ID, mapResourceManagerIdUsedByOvMap, true) == 0)
            {
                mapResourceManagerForOvMap = mapResourceManager;
                usingResourceFromMap = (resourceManagerCounter == 0);
                break;
            }
            resourceManagerCounter++;
        }
        // With no match, index 0 is returned and the flag keeps its initial true, so callers treat
        // an unknown ID as sharing the main map.
        if (mapResourceManagerForOvMap == null)
        {
            mapResourceManagerForOvMap = CurrentWebPage.MapResourceManagers[0];
        }
        return mapResourceManagerForOvMap;
    }

    private void MagnifierResourcesLoad(CompositeControl sender, out List<string> magnifierResourceNames, out string selectedMagnifierResource)
    {
        selectedMagnifierResource = "";
        selectedMagnifierResource = string.Empty;
        // The stored magnifier resource is reported only when a magnifier exists and its resource
        // name is non-empty; otherwise the selection is empty.
        if (CurrentWebPage.Magnifier != null && !string.IsNullOrEmpty(CurrentWebPage.Magnifier.MagnifierMapResource))
        {
            selectedMagnifierResource = CurrentWebPage.Magnifier.MagnifierMapResource;
        }
        magnifierResourceNames = new List<string>();
        // Like the overview list, magnifier choices come only from the main manager at index 0.
        foreach (MapResourceItem item in CurrentWebPage.MapResourceManagers[0].ResourceItems)
        {
            magnifierResourceNames.Add(item.Name);
        }
    }

    /// <summary>
    /// Creates the magnifier if missing and always rebinds it to the main manager's ID before
    /// setting the resource name, recording both properties.
    /// </summary>
    private void MagnifierResourceChanged(object sender, string mapResourceName)
    {
        if (CurrentWebPage.Magnifier == null)
            CurrentWebPage.Magnifier = new Magnifier();
        CurrentWebPage.Magnifier.MapResourceManager = CurrentWebPage.MapResourceManagers[0].ID;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Magnifier), 0, "MapResourceManager");

        CurrentWebPage.Magnifier.MagnifierMapResource = mapResourceName;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Magnifier), 0, "MagnifierMapResource");
    }

    private void ForeColorChanged(object sender, System.Drawing.Color chosenColor)
    {
        // EnsureScaleBar guarantees the object exists before the colour is assigned and recorded.
        EnsureScaleBar();
        CurrentWebPage.ScaleBar.ForeColor = chosenColor;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ForeColor");
    }

    private void BarColorChanged(object sender, System.Drawing.Color chosenColor)
    {
        EnsureScaleBar();
        CurrentWebPage.ScaleBar.BarColor = chosenColor;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarColor");
    }

    /// <summary>
    /// Changing the unit group also overwrites LabelText, replacing any custom label: British gives
    /// the localized Miles and Feet joined by ';', and any other group gives Kilometers and Meters.
    /// Writing through WizardState.Current.ApplicationModel.WebPage reaches the same object as
    /// CurrentWebPage.
    /// </summary>
    private void ScaleBarUnitConversionGroupChanged(object sender, ScaleBarUnitConversionGroup group)
    {
        EnsureScaleBar();
        WizardState.Current.ApplicationModel.WebPage.ScaleBar.ScaleBarUnitConversionGroup = group;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ScaleBarUnitConversionGroup");

        string message = (group == ScaleBarUnitConversionGroup.British) ?
            string.Format("{0};{1}", Resources.ManagerResources.Miles, Resources.ManagerResources.Feet) :
            string.Format("{0};{1}", Resources.ManagerResources.Kilometers, Resources.ManagerResources.Meters);
        WizardState.Current.ApplicationModel.WebPage.ScaleBar.LabelText = message;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "LabelText");
    }

    private void ScaleBarStyleChanged(object sender, ScaleBarStyle style)
    {
        EnsureScaleBar();
        // The style is written through the wizard state's page, the same object EnsureScaleBar has
        // just checked.
        WizardState.Current.ApplicationModel.WebPage.ScaleBar.ScaleBarStyle = style;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ScaleBarStyle");
    }

    private void ScaleBarLabelTextChanged(object sender, string labelText)
    {
        EnsureScaleBar();
        WizardState.Current.ApplicationModel.WebPage.ScaleBar.LabelText = labelText;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "LabelText");
    }

    private void SignificantDigitsChanged(object sender, int significantDigits)
    {
        EnsureScaleBar();
        // The value from the configurator is stored unchanged; no range is enforced here.
        WizardState.Current.ApplicationModel.WebPage.ScaleBar.SignificantDigits = significantDigits;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "SignificantDigits");
    }

    /// <summary>
    /// Creates a ScaleBar only when none exists, bound to the map ID ("Map1" when that ID is empty)
    /// with BarHeight 8; an existing scale bar keeps all its settings.
    /// </summary>
    private void EnsureScaleBar()
    {
        //make sure that there is a page object
        if (CurrentWebPage.ScaleBar == null)
        {
            CurrentWebPage.ScaleBar = new ScaleBar();
            CurrentWebPage.ScaleBar.Map = string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "Map");
            CurrentWebPage.ScaleBar.BarHeight = 8;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarHeight");
        }
    }

    /// <summary>
    /// One setting drives both layer and resource checkboxes, so the two always hold the same value
    /// after this handler runs.
    /// </summary>
    private void ShowLayerCheckboxesChanged(object sender, bool showLayerCheckboxes)
    {
        EnsureToc();
        CurrentWebPage.Toc.ShowLayerCheckBoxes = showLayerCheckboxes;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ShowLayerCheckBoxes");
        CurrentWebPage.Toc.ShowResourceCheckBoxes = showLayerCheckboxes;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ShowResourceCheckBoxes");
    }

    private void TocTypeChanged(object sender, TocType tocType)
    {
        EnsureToc();
        CurrentWebPage.Toc.TocType = tocType;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "TocType");
    }

    /// <summary>
    /// Creates a Toc only when none exists, with ID "Toc1", buddy control set to the map ID ("Map1"
    /// when empty) and ExpandDepth 1, and records all three properties.
    /// </summary>
    private void EnsureToc()
    {
        //make sure that there is a page object
        if (CurrentWebPage.Toc == null)
        {
            CurrentWebPage.Toc = new Toc();
            CurrentWebPage.Toc.ID = "Toc1";
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ID");
            CurrentWebPage.Toc.BuddyControl = string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "BuddyControl");
            CurrentWebPage.Toc.ExpandDepth = 1;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ExpandDepth");

        }
    }

    /// <summary>
    /// The label text sets both Text and the callout window title, so the two always match after
    /// this handler runs.
    /// </summary>
    private void LabelTextChanged(object sender, string text)
    {
        if (CurrentWebPage.MapCopyrightText == null)
            CurrentWebPage.MapCopyrightText = new MapCopyrightText();
        CurrentWebPage.MapCopyrightText.Text = CurrentWebPage.MapCopyrightText.CalloutWindowTitleText = text;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "Text");
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "CalloutWindowTitleText");
    }

    private void DescriptionTextChanged(object sender, string text)
    {
        if (CurrentWebPage.MapCopyrightText == null)
            CurrentWebPage.MapCopyrightText = new MapCopyrightText();
        CurrentWebPage.MapCopyrightText.CopyrightText = text;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "CopyrightText");
    }
    #endregion
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Button handlers and the BaseURL script are emitted only on full requests, not during
        // callbacks or async postbacks. With ApplicationPath "/Manager" the script reads
        // MapPageElementsPanelController.BaseURL = '/Manager';.
        if (!Page.IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            btnFinish.Attributes["onclick"] = FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = CancelButtonJavascript;

            string startupscriptBaseURL = string.Format("MapPageElementsPanelController.BaseURL = '{0}';", Request.ApplicationPath);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "baseURL", startupscriptBaseURL, true);

        }
    }
    #region Base Step Implementation

    /// <summary>
    /// Fixed identifier the wizard framework uses to recognise this step.
    /// </summary>
    public override string WizardStepID
    {
        get { return "SelectMapElementsStep"; }
    }

    /// <summary>
    /// Only the client-side element list is built from the model; configurator values are assigned
    /// separately in CreateChildControls.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
        GeneratePageElementsJSON(model.WebPage);

    }
    #endregion
    private void WireUpDataSourceEvents()
    {
        // Restricting ResourceTypes to map resources limits the browser to services that can
        // become overview map resources.
        dataSourceDiscovery.DataSourceAdd += new Manager_Framework_DataSourceDiscovery.DataSource_OnAdd(dataSourceDiscovery_DataSourceAdd);
        dataSourceDiscovery.DataSourceRemove += new Manager_Framework_DataSourceDiscovery.DataSource_OnRemove(dataSourceDiscovery_DataSourceRemove);
        dataSourceDiscovery.ServicePicked += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePicked(dataSourceDiscovery_ServicePicked);
        this.dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.MapResource };
    }

    /// <summary>
    /// Builds nine entries in a fixed order and hands them to the client as one JSON array. An
    /// element counts as added when it is non-null and Visible, except the magnifier, which counts
    /// when non-null. The version flag is true for every ADFVersion other than "9.2" and is passed
    /// to each entry.
    /// </summary>
    private void GeneratePageElementsJSON(ADFWebPage wPage)
    {
        JavaScriptSerializer ser = new JavaScriptSerializer();
        bool isVersion10_1 = WizardState.Current.ApplicationModel.ADFVersion != "9.2";
        List<MapPageElement> pageElements = new List<MapPageElement>();
        bool isAdded = wPage.Toc != null && wPage.Toc.Visible;
        pageElements.Add(new MapPageElement("Toc", Resources.ManagerResources.TableOfContents,
            Resources.ManagerResources.TableOfContentsTooltip,
            isAdded, isVersion10_1));

        isAdded = wPage.OverviewMap != null && wPage.OverviewMap.Visible;
        pageElements.Add(new MapPageElement("OverviewMap", Resources.ManagerResources.OverviewMap,
            Resources.ManagerResources.OverviewMapTooltip,
            isAdded, isVersion10_1));

        isAdded = wPage.Magnifier != null;
        pageElements.Add(new MapPageElement("Magnifier", Resources.ManagerResources.Magnifier,
           Resources.ManagerResources.MagnifierTooltip,
           isAdded, isVersion10_1));

        isAdded = wPage.Toolbar != null && wPage.Toolbar.Visible;
        pageElements.Add(new MapPageElement("Toolbar", Resources.ManagerResources.Toolbar,
           Resources.ManagerResources.ToolbarTooltip,
           isAdded, isVersion10_1));

        isAdded = wPage.Navigation != null && wPage.Navigation.Visible;
        pageElements.Add(new MapPageElement("Navigation", Resources.ManagerResources.Navigation,
           Resources.ManagerResources.NavigationTooltip,
           isAdded, isVersion10_1));

        isAdded = wPage.ScaleBar != null && wPage.ScaleBar.Visible;
        pageElements.Add(new MapPageElement("ScaleBar", Resources.ManagerResources.ScaleBar,
           Resources.ManagerResources.ScaleBarTooltip,
           isAdded, isVersion10_1));

        isAdded = wPage.ZoomLevel != null && wPage.ZoomLevel.Visible;
        pageElements.Add(new MapPageElement("ZoomLevel", Resources.ManagerResources.ZoomLevel,
           Resources.ManagerResources.ZoomLevelDescription,
           isAdded, isVersion10_1));

        isAdded = wPage.MapCopyrightText != null && wPage.MapCopyrightText.Visible;
        pageElements.Add(new MapPageElement("MapCopyrightText", Resources.ManagerResources.MapCopyrightText,
           Resources.ManagerResources.MapCopyrightTextTooltip,
           isAdded, isVersion10_1));

        isAdded = wPage.ZoomToScale != null && wPage.ZoomToScale.Visible;
        pageElements.Add(new MapPageElement("ZoomToScale", Resources.ManagerResources.ZoomToScale,
           Resources.ManagerResources.ZoomToScaleTooltip,
           isAdded, isVersion10_1));
        // ScriptManager ignores a second registration with the same type and key in one request,
        // so this list is emitted once.
        string startupScript = string.Format("MapPageElementsPanelController.MapPageElements = {0};", ser.Serialize(pageElements));
        ScriptManager.RegisterStartupScript(this, this.GetType(), "MapPageElements", startupScript, true);
    }

    /// <summary>
    /// Creates the overview map if missing, without an ID, then points it at a manager and sets the
    /// resource name, recording both properties on either branch.
    /// </summary>
    private void ChangeMapResourceForOverviewMap(bool useResourceFromMap, string mapResourceName)
    {
        if (CurrentWebPage.OverviewMap == null)
            CurrentWebPage.OverviewMap = new OverviewMap();
        if (useResourceFromMap)
        {
            // Sharing the main map uses index 0, so at least one manager must exist.
            CurrentWebPage.OverviewMap.MapResourceManager = CurrentWebPage.MapResourceManagers[0].ID;
        }
        else
        {
            // With one manager the new manager gets the ID "MapResourceManager2" and index 1.
            // With two or more, the last entry is reused, and no further managers are ever added
            // here.
            int mapResourceManagerCount = CurrentWebPage.MapResourceManagers.Count;
            if (mapResourceManagerCount > 1)
                CurrentWebPage.OverviewMap.MapResourceManager = CurrentWebPage.MapResourceManagers[mapResourceManagerCount - 1].ID;
            else
            {
                MapResourceManager mapResourceManager = new MapResourceManager();
                mapResourceManager.ID = string.Format("MapResourceManager{0}", mapResourceManagerCount + 1);
                CurrentWebPage.MapResourceManagers.Add(mapResourceManager);
                CurrentWebPage.OverviewMap.MapResourceManager = mapResourceManager.ID;
            }
        }
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "MapResourceManager");
        CurrentWebPage.OverviewMap.OverviewMapResource = mapResourceName;
        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "OverviewMapResource");
    }
    /// <summary>
    /// Static and re-read on each access, so handlers that use
    /// WizardState.Current.ApplicationModel.WebPage directly reach this same object.
    /// </summary>
    private static ADFWebPage CurrentWebPage
    {
        get
        {
            return WizardState.Current.ApplicationModel.WebPage;
        }
    }

    /// <summary>
    /// Page method called from client script when an element is toggled. A missing element is
    /// created with the fixed ID "&lt;Name&gt;1" and Visible set to isVisible, even when false. An
    /// existing element becomes visible on true, and on false is set to null, dropping every
    /// setting. Showing again creates fresh defaults: a hidden scale bar with a chosen BarColor
    /// returns with BarHeight 8 and no colour. Unknown names change nothing, and true is returned
    /// in every case.
    /// </summary>
    [WebMethod]
    public static bool ToggleMapElementVisibility(string mapElementName, bool isVisible, string randomNumber)
    {
        ADFWebPage currentWebPage = WizardState.Current.ApplicationModel.WebPage;
        switch (mapElementName)
        {
            case "Toc":
                if (currentWebPage.Toc == null)
                {
                    currentWebPage.Toc = new Toc();
                    currentWebPage.Toc.ID = "Toc1";
                    currentWebPage.Toc.Visible = isVisible;
                    Toc toc = currentWebPage.Toc;
                    // A new Toc gets its buddy control and ExpandDepth 1 here, matching EnsureToc,
                    // though only those two properties are recorded.
                    toc.BuddyControl = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "BuddyControl");
                    toc.ExpandDepth = 1;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ExpandDepth");
                }
                else
                {
                    if (isVisible)
                        currentWebPage.Toc.Visible = isVisible;
                    else
                        currentWebPage.Toc = null;
                }
                break;
            case "OverviewMap":
                if (currentWebPage.OverviewMap == null)
                {
                    // Unlike ChangeMapResourceForOverviewMap, this creates the overview map with
                    // an ID but no manager or resource; those are set when the configurator loads
                    // or changes them.
                    currentWebPage.OverviewMap = new OverviewMap();
                    currentWebPage.OverviewMap.ID = "OverviewMap1";
                    currentWebPage.OverviewMap.Visible = isVisible;
                }
                else
                {
                    if (isVisible)
                        currentWebPage.OverviewMap.Visible = isVisible;
                    else
                        currentWebPage.OverviewMap = null;
                }
                break;
            case "Magnifier":
                if (currentWebPage.Magnifier == null)
                {
                    // The magnifier gets no manager here; MagnifierResourceChanged binds it to the
                    // main manager later.
                    currentWebPage.Magnifier = new Magnifier();
                    currentWebPage.Magnifier.ID = "Magnifier1";
                    currentWebPage.Magnifier.Visible = isVisible;
                }
                else
                {
                    if (isVisible)
                        currentWebPage.Magnifier.Visible = isVisible;
                    else
                        currentWebPage.Magnifier = null;
                }
                break;
            case "Toolbar":
                if (currentWebPage.Toolbar == null)
                {
                    // The toolbar receives only an ID and visibility; no map binding is set for it
                    // in this class.
                    currentWebPage.Toolbar = new Toolbar();
                    currentWebPage.Toolbar.ID = "Toolbar1";
                    currentWebPage.Toolbar.Visible = isVisible;
                }
                else
                {
                    if (isVisible)
                        currentWebPage.Toolbar.Visible = isVisible;
                    else
                        currentWebPage.Toolbar = null;
                }
                break;
            case "Navigation":
                if (currentWebPage.Navigation == null)
                {
                    // Same map binding and Size 44 as EnsureNavigationControl, plus the ID and
                    // visibility that helper does not set.
                    currentWebPage.Navigation = new Navigation();
                    currentWebPage.Navigation.ID = "Navigation1";
                    currentWebPage.Navigation.Visible = isVisible;
                    Navigation nav = currentWebPage.Navigation;
                    nav.Map = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Map");
                    currentWebPage.Navigation.Size = 44;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Size");
                }
                else
                {
                    if (isVisible)
                        currentWebPage.Navigation.Visible = isVisible;
                    else
                        currentWebPage.Navigation = null;
                }
                break;
            case "ScaleBar":
                if (currentWebPage.ScaleBar == null)
                {
                    // Same map binding and BarHeight 8 as EnsureScaleBar, plus ID and visibility.
                    currentWebPage.ScaleBar = new ScaleBar();
                    currentWebPage.ScaleBar.ID = "ScaleBar1";
                    currentWebPage.ScaleBar.Visible = isVisible;
                    ScaleBar scaleBar = currentWebPage.ScaleBar;
                    scaleBar.Map = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "Map");
                    currentWebPage.ScaleBar.BarHeight = 8;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarHeight");
                }
                else
                {
                    if (isVisible)
                        currentWebPage.ScaleBar.Visible = isVisible;
                    else
                        currentWebPage.ScaleBar = null;
                }
                break;
            case "ZoomLevel":
                if (currentWebPage.ZoomLevel == null)
                {
                    // Only the map binding is set and recorded for a new zoom level.
                    currentWebPage.ZoomLevel = new ZoomLevel();
                    currentWebPage.ZoomLevel.ID = "ZoomLevel1";
                    currentWebPage.ZoomLevel.Visible = isVisible;
                    ZoomLevel zoomlevel = currentWebPage.ZoomLevel;
                    zoomlevel.Map = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ZoomLevel), 0, "Map");

                }
                else
                {
                    if (isVisible)
                        currentWebPage.ZoomLevel.Visible = isVisible;
                    else
                        currentWebPage.ZoomLevel = null;
                }
                break;
            case "MapCopyrightText":
                if (currentWebPage.MapCopyrightText == null)
                {
                    currentWebPage.MapCopyrightText = new MapCopyrightText();
                    currentWebPage.MapCopyrightText.ID = "MapCopyrightText1";
                    currentWebPage.MapCopyrightText.Visible = isVisible;
                    MapCopyrightText mapCopyrightText = currentWebPage.MapCopyrightText;
                    mapCopyrightText.Map = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "Map");

                }
                else
                {
                    if (isVisible)
                        currentWebPage.MapCopyrightText.Visible = isVisible;
                    else
                        currentWebPage.MapCopyrightText = null;
                }
                break;
            case "ZoomToScale":
                if (currentWebPage.ZoomToScale == null)
                {
                    // Only the map binding is set and recorded for a new zoom-to-scale element.
                    currentWebPage.ZoomToScale = new ZoomToScale();
                    currentWebPage.ZoomToScale.ID = "ZoomToScale1";
                    currentWebPage.ZoomToScale.Visible = isVisible;
                    ZoomToScale zoomToScale = currentWebPage.ZoomToScale;
                    zoomToScale.Map = string.IsNullOrEmpty(currentWebPage.Map.ID) ? "Map1" : CurrentWebPage.Map.ID;
                    CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ZoomToScale), 0, "Map");

                }
                else
                {
                    if (isVisible)
                        currentWebPage.ZoomToScale.Visible = isVisible;
                    else
                        currentWebPage.ZoomToScale = null;
                }
                break;

        }
        // The result is true for every input, including unrecognised element names.
        return true;
    }
}
