using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Defines a page layout motion tool that can be used to center page layout on the extent of the clicked point.
    /// </summary>
    public class PageCenterAt : IPageServerToolAction
    {
        #region IServerToolAction Members

        public void ServerAction(ToolEventArgs args, LayoutImageDataFrameInfo info)
        {
            PageLayout layout = args.Control as PageLayout;
            // Only point arguments carry a screen point, so other tool arguments leave the page
            // unchanged.
            PointEventArgs pointArgs = args as PointEventArgs;
            if ((layout != null) && (pointArgs != null))
                layout.CenterAt(pointArgs.ScreenPoint);
        }

        #endregion
    }
}
