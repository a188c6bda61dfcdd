namespace ESRI.ArcGIS.Manager.Framework
{
  using System;
  using System.Web;
  using System.Web.UI;

  /// <summary>
  /// Base class for all pages in the application.
  /// Pages in application derive from this base class for common functionalities.
  /// This class performs the initialization of page properties necessary for application.
  /// </summary>
  public abstract class ManagerWebPageBase : System.Web.UI.Page
  {
    #region Control members
    
    /// <summary>
    /// Created in CreateChildControls, so it stays null until child controls have been built for
    /// this request.
    /// </summary>
    protected ClientSideMessageDisplay ClientSideMessageDisplay;    

    #endregion
    
    #region Overrides
    
    /// <summary>
    /// Invoked on page initialization.        
    /// </summary>
    /// <param name="e">Event args</param>
    protected override void OnInit(EventArgs e)
    {
      // call base class implementation
      base.OnInit(e);

      // The sign-in stores the user in the session; without it the session has ended.
      if (Session["LoggedInUser"] == null)
        throw new SessionExpiredException("The session has ended.");
      
      // register client scripts if we are not making an async postback
      if (!this.IsAsyncPostback)
      {
        // make sure outer frame is visible, display homepage if outer frame not found
        // This can happen if page is launched directly.
        string clientScript = string.Format(@"
                                        if(top.location == self.location) //if current page ended up as the main window page
                                        {{
                                            // Redirect them to Home page
                                            var homePageUrl = '{0}';                                            
                                            top.location.href = homePageUrl;
                                        }}
                                        ",this.Page.ResolveClientUrl("~/Default.aspx"));
        
        // Registered before any startup script so that a page opened outside the frameset leaves
        // for the home page before the frame-dependent scripts below run.
        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "ensureFramework", clientScript, true);
        
        // set the items in navigation panel to highlight the menu items associated with this page
        string script = string.Format("if(top.ManagerApplication){{ top.ManagerApplication.StopModalPopUp();top.ManagerApplication.HighlightMenuItem('{0}','{1}');}}",this.ModuleId, this.MenuItemId);
        
        // also set the title of page if it is specified (optional)
        if(this.PageTitle != null)
        {
          // PageTitle goes into a single-quoted script literal unescaped, so a title containing a
          // quote or backslash breaks the generated script.
          script += string.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", this.PageTitle);
        }
        
        // Every call is guarded by top.ManagerApplication, so a page shown outside the main frame
        // skips the menu sync instead of raising a script error.
        this.ClientScript.RegisterStartupScript(this.GetType(), "NavPanelSynch", script, true);
        
        // add startup script to disable backspace behaviour, else backspace takes user back to previous page
        string scriptDisableBackSpace = @"
                                        function _disableBackSpace(event)
                                        {                                              
                                            var e = event ? event : window.event;
                                            var target = e.target ? e.target : e.srcElement;                                                      
                                            if(e.keyCode == Sys.UI.Key.backspace) {                                                                                                   
                                                if(!(target.type == 'text' || target.type == 'textarea' || target.type == 'password')) {
                                                    e.preventDefault();return false;
                                                }
                                            }                                            
                                        }                 
                                        var elem = (Sys.Browser.agent == Sys.Browser.Firefox) ? document.documentElement : document.body;                          
                                        $addHandler(elem,'keydown',_disableBackSpace);                                        
                                        ";

        // Registered through ScriptManager because the handler relies on the Sys and $addHandler
        // client library, which must load before this startup script runs.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "disableBackPress", scriptDisableBackSpace, true);
        
        // Add JavaScript for PNG Fix for IE 6.

        this.ClientScript.RegisterClientScriptInclude("pngfix", Page.ResolveUrl("~/Framework/javascript/pngfix.js"));

        // pngFix is given the blank image path so it can stand in for PNG images; this startup
        // call relies on the include registered just above.
        this.ClientScript.RegisterStartupScript(this.GetType(), "CallPngFix", string.Format("pngFix(\"{0}\");", Page.ResolveUrl("~/Framework/images/blank.gif")), true);

        // add scripting code to override certain styles in stylesheets for IE 6
        this.ClientScript.RegisterStartupScript(this.GetType(), "cssFix", string.Format("<script type='text/javascript'  src='{0}'></script>", Page.ResolveUrl("~/Framework/javascript/ie6CssFix.js")), false);

        // Call the IE 6 style overrider
        this.ClientScript.RegisterStartupScript(this.GetType(), "CallCssFix", "cssFix();", true);

        // Track Current page being viewed
        TrackCurrentPageBeingViewed();
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is async postback.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is async postback; otherwise, <c>false</c>.
    /// </value>
    protected bool IsAsyncPostback
    {
      // Callbacks and partial AJAX postbacks both count as async, so OnInit re-registers scripts
      // and re-tracks the page only on full requests.
      get
      {
        if (this.Page.IsCallback)
          return true;
        ScriptManager sm = ScriptManager.GetCurrent(this);
        // A page without a ScriptManager never counts as an async postback.
        return (sm != null && sm.IsInAsyncPostBack);
      }
    }

    /// <summary>
    /// Creates child controls for this control
    /// </summary>
    protected override void CreateChildControls()
    {
      // The message display is added after the base controls, so it ends up as the last control of
      // the page.
      base.CreateChildControls();

      this.ClientSideMessageDisplay = new ClientSideMessageDisplay();
      this.Controls.Add(this.ClientSideMessageDisplay);
    }
    
    #endregion

    #region Protected members
    
    /// <summary>
    /// Returns the module ID
    /// </summary>
    protected virtual string ModuleId
    {
      get
      {
        // Takes the first folder under ~/Modules/ as the id, e.g. "~/Modules/SoM/Sites/List.aspx"
        // gives "SoM".
        string appRelVirtualPath = this.Page.AppRelativeVirtualPath; // gets the path of the page relative to application root
        // A path without the "~/Modules/" prefix and without any further '/' leaves IndexOf at -1,
        // and Substring then throws.
        string moduleIdWithPath = appRelVirtualPath.Replace("~/Modules/", ""); // ~/Modules prefix will always exist                                
        int firstIndex = moduleIdWithPath.IndexOf('/');
        return moduleIdWithPath.Substring(0, firstIndex);
      }
    }

    /// <summary>
    /// Returns the Menu Item ID.
    /// Assumes that page name is same as the menu item id.
    /// </summary>
    protected virtual string MenuItemId
    {
      get
      {
        // Uses the file name without ".aspx", e.g. "~/Modules/SoM/Sites/List.aspx" gives "List".
        int lastSlashPos = this.Page.AppRelativeVirtualPath.LastIndexOf('/');
        return this.Page.AppRelativeVirtualPath.Substring(lastSlashPos + 1).Replace(".aspx", "");
      }
    }

    /// <summary>
    /// If needed, present a page title here which is not same as title defined for menuitem id
    /// </summary>
    protected virtual string PageTitle
    {
      get
      {
        // Returning null keeps the title set for the menu item; overrides return a string to
        // replace it.
        return null;
      }
    }

    #endregion

    #region Private members
    
    /// <summary>
    /// Saves which page request was made by the user, so that logoff can clean up the session specific resources
    /// if it needs to, i.e some of the pages in the app might have allocated resources that need to be cleaned when user is
    /// logging off.
    /// This information is also used to maintain the currently viewed page on re-logon
    /// </summary>    
    private void TrackCurrentPageBeingViewed()
    {
      // Stored as "ModuleId:MenuItemId", e.g. "SoM:List"; logoff cleanup and re-logon read this
      // key, so its format must stay in step with them.
      Session["CurrentPageBeingViewed"] = string.Format("{0}:{1}", this.ModuleId, this.MenuItemId);
    }        
    
    #endregion

    #region Override stylesheet to define themes
    public override string StyleSheetTheme
    {
      get
      {
        // Supplying the theme through StyleSheetTheme lets page-level styles still override theme
        // settings.
        return ThemeLocalizer.GetTheme();
      }
    }
    #endregion
  }
}
