namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
	using ESRI.ArcGIS.ADF.Web.UI.WebControls;
	using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

	#region PageMapZoomIn

	/// <summary>
	/// This class is the server side counterpart of the client side implementation of the Zoom In Tool.
	///
	/// PageMapZoomIn class implements IPageServerToolAction interface.
	/// </summary>
	public class PageMapZoomIn : IPageServerToolAction
	{
		/// <summary>
		/// Zoom in action to be taken
		/// </summary>
		/// <param name="args">Args containing the screen extent</param>
		/// <param name="info">Data Frame Info for image returned to client side.</param>
		public void ServerAction(
			ToolEventArgs args,
			LayoutImageDataFrameInfo info)
		{
			// Both casts use "as", so a control that is not a PageLayout, or args that carry no
			// rectangle, give null instead of throwing.
			PageLayout l = args.Control as PageLayout;
			RectangleEventArgs re = args as RectangleEventArgs;

			// If either cast fails, the layout is left unchanged and nothing is zoomed.
			if (null != l && null != re)
			{
				// The rectangle is in screen coordinates as drawn by the user; info is not used
				// here.
				l.Zoom(re.ScreenExtent, true);
			}
		}
	} // class

	#endregion
}
