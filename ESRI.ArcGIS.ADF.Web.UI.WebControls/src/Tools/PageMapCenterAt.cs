using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Defines a page layout map motion tool that can be used to center map on the extent of the clicked point.
    /// </summary>
    public class PageMapCenterAt : IPageServerToolAction
    {
        #region IServerToolAction Members

        public void ServerAction(ToolEventArgs args, LayoutImageDataFrameInfo info)
        {
            PageLayout layout = args.Control as PageLayout;
            // Only point arguments carry a screen point, so other tool arguments leave the map
            // unchanged.
            PointEventArgs pointArgs = args as PointEventArgs;
            if ((layout != null) && (pointArgs != null))
                layout.CenterMapAt(info, pointArgs.ScreenPoint);
        }

        #endregion
    }
}
