/*
 * Runs one step of a site-building wizard, where the user sets the web page title, picks a theme
 * by clicking banner images, and edits a list of menu links. LoadFromModel loads the themes into
 * the model and binds them to the image list; imageList_ItemDataBound then puts each theme's
 * banner into session and wires a client click handler, and ShowChosenTheme highlights the current
 * choice. Client script calls the static WebMethods, which write straight into
 * WizardState.Current.ApplicationModel, so the page, its postbacks and these calls share state
 * through that object. The link methods address the menu's item collection by position.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.Manager.ApplicationManager.Controls;
using ESRI.ArcGIS.ADF.Web;
using System.Web.Services;
using System.IO;

/// <summary>
/// Plain data holder for one map page element: an id, display text and flags for whether it is on
/// the page and whether its visibility can be toggled, all set through the constructor.
/// </summary>
class MapPageElement
{
    private string _id;
    private string _description;
    private string _displayName;
    private bool _isAddedToPage;
    private bool _canVisibilityBeToggled = true;

    public MapPageElement(string id, string displayname, string description, bool isadded, bool canVisibilityBeToggled)
    {
        this.ID = id;
        this.Description = description;
        this.DisplayName = displayname;
        this.IsAddedToPage = isadded;
        this.CanVisibilityBeToggled = canVisibilityBeToggled;
    }

    public string ID
    {
        get { return _id; }
        set { _id = value; }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    public string DisplayName
    {
        get { return _displayName; }
        set { _displayName = value; }
    }

    public bool IsAddedToPage
    {
        get { return _isAddedToPage; }
        set { _isAddedToPage = value; }
    }

    public bool CanVisibilityBeToggled
    {
        get { return _canVisibilityBeToggled; }
        set { _canVisibilityBeToggled = value; }
    }
}

/// <summary>
/// Session state is required because banner images are served from session entries created while
/// binding.
/// </summary>
public class Modules_Applications_Wizard_SelectPagePropertiesStep : ApplicationBuilderWizardStepBase, IRequiresSessionState
{
    protected ScriptManager ScriptManager1;
    protected Label lblHeader;
    protected DataList imageList;
    protected Panel pnlImageList;
    protected Button btnThemeCancel;
    protected Panel pnlThemeSelector;
    protected Button btnShowThemeSelector;
    protected AjaxControlToolkit.ModalPopupExtender LaunchThemeSelectorModalPopupExtender;
    protected Label lblStepTitle;
    protected Label Label4;
    protected TextBox txtTitle;
    protected Label Label2;
    protected Label lblLink1;
    protected PlaceHolder menuGridPlaceHolder;
    protected Button btnPrevious;
    protected Button btnNext;
    protected Button btnFinish;
    protected Button btnCancel;
    protected HtmlForm form1;

    #region Protected properties used for convenience
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    #endregion

    /// <summary>
    /// Assumes the model already has a links menu, since its Items are read directly here and not
    /// through MenuItemLinks.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        MenuLinksGrid gridWebSiteLinks = new MenuLinksGrid();
        gridWebSiteLinks.ID = "MenuLinksGrid";
        this.menuGridPlaceHolder.Controls.Add(gridWebSiteLinks);

        // The grid gets the model's own collection object, so edits made by the link WebMethods
        // show in it on the next render.
        gridWebSiteLinks.MenuItems = WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu.Items;
    }

    protected void imageList_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        ADFWebApplication model = WizardState.Current.ApplicationModel;
        string siteWwwRoot = model.WebsitePhysicalPath;
        // Paths use backslashes, so they resolve as Windows file paths under the site's physical
        // folder.
        string themesThemeRoot = string.Format(@"{0}\App_Themes", siteWwwRoot);
        
        Image image = e.Item.FindControl("imgItem") as Image;
        if (image != null)
        {
            string themeName = e.Item.DataItem as string;
            string bannerImage = string.Format(@"{0}\{1}{2}", themesThemeRoot, themeName, @"\images\TitleBanner.jpg");

            // A theme without TitleBanner.jpg gets no image URL and no click handler, so it cannot
            // be chosen from the list.
            if (File.Exists(bannerImage))
            {
                MimeData bannerData = new MimeData(bannerImage);
                // A fresh GUID per bound item gives each banner its own session entry; binding
                // five themes stores five entries.
                string sessionKey = Guid.NewGuid().ToString();

                bannerData.StoreMimeInSession(sessionKey);
                string url = MimeData.GetMimeUrl(sessionKey, 1, false, true);
                image.ImageUrl = url;
                image.Attributes["style"] = "cursor:pointer";
                image.Attributes["onclick"] = string.Format("SetWebSiteTheme('{0}', this);", themeName);
            }
        }
    }

    public override string WizardStepID
    {
        get
        {
            return "SelectPagePropertiesStep";
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Handlers are attached only on full page loads; callbacks and partial async postbacks
        // skip this.
        if (!this.IsCallback && !this.ScriptManager1.IsInAsyncPostBack)
        {
            btnFinish.Attributes["onclick"] = FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = CancelButtonJavascript;
            txtTitle.Attributes["onchange"] = "SetPageTitle(this);";
        }
    }

    private void ShowChosenTheme()
    {
        string siteWwwRoot = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
        // Adds the trailing separator so the concatenation below yields a valid path, e.g.
        // "C:\site" becomes "C:\site\".
        if (!siteWwwRoot.EndsWith(@"\")) siteWwwRoot = string.Format(@"{0}\", siteWwwRoot);
        string themeName = WizardState.Current.ApplicationModel.ChosenThemeName;
        // The folder-name check keeps the chosen name to one folder under App_Themes before it is
        // put into a file path.
        if (string.IsNullOrEmpty(themeName) == false && IsThemeFolderName(themeName))
        {
            string bannerImage = siteWwwRoot + string.Format(@"App_Themes\{0}\images\TitleBanner.jpg", themeName);

            if (File.Exists(bannerImage))
            {
                MimeData bannerData = new MimeData(bannerImage);
                string sessionKey = Guid.NewGuid().ToString();

                bannerData.StoreMimeInSession(sessionKey);
                string url = MimeData.GetMimeUrl(sessionKey, 1, false, true);

                string script = string.Format(@"SetThemeBackgroundImage('{0}');", url);
                ScriptManager.RegisterStartupScript(this, GetType(), "setbk", script, true);
            }
        }
        
    }

    /// <summary>
    /// Reports whether the wizard state holds local ArcGIS data sources; randomNumber does not
    /// affect the result.
    /// </summary>
    [WebMethod]
    public static bool HasLocalArcGISConnections(string randomNumber)
    {
        return WizardState.Current.HasArcGISLocalDatasources();
    }

    [WebMethod]
    public static bool SetWebApplicationPageTitle(string titleText, string randomNumber)
    {
        // Creates the title label on first use so the assignment below always has a target.
        if (WizardState.Current.ApplicationModel.WebPage.PageTitle == null)
            WizardState.Current.ApplicationModel.WebPage.PageTitle = new Label();

        WizardState.Current.ApplicationModel.WebPage.PageTitle.Text = titleText;
        // The same text is used both for the page's title label and for the browser title.
        WizardState.Current.ApplicationModel.BrowserTitle = titleText;

        return true;
    }

    [WebMethod]
    public static bool SetWebApplicationTheme(string themeName, string randomNumber)
    {
        // A null or empty name is stored as is; only a non-empty name that fails the folder check
        // is rejected, leaving the current choice unchanged.
        if (!string.IsNullOrEmpty(themeName) && !IsThemeFolderName(themeName))
            return false;

        WizardState.Current.ApplicationModel.ChosenThemeName = themeName;
        return true;
    }

    [WebMethod]
    public static bool UpdateWebSiteLink(int index, string newText, string newUrl, string randomNumber)
    {
        MenuItem item = null;
        // An index outside the list appends a new link opening in a new window; with three links,
        // index 3 or -1 adds a fourth.
        if (index >= MenuItemLinks.Count || index < 0)
        {
            item = new MenuItem();
            item.Text = newText;
            item.NavigateUrl = newUrl;
            item.Target = "_Blank";

            MenuItemLinks.Add(item);
        }
        else
        {
            // An existing link keeps its Target; only its text and URL change.
            item = MenuItemLinks[index];
            item.Text = newText;
            item.NavigateUrl = newUrl;
        }

        return true;
    }

    [WebMethod]
    public static bool MoveWebSiteLinkUp(int index, string randomNumber)
    {
        MenuItemCollection items = MenuItemLinks;
        // Index 0 is already first, so nothing moves.
        if (index > 0)
        {
            SwapLinks(items[index - 1], items[index]);
        }
        return true;
    }

    [WebMethod]
    public static bool MoveWebSiteLinkDown(int index, string randomNumber)
    {
        MenuItemCollection items = MenuItemLinks;
        // The last index, or any negative one, leaves the list unchanged.
        if ((index > -1) && (index < items.Count - 1))
        {
            SwapLinks(items[index + 1], items[index]);
        }
        return true;
    }

    [WebMethod]
    public static bool DeleteWebSiteLinkRow(int index, string randomNumber)
    {
        MenuItemLinks.RemoveAt(index);
        return true;
    }

    public override void LoadFromModel(ADFWebApplication model)
    {
        // Themes must be loaded before the list is bound and the chosen theme is shown below.
        model.LoadThemesForWebApp();
        model.LoadPageThemeForWebApp();

        // Expects the model to supply a non-null page title label at this point.
        this.txtTitle.Text = model.WebPage.PageTitle.Text;
        this.imageList.DataSource = model.Themes;
        this.imageList.DataBind();
        ShowChosenTheme();

        // With no themes the whole theme row is hidden on the client.
        if (model.Themes.Count == 0)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "HideThemesSection",
                "document.getElementById('themeBannerRowCell').style.display = 'none';",
                true
                );
        }
    }

    #region Helper methods for handling MenuItem link collection elements
    /// <summary>
    /// Creates an empty menu on first access, so callers always get a collection to read or change.
    /// </summary>
    private static MenuItemCollection MenuItemLinks
    {
        get
        {
            if (WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu == null)
            {
                WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu = new Menu();
            }
            return WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu.Items;
        }
    }


    /// <summary>
    /// "Blue" passes; "..", "." and any name containing a character invalid in file names, such as
    /// a backslash, fail.
    /// </summary>
    private static bool IsThemeFolderName(string themeName)
    {
        return themeName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && themeName != "."
            && themeName != "..";
    }

    /// <summary>
    /// Only Text and NavigateUrl move between the two positions; Value, ImageUrl and Target stay
    /// where they were.
    /// </summary>
    private static void SwapLinks(MenuItem link1, MenuItem link2)
    {
        // The copy is taken first because link1 is overwritten before its old values go into
        // link2.
        MenuItem temp = new MenuItem(link1.Text, link1.Value, link1.ImageUrl, link1.NavigateUrl);

        link1.Text = link2.Text;
        link1.NavigateUrl = link2.NavigateUrl;

        link2.Text = temp.Text;
        link2.NavigateUrl = temp.NavigateUrl;
    }
    #endregion

    
}
