using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;

/// <summary>
/// The content of a module's pane in the shell's menu: a link for each displayed menu item, which
/// loads the item's page in the content frame.
/// </summary>
public class AccordionPaneContentTemplate : ITemplate
{
    private readonly IManagerModule module;

    public AccordionPaneContentTemplate(IManagerModule module)
    {
        this.module = module;
    }

    public void InstantiateIn(Control container)
    {
        foreach (IManagerMenuItem item in module.MenuItems)
        {
            if (!item.Display)
                continue;
            HyperLink link = new HyperLink();
            link.ID = "MenuItem_" + item.ID;
            link.Text = HttpUtility.HtmlEncode(HttpContext.GetGlobalResourceObject(module.ResourceFileName, item.ResourceID) as string ?? item.ID);
            link.NavigateUrl = "#";
            link.CssClass = "menuItem";
            link.Attributes["onclick"] = string.Format("ManagerApplication.LoadMenuItem('{0}','{1}');return false;", module.ID, item.ID);
            container.Controls.Add(link);
        }
    }
}
