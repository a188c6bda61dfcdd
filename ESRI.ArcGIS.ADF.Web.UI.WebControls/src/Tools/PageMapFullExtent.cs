/*
 * Zooms maps in the toolbar's buddy PageLayout controls back to their full extent. A toolbar
 * DropDownBox, if present, chooses the map by its selected index; otherwise each layout's first
 * map is used.
 */
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Defines a page layout map full extent tool. The tool is used to bring view back to maps 
    /// original (full extent) zoom position.
    /// </summary>
    public class PageMapFullExtent : IPageServerCommandAction, IServerAction
    {
        public PageMapFullExtent()
        {
        }

        #region IServerCommandAction Members

        public void ServerAction(ToolbarItemInfo info)
        {
            int mapIndex = 0;
            bool bHasDropdown = false;
            for (int i = 0; i < info.Toolbar.ToolbarItems.Count; i++)
            {
                ToolbarItem item = info.Toolbar.ToolbarItems[i];
                DropDownBox dbox = item as DropDownBox;
                if (dbox != null)
                {
                    bHasDropdown = true;
                    // An empty dropdown leaves mapIndex at 0, or at the value set by an earlier
                    // dropdown, because SelectedIndex is read only when items exist.
                    if (dbox.Items.Count > 0)
                        mapIndex = dbox.SelectedIndex;                   
                    for (int j = 0; j < info.BuddyControls.Length; j++)
                    {
                        PageLayout layout = info.BuddyControls[j] as PageLayout;
                        // Skips a layout when the index is negative or past its map count; for
                        // example, index 2 against two maps zooms nothing.
                        if ((layout != null) && (mapIndex >= 0) && (mapIndex < layout.LayoutImage.Maps.Count))
                            layout.ZoomMapToFullExtent(layout.LayoutImage.Maps[mapIndex]);
                    }
                }
            }
            // With no dropdown, mapIndex is still 0, so each layout that has at least one map
            // zooms its first map.
            if (!bHasDropdown)
            {
                for (int j = 0; j < info.BuddyControls.Length; j++)
                {
                    PageLayout layout = info.BuddyControls[j] as PageLayout;
                    if ((layout != null) && (layout.LayoutImage.Maps.Count > 0))
                        layout.ZoomMapToFullExtent(layout.LayoutImage.Maps[mapIndex]);
                }
            }
        }

        #endregion
    }
}
