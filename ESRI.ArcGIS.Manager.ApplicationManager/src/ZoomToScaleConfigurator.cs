/*
 * Builds its table of labels in CreateChildControls and hides the div through render attributes.
 * It registers its client startup script from OnPreRender on full page loads only. Because names
 * come from GetType(), a subclass picks up its own resource key and client type without overriding
 * anything.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

/// <summary>
/// Hidden div panel for the zoom-to-scale tool; it shows a description and a note that no
/// properties exist, and creates its client-side component at page init. Subclasses serve other
/// elements the same way, with the description and client component named after the class.
/// </summary>
public class ZoomToScaleConfigurator : WebControl
{
    protected override void CreateChildControls()
    {
        this.Controls.Clear();

        Table mytable = new Table();
        this.Controls.Add(mytable);

        TableRow row = new TableRow();
        mytable.Rows.Add(row);

        TableCell cell = new TableCell();
        row.Cells.Add(cell);
        cell.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";
        Label label = new Label();
        cell.Controls.Add(label);
        // GetType() gives the runtime class, so FooConfigurator looks up FooDescription. A missing
        // key makes GetString return null, which leaves the label empty.
        label.Text = Resources.ManagerResources.ResourceManager.GetString(GetType().Name.Replace("Configurator", "Description"), Resources.ManagerResources.Culture);

        row = new TableRow();
        mytable.Rows.Add(row);

        cell = new TableCell();
        row.Cells.Add(cell);
        cell.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";
        label = new Label();
        cell.Controls.Add(label);
        label.Text = Resources.ManagerResources.ZoomToScaleNoPropertiesLabel;
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
        writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
    }

    protected override HtmlTextWriterTag TagKey
    {
        get { return HtmlTextWriterTag.Div; }
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        // The page must contain a ScriptManager, because GetCurrent's result is used directly.
        // Registration happens on full loads, not partial postbacks.
        if (!ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
        {
            RegisterScriptControl();
        }
    }

    private void RegisterScriptControl()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Sys.Application.add_init(function() {");
        sb.AppendLine(GetExtenderScript());
        sb.AppendLine("});");
        // The key joins the control ID with "_startup", so each instance on a page registers its
        // own script. The final true wraps the script in script tags.
        ScriptManager.RegisterStartupScript(this, GetType(), this.ID + "_startup", sb.ToString(), true);
    }

    private string GetExtenderScript()
    {
        StringBuilder sb = new StringBuilder();

        // {0} is the client ID and {1} the runtime class name; the doubled braces emit an empty
        // properties object. Example: client ID z1 gives
        // $create(ESRI.ADF.UI.ZoomToScaleConfigurator,{}, null, null, $get('z1'));
        sb.AppendFormat("$create(ESRI.ADF.UI.{1},{{}}, null, null, $get('{0}'));", ClientID, GetType().Name);
        return sb.ToString();
    }
}
