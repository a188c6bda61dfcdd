/*
 * Declares the handler signatures for page layout events: the begin-create, end-create and general
 * layout events, plus the page tool, point, refresh, extent, resize, rotation and scale
 * notifications.
 */
using System;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Internal;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// Represents the method that handles a change in the page layout's content.
    /// </summary>
    public delegate void ContentsChangeEventHandler (object sender, System.EventArgs args);

    /// <summary>
    /// Together with the end-create handler below, this brackets building a WebPageLayout; each
    /// receives its own event-args type.
    /// </summary>
    public delegate void BeginCreateWebPageLayoutEventHandler(
        object sender,
        BeginCreateWebPageLayoutEventArgs args);

    public delegate void EndCreateWebPageLayoutEventHandler(
        object sender,
        EndCreateWebPageLayoutEventArgs args);

    public delegate void WebPageLayoutEventHandler(
        object sender,
        WebPageLayoutEventArgs args);
}
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The tool and point handlers take a LayoutImageDataFrameInfo as a third argument, which is
    /// the same value that the page tool actions receive along with their event args.
    /// </summary>
    public delegate void PageToolEventHandler(object sender, ToolEventArgs args, LayoutImageDataFrameInfo info);
    public delegate void PageRefreshEventHandler(object sender, System.EventArgs args);
    public delegate void PagePointEventHandler(object sender, PointEventArgs args, LayoutImageDataFrameInfo info);
    public delegate void PageExtentChangeEventHandler(object sender, ExtentEventArgs args);
    public delegate void PageResizeEventHandler(object sender, ResizeEventArgs args);
    public delegate void PageRotationAngleChangeEventHandler(object sender, RotationAngleEventArgs args);
    public delegate void PageScaleChangeEventHandler(object sender, ScaleEventArgs args);
}
