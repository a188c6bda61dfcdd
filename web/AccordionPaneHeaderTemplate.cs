using System.Web;
using System.Web.UI;
using ESRI.ArcGIS.Manager.Framework;

/// <summary>
/// The header of a module's pane in the shell's menu: the module's title.
/// </summary>
public class AccordionPaneHeaderTemplate : ITemplate
{
    private readonly IManagerModule module;

    public AccordionPaneHeaderTemplate(IManagerModule module)
    {
        this.module = module;
    }

    public void InstantiateIn(Control container)
    {
        string title = HttpContext.GetGlobalResourceObject(module.ResourceFileName, module.HeaderResourceID) as string;
        container.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(title ?? module.ID)));
    }
}
