/*
 * Builds a hidden configuration panel for a magnifier, holding a short description and a drop-down
 * list of resources, and connects it to a client script component. On full page loads, OnPreRender
 * registers a startup script that creates that component during client init. The script receives
 * the callback function string, the drop-down's client ID and JSON for both the current and a
 * default magnifier. Later callbacks come back through GetCallbackResult. A request for resources
 * raises MagnifierResourcesLoad and answers with script that loads the list, and a change of
 * selection raises MagnifierResourceChanged with the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources;
using System.Collections.Specialized;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;
using System.Text;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using CallbackResult = ESRI.ArcGIS.Manager.Framework.Controls.CallbackResult;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
  public class MagnifierConfigurator : CompositeControl
  {
    #region private members
    /// <summary>
    /// Stays null until CreateChildControls runs; its client ID is the one ControlsToClientID_JSON
    /// sends to the script.
    /// </summary>
    private DropDownList magnifierResourcesList = null;

    /// <summary>
    /// Serialized into magnifierInstance when the startup script is built; when it is null,
    /// MagnifierToJSON uses a new Magnifier, so the instance then matches the default.
    /// </summary>
    private Magnifier _magnifier = null;

    private OnMagnifierResourceChanged onMagnifierResourceChanged;
    public delegate void OnMagnifierResourceChanged(object sender, string mapResourceName);

    private OnMagnifierResourcesLoad onMagnifierResourcesLoad;
    /// <summary>
    /// Handlers must set both out values: the names to offer and the one to select. With several
    /// handlers attached, the values from the last one called are the ones used.
    /// </summary>
    public delegate void OnMagnifierResourcesLoad(CompositeControl sender, out List<string> magnifierResourceNames, out string selectedMagnifierResource);

    #endregion

    #region public members
    public Magnifier Magnifier
    {
      get { return _magnifier; }
      set { _magnifier = value; }
    }

    public event OnMagnifierResourceChanged MagnifierResourceChanged
    {
      add
      {
        onMagnifierResourceChanged += value;
      }
      remove
      {
        onMagnifierResourceChanged -= value;
      }
    }

    public event OnMagnifierResourcesLoad MagnifierResourcesLoad
    {
      add
      {
        onMagnifierResourcesLoad += value;
      }
      remove
      {
        onMagnifierResourcesLoad -= value;
      }
    }
    #endregion

    #region overridden members
    protected override void CreateChildControls()
    {
      Controls.Clear();

      Table layout = new Table();
      layout.ID = "MagnifierConfigurator";
      Controls.Add(layout);

      TableRow row = new TableRow();
      layout.Rows.Add(row);//Row 0
      TableCell cell = new TableCell();
      cell.ColumnSpan = 2;
      cell.Style[HtmlTextWriterStyle.PaddingBottom] = "10px";
      row.Cells.Add(cell);
      Label prompt = new Label();
      prompt.Text = ManagerResources.MagnifierDescription;
      cell.Controls.Add(prompt);

      row = new TableRow();
      layout.Rows.Add(row);//Row 1
      cell = new TableCell();
      cell.Width = 77;
      row.Cells.Add(cell);
      prompt = new Label();
      prompt.Text = ManagerResources.LayerPrompt;
      cell.Controls.Add(prompt);
      cell = new TableCell();
      cell.Width = 180;
      row.Cells.Add(cell);
      magnifierResourcesList = new DropDownList();
      magnifierResourcesList.ID = "magnifierResourcesList";
      // View state is off for the list, so items added to it on the server are not carried across
      // postbacks by the page.
      magnifierResourcesList.EnableViewState = false;
      cell.Controls.Add(magnifierResourcesList);
    }


    public override string GetCallbackResult()
    {
      // The callback argument is split into name/value pairs; EventArg picks the action, and the
      // other entries carry its data.
      NameValueCollection parms = CallbackUtility.ParseStringIntoNameValueCollection(base.CallbackEventArgument);
      string strEventArg = parms["EventArg"];

      switch (strEventArg)
      {
        case "getMagnifierResources":
          // With no handler attached nothing is queued, and the callback returns whatever
          // CallbackResults already holds.
          if (onMagnifierResourcesLoad != null) //Load resource data
          {
            List<string> lstMagnifierResources = null;
            string selMagnifierResource = null;
            onMagnifierResourcesLoad(this, out lstMagnifierResources, out selMagnifierResource);
            JavaScriptSerializer s = new JavaScriptSerializer();
            // Produces a JSON array such as ["Roads","Rivers"]; a null list serializes as null.
            string mapResources = s.Serialize(lstMagnifierResources);

            CallbackResults.Add(CallbackResult.CreateJavaScript(
              string.Format(
                "$find('{0}')._loadMagnifierResourcesList({1},'{2}')",
                this.ClientID,
                mapResources,
                selMagnifierResource)));
          }
          break;
        case "magnifierResourceChanged":
          string magnifierResourceName = parms["magnifierResourceName"];
          // A missing magnifierResourceName entry reaches the handlers as null.
          if (onMagnifierResourceChanged != null) onMagnifierResourceChanged(this, magnifierResourceName);

          break;
      }

      // An EventArg that matches neither case adds nothing here.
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
      // supplies the component's element. The last two values are the current magnifier and a
      // default one.
      sb.AppendFormat(
        "$create(ESRI.ADF.UI.MagnifierConfigurator," +
        "{{\"callbackFunctionString\":\"{1}\",\"ids\":{2},\"magnifierInstance\":{3},\"defaultMagnifierRepresentation\":{4}}}, null, null, $get('{0}'));",
      this.ClientID, CallbackFunctionString, ControlsToClientID_JSON(), MagnifierToJSON(Magnifier), MagnifierToJSON(null));
      return sb.ToString();
    }

    private string ControlsToClientID_JSON()
    {
      return ESRI.ArcGIS.Manager.Framework.Utility.GetWebControlsClientIDs_JSON(new List<Control>() { magnifierResourcesList } );
    }

    private string MagnifierToJSON(Magnifier magnifier)
    {
      if (magnifier == null) magnifier = new Magnifier();
      StringBuilder sb = new StringBuilder();
      JavaScriptSerializer s = new JavaScriptSerializer();
      sb.Append("{");
      // A null or empty resource name is sent as "default"; for example, MagnifierMapResource
      // Roads gives {"MagnifierResource":"Roads"}, and an empty one gives
      // {"MagnifierResource":"default"}.
      string sMagResource = string.IsNullOrEmpty(magnifier.MagnifierMapResource) ? s.Serialize("default") : s.Serialize(magnifier.MagnifierMapResource);
      sb.AppendFormat("\"MagnifierResource\":{0}", sMagResource);
      sb.Append("}");
      return sb.ToString();
    }
    #endregion
  }
}
