using System;
using System.Collections.Specialized;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using CallbackResult = ESRI.ArcGIS.Manager.Framework.Controls.CallbackResult;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    /// <summary>
    /// What the map page element configurators share: a hidden panel of labelled inputs whose
    /// changes come back as callbacks "EventArg=...&amp;value=...", and the client component
    /// ESRI.ADF.UI.&lt;class name&gt; created on a full page load with the inputs' client IDs and
    /// the element's current settings.
    /// </summary>
    public abstract class MapElementConfigurator : CompositeControl
    {
        private Table layout;
        private readonly System.Collections.Generic.List<Control> inputs = new System.Collections.Generic.List<Control>();

        /// <summary>The element's current settings as a JSON object for the client component.</summary>
        protected abstract object Settings { get; }

        /// <summary>Handles a change sent by the client; the value is the callback's "value".</summary>
        protected abstract void OnChange(string eventArg, NameValueCollection parms);

        /// <summary>Adds a row with the prompt and the input.</summary>
        protected void AddRow(string prompt, WebControl input)
        {
            if (layout == null)
            {
                layout = new Table();
                Controls.Add(layout);
            }
            TableRow row = new TableRow();
            layout.Rows.Add(row);
            TableCell cell = new TableCell();
            row.Cells.Add(cell);
            cell.Controls.Add(new Label { Text = prompt });
            cell = new TableCell();
            row.Cells.Add(cell);
            if (input != null)
            {
                cell.Controls.Add(input);
                inputs.Add(input);
            }
        }

        /// <summary>Adds a list input with the names of the enum's members.</summary>
        protected static DropDownList EnumList(string id, Type enumType)
        {
            DropDownList list = new DropDownList();
            list.ID = id;
            list.DataSource = Enum.GetNames(enumType);
            list.DataBind();
            return list;
        }

        public override string GetCallbackResult()
        {
            NameValueCollection parms = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
            OnChange(parms["EventArg"], parms);
            return CallbackResults.ToString();
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            {
                EnsureChildControls();
                JavaScriptSerializer s = new JavaScriptSerializer();
                string script = string.Format("Sys.Application.add_init(function() {{ $create(ESRI.ADF.UI.{0},{{\"callbackFunctionString\":{1},\"ids\":{2},\"settings\":{3}}}, null, null, $get('{4}')); }});",
                    GetType().Name, s.Serialize(CallbackFunctionString), ESRI.ArcGIS.Manager.Framework.Utility.GetWebControlsClientIDs_JSON(inputs), s.Serialize(Settings), ClientID);
                ScriptManager.RegisterStartupScript(this, GetType(), ID + "_startup", script, true);
            }
        }
    }
}
