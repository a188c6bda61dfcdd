namespace ESRI.ArcGIS.Manager.Framework
{
  using System;

  /// <summary>
  /// Implementation of IHomePageLink interface
  /// </summary>
  public class HomePageLink : IHomePageLink, IComparable
  {
    /// <summary>
    /// Needed together with OnClickMenuItem_id, because menu item ids are unique only within their
    /// module.
    /// </summary>
    private string _ModuleId;
    private string _DisplayText;
    private string _IconPath;
    private string _OnClickMenuItem_id;
    /// <summary>
    /// Kept as a string but parsed as an Int32 when links are sorted, so it must hold a whole
    /// number.
    /// </summary>
    private string _Priority;
    private string _DisplayText_resourceid;
    /// <summary>
    /// Set it to false to show a link to a SiteObjectManager dependent module even when
    /// SiteObjectManager is not required.
    /// </summary>
    private bool _SOMDependent;

    public HomePageLink()
    {
    }

    #region Properties

    /// <summary>
    /// Identifies the module that defines this home page link.
    /// Note that the link points to a menu item id, and the menu item id is registed in the 
    /// config.xml as part of a module, so it is necessary to know the module, because, the menu item id is not unique
    /// throughout the application.
    /// </summary>
    public string ModuleId
    {
      get { return _ModuleId; }
      set { _ModuleId = value; }
    }

    /// <summary>
    /// literal string
    /// </summary>
    public string DisplayText
    {
      get { return _DisplayText; }
      set { _DisplayText = value; }
    }

    /// <summary>
    /// paht to image. Typically could be 65x45 or similar size.
    /// </summary>
    public string IconPath
    {
      get { return _IconPath; }
      set { _IconPath = value; }
    }

    /// <summary>
    /// Menu item id of menu item in config.xml specific to this module
    /// </summary>
    public string OnClickMenuItem_id
    {
      get { return _OnClickMenuItem_id; }
      set { _OnClickMenuItem_id = value; }
    }

    /// <summary>
    /// Order of display of this link on homepage. 
    /// </summary>
    public string Priority
    {
      get { return _Priority; }
      set { _Priority = value; }
    }

    /// <summary>
    /// id of resource in module's resource file, that corresponds to any text that is supposed to be localized.
    /// </summary>
    public string DisplayText_resourceid
    {
      get { return _DisplayText_resourceid; }
      set { _DisplayText_resourceid = value; }
    }

    /// <summary>
    /// Indicates whether this Home Page link is dependent on SiteObjectManager or not.
    /// If there is a link that does not require SOM, but still links to a menuitem
    /// that belongs to a Module which is SOM dependent, the links does not get shown.
    /// In such cases, you can set SOMDependent to false, so that the link always gets
    /// shown.
    /// </summary>
    public bool SOMDependent 
    {
      get { return _SOMDependent; }
      set { _SOMDependent = value; }
    }

    #endregion

    #region IComparable members

    /// <summary>
    /// Compares this instance with another IHomePageLink object.
    /// Useful when sorting a List containing IHomePageLink objects.
    /// </summary>
    /// <param name="obj">An object to compare with this instance.</param>
    /// <returns>
    /// A 32-bit signed integer that indicates the relative order of the objects being compared. 
    /// The return value has the following meanings: 
    /// Value 
    /// Meaning 
    /// Less than zero 
    /// This instance precedes obj in the sort order. 
    /// Zero 
    /// This instance occurs in the same position in the sort order as obj. 
    /// Greater than zero 
    /// This instance follows obj in the sort order. 
    /// </returns>
    public int CompareTo(object obj)
    {
      IHomePageLink temp = obj as IHomePageLink;
      // Anything other than an IHomePageLink, including null, throws.
      if (temp == null) throw new ArgumentException();

      // Convert.ToInt32 turns a null Priority into 0 and throws FormatException for non-numeric
      // text, which aborts the whole sort.
      int myPriority = Convert.ToInt32(this.Priority);
      // Equal priorities compare as 0, so List.Sort, which is unstable, may put them in either
      // order.
      int otherPriority = Convert.ToInt32(temp.Priority);

      // return priority comparison. Whichever has the lower priority value, should be the first item in the List 
      // when sorted.
      return (myPriority.CompareTo(otherPriority));
    }
  
    #endregion
  }
}
