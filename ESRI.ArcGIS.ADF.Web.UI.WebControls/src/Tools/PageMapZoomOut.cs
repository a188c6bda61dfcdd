/*
 * Passes a rectangle drawn on a page layout, as its screen extent, to PageLayout.Zoom with false
 * as the second argument; it does nothing unless the control is a PageLayout and the args are
 * RectangleEventArgs.
 */
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Defines a page layout map zoom out tool.
    /// </summary>
    public class PageMapZoomOut : IPageServerToolAction
    {
        #region IServerToolAction Members

        public void ServerAction(ToolEventArgs args, LayoutImageDataFrameInfo info)
        {
            PageLayout layout = args.Control as PageLayout;
            RectangleEventArgs rectangleArgs = args as RectangleEventArgs;
            if ((layout != null) && (rectangleArgs != null))
                layout.Zoom(rectangleArgs.ScreenExtent, false);
        }

        #endregion
    }
}
