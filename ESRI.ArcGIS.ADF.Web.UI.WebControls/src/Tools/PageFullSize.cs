namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools
{
	using ESRI.ArcGIS.ADF.Web.UI.WebControls;
	using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

	#region PageFullSize

	/// <summary>
	/// This class is the server side counterpart of the client side
	/// full size command.
	///
	/// This class implements the IPageServerCommandAction Interface
	/// </summary>
	public class PageFullSize : IPageServerCommandAction
	{
		/// <summary>
		/// Takes no arguments, so the toolbar can create it without any setup; all state arrives in
		/// ServerAction.
		/// </summary>
		public PageFullSize()
		{
		}

		// Zoom to full size
		public void ServerAction(ToolbarItemInfo info)
		{
			for (int i = 0; i < info.BuddyControls.Length; i++)
			{
				// Buddy controls that are not PageLayout come back null from the cast and are
				// skipped, so mixed buddies never throw.
				PageLayout l = info.BuddyControls[i] as PageLayout;
				if (l != null)
				{
					l.ZoomToFullSize();
				}
			}
		}
	}
	#endregion
}
