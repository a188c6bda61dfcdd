/*
 * Models one node of a server-rendered tree control and writes it, with its visible children, as
 * nested div and table markup whose client script calls back into the owning TreeViewPlus through
 * $find. The tree and parent references are NonSerialized, so after deserialization the tree is
 * found again on the current page by its stored unique ID, and the parent is rebuilt from a flag
 * and a serialized parent node. Indentation comes from the recursive StartingPosition and Offset
 * values, paging from PageSize and PageNumber, and on-demand rendering from a childrenValid flag
 * that Render sets and InvalidateChildNodes clears. SerializableStringDictionary holds each node's
 * HTML attribute sets and writes them to XML as a list of key/value entries.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Image = System.Web.UI.WebControls.Image;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
	/// <summary>
	/// Implements the same container interface as the tree, so a child can treat either its tree or
	/// another node as its parent when computing Depth, StartingPosition, Offset and ValuePath.
	/// </summary>
	[Serializable]
	public class TreeViewPlusNode : ITreeViewPlusNodeContainer, ICloneable
	{
		/// <summary>
		/// Filled lazily by NodeID; Clone resets it to null so a copy gets its own ID.
		/// </summary>
		private string nodeID = null;
		/// <summary>
		/// Null after deserialization; the TreeViewPlus getter looks the tree up again through
		/// treeViewUniqueID.
		/// </summary>
		[NonSerialized]
		private TreeViewPlus treeViewPlus = null;
		private bool expanded = false;
		private bool isChecked = false;
		/// <summary>
		/// Null after deserialization; the Parent getter rebuilds it from isParentNodeTreeViewPlus
		/// and parentNode.
		/// </summary>
		[NonSerialized]
		private ITreeViewPlusNodeContainer parent = null;
		private string text = null;
		private bool showCheckBox = true;
		private bool showClearButton = false;
		/// <summary>
		/// One-based; StartRecord and EndRecord turn it into a slice of the child list.
		/// </summary>
		private int pageNumber = 1;
		private string customOnClick = null;
		private TreeViewPlusNodeClickBehavior clickBehavior = TreeViewPlusNodeClickBehavior.Click;
		private string legendExpandedImage = null;
		private string legendCollapsedImage = null;
		private string customLegendOnClick = null;
		private SerializableStringDictionary textCellStyleAttributes = new SerializableStringDictionary();
		private SerializableStringDictionary textCellAttributes = new SerializableStringDictionary();
		private SerializableStringDictionary attributes = new SerializableStringDictionary();
		private SerializableStringDictionary styleAttributes = new SerializableStringDictionary();
		private SerializableStringDictionary childContainerAttributes = new SerializableStringDictionary();
		private object data = null;
		/// <summary>
		/// -1 means "inherit": PageSize then returns the tree's page size.
		/// </summary>
		private int pageSize = -1;
		private string pagingTextFormatString = null;
		private string toolTip = null;
		/// <summary>
		/// Set once Render has written the children, and cleared by InvalidateChildNodes; with
		/// RenderOnDemand a true value stops Render from writing the children again.
		/// </summary>
		private bool childrenValid = false;
		/// <summary>
		/// Color.Empty means "inherit the tree's BackColor".
		/// </summary>
		private Color backColor = Color.Empty;
		private bool hideNodeShowChildren = false;
		private bool alwaysShowExpandCollapseButton = false;
		private bool allowTextWrap = false;
		/// <summary>
		/// Chooses what Parent resolves to when the NonSerialized parent field is null: the tree if
		/// true, parentNode if false.
		/// </summary>
		private bool isParentNodeTreeViewPlus = true;
		private TreeViewPlusNode parentNode = null;
		/// <summary>
		/// Survives serialization, unlike treeViewPlus, and is the key the TreeViewPlus getter uses
		/// to find the tree again.
		/// </summary>
		private string treeViewUniqueID = "";
		/// <summary>
		/// When null or empty, Value falls back to the text.
		/// </summary>
		private string value = null;
		private TreeViewPlusNodeCollection nodes = null;
		public TreeViewPlusNode() { }
		public TreeViewPlusNode(string value, string text)
		{
			this.value = value;
			this.text = text;
		}
		public TreeViewPlusNode(string text)
		{
			this.text = text;
		}
		public bool HideNodeShowChildren
		{
			get
			{
				return hideNodeShowChildren;
			}
			// Turning this on also forces Expanded, because the children container is hidden with
			// display:none and skipped under on-demand rendering while collapsed; turning it off
			// leaves Expanded unchanged.
			set 
			{
				hideNodeShowChildren = value;
				if (value)
					Expanded = true;
			}
		}
		public bool AllowTextWrap
		{
			get
			{
				return allowTextWrap;
			}
			set
			{
				allowTextWrap = value;
			}
		}
		public bool AlwaysShowExpandCollapseButton
		{
			get
			{
				return alwaysShowExpandCollapseButton;
			}
			set
			{
				alwaysShowExpandCollapseButton = value;
			}
		}
		public string ToolTip
		{
			get 
			{
				return toolTip;
			}
			set
			{
				toolTip = value;
			}
		}
		public string PagingTextFormatString
		{
			get
			{
				// Only null inherits the tree's format; an empty string is kept as set.
				if (pagingTextFormatString == null && treeViewPlus != null)
					return treeViewPlus.PagingTextFormatString;
				else
					return pagingTextFormatString;
			}
			set 
			{
				pagingTextFormatString = value;
			}
		}
		public int PageSize
		{
			get 
			{
				// For example, with pageSize left at -1 and a tree page size of 10, this returns
				// 10.
				if (pageSize == -1 && treeViewPlus != null)
					return treeViewPlus.PageSize;
				else
					return pageSize;
			}
			set
			{
				pageSize = value;
			}
		}
		public object Data
		{
			get 
			{
				return data;
			}
			set
			{
				data = value;
			}
		}
		public TreeViewPlusNodeClickBehavior ClickBehavior
		{
			get
			{
				return clickBehavior;
			}
			set
			{
				clickBehavior = value;
			}
		}
		public int NumberOfPages
		{
			get
			{
				// For example, 23 children and a PageSize of 10 give Ceiling(2.3) = 3 pages; a
				// PageSize below 1 means no paging, so there is one page, and no children with a
				// PageSize of 10 give 0.
				if(PageSize < 1)
					return 1;
				else
					return (int)Math.Ceiling((double)Nodes.Count / (double)PageSize);
			}
		}
		public int PageNumber
		{
			get 
			{
				return pageNumber;
			}
			set
			{
				// Not clamped to NumberOfPages; callers must keep it in range.
				pageNumber = value;
			}
		}
		public int StartRecord
		{
			get 
			{
				// Zero-based index of the first child on the page: page 3 with PageSize 10 gives
				// 30 - 10 = 20.
				if(PageSize < 1)
					return 0;
				else
					return pageNumber * PageSize - PageSize;
			}
		}
		public int EndRecord
		{
			get
			{
				// Zero-based, inclusive index of the last child on the page: page 3, PageSize 10
				// and 23 children give Min(30, 23) - 1 = 22, so page 3 shows indices 20 to 22.
				// With no children this is -1, so RenderChildren writes nothing.
				if(PageSize < 1)
					return Nodes.Count - 1;
				else
					return Math.Min(pageNumber * PageSize, Nodes.Count) - 1;
			}
		}
		public bool Expanded
		{
			get
			{
				// A non-interactive tree has no expand buttons, so every node reports expanded;
				// the stored flag is kept and returns once the tree is interactive.
				if(NonInteractive)
					return true;
				else
					return expanded;
			}
			set
			{
				expanded = value;
			}
		}
		public bool Checked
		{
			get
			{
				return isChecked;
			}
			set
			{
				isChecked = value;
			}
		}
		public bool ShowCheckBox
		{
			get
			{
				return showCheckBox;
			}
			set
			{
				showCheckBox = value;
			}
		}
		public bool ShowClearButton
		{
			get
			{
				return showClearButton;
			}
			set
			{
				showClearButton = value;
			}
		}
		public bool NonInteractive
		{
			get
			{
				// False when no tree can be resolved.
				return TreeViewPlus != null && TreeViewPlus.NonInteractive;
			}
		}
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}
		public string CustomOnClick
		{
			get 
			{
				return customOnClick;
			}
			set
			{
				customOnClick = value;
			}
		}
		public string CustomLegendOnClick
		{
			get
			{
				return customLegendOnClick;
			}
			set
			{
				customLegendOnClick = value;
			}
		}
		public TreeViewPlus TreeViewPlus
		{
			get
			{
				// Looks up and caches the tree only when it isn't cached and an ID is known. If
				// there's no current request, the handler isn't a Page, or the lookup finds
				// nothing, this returns null and tries again on the next call.
				if (treeViewPlus == null && !string.IsNullOrEmpty(treeViewUniqueID))
				{
					if (HttpContext.Current != null && HttpContext.Current.CurrentHandler != null)
					{
						treeViewPlus = Utility.FindControl(treeViewUniqueID, HttpContext.Current.CurrentHandler as Page) as TreeViewPlus;
					}
				}
				return treeViewPlus;
			}
		}
		public ITreeViewPlusNodeContainer Parent
		{
			get
			{
				// The resolved parent is cached; if the tree can't be resolved yet, null is
				// returned and the lookup runs again next time.
				if (parent == null)
				{
					if (isParentNodeTreeViewPlus)
					{
						parent = TreeViewPlus;
					}
					else
					{
						parent = parentNode;
					}
				}
				return parent;
			}
		}
		public virtual string NodeID
		{
			get
			{
				// Assigns the ID on first use from a per-session counter. The first node in a
				// session gets tvn1 and stores 2; the next reads 2, stores 3 and becomes tvn3. If
				// there is no HTTP context or session, the exception is caught and a GUID with its
				// hyphens removed, 32 hex digits, is used instead.
				if (string.IsNullOrEmpty(nodeID))
				{
					try
					{
						int count;
						HttpSessionState currentSession = HttpContext.Current.Session;
						object nodeCounter = currentSession["tvpNodeCounter"];
						if (nodeCounter == null)
						{
							count = 1;
							currentSession["tvpNodeCounter"] = 2;
						}
						else
						{
							count = (int)currentSession["tvpNodeCounter"];
							currentSession["tvpNodeCounter"] = count = count + 1;
						}
						nodeID = string.Format("tvn{0}", count);
					}
					catch
					{
						nodeID = Guid.NewGuid().ToString().Replace("-", "");
					}
				}
				return nodeID;
			}
		}
		public string LegendExpandedImage
		{
			get 
			{
				// Each legend image falls back to the other, so setting only one uses it for both
				// states.
				if (string.IsNullOrEmpty(legendExpandedImage) && !string.IsNullOrEmpty(legendCollapsedImage))
					return legendCollapsedImage;
				else
					return legendExpandedImage;
			}
			set
			{
				legendExpandedImage = value;
			}
		}
		public string LegendCollapsedImage
		{
			get 
			{
				if (string.IsNullOrEmpty(legendCollapsedImage) && !string.IsNullOrEmpty(legendExpandedImage))
					return legendExpandedImage;
				else
					return legendCollapsedImage;
			}
			set 
			{
				legendCollapsedImage = value;
			}
		}
		public SerializableStringDictionary TextCellStyleAttributes
		{
			get
			{
				return textCellStyleAttributes;
			}
			set
			{
				textCellStyleAttributes = value;
			}
		}
		public SerializableStringDictionary TextCellAttributes
		{
			get
			{
				return textCellAttributes;
			}
			set
			{
				textCellAttributes = value;
			}
		}
		/// <summary>
		/// Read-only; callers add entries, and AddAttributesToRender writes them onto the node's
		/// outer div.
		/// </summary>
		public SerializableStringDictionary Attributes
		{
			get
			{
				return attributes;
			}
		}
		public SerializableStringDictionary StyleAttributes
		{
			get
			{
				return styleAttributes;
			}
		}
		public SerializableStringDictionary ChildContainerAttributes
		{
			get
			{
				return childContainerAttributes;
			}
		}
		public virtual Color BackColor
		{
			get
			{
				if (backColor == Color.Empty && TreeViewPlus != null)
					return TreeViewPlus.BackColor;
				else
					return backColor;
			}
			set
			{
				backColor = value;
			}
		}

		/// <summary>
		/// Pushes the tree reference and its unique ID down the whole subtree. Reading Nodes
		/// creates an empty child collection on any node that had none.
		/// </summary>
		protected internal void setTreeViewPlus(TreeViewPlus treeViewPlus)
		{
			this.treeViewPlus = treeViewPlus;
			if(treeViewPlus != null)
				treeViewUniqueID = treeViewPlus.UniqueID;
			else
				treeViewUniqueID = "";
			for (int i = 0; i < Nodes.Count; i++)
			{
				Nodes[i].setTreeViewPlus(treeViewPlus);
			}
		}
		/// <summary>
		/// For a parent that is neither null nor a node, meaning the tree, only the flag is set, so
		/// Parent resolves through TreeViewPlus after deserialization. The last call makes this
		/// node the parent of its own child collection.
		/// </summary>
		protected internal void setParent(ITreeViewPlusNodeContainer parent)
		{
			this.parent = parent;
			if (parent == null)
			{
				parentNode = null;
				isParentNodeTreeViewPlus = true;
			}
			else if (parent is TreeViewPlusNode)
			{
				parentNode = parent as TreeViewPlusNode;
				isParentNodeTreeViewPlus = false;
			}
			else
			{
				isParentNodeTreeViewPlus = true;
			}
			Nodes.setParent(this);
		}
		/// <summary>
		/// Reports whether any other node under the same parent has children. RenderNode and Offset
		/// use it to add a blank cell so that leaves line up with siblings that show an expand
		/// button. Siblings are told apart by NodeID, which gives each of them an ID.
		/// </summary>
		protected internal bool anySiblingHasChildren()
		{
			if (Parent == null)
				return false;
			else if (Parent.Nodes == null)
				return false;
			else
			{
				TreeViewPlusNodeCollection siblings = Parent.Nodes;
				for (int i = 0; i < siblings.Count; i++)
				{
					if (siblings[i].NodeID != NodeID)
					{
						if (siblings[i].Nodes != null && siblings[i].Nodes.Count > 0)
							return true;
					}
				}
				return false;
			}
		}
		protected internal string ChildrenContainerID
		{
			get
			{
				// Both element IDs are built from NodeID, so they are unique whenever NodeID is.
				return NodeID + "_childrenContainer";
			}
		}
		protected internal virtual string TextCellID
		{
			get
			{
				return NodeID + "_textCell";
			}
		}
		protected internal virtual Color SelectedColor
		{
			get
			{
				if (TreeViewPlus != null)
					return TreeViewPlus.SelectedColor;
				else
					return Color.Empty;
			}
		}
		protected internal virtual Color HoverColor
		{
			get
			{
				if (TreeViewPlus != null)
					return TreeViewPlus.HoverColor;
				else
					return Color.Empty;
			}
		}
		protected internal bool ShowLegend
		{
			get
			{
				// Reads the raw fields: a legend shows when either image is set.
				return !string.IsNullOrEmpty(legendExpandedImage) || !string.IsNullOrEmpty(legendCollapsedImage);
			}
		}
		public virtual bool AreChildrenValid()
		{
			return childrenValid;
		}
		/// <summary>
		/// Clears the flag through the whole subtree, so the next Render under RenderOnDemand
		/// writes the children of every expanded descendant again.
		/// </summary>
		public virtual void InvalidateChildNodes()
		{
			childrenValid = false;
			for (int i = 0; i < Nodes.Count; i++)
			{
				Nodes[i].InvalidateChildNodes();
			}
		}
		/// <summary>
		/// Attributes go onto the writer before the outer div opens, because HtmlTextWriter applies
		/// pending attributes to the next begin tag. The children container is always written, even
		/// when empty. Under RenderOnDemand, children are written only while expanded and not yet
		/// valid, so a collapsed node emits an empty container. This method needs the node to be
		/// attached to a tree.
		/// </summary>
		public virtual void Render(HtmlTextWriter writer)
		{
			AddAttributesToRender(writer);
			RenderBeginTag(writer);
			if (!HideNodeShowChildren)
				RenderNode(writer);
			RenderBeginChildrenContainer(writer);
			if (TreeViewPlus.RenderOnDemand)
			{
				if (Expanded && !childrenValid)
				{
					RenderPaging(writer);
					RenderChildren(writer);
					childrenValid = true;
				}
			}
			else
			{
				RenderPaging(writer);
				RenderChildren(writer);
				childrenValid = true;
			}
			RenderEndChildrenContainer(writer);
			RenderEndTag(writer);
		}
		/// <summary>
		/// Pending attributes are consumed by the outer div that RenderBeginTag opens next.
		/// </summary>
		protected virtual void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, NodeID);
			IDictionaryEnumerator e = Attributes.GetEnumerator() as IDictionaryEnumerator;
			while (e.MoveNext())
				writer.AddAttribute(e.Key.ToString(), e.Value.ToString());
			e = StyleAttributes.GetEnumerator() as IDictionaryEnumerator;
			while (e.MoveNext())
				writer.AddStyleAttribute(e.Key.ToString(), e.Value.ToString());
		}
		protected virtual void RenderBeginTag(HtmlTextWriter writer)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
		}
		protected virtual void RenderEndTag(HtmlTextWriter writer)
		{
			writer.RenderEndTag();
		}
		/// <summary>
		/// Writes a one-row table: StartingPosition empty indent cells, then the optional expand or
		/// spacer, clear, checkbox and legend cells, then the text cells. Children are indented by
		/// this node's Offset, the count of the cells written before the text.
		/// </summary>
		protected virtual void RenderNode(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// ident with offset cells
			for (int i = 0; i < StartingPosition; i++)
			{
				// The width and height are added after the td has opened, so they size the inner
				// div rather than the td.
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, TreeViewPlus.OffsetWidth.ToString() + "px");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			if (!NonInteractive)
			{
				// expand/collapse button
				if (Nodes != null && Nodes.Count > 0 || AlwaysShowExpandCollapseButton)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					Image stateImage = null;
					stateImage = new Image();
					stateImage.AlternateText = Resources.ManagerResources.AltExpandImage;
					if (Expanded)
						stateImage.ImageUrl = TreeViewPlus.ExpandedImage;
					else if (!Expanded)
						stateImage.ImageUrl = TreeViewPlus.CollapsedImage;
					// These are added after the td opened, so they are still pending when the
					// image writes its own tag.
					writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
					string stateOnMouseDown = string.Format("$find('{0}')._toggleNodeState('{1}');", TreeViewPlus.ClientID, NodeID);
					writer.AddAttribute("onmousedown", stateOnMouseDown);
					writer.AddAttribute(HtmlTextWriterAttribute.Id, NodeID + "_StateButton");
					stateImage.RenderControl(writer);
					writer.RenderEndTag();
				}
				else if (anySiblingHasChildren())
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, TreeViewPlus.OffsetWidth.ToString() + "px");
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				// clear button
				if (ShowClearButton)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					Image clearImage = null;
					clearImage = new Image();
					clearImage.ImageUrl = TreeViewPlus.ClearImage;
					clearImage.AlternateText = Resources.ManagerResources.AltClearButton;
					writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
					// The arguments are in reverse order, but the placeholders still put the
					// tree's client ID in $find and the NodeID in the call.
					string clearOnMouseDown = string.Format("$find('{1}')._clearNode('{0}');", NodeID, TreeViewPlus.ClientID);
					writer.AddAttribute("onmousedown", clearOnMouseDown);
					clearImage.RenderControl(writer);
					writer.RenderEndTag();
				}
				// checkbox
				if (ShowCheckBox)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					CheckBox checkBox = null;
					checkBox = new CheckBox();
					checkBox.Checked = Checked;
					string onclick = string.Format("$find('{0}')._nodeChecked('{1}');", TreeViewPlus.ClientID, NodeID);
					writer.AddAttribute("onclick", onclick);
					writer.AddAttribute(HtmlTextWriterAttribute.Id, NodeID + "_CheckBox");
					checkBox.RenderControl(writer);
					writer.RenderEndTag();
				}
			}
			// legend
			if (ShowLegend)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				if (!NonInteractive)
				{
					// A CustomLegendOnClick replaces the default legend script entirely.
					string onclick = CustomLegendOnClick;
					if (string.IsNullOrEmpty(onclick))
						onclick = string.Format("$find('{0}')._nodeLegendClicked('{1}');", TreeViewPlus.ClientID, NodeID);
					writer.AddAttribute("onclick", onclick);
				}
				// The legend getters fall back to each other, so the image is always one of the
				// two set images.
				writer.AddAttribute(HtmlTextWriterAttribute.Src, Expanded ? LegendExpandedImage : LegendCollapsedImage);
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, Text == "" ? Resources.ManagerResources.AltLegend : Text);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			// before node text
			RenderPreTextCell(writer);
			// node text
			RenderTextCell(writer);
			//after node text
			RenderPostTextCell(writer);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		protected virtual void RenderPreTextCell(HtmlTextWriter writer)
		{ }
		/// <summary>
		/// Every attribute here is added before the td opens, so it lands on the td in all
		/// branches; Link then adds Href after the td so that it goes on the anchor. A blank or
		/// null text gets 40px of right padding so the cell still has width.
		/// </summary>
		protected virtual void RenderTextCell(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, TextCellID);
			if(!AllowTextWrap)
				writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
			if (!string.IsNullOrEmpty(ToolTip))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			}
			IDictionaryEnumerator e;
			if (TextCellStyleAttributes != null)
			{
				e = TextCellStyleAttributes.GetEnumerator() as IDictionaryEnumerator;
				while (e.MoveNext())
				{
					writer.AddStyleAttribute(e.Key.ToString(), e.Value.ToString());
				}
			}
			if (TextCellAttributes != null)
			{
				e = TextCellAttributes.GetEnumerator() as IDictionaryEnumerator;
				while (e.MoveNext())
				{
					writer.AddAttribute(e.Key.ToString(), e.Value.ToString());
				}
			}
			if (this == TreeViewPlus.SelectedNode && SelectedColor != Color.Empty)
			{
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(SelectedColor));
			}
			if (text == null || text.Trim().Length == 0)
				writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "40px");
			writer.AddAttribute("onmouseover", TreeViewPlus.GetNodeOnMouseOver() + "return false;");
			// A node counts as selected for the mouse-out script only when its behavior is
			// Selectable and it is the tree's SelectedNode.
			bool selected = (ClickBehavior == TreeViewPlusNodeClickBehavior.Selectable && this == TreeViewPlus.SelectedNode);
			writer.AddAttribute("onmouseout", TreeViewPlus.GetNodeOnMouseOut(selected) + "return false;");
			if (ClickBehavior == TreeViewPlusNodeClickBehavior.Selectable)
			{
				// When clicked, the script paints the selection color at once, replaces onmouseout
				// with the selected variant so moving away keeps the highlight, and notifies the
				// tree. The doubled braces are literal braces for string.Format.
				string onclick = string.Format(
				"this.style.backgroundColor='{0}';\r\nthis.onmouseout=function(){{{1}}};\r\n$find('{2}')._nodeClicked('{3}');\r\nreturn false;",
				ColorTranslator.ToHtml(SelectedColor),
				TreeViewPlus.GetNodeOnMouseOut(true),
				TreeViewPlus.ClientID,
				NodeID);
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onclick);

				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine(text);
				writer.RenderEndTag();
			}
			else if (ClickBehavior == TreeViewPlusNodeClickBehavior.Link)
			{
				// In Link mode the script goes in the href, so a CustomOnClick is used verbatim as
				// the link target.
				string onclick = CustomOnClick;
				if (string.IsNullOrEmpty(onclick))
				{
					onclick = string.Format("javascript:$find('{0}')._nodeClicked('{1}');", TreeViewPlus.ClientID, NodeID);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.AddAttribute(HtmlTextWriterAttribute.Href, onclick);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteLine(text);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			else if (ClickBehavior == TreeViewPlusNodeClickBehavior.Click)
			{
				// A CustomOnClick replaces the default _nodeClicked call rather than running
				// alongside it.
				if (!string.IsNullOrEmpty(CustomOnClick))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, CustomOnClick);
				}
				else
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format("$find('{0}')._nodeClicked('{1}');return false;", TreeViewPlus.ClientID, NodeID));
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine(text);
				writer.RenderEndTag();
			}
			else if (ClickBehavior == TreeViewPlusNodeClickBehavior.None)
			{
				// There is no default handler in this mode; only a CustomOnClick makes the text
				// react to clicks.
				if (!string.IsNullOrEmpty(CustomOnClick))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, CustomOnClick);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine(text);
				writer.RenderEndTag();
			}
			else if (ClickBehavior == TreeViewPlusNodeClickBehavior.ExpandCollapse)
			{
				writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
				// The second argument, true, tells the client toggle that the text was clicked
				// rather than the state button, whose script passes only the node ID.
				string onclick = string.Format("$find('{0}')._toggleNodeState('{1}',true);", TreeViewPlus.ClientID, NodeID);
				writer.AddAttribute("onclick", onclick);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteLine(text);
				writer.RenderEndTag();
			}
		}
		protected virtual void RenderPostTextCell(HtmlTextWriter writer)
		{ }
		/// <summary>
		/// A collapsed node's container is still written, hidden with display:none, so that
		/// expanding it on the client has an element to show or fill.
		/// </summary>
		protected virtual void RenderBeginChildrenContainer(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ChildrenContainerID);
			IDictionaryEnumerator e = ChildContainerAttributes.GetEnumerator() as IDictionaryEnumerator;
			while (e.MoveNext())
				writer.AddAttribute(e.Key.ToString(), e.Value.ToString());
			if (!Expanded)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
		}
		/// <summary>
		/// Writes a pager only when there is more than one page. The format string gets the
		/// one-based first and last item numbers, the child count, the page number and the page
		/// count: 23 children, PageSize 10, page 3 give 21, 23, 23, 3, 3. The previous link is left
		/// out on page 1 and the next link on the last page.
		/// </summary>
		protected virtual void RenderPaging(HtmlTextWriter writer)
		{
			int pageBegin = StartRecord + 1;
			int pageEnd = EndRecord + 1;
			int numberOfPages = NumberOfPages;
			if (numberOfPages > 1)
			{
				string previous = "<";
				string next = ">";
				string pagingText = string.Format(PagingTextFormatString, pageBegin, pageEnd, Nodes.Count, PageNumber, NumberOfPages);
				string nextScript = string.Format(@"javascript:$find('{0}')._nextPage('{1}');", TreeViewPlus.ClientID, NodeID);
				string previousScript = string.Format(@"javascript:$find('{0}')._previousPage('{1}');", TreeViewPlus.ClientID, NodeID);
				writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
				writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				int position;
				// The pager is indented to the children's column: StartingPosition plus Offset is
				// what a child's StartingPosition works out to, and when this node is hidden its
				// children inherit its StartingPosition unchanged.
				if (!HideNodeShowChildren)
					position = StartingPosition + Offset;
				else
					position = StartingPosition;
				// ident with offset cells
				for (int i = 0; i < position; i++)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, TreeViewPlus.OffsetWidth.ToString() + "px");
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
					writer.RenderBeginTag(HtmlTextWriterTag.Div);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				if (PageNumber != 1)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Id, NodeID + "_PreviousPage");
					writer.AddAttribute(HtmlTextWriterAttribute.Href, previousScript);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(previous);
					writer.RenderEndTag();
				}
				writer.Write(pagingText);
				if (PageNumber != NumberOfPages)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Id, NodeID + "_NextPage");
					writer.AddAttribute(HtmlTextWriterAttribute.Href, nextScript);
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(next);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
		}
		/// <summary>
		/// Renders only the current page's slice of the children, or all of them when PageSize is
		/// below 1.
		/// </summary>
		protected virtual void RenderChildren(HtmlTextWriter writer)
		{
			int start = StartRecord;
			int end = EndRecord;
			for (int i = start; i <= end; i++)
			{
				Nodes[i].Render(writer);
			}
		}
		protected virtual void RenderEndChildrenContainer(HtmlTextWriter writer)
		{
			writer.RenderEndTag();
		}
		/// <summary>
		/// Marks the subtree invalid so Render writes the children again, renders the node to a
		/// string, and queues the HTML as a callback result keyed by NodeID, with the node's Depth
		/// as its priority.
		/// </summary>
		public void Refresh()
		{
			// invalidate children
			InvalidateChildNodes();
			// write node
			StringWriter stringWriter = new StringWriter();
			HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
			Render(htmlWriter);
			string html = stringWriter.ToString();
			stringWriter.Close();
			// queue up refresh
			CallbackResult result = new CallbackResult("TreeViewPlusNode", NodeID, "content", new object[] { html });
			result.Priority = Depth;
			TreeViewPlus.CallbackResults.Add(result);
		}
		/// <summary>
		/// Expands every ancestor node up to the tree, but not this node itself; nothing is
		/// re-rendered here.
		/// </summary>
		public void EnsureVisible()
		{
			TreeViewPlusNode parent = Parent as TreeViewPlusNode;
			while (parent != null)
			{
				parent.Expanded = true;
				parent = parent.Parent as TreeViewPlusNode;
			}
		}
		public string Value
		{
			get
			{
				// A null or empty value falls back to the text, so a node built with text alone
				// still has a Value.
				if (string.IsNullOrEmpty(value))
					return text;
				else
					return value;
			}
			set
			{
				this.value = value;
			}
		}
		public string ValuePath
		{
			get
			{
				// Joins ancestor values with the tree's separator: a node "B" under "A" under the
				// tree gives "A/B" when the separator is '/'. Nodes directly under the tree return
				// just their own Value.
				if (Parent == null || Parent is TreeViewPlus)
				{
					return Value;
				}
				else
				{
					return Parent.ValuePath + TreeViewPlus.ValuePathSeparator.ToString() + Value;
				}
			}
		}
		public TreeViewPlusNodeCollection Nodes
		{
			get
			{
				// Created on first access and wired to this node and its tree; the setter wires
				// only the parent.
				if (nodes == null)
				{
					nodes = new TreeViewPlusNodeCollection();
					nodes.setParent(this);
					nodes.setTreeViewPlus(TreeViewPlus);
				}
				return nodes;
			}
			set
			{
				nodes = value;
				nodes.setParent(this);
			}
		}
		public int Depth
		{
			get
			{
				// Recurses up through the parents; it needs Parent to resolve, so it fails on a
				// detached node.
				return Parent.Depth + 1;
			}
		}
		public int Offset
		{
			get
			{
				// Counts the leading cells before the text: one for an expand button or a
				// sibling-alignment spacer, and, when interactive, one each for the clear button,
				// checkbox and legend. A node with children, a checkbox and a legend gives 3.
				int offset = 0;
				if (Nodes != null && Nodes.Count > 0)
					offset++;
				else if (anySiblingHasChildren())
					offset++;
				if (!NonInteractive)
				{
					if (ShowClearButton)
						offset++;
					if (ShowCheckBox)
						offset++;
					if (ShowLegend)
						offset++;
				}
				return offset;
			}
		}
		public int StartingPosition
		{
			get
			{
				// A child starts after its parent's indent and leading cells: a parent at position
				// 2 with Offset 3 puts its children at 5. When the parent hides itself, its
				// children take its position, 2, unchanged.
				if (Parent is TreeViewPlusNode && ((TreeViewPlusNode)Parent).HideNodeShowChildren)
				{
					return Parent.StartingPosition;
				}
				else
				{
					return Parent.StartingPosition + Parent.Offset;
				}
			}
		}
		/// <summary>
		/// Does nothing for a node whose parent can't be resolved.
		/// </summary>
		public void Remove()
		{
			if (Parent != null)
				Parent.Nodes.Remove(this);
		}

		#region ICloneable Members
		public virtual object Clone()
		{
			return Clone(true);
		}
		public virtual TreeViewPlusNode Clone(bool cloneChildNodes)
		{
			// MemberwiseClone copies references, so the attribute dictionaries and Data stay
			// shared with the original. nodes is nulled before setParent because setParent calls
			// Nodes.setParent(this); without it, the original's child collection would be
			// re-parented to the clone. Clearing the tree also clears the stored unique ID, so the
			// clone doesn't find the original's tree again, and nodeID is reset so it draws a new
			// ID. Children are cloned deeply through Clone().
			TreeViewPlusNode clone = MemberwiseClone() as TreeViewPlusNode;
			clone.nodes = null;
			clone.setParent(null);
			clone.setTreeViewPlus(null);
			clone.nodeID = null;
			if (cloneChildNodes)
			{
				for (int i = 0; i < Nodes.Count; i++)
				{
					clone.Nodes.Add(Nodes[i].Clone() as TreeViewPlusNode);
				}
			}
			return clone;
		}
		#endregion
	}

	/// <summary>
	/// StringDictionary stores keys in lowercase, so keys read back from Keys and written to XML
	/// are lowercase whatever case they were added in.
	/// </summary>
	[Serializable]
	public class SerializableStringDictionary : StringDictionary, IXmlSerializable
	{
		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			// A null schema is what IXmlSerializable allows when no schema is provided.
			return null;
		}
		public void ReadXml(XmlReader reader)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(StringDictionaryEntry) });
			// Moves past the wrapper element so the serializer starts on the entry list. Entries
			// are appended to whatever is already in the dictionary, and StringDictionary.Add
			// throws on a key that is already present.
			reader.Read();
			ArrayList entries = serializer.Deserialize(reader) as ArrayList;
			if (entries == null)
				return;
			foreach (StringDictionaryEntry entry in entries)
			{
				Add(entry.Key, entry.Value);
			}
		}
		public void WriteXml(XmlWriter writer)
		{
			// The entry type is passed as an extra type so the serializer can write the
			// ArrayList's untyped elements.
			XmlSerializer serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(StringDictionaryEntry) });
			ArrayList entries = new ArrayList();
			foreach (string key in Keys)
			{
				entries.Add(new StringDictionaryEntry(key, this[key]));
			}
			serializer.Serialize(writer, entries);
		}
		#endregion
		/// <summary>
		/// XmlSerializer needs the public parameterless constructor and public read/write
		/// properties to rebuild each entry.
		/// </summary>
		[Serializable]
		public class StringDictionaryEntry
		{
			private string key;
			private string val;

			public StringDictionaryEntry() { }
			public StringDictionaryEntry(string key, string value)
			{
				Key = key;
				Value = value;
			}
			public string Key
			{
				get
				{
					return key;
				}
				set
				{
					key = value;
				}
			}
			public string Value
			{
				get
				{
					return val;
				}
				set
				{
					val = value;
				}
			}
		}
	}
}
