namespace ESRI.ArcGIS.Manager.Framework.Controls
{
	using System;

	/// <summary>
	/// EventArgs class for TreeViewPlusControl events.
	/// </summary>
	public class TreeViewPlusNodeEventArgs : EventArgs
	{
    #region Members
    TreeViewPlusNode	node;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewPlusNodeEventArgs"/> class.
		/// </summary>
		/// <param name="node">The node.</param>
		public TreeViewPlusNodeEventArgs(TreeViewPlusNode node)
		{
			// The node is fixed at construction and exposed read-only.
			this.node		= node;
		}

		/// <summary>
		/// Gets the node.
		/// </summary>
		/// <value>The node.</value>
		public TreeViewPlusNode Node	{ get {return node;}	}
	}

	/// <summary>
	/// TreeNode EventArgs with cancel.
	/// </summary>
	public class CancelableTreeViewPlusNodeEventArgs : TreeViewPlusNodeEventArgs
	{
    #region Members
    /// <summary>
    /// Defaults to false; handlers set it to true to ask the raiser to skip the pending action on
    /// the node.
    /// </summary>
    private	bool cancel;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CancelableTreeViewPlusNodeEventArgs"/> class.
		/// </summary>
		/// <param name="node">The node.</param>
		public CancelableTreeViewPlusNodeEventArgs(TreeViewPlusNode node) : base(node)
		{}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="CancelableTreeViewPlusNodeEventArgs"/> is cancel.
		/// </summary>
		/// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
		public bool Cancel
		{
			get { return cancel;}
			set { cancel = value;}
		}
	}

	/// <summary>
	/// Show next / prev PageChangedEvent.
	/// </summary>
	public class TreeViewPlusNodePageChangedEventArgs : EventArgs
	{
    #region Members
		/// <summary>
		/// Holds the node whose child paging changed, with the page before and after the change.
		/// </summary>
		TreeViewPlusNode	node;
		int					oldPage;
		int					newPage;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewPlusNodePageChangedEventArgs"/> class.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="oldPage">The old page.</param>
		/// <param name="newPage">The new page.</param>
		public TreeViewPlusNodePageChangedEventArgs(TreeViewPlusNode node, int oldPage, int newPage)
		{
			this.node		= node;
			this.oldPage	= oldPage;
			this.newPage	= newPage;
		}

		/// <summary>
		/// Gets the node.
		/// </summary>
		/// <value>The node.</value>
		public TreeViewPlusNode Node	{ get {return node;}	}
		/// <summary>
		/// Gets the old page.
		/// </summary>
		/// <value>The old page.</value>
		public int OldPage				{ get {return oldPage;}	}
		/// <summary>
		/// Gets the new page.
		/// </summary>
		/// <value>The new page.</value>
		public int NewPage				{ get {return newPage;}	}
	}
}
