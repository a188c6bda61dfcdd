/*
 * Builds a hidden configuration panel for an overview map and wires it to a client script
 * component through callbacks. CreateChildControls lays out a description and two radio buttons.
 * One radio uses a resource taken from the map, with a drop-down of resources. The other uses a
 * separate resource, with a read-only name box, a browse image and an image format list. Two more
 * radio buttons choose static or interactive mode. On full page loads OnPreRender registers a
 * startup script that creates the client component with the callback function string, the
 * interactive controls' client IDs and JSON for the current and a default overview map.
 * GetCallbackResult then handles four kinds of callback, answering a resource request with script
 * and turning each change into one of the public events.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources;
using ESRI.ArcGIS.Manager.Framework;
using System.Collections.Specialized;
using System.Text;
using System.Web.Management;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using CallbackResult = ESRI.ArcGIS.Manager.Framework.Controls.CallbackResult;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
  public class OverviewMapConfigurator : CompositeControl
  {
    #region private members
    /// <summary>
    /// All these fields stay null until CreateChildControls runs; all but the two div fields are
    /// the controls whose client IDs are sent to the script.
    /// </summary>
    private DropDownList ovMapResourcesList = null;
    private HtmlGenericControl resourceFromMap = null;
    private HtmlGenericControl seperateResource = null;
    private RadioButton rdoUseResourceFromMap = null;
    private RadioButton rdoUseSeperateResource = null;
    private TextBox txtSeperateResourceName = null;
    private Image imgShowServicesBrowser = null;
    private DropDownList imageFormats = null;
    private RadioButton rdoStaticMode = null;
    private RadioButton rdoInteractiveMode = null;

    /// <summary>
    /// Serialized into overviewMapInstance when the startup script is built; when it is null,
    /// OverviewMapToJSON uses a new OverviewMap, so the instance then matches the default.
    /// </summary>
    private OverviewMap _overviewMap = null;

    private OnOverviewMapResourceChanged onOverviewMapResourceChanged;
    public delegate void OnOverviewMapResourceChanged(object sender, bool useResourceFromMap, string mapResourceName);

    private OnOverviewMapResourcesLoad onOverviewMapResourcesLoad;
    /// <summary>
    /// Handlers must set all four out values: the resource names, the one selected, whether the
    /// map's own resource is in use, and its image format. With several handlers the last one's
    /// values win.
    /// </summary>
    public delegate void OnOverviewMapResourcesLoad(CompositeControl sender, out List<string> overviewMapResourceNames, out string selectedOvMapResource, out bool usingResourceFromMap, out ImageFormat resourceImageFormat);

    private OnMapResourceImageTypeChanged onMapResourceImageTypeChanged;
    public delegate void OnMapResourceImageTypeChanged(CompositeControl sender, ImageFormat imageFormat, string selectedOvMapResourceName);

    private OnOverviewMapModeChanged onOverviewMapModeChanged;
    public delegate void OnOverviewMapModeChanged(CompositeControl sender, bool useStaticMode);
    #endregion

    #region public members
    public OverviewMap OverviewMap
    {
      get { return _overviewMap; }
      set { _overviewMap = value; }
    }

    public event OnOverviewMapResourceChanged OverviewMapResourceChanged
    {
      add
      {
        onOverviewMapResourceChanged += value;
      }
      remove
      {
        onOverviewMapResourceChanged -= value;
      }
    }

    public event OnOverviewMapResourcesLoad OverviewMapResourcesLoad
    {
      add
      {
        onOverviewMapResourcesLoad += value;
      }
      remove
      {
        onOverviewMapResourcesLoad -= value;
      }
    }

    public event OnMapResourceImageTypeChanged MapResourceImageTypeChanged
    {
      add
      {
        onMapResourceImageTypeChanged += value;
      }
      remove
      {
        onMapResourceImageTypeChanged -= value;
      }
    }

    public event OnOverviewMapModeChanged OverviewMapModeChanged
    {
      add
      {
        onOverviewMapModeChanged += value;
      }
      remove
      {
        onOverviewMapModeChanged -= value;
      }
    }
    #endregion

    #region overridden members
    protected override void CreateChildControls()
    {
      // Clearing first makes a repeated call rebuild the tree instead of adding a second copy.
      Controls.Clear();

      HtmlGenericControl layout = new HtmlGenericControl("div");
      layout.ID = "OverviewMapConfigurator";
      Controls.Add(layout);

      #region main prompt
      Label prompt = new Label();
      prompt.Text = ManagerResources.OverviewMapDescription;
      layout.Controls.Add(prompt);
      #endregion

      #region map resource selections
      HtmlGenericControl panel = new HtmlGenericControl("div");
      panel.ID = "OverviewMapLabelPanel";
      panel.Style[HtmlTextWriterStyle.PaddingTop] = "10px";
      // The label panel and the border div are added to this control directly, not inside the
      // first div, so the divs render as siblings in order.
      Controls.Add(panel);
      prompt = new Label();
      prompt.Text = ManagerResources.LayerPrompt;
      panel.Controls.Add(prompt);

      layout = new HtmlGenericControl("div");
      layout.ID = "OverviewMapBorder";
      Controls.Add(layout);
      layout.Style[HtmlTextWriterStyle.PaddingLeft] = "18px";

      Table tableLayout = new Table();
      tableLayout.ID = "OverviewMapLayout";
      layout.Controls.Add(tableLayout);

      TableRow row = new TableRow();
      row.Style[HtmlTextWriterStyle.PaddingLeft] = "8px";
      tableLayout.Rows.Add(row);//Row 0
      TableCell cell = new TableCell();
      cell.Style[HtmlTextWriterStyle.PaddingTop] = "6px";
      row.Cells.Add(cell);
      rdoUseResourceFromMap = new RadioButton();
      cell.Controls.Add(rdoUseResourceFromMap);
      rdoUseResourceFromMap.ID = "rdoUseResourceFromMap";
      // Both resource radios share the group ovMapResourceFrom, so checking one unchecks the
      // other.
      rdoUseResourceFromMap.GroupName = "ovMapResourceFrom";
      rdoUseResourceFromMap.Text = ManagerResources.ResourceFromMap;

      row = new TableRow();
      tableLayout.Rows.Add(row);//Row 1
      cell = new TableCell();
      row.Cells.Add(cell);
      resourceFromMap = new HtmlGenericControl("div");
      resourceFromMap.ID = "resourceFromMap";
      resourceFromMap.Style[HtmlTextWriterStyle.PaddingLeft] = "28px";
      cell.Controls.Add(resourceFromMap);

      Table innerTable = new Table();
      innerTable.ID = "OverviewMapResourceFromMapControls";
      innerTable.CellPadding = innerTable.CellSpacing = 0;
      resourceFromMap.Controls.Add(innerTable);
      TableRow innerRow = new TableRow();
      innerTable.Rows.Add(innerRow);
      TableCell innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Style[HtmlTextWriterStyle.PaddingRight] = "4px";
      prompt = new Label();
      prompt.Text = ManagerResources.LayerPrompt;
      innerCell.Controls.Add(prompt);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      ovMapResourcesList = new DropDownList();
      ovMapResourcesList.ID = "ovMapResourcesList";
      // View state is off, so items added to this list on the server are not carried across
      // postbacks by the page.
      ovMapResourcesList.EnableViewState = false;
      innerCell.Controls.Add(ovMapResourcesList);

      row = new TableRow();
      tableLayout.Rows.Add(row);//Row 2
      cell = new TableCell();
      row.Cells.Add(cell);
      rdoUseSeperateResource = new RadioButton();
      cell.Controls.Add(rdoUseSeperateResource);
      rdoUseSeperateResource.ID = "rdoUseSeperateResource";
      rdoUseSeperateResource.GroupName = "ovMapResourceFrom";
      rdoUseSeperateResource.Text = ManagerResources.SeperateResource;

      row = new TableRow();
      tableLayout.Rows.Add(row);//Row 3
      cell = new TableCell();
      row.Cells.Add(cell);
      seperateResource = new HtmlGenericControl("div");
      seperateResource.ID = "seperateResource";
      seperateResource.Style[HtmlTextWriterStyle.PaddingLeft] = "28px";
      cell.Controls.Add(seperateResource);

      innerTable = new Table();
      innerTable.ID = "OverviewMapSeperateResourceControls";
      innerTable.CellSpacing = innerTable.CellPadding = 0;
      seperateResource.Controls.Add(innerTable);
      innerRow = new TableRow();
      innerTable.Rows.Add(innerRow);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Style[HtmlTextWriterStyle.PaddingRight] = "4px";
      prompt = new Label();
      prompt.Text = ManagerResources.LayerPrompt;
      innerCell.Controls.Add(prompt);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
      txtSeperateResourceName = new TextBox();
      txtSeperateResourceName.ID = "txtSeperateResourceName";
      // ReadOnly also makes ASP.NET ignore posted text for this box on postback.
      txtSeperateResourceName.ReadOnly = true;
      innerCell.Controls.Add(txtSeperateResourceName);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
      imgShowServicesBrowser = new Image();
      imgShowServicesBrowser.ID = "imgShowServicesBrowser";
      imgShowServicesBrowser.ImageUrl = "~/Framework/images/imgBrowse.gif";
      innerCell.Controls.Add(imgShowServicesBrowser);
      imgShowServicesBrowser.Style[HtmlTextWriterStyle.Cursor] = "pointer";//Need to set this before set global theme
      imgShowServicesBrowser.Style[HtmlTextWriterStyle.PaddingLeft] = "2px";//Need to set this before set global theme

      innerRow = new TableRow();
      innerTable.Rows.Add(innerRow);
      // This row goes into the same inner table as the separate-resource controls, and the table's
      // ID is replaced here, so it renders as OverviewMapImageFormats.
      innerTable.ID = "OverviewMapImageFormats";
      innerRow.Style[HtmlTextWriterStyle.PaddingTop] = "5px";
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Style[HtmlTextWriterStyle.PaddingRight] = "4px";
      prompt = new Label();
      prompt.Text = ManagerResources.LayerImageFormat;
      innerCell.Controls.Add(prompt);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      imageFormats = new DropDownList();
      imageFormats.ID = "imageFormats";
      // The data source is a string array of WebImageFormat member names, so each item's text and
      // value are both the member name.
      imageFormats.DataSource = Enum.GetNames(typeof(ESRI.ArcGIS.ADF.Web.WebImageFormat));
      imageFormats.DataBind();
      imageFormats.Width = 135;
      // PNG24 is the item selected when the list is first built.
      ESRI.ArcGIS.Manager.Framework.Utility.SelectDropDownListItemByText(imageFormats, ESRI.ArcGIS.ADF.Web.WebImageFormat.PNG24.ToString());
      innerCell.Controls.Add(imageFormats);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Controls.Add(new LiteralControl("&nbsp;"));
      #endregion

      #region interactivity mode selection
      layout = new HtmlGenericControl("div");
      Controls.Add(layout);
      prompt = new Label();
      prompt.Text = ManagerResources.ModePrompt;
      layout.Controls.Add(prompt);

      panel = new HtmlGenericControl("div");
      panel.ID = "OverviewMapModePanel";
      Controls.Add(panel);
      panel.Style[HtmlTextWriterStyle.PaddingLeft] = "18px";
      tableLayout = new Table();
      tableLayout.ID = "OverviewMapModeLayout";
      panel.Controls.Add(tableLayout);
      row = new TableRow();
      tableLayout.Rows.Add(row);//Row 0
      cell = new TableCell();
      row.Cells.Add(cell);
      layout = new HtmlGenericControl("div");
      layout.ID = "OverviewMapModeStaticPanel";
      cell.Controls.Add(layout);
      innerTable = new Table();
      innerTable.ID = "OverviewMapModeStaticLayout";
      innerTable.CellPadding = innerTable.CellSpacing = 0;
      layout.Controls.Add(innerTable);
      innerRow = new TableRow();
      innerTable.Rows.Add(innerRow);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Style[HtmlTextWriterStyle.PaddingRight] = "4px";
      innerCell.VerticalAlign = VerticalAlign.Top;
      rdoStaticMode = new RadioButton();
      rdoStaticMode.ID = "rdoStaticMode";
      // Both mode radios share ovMapMode, so only one mode can be checked; neither has Text, and
      // each description label sits in the next cell.
      rdoStaticMode.GroupName = "ovMapMode";
      innerCell.Controls.Add(rdoStaticMode);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      prompt = new Label();
      prompt.Text = ManagerResources.StaticModeDescription;
      innerCell.Controls.Add(prompt);
      row = new TableRow();
      tableLayout.Rows.Add(row);//Row 1
      cell = new TableCell();
      row.Cells.Add(cell);
      layout = new HtmlGenericControl("div");
      layout.ID = "OverviewMapModeInteractivePanel";
      cell.Controls.Add(layout);
      innerTable = new Table();
      innerTable.ID = "OverviewMapModeInteractiveLayout";
      innerTable.CellPadding = innerTable.CellSpacing = 0;
      layout.Controls.Add(innerTable);
      innerRow = new TableRow();
      innerTable.Rows.Add(innerRow);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      innerCell.Style[HtmlTextWriterStyle.PaddingRight] = "4px";
      innerCell.VerticalAlign = VerticalAlign.Top;
      rdoInteractiveMode = new RadioButton();
      rdoInteractiveMode.ID = "rdoInteractiveMode";
      rdoInteractiveMode.GroupName = "ovMapMode";
      innerCell.Controls.Add(rdoInteractiveMode);
      innerCell = new TableCell();
      innerRow.Cells.Add(innerCell);
      prompt = new Label();
      prompt.Text = ManagerResources.InteractiveModeDescription;
      innerCell.Controls.Add(prompt);
      #endregion
    }


    public override string GetCallbackResult()
    {
      // The callback argument is split into name/value pairs; EventArg picks the action, and the
      // other entries carry its data.
      NameValueCollection parms = CallbackUtility.ParseStringIntoNameValueCollection(base.CallbackEventArgument);
      string strEventArg = parms["EventArg"];

      switch (strEventArg)
      {
        case "getOverviewMapResources":
          // With no handler attached nothing is queued, and the callback returns whatever
          // CallbackResults already holds.
          if (onOverviewMapResourcesLoad != null) //Load resource data
          {
            List<string> mapResourceNames = null;
            string selectedOvMapResourceName = null;
            // These starting values are always replaced, since a handler must assign every out
            // argument before it returns.
            bool useResourceFromMap = true;
            ImageFormat resourceImageFormat = ImageFormat.GIF;
            onOverviewMapResourcesLoad(this, out mapResourceNames, out selectedOvMapResourceName, out useResourceFromMap, out resourceImageFormat);
            JavaScriptSerializer s = new JavaScriptSerializer();
            string mapResources = s.Serialize(mapResourceNames);

            // The boolean goes out as a lower-case literal and the format as its member name, for
            // example $find('id')._loadOverviewMapResourcesList(["Roads"],'Roads',true,'GIF').
            CallbackResults.Add(CallbackResult.CreateJavaScript(
              string.Format(
                "$find('{0}')._loadOverviewMapResourcesList({1},'{2}',{3},'{4}')",
                this.ClientID,
                mapResources,
                selectedOvMapResourceName,
                useResourceFromMap.ToString().ToLower(),
                resourceImageFormat.ToString())));
          }
          break;
        case "ovMapResourceChanged":
          string ovMapResourceName = parms["ovMapResourceName"];
          // Convert.ToBoolean accepts true or false in any letter case, returns false for a
          // missing entry, and throws FormatException for any other text.
          bool blUseResourceFromMap = Convert.ToBoolean(parms["useResourceFromMap"]);
          // Handlers get the radio choice and the resource name; a missing ovMapResourceName entry
          // is passed as null.
          if (onOverviewMapResourceChanged != null) onOverviewMapResourceChanged(this, blUseResourceFromMap, ovMapResourceName);

          break;
        case "ovMapModeChanged":
          // Same conversion rules apply, so a missing useStaticMode entry means false.
          bool blStaticMode = Convert.ToBoolean(parms["useStaticMode"]);
          if (onOverviewMapModeChanged != null) onOverviewMapModeChanged(this, blStaticMode);

          break;
        case "mapResourceImageTypeChanged":
          string strImageFormat = parms["imageFormat"];
          string selOvMapResource = parms["selectedOvMapResourceName"];
          // An empty or missing imageFormat skips the event entirely.
          if (!string.IsNullOrEmpty(strImageFormat))
          {
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that is
            // not an ImageFormat member; the parse runs even when no handler is attached.
            ImageFormat imageFormat = (ImageFormat)Enum.Parse(typeof(ImageFormat), strImageFormat);
            if (onMapResourceImageTypeChanged != null) onMapResourceImageTypeChanged(this, imageFormat, selOvMapResource);
          }

          break;
      }

      // An EventArg that matches none of the four cases adds nothing here.
      return CallbackResults.ToString();
    }

    protected override HtmlTextWriterTag TagKey
    {

      get
      {
        return HtmlTextWriterTag.Div;
      }
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      base.AddAttributesToRender(writer);
      // The panel always renders hidden; nothing in this class shows it.
      writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
      writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      // During partial postbacks the script is not registered again, so the client component is
      // created once per full page load.
      if (!ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
      {
        RegisterScriptControl();
      }
    }
    #endregion

    #region private members
    private void RegisterScriptControl()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("Sys.Application.add_init(function() {");
      sb.AppendLine(GetExtenderScript());
      sb.AppendLine("});");

      // The key is this control's ID plus _startup, so a second registration with the same type
      // and key in one request is ignored.
      ScriptManager.RegisterStartupScript(this, this.GetType(), this.ID + "_startup", sb.ToString(), true);
    }

    private string GetExtenderScript()
    {
      StringBuilder sb = new StringBuilder();
      // Doubled braces print literal braces around the property bag, and $get with the client ID
      // supplies the component's element. The last two values are the current overview map and a
      // default one.
      sb.AppendFormat(
        "$create(ESRI.ADF.UI.OverviewMapConfigurator," +
        "{{\"callbackFunctionString\":\"{1}\",\"ids\":{2},\"overviewMapInstance\":{3},\"defaultOverviewMapRepresentation\":{4}}}, null, null, $get('{0}'));",
      this.ClientID, CallbackFunctionString, ControlsToClientID_JSON(), OverviewMapToJSON(OverviewMap), OverviewMapToJSON(null));
      return sb.ToString();
    }

    private string ControlsToClientID_JSON()
    {
      // The ids JSON is built from these eight controls only; the resourceFromMap and
      // seperateResource divs are not in it.
      return ESRI.ArcGIS.Manager.Framework.Utility.GetWebControlsClientIDs_JSON(
        new List<Control>() { ovMapResourcesList, rdoUseResourceFromMap, rdoUseSeperateResource, 
                              imgShowServicesBrowser, txtSeperateResourceName, imageFormats,
                              rdoStaticMode, rdoInteractiveMode});
    }

    private string OverviewMapToJSON(OverviewMap ovMap)
    {
      // Passing null is how GetExtenderScript gets the default representation: a new OverviewMap's
      // settings.
      if (ovMap == null) ovMap = new OverviewMap();
      StringBuilder sb = new StringBuilder();
      JavaScriptSerializer s = new JavaScriptSerializer();
      sb.Append("{");
      // JavaScriptSerializer writes a null resource as null and a string as a quoted JSON string.
      string sOvMapResource = s.Serialize(ovMap.OverviewMapResource);
      sb.AppendFormat("\"OverviewMapResource\":{0}", sOvMapResource);
      // StaticMode is written as a bare true or false, for example
      // {"OverviewMapResource":"Roads","StaticMode":true}.
      sb.AppendFormat(",\"StaticMode\":{0}", ovMap.StaticMode.ToString().ToLower());
      sb.Append("}");
      return sb.ToString();
    }
    #endregion
  }
}
