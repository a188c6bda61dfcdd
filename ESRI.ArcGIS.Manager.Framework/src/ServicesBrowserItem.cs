/*
 * Holds the data for one browser entry: its kind, shown name, value, whether it can be selected, a
 * type label, an image URL, a tooltip and script text for click and double-click. Values come from
 * the constructor or from plain properties that do no checks.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Design;
using ESRI.ArcGIS.Manager.Framework;

using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.Manager.Framework 
{
  /// <summary>
  /// Serialization copies every instance field, so any field added later must be of a serializable
  /// type or be marked as not serialized.
  /// </summary>
  [Serializable]
  public class ServicesBrowserItem
  {
    private ServicesBrowserItemType _browserItemType;
    private bool _isItemSelectable;
    /// <summary>
    /// String fields start empty, so properties that are never set read as empty; the setters and
    /// constructor still accept and store null.
    /// </summary>
    private string _displayName = string.Empty;
    private string _displayImageUrl = string.Empty;
    private string _displayType = string.Empty;
    private string _itemValue = string.Empty;
    private string _tooltip = string.Empty;
    private string _onclickJavascript = string.Empty;
    private string _ondblClickJavascript = string.Empty;

    /// <summary>
    /// The image URL and both script handlers are not parameters and stay empty until assigned.
    /// </summary>
    public ServicesBrowserItem(ServicesBrowserItemType browserItemType, string displayName, string itemValue, bool isItemSelectable, string displayType)
    {
      BrowserItemType = browserItemType;
      // The chained assignment makes the tooltip default to the display name; set ToolTip
      // afterwards to show different text.
      DisplayName = ToolTip = displayName;
      ItemValue = itemValue;
      IsItemSelectable = isItemSelectable;
      DisplayType = displayType;
    }

    public ServicesBrowserItemType BrowserItemType
    {
      get { return  _browserItemType; }
      set { _browserItemType = value; }
    }

    public bool IsItemSelectable
    {
      get { return _isItemSelectable; }
      set { _isItemSelectable = value; }
    }

    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    public string DisplayImageUrl
    {
      get { return _displayImageUrl; }
      set { _displayImageUrl = value; }
    }

    public string DisplayType
    {
      get { return _displayType; }
      set { _displayType = value; }
    }

    public string ItemValue
    {
      get { return _itemValue; }
      set { _itemValue = value; }
    }

    public string ToolTip
    {
      get { return _tooltip; }
      set { _tooltip = value; }
    }

    public string OnClickJavascript
    {
      get { return _onclickJavascript; }
      set { _onclickJavascript = value; }
    }

    public string OnDblClickJavascript
    {
      get { return _ondblClickJavascript; }
      set { _ondblClickJavascript = value; }
    }

  }
}
