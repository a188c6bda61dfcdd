/*
 * Implements a server-side web tree control that draws nested nodes as HTML and keeps them in sync
 * with a client script object through AJAX callbacks. Settings and the node collection live in the
 * inherited StateManager under string keys, and most getters return a default when the key is
 * absent. OnInit restores the selected node and links the collection back to this control, OnLoad
 * resolves the default image URLs, and Render expands nodes to ExpandDepth on the first request
 * before writing the markup and the client start-up script. Later client actions arrive in
 * GetCallbackResult, which finds the target node by its ID, changes it, raises the matching event
 * and returns the queued callback results. BindToDataSet can fill the tree from a DataSet.
 */
using System;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Collections.Generic;
using Res = Resources;

using ESRI.ArcGIS.ADF.Web.Display.Graphics;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  #region documentation
  /// <summary>
  /// TreeViewPlus is a tree control whose nodes can be expanded, collapsed, checked, cleared, selected and paged
  /// through client callbacks. It can be populated from a DataSet.
  /// </summary>
  #endregion
  [ToolboxData("<{0}:TreeViewPlus runat=\"server\" Width=\"200px\" Height=\"200px\" BackColor=\"#ffffff\" Font-Names=\"Verdana\" Font-Size=\"8pt\" ForeColor=\"#000000\"> </{0}:TreeViewPlus>")]
  public class TreeViewPlus : CompositeControl, ITreeViewPlusNodeContainer
  {
    #region members
    /// <summary>
    /// Hidden field created in CreateChildControls and written at the end of RenderContents; it has
    /// no value of its own.
    /// </summary>
    private System.Web.UI.WebControls.HiddenField hfSelectedNode = null;
    /// <summary>
    /// Default image URLs; they stay empty until OnLoad resolves them, so the image getters return
    /// empty strings before then.
    /// </summary>
    private string _minusImage = "";
    private string _plusImage = "";
    private string _grayXImage = "";
    /// <summary>
    /// Backing delegates for the events below; each On* method invokes one only when it is
    /// non-null.
    /// </summary>
    private TreeViewPlusNodeExpandedEventHandler onNodeExpand;
    private TreeViewPlusNodeCollapsedEventHandler onNodeCollapse;
    private TreeViewPlusNodeSelectedEventHandler onNodeSelect;
    private TreeViewPlusNodeClickedEventHandler onNodeClick;
    private TreeViewPlusNodeLegendClickedEventHandler onNodeLegendClick;
    private TreeViewPlusNodeClearedEventHandler onNodeClear;
    private TreeViewPlusNodeCheckedEventHandler onNodeCheck;
    private TreeViewPlusNodePageChangedEventHandler onNodePageChange;
    /// <summary>
    /// These three are internal rather than private, so other code in the assembly can reach them
    /// directly.
    /// </summary>
    internal TreeViewPlusNodeRemovingEventHandler onNodeRemoving;
    internal TreeViewPlusNodeRemovedEventHandler onNodeRemoved;
    internal TreeViewPlusNodeAddedEventHandler onNodeAdded;
    /// <summary>
    /// Live reference to the selected node; the SelectedNode setter mirrors its NodeID into
    /// StateManager under "selNodeId" so OnInit can find it again.
    /// </summary>
    private TreeViewPlusNode selectedNode = null;    // The node selected
    /// <summary>
    /// Cached row template, set only while BindToDataSet fills one table and cleared afterwards, so
    /// GetDataRowHtmlTable does not rebuild it for every row.
    /// </summary>
    internal string contentsTemplate = null;
    /// <summary>
    /// Kept in a plain field rather than StateManager, unlike the other settings.
    /// </summary>
    private string value = null;
    #endregion

    #region constructor
    /// <summary>TreeViewPlus control constructor creates the internal nodes collection</summary>
    /// <since>9.2</since>
    public TreeViewPlus()
    {
      // The collection is created only when StateManager does not already hold one under "nodes".
      if (Nodes == null)
        Nodes = new TreeViewPlusNodeCollection();
    }
    #endregion

    #region ExpandDepth

    /// <since>9.2</since>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(0)]
    public int ExpandDepth
    {
      get
      {
        // An unset key returns 0, which leaves automatic expansion off.
        object o = this.StateManager.GetProperty("expandDepth");
        if (o == null)
          return 0;
        else
          return (int)o;
      }
      set { this.StateManager.SetProperty("expandDepth", value); }
    }
    #endregion

    #region SelectedNode
    [System.ComponentModel.Browsable(false)]
    public TreeViewPlusNode SelectedNode
    {
      get { return selectedNode; }
      set 
      { 
        // The field and the stored ID change together, so the selection can be found again by ID
        // after the control is rebuilt.
        selectedNode = value;
        if (value != null)
        {
            this.StateManager.SetProperty("selNodeId", value.NodeID);
        }
        else
        {
            // Clearing the selection removes the key, so OnInit on the next request has nothing to
            // look up.
            this.StateManager.Remove("selNodeId");
        }
      }
    }
    #endregion

    #region SelectedColor
    /// <summary>
    /// Set and get the SelectedColor - the color of the selcted node
    /// </summary>
    /// <since>9.2</since>
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [DefaultValue(typeof(Color), "LightGray")]
    [TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
    public Color SelectedColor
    {
      get
      {
        // Falls back to LightGray when no colour is stored. GetNodeOnMouseOut and BindToDataSet's
        // row templates read this value.
        object val = this.StateManager.GetProperty("selColor");
        return (val == null ? System.Drawing.Color.LightGray : (Color)val);
      }

      set { this.StateManager.SetProperty("selColor", value); }
    }
    #endregion

    #region HoverColor
    /// <summary>
    /// Set and get the color that equals to the background color of the node whose mouse pointer hover over it.
    /// </summary>
    /// <since>9.2</since>
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [DefaultValue(typeof(Color), "Gainsboro")]
    [TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
    public virtual Color HoverColor
    {
      get
      {
        // Falls back to Gainsboro. GetNodeOnMouseOver writes this colour into the inline
        // mouse-over script.
        object val = this.StateManager.GetProperty("hovColor");
        return (val == null ? System.Drawing.Color.Gainsboro : (Color)val);
      }

      set { this.StateManager.SetProperty("hovColor", value); }
    }
    #endregion

    #region pageSize
    /// <summary>
    /// Gets and sets the number of rows per page, 0 means no paging
    /// </summary>
    /// <since>9.2</since>
    [System.ComponentModel.NotifyParentProperty(true)]
    [DefaultValue(0)]
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    public virtual int PageSize
    {
      get
      {
        // A missing value reads as 0, which the summary defines as no paging.
        object val = this.StateManager.GetProperty("pageSize");
        return (val == null ? 0 : (int)val);
      }

      set
      {
        this.StateManager.SetProperty("pageSize", value);
      }
    }

    /// <summary>
    /// Gets or sets a format string that is applied to the paging text.
    /// </summary>
    /// <remarks>Initial value is "Records {0} - {1} of {2}". {0} is replaced with the number of the first record on the page.
    /// {1} is replaced with the number of the last record on the page. {2} is replaced by the total number of records</remarks>
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public string PagingTextFormatString
    {
      get
      {
          object val = this.StateManager.GetProperty("pagingTextFormatString");
          // Example: with the default format, a page showing records 11 to 20 of 45 reads "Records
          // 11 - 20 of 45".
          return (val == null ? "Records {0} - {1} of {2}" : (string)val);
      }

      set { this.StateManager.SetProperty("pagingTextFormatString", value); }
    }
    #endregion


    #region OffsetWidth
    /// <summary>
    /// Gets and sets the pixel width to indent each level of the node tree.
    /// </summary>
    /// <since>9.2</since>
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [DefaultValue(20)]
    [System.ComponentModel.NotifyParentProperty(true)]
    public int OffsetWidth
    {
      get
      {
        // Default indent is 20 pixels per level.
        object val = this.StateManager.GetProperty("offsetWidth");
        return (val == null ? 20 : (int)val);
      }

      set { this.StateManager.SetProperty("offsetWidth", value); }
    }
    #endregion

    #region ValuePathSeparator
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [DefaultValue('/')]    
    public char ValuePathSeparator
    {
        get
        {
            // Unlike the other getters, this one stores the default '/' back into StateManager the
            // first time it is read, so later reads find the value stored.
            object val = this.StateManager.GetProperty("vps");
            if (val == null)
            {
                val = '/';
                this.StateManager.SetProperty("vps", val);
            }
            return (char)val;
        }
        set { this.StateManager.SetProperty("vps", value); }
    }
    #endregion

    #region DataSources
    /// <summary>Array list of all data source names</summary>
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    private System.Collections.ArrayList DataSources
    {
      get
      {
        // Creates an empty list on first access and stores it, so callers always get a list that
        // is kept in StateManager.
        object obj = this.StateManager.GetProperty("dataSources") as ArrayList;
        if (obj == null)
        {
          obj = new ArrayList();
          this.StateManager.SetProperty("dataSources", obj);
          return obj as ArrayList;
        }
        else
        {
          return obj as ArrayList;
        }
      }
    }
    #endregion

    #region ClearImage
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [NotifyParentProperty(true)]
    [Browsable(true)]
    public string ClearImage
    {
      get
      {
        // An unset value, or one equal to the resource NoneItem text, falls back to the built-in
        // grey X image. The same rule applies to ExpandedImage and CollapsedImage.
        string o = this.StateManager.GetProperty("clearImage") as string;
        return (o == null || o == Res.ManagerResources.NoneItem) ? _grayXImage : o;
      }

      set { this.StateManager.SetProperty("clearImage", value); }
    }
    #endregion

    #region ExpandedImage
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [NotifyParentProperty(true)]
    [Browsable(true)]
    public string ExpandedImage
    {
      get
      {
        string o = this.StateManager.GetProperty("expandedImage") as string;
        // Falls back to the built-in minus image.
        return (o == null || o == Res.ManagerResources.NoneItem) ? _minusImage : o;
      }

      set { this.StateManager.SetProperty("expandedImage", value); }
    }
    #endregion

    #region CollapsedImage


    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [NotifyParentProperty(true)]
    [Browsable(true)]
    public string CollapsedImage
    {
      get
      {
        // Falls back to the built-in plus image.
        string o = this.StateManager.GetProperty("collapsedImage") as string;
        return (o == null || o == Res.ManagerResources.NoneItem) ? _plusImage : o;
      }

      set { this.StateManager.SetProperty("collapsedImage", value); }
    }
    #endregion

    #region ShowClearAllButton
    /// <summary>Show/hide clear all option for the TreeViewPlus</summary>
    /// <since>9.3</since>
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.DefaultValue(false)]
    public bool ShowClearAllButton
    {
      get
      {
        // A missing key reads as false, which leaves the clear-all link hidden.
        object o = this.StateManager.GetProperty("clearAllButton");
        return o != null && ((bool)o);
      }
      set { this.StateManager.SetProperty("clearAllButton", value); }
    }
    #endregion

    #region RenderOnDemand
    /// <summary>Render sub nodes on demand</summary>
    /// <since>9.2</since>
    [Browsable(true)]
    [System.Web.UI.PersistenceMode(PersistenceMode.Attribute)]
    [DefaultValue(false)]
    public virtual bool RenderOnDemand
    {
      get
      {
        // When true, an "expanded" callback refreshes a node whose children are not valid, so
        // children can be drawn on demand.
        object o = this.StateManager.GetProperty("renderOnDemand");
        return o != null && ((bool)o);
      }
      set { this.StateManager.SetProperty("renderOnDemand", value); }
    }
    #endregion

    #region NonInteractive
    /// <since>9.2</since>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool NonInteractive
    {
      get
      {
        object o = this.StateManager.GetProperty("nonInteractive");
        return o != null && ((bool)o);
      }
      set { this.StateManager.SetProperty("nonInteractive", value); }
    }
    #endregion

    #region child controls
    /// <since>9.2</since>
    protected override void CreateChildControls()
    {
      // Clearing first keeps exactly one hidden field, even if child controls are built again.
      this.Controls.Clear();
      hfSelectedNode = new System.Web.UI.WebControls.HiddenField();
      hfSelectedNode.ID = "hfSelectedNode";
      this.Controls.Add(hfSelectedNode);
    }
    #endregion

    #region OnInit
    /// <since>9.2</since>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Restores the selection saved by the SelectedNode setter on an earlier request.
      string nodeId = this.StateManager.GetProperty("selNodeId") as string;
      if (!string.IsNullOrEmpty(nodeId))
      {
          selectedNode = this.Nodes.FindByNodeID(nodeId);
          // The node may have been removed since the ID was saved. Assigning through the property
          // instead of the field also removes the stale "selNodeId" key.
          if (selectedNode == null)
          {
              SelectedNode = null;
          }
      }
      // Links the collection back to this control as parent and owning tree; OnUnload removes
      // these links at the end of the request.
      Nodes.setParent(this);
      Nodes.setTreeViewPlus(this);
    }
    #endregion

    #region OnLoad & OnUnload
    /// <since>9.2</since>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Resolving here needs this.Page, which the constructor cannot use; the results back the
      // image getters' defaults.
      _minusImage = this.Page.ResolveClientUrl("~/Framework/images/ServicesBrowser/minus.gif");
      _plusImage = this.Page.ResolveClientUrl("~/Framework/images/ServicesBrowser/plus.gif");
      _grayXImage = this.Page.ResolveClientUrl("~/Framework/images/ServicesBrowser/gray_x_button.gif");
    }

    /// <since>9.2</since>
    protected override void OnUnload(EventArgs e)
    {
      // Removes the back references set in OnInit before the base unload runs.
      Nodes.setParent(null);
      Nodes.setTreeViewPlus(null);
      base.OnUnload(e);
    }
    #endregion

    #region GetScriptReferences
    /// <since>9.2</since>
    public override IEnumerable<ScriptReference> GetScriptReferences()
    {
      // Adds the client script file that defines the browser-side TreeViewPlus type to the
      // references from the base class.
      List<ScriptReference> list = base.GetScriptReferences() as List<ScriptReference>;
      list.Add(new ScriptReference(this.Page.ResolveUrl("~/Framework/javascript/ESRI.ArcGIS.Manager.UI.TreeViewPlus.js")));
      return list;
    }
    #endregion

    #region TagKey
    /// <since>9.2</since>
    protected override HtmlTextWriterTag TagKey
    {
      // The control's outer element is a div.
      get { return HtmlTextWriterTag.Div; }
    }
    #endregion

    #region Render
    /// <since>9.2</since>
    protected override void Render(HtmlTextWriter writer)
    {
      // At design time the base render runs, and RenderContents writes only a placeholder caption.
      if (this.DesignMode)
      {
        base.Render(writer);
      }
      else
      {
        // Child nodes are marked invalid before rendering; the node code decides what that means.
        Nodes.InvalidateChildNodes();
        // Automatic expansion runs only on the first request. After that, expand state comes from
        // "expanded" callbacks and is not overwritten.
        if (!this.Page.IsPostBack && this.ExpandDepth > 0 && Nodes != null && Nodes.Count > 0)
        {
            this.setExpandDepthVisibility(Nodes,this.ExpandDepth);
        }
        // Writes the outer div and RenderContents, then registers the client object that binds to
        // that div.
        base.Render(writer);
        this.RenderAjaxControl();
      }
    }

    /// <since>9.2</since>
    protected internal void setExpandDepthVisibility(TreeViewPlusNodeCollection nodes,int expandDepth)
    {
        // Visits each top-level node; the recursion goes through the node overload below.
        for (int i = 0; i < nodes.Count; i++)
        {
            this.setExpandDepthVisibility(nodes[i],expandDepth);
        }
    }

    /// <since>9.2</since>
    protected internal void setExpandDepthVisibility(TreeViewPlusNode node, int expandDepth)
    {
        // Example: with ExpandDepth 1, a node whose Depth is at most 2 expands its parent node and
        // its own children are visited. A node deeper than the limit stops the recursion for its
        // whole subtree. Top-level nodes have the tree itself as parent, so they expand nothing
        // themselves.
        if (node.Depth <= expandDepth + 1)
        {
            if (node.Parent is TreeViewPlusNode)
            {
                ((TreeViewPlusNode)node.Parent).Expanded = true;
            }
            // Goes down one level; the depth test above ends the recursion.
            this.setExpandDepthVisibility(node.Nodes,expandDepth);
        }
    }
    #endregion

    #region RenderContents
    /// <since>9.2</since>
    protected override void RenderContents(HtmlTextWriter writer)
    {
      #region if design mode
      if (this.DesignMode)
      {
        // Writes the resource caption in place of real nodes in the designer.
        writer.WriteLine(Res.ManagerResources.TreeViewPlus);
      }
      #endregion
      #region else if runtime mode
      else
      {
        // Ensures hfSelectedNode exists, because it is rendered at the end of this method.
        this.EnsureChildControls();
        // The clear-all bar is hidden unless the option is on and there are at least two top-level
        // nodes. With one node, that node's own clear button is enough.
        if (!this.ShowClearAllButton || Nodes == null || Nodes.Count < 2) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
        writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
        writer.AddStyleAttribute(HtmlTextWriterStyle.Top, "0px");
        writer.AddStyleAttribute("width", "100%");
        // This ID matches ClearAllLinkID, which the client object receives as clearAllId.
        writer.AddAttribute(HtmlTextWriterAttribute.Id, ClearAllLinkID);
        writer.RenderBeginTag(HtmlTextWriterTag.Div);
        // The link calls the client object's clearAllNodes, which sends the "clearAllNodes"
        // callback handled in GetCallbackResult.
        string href = string.Format("javascript:$find('{0}').clearAllNodes();", ClientID);
        writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
        writer.RenderBeginTag(HtmlTextWriterTag.A);
        writer.WriteLine(Res.ManagerResources.TreeViewPlusClearAll);
        writer.RenderEndTag(); // close clear all
        writer.RenderEndTag(); //close div around clear all link
        // Every node is drawn inside this container, whose ID is passed to the client as
        // contentDivId.
        writer.AddAttribute(HtmlTextWriterAttribute.Id, ContentDivID);
        writer.RenderBeginTag(HtmlTextWriterTag.Div); //begin depth
        // Render all child nodes
        if (Nodes != null)
        {
          for (int i = 0; i < Nodes.Count; i++)
          {
            // Each top-level node writes its own markup, including its descendants.
            Nodes[i].Render(writer);
          }
        }
        writer.RenderEndTag(); //end depth
        // Written last, after the content container is closed.
        hfSelectedNode.RenderControl(writer);
      }
      #endregion
    }
    #endregion

    #region CallbackProcessor
    /// <since>9.2</since>
    public override string GetCallbackResult()
    {
      // Parse the argument
      NameValueCollection parms = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
      // EventArg selects the action. nodeID names the target node and is resolved once for all
      // cases; an unknown ID leaves node null, and the node-specific cases then do nothing.
      string action = parms["EventArg"];
      string nodeID = parms["nodeID"];
      TreeViewPlusNode node = null;
      if (!string.IsNullOrEmpty(nodeID))
      {
        node = Nodes.FindByNodeID(nodeID);
      }     
      if (!string.IsNullOrEmpty(action))
      {
        // process the callback from the AJAX framework
        switch (action)
        {

          // Value carries the new expanded state as a boolean string such as "true" or "false".
          case "expanded":
            if (node != null)
            {
              bool expanded = Convert.ToBoolean(parms["Value"]);
              node.Expanded = expanded;
              // With on-demand rendering, a node being expanded whose children are not valid is
              // refreshed, so its children are sent to the client at that point.
              if (RenderOnDemand && node.Expanded)
              {
                // Refresh current node if it is invalidated
                bool valid = node.AreChildrenValid();
                if (!valid)
                  node.Refresh();
              }
              // Call event handler
              if (node.Expanded)
                OnNodeExpand(new TreeViewPlusNodeEventArgs(node));
              else if (!node.Expanded)
                OnNodeCollapse(new TreeViewPlusNodeEventArgs(node));

              // When the expansion came from a click on the node, a click event is raised after
              // the expand or collapse event.
              string nodeAction = parms["Action"];
              if (!string.IsNullOrEmpty(nodeAction) && nodeAction == "clicked")
              {
                OnNodeClick(new TreeViewPlusNodeEventArgs(node));
              }
            }
            break;
          case "checked":
            if (node != null)
            {
              // Stores the check state from the client before raising NodeChecked, so handlers see
              // the new value.
              bool check = Convert.ToBoolean(parms["Value"]);
              node.Checked = check;
              OnNodeCheck(new TreeViewPlusNodeEventArgs(node));
            }
            break;
          case "clearNode":
            if (node != null)
            {
              // The parent is saved before removal, so the remaining siblings can still be counted
              // afterwards.
              ITreeViewPlusNodeContainer parentNode = node.Parent;
              if (node.Parent.Nodes.Remove(node))
              {
                // Example: if siblings remain, or the parent is the tree itself, the client
                // removes just this node's element. If the last child of a TreeViewPlusNode was
                // cleared, the parent node is refreshed instead.
                bool removeOnClient = (parentNode.Nodes != null && parentNode.Nodes.Count > 0);
                removeOnClient = removeOnClient ? true : (parentNode.Nodes != null && !(parentNode is TreeViewPlusNode));
                if (!removeOnClient)
                {
                  TreeViewPlusNode parentNodeTreeViewPlusNode = node.Parent as TreeViewPlusNode;
                  parentNodeTreeViewPlusNode.Refresh();
                }
                else
                {
                  // Queues a client call that removes the node's element by its NodeID.
                  CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').removeNode(true);", node.NodeID)));
                }
                // NodeCleared is raised only when Remove returned true.
                OnNodeClear(new TreeViewPlusNodeEventArgs(node));
              }
            }
            break;
          case "clearAllNodes":
            if (Nodes.Count > 0)
            { 
                // The loop works on an array copy, so removing nodes from the live collection does
                // not disturb the index. NodeCleared is raised for each node before it is removed.
                TreeViewPlusNode[] nodesToClear = Nodes.ToArray();
                for (int nodeIndex = 0; nodeIndex < nodesToClear.Length; nodeIndex++)
                {
                    TreeViewPlusNode nodeToClear = nodesToClear[nodeIndex];
                    OnNodeClear(new TreeViewPlusNodeEventArgs(nodeToClear));
                    Nodes.Remove(nodeToClear);
                }
                // One full refresh redraws the emptied tree, instead of a client script for each
                // node.
                Refresh();
            }
            
            break;
          case "nextPage":
            if (node != null)
            {
              // Stops at the last page. Example: page 2 of 3 moves to 3, refreshes the node and
              // raises NodePageChanged with old page 2 and new page 3. On page 3 of 3 nothing
              // happens.
              if (node.PageNumber != node.NumberOfPages)
              {
                int currentPageNumber = node.PageNumber;
                node.PageNumber = node.PageNumber + 1;
                int nextPageNumber = node.PageNumber;
                node.Refresh();
                OnNodePageChange(new TreeViewPlusNodePageChangedEventArgs(node, currentPageNumber, nextPageNumber));
              }
            }
            break;
          case "previousPage":
            if (node != null)
            {
              // Pages start at 1, so going back from page 1 does nothing.
              if (node.PageNumber != 1)
              {
                int currentPageNumber = node.PageNumber;
                node.PageNumber = node.PageNumber - 1;
                int prevPageNumber = node.PageNumber;
                node.Refresh();
                OnNodePageChange(new TreeViewPlusNodePageChangedEventArgs(node, currentPageNumber, prevPageNumber));
              }
            }
            break;
          case "nodeClicked":
            if (node != null)
            {
                // Only Selectable nodes change the selection; NodeClicked is raised for every
                // click regardless.
                if (node.ClickBehavior == TreeViewPlusNodeClickBehavior.Selectable)
                {
                    // When nothing was selected, isSame is true, so there is no previous node to
                    // un-highlight and SelectedNode is not dereferenced.
                    bool isSame = this.SelectedNode == null ? true : (this.SelectedNode == node);
                    if (!isSame)
                    {
                        // Restores the previous node's text cell on the client, passing its hover
                        // colour for mouse-over, before the new selection is stored.
                        string scriptUnselect = string.Format("$find('{0}')._unselectNode('{1}','{2}','{3}');", ClientID,SelectedNode.TextCellID, "", ColorTranslator.ToHtml(SelectedNode.HoverColor));
                        CallbackResults.Add(this, "javascript", scriptUnselect);
                    }
                    this.SelectedNode = node;
                    OnNodeSelect(new TreeViewPlusNodeEventArgs(node));
                }
                OnNodeClick(new TreeViewPlusNodeEventArgs(node));
            }
            break;
          case "nodeLegendClicked":
            if (node != null)
            {
              // Only raises the event; no state changes.
              OnNodeLegendClick(new TreeViewPlusNodeEventArgs(node));
            }
            break;
          default:
            break;
        }
      }

      // Returns everything queued during this callback (scripts and refreshes) as one string for
      // the client.
      return CallbackResults.ToString();
    }
    #endregion
    #region FindNodeByValuePath(string valuePath)
    /// <summary>
    /// Searches the current collection for a TreeViewPlusNode that has the specified full path from the root node.
    /// </summary>
    /// <returns>
    /// The TreeViewPlusNode with the specified value path.
    /// </returns>
    /// <param name="valuePath">
    /// A path to a tree node, consisting of a string of Value properties delimited by path separator characters. The Value property of each node in the path must be unique among all of its siblings, or null if there are no siblings that contain a unique Value property. 
    ///</param>
    /// <since>10.3</since>
    public TreeViewPlusNode FindNodeByValuePath(string valuePath)
    {
      // Passes the call to the collection; the path uses each node's Value joined by
      // ValuePathSeparator.
      return this.Nodes.FindByValuePath(valuePath);
    }
    #endregion
    #region DataSource methods

    #region BindToDataSet(DataSet ds)
    /// <summary>Bind the TreeViewPlus to a DataSet object</summary>
    /// <since>9.2</since>
    public virtual void BindToDataSet(DataSet ds)
    {
      // A null DataSet adds nothing. A DataSet with no tables still adds its top node.
      if (ds == null)
        return;

      // Create the parent node for the dataset
      TreeViewPlusNode parentNode = new TreeViewPlusNode(ds.DataSetName);
      // Builds four levels: DataSet, then tables, then a title node for each row, then one
      // contents node per row holding an HTML table of the row's values.
      parentNode.Data = ds;
      parentNode.ClickBehavior = TreeViewPlusNodeClickBehavior.ExpandCollapse;
      parentNode.ShowCheckBox = false;
      parentNode.ShowClearButton = true;
      // The DataSet node is appended after any existing top-level nodes, so repeated calls add
      // more branches.
      Nodes.Add(parentNode);

      if (ds.Tables == null)
        return;

      DataTable dataTable = null;
      TreeViewPlusNode tableNode = null;

      for (int i = 0; i < ds.Tables.Count; i++)
      {
        dataTable = ds.Tables[i];
        tableNode = new TreeViewPlusNode(dataTable.TableName);        
        tableNode.Data = dataTable;
        tableNode.ShowCheckBox = false;
        tableNode.ClickBehavior = TreeViewPlusNodeClickBehavior.ExpandCollapse;
        parentNode.Nodes.Add(tableNode);
        // The title template comes from GraphicsLayer and is filled with the row's ItemArray, so
        // {0} is the first column, {1} the second, and so on.
        string formatString = this.GetHeaderFormatString(dataTable); 

        if (dataTable.Rows == null)
          continue;

        // Built once per table and cached in the field, so GetDataRowHtmlTable uses it for every
        // row of this table. It uses SelectedColor as currently set.
        contentsTemplate = GraphicsLayer.GetContentsTemplate(dataTable, false, SelectedColor, true);

        for (int j = 0; j < dataTable.Rows.Count; j++)
        {
          DataRow dataRow = dataTable.Rows[j];
          // Example: a table with three rows yields three title nodes, each with exactly one
          // contents child.
          TreeViewPlusNode nodeRow = new TreeViewPlusNode(string.Format(formatString, dataRow.ItemArray));
          nodeRow.Data = dataRow;
          nodeRow.ShowCheckBox = false;
          nodeRow.ClickBehavior = TreeViewPlusNodeClickBehavior.ExpandCollapse;
          tableNode.Nodes.Add(nodeRow);

          TreeViewPlusNode contentsRowNode = new TreeViewPlusNode();
          contentsRowNode.Data = dataRow;
          contentsRowNode.Text = GetDataRowHtmlTable(dataRow);
          contentsRowNode.ShowCheckBox = false;
          // The contents node has ClickBehavior None, so clicks on the value table neither expand
          // nor select.
          contentsRowNode.ClickBehavior = TreeViewPlusNodeClickBehavior.None;
          nodeRow.Nodes.Add(contentsRowNode);
        }

        // Cleared so a later call to GetDataRowHtmlTable outside this loop builds a template for
        // its own row's table.
        contentsTemplate = null;
      }
    }
    #endregion

    #region GetDataRowHtmlTable(DataRow dataRow)
    /// <since>9.2</since>
    protected string GetDataRowHtmlTable(DataRow dataRow)
    {
      // Uses the template cached by BindToDataSet when one is set; otherwise builds one from the
      // row's own table.
      string contentTemplate = contentsTemplate; // local variable

      if (string.IsNullOrEmpty(contentsTemplate))
        contentTemplate = GraphicsLayer.GetContentsTemplate(dataRow.Table, false, SelectedColor, true);

      // The template's placeholders are filled by column position from the row's ItemArray.
      return string.Format(contentTemplate, dataRow.ItemArray);
    }
    #endregion

    #region GetHeaderFormatString(DataTable dataTable, string format)
    /// <since>9.2</since>
    protected string GetHeaderFormatString(DataTable dataTable)
    {
      // Returns the title template that BindToDataSet fills with each row's values.
      return GraphicsLayer.GetTitleTemplate(dataTable, false);
    }
    #endregion
    #endregion

    #region GrodPlus specific properties
    #region ContentDivID
    /// <since>9.2</since>
    protected string ContentDivID
    {
      get
      {
          // Example: a ClientID of "Tree1" gives "Tree1_contents", the ID used both in
          // RenderContents and in the client properties.
          return this.ClientID + "_contents";
      }
    }
    #endregion

    #region ClearAllLinkID
    /// <since>9.3</since>
    protected string ClearAllLinkID
    {
      // Example: "Tree1" gives "Tree1_clearAll", matching the div written in RenderContents.
      get { return this.ClientID + "_clearAll"; }
    }
    #endregion
    #endregion
    #region ITreeViewPlusNodeContainer
    /// <summary>Get or set the Value</summary>
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public string Value
    {
      get { return value; }
      set { this.value = value; }
    }
    /// <summary>Get the value path</summary>
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public string ValuePath
    {
      // As the root container, the tree's value path is just its own Value.
      get { return Value; }
    }

    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public TreeViewPlusNodeCollection Nodes
    {
      get
      {
          // Returns null when StateManager holds no collection; the constructor makes sure one is
          // set.
          return this.StateManager.GetProperty("nodes") as TreeViewPlusNodeCollection;
      }

      set
      {
        // A null assignment is ignored, so Nodes keeps the collection it already has.
        if (value == null)
          return;
        // The new collection's parent is set to this control before it is stored.
        value.setParent(this);
        this.StateManager.SetProperty("nodes", value);
      }
    }
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public int Depth
    {
      // The tree is the root container, so its depth, offset and starting position are all 0;
      // nodes count their levels from here.
      get { return 0; }
    }
    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public int Offset
    {
      get { return 0; }
    }

    /// <since>9.2</since>
    [System.ComponentModel.Browsable(false)]
    public int StartingPosition
    {
      get { return 0; }
    }
    #endregion

    #region Events

    #region NodeExpanded event
    /// <since>9.2</since>
    public event TreeViewPlusNodeExpandedEventHandler NodeExpanded
    {
      add { onNodeExpand += value; }
      remove { onNodeExpand -= value; }
    }

    /// <since>9.2</since>
    protected virtual void OnNodeExpand(TreeViewPlusNodeEventArgs args)
    {
      // The add and remove accessors above keep the delegate in this private field; the same
      // pattern repeats for each event below.
      if (onNodeExpand != null)
        onNodeExpand(this,args);
    }
    #endregion

    #region NodeCollapsed event
    /// <since>9.2</since>
    public event TreeViewPlusNodeCollapsedEventHandler NodeCollapsed
    {
      add { onNodeCollapse += value; }
      remove { onNodeCollapse -= value; }
    }

    /// <since>9.2</since>
    protected virtual void OnNodeCollapse(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeCollapse != null)
        onNodeCollapse(this,args);
    }
    #endregion

    #region NodeSelected event
    /// <since>10.3</since>
    public event TreeViewPlusNodeSelectedEventHandler NodeSelected
    {
      add { onNodeSelect += value; }
      remove { onNodeSelect -= value; }
    }

    /// <since>10.3</since>
    protected virtual void OnNodeSelect(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeSelect != null)
        onNodeSelect(this, args);
    }
    #endregion

    #region NodeClicked
    /// <since>9.2</since>
    public event TreeViewPlusNodeClickedEventHandler NodeClicked
    {
      add { onNodeClick += value; }
      remove { onNodeClick -= value; }
    }

    /// <since>9.2</since>
    protected virtual void OnNodeClick(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeClick != null)
        onNodeClick(this,args);
    }
    #endregion

    #region NodeLegendClicked
    /// <since>10.2</since>
    public event TreeViewPlusNodeLegendClickedEventHandler NodeLegendClicked
    {
      add { onNodeLegendClick += value; }
      remove { onNodeLegendClick -= value; }
    }

    /// <since>10.2</since>
    protected virtual void OnNodeLegendClick(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeLegendClick != null)
        onNodeLegendClick(this, args);
    }
    #endregion

    #region NodeCleared
    /// <since>9.3</since>
    public event TreeViewPlusNodeClearedEventHandler NodeCleared
    {
      add { onNodeClear += value; }
      remove { onNodeClear -= value; }
    }

    /// <since>9.3</since>
    protected virtual void OnNodeClear(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeClear != null)
        onNodeClear(this,args);
    }
    #endregion

    #region NodeChecked
    /// <since>9.3</since>
    public event TreeViewPlusNodeCheckedEventHandler NodeChecked
    {
      add { onNodeCheck += value; }
      remove { onNodeCheck -= value; }
    }

    /// <since>9.3</since>
    protected virtual void OnNodeCheck(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeCheck != null)
        onNodeCheck(this,args);
    }
    #endregion

    #region NodePageChanged
    /// <since>9.2</since>
    public event TreeViewPlusNodePageChangedEventHandler NodePageChanged
    {
      add { onNodePageChange += value; }
      remove { onNodePageChange -= value; }
    }

    /// <since>9.2</since>
    protected virtual void OnNodePageChange(TreeViewPlusNodePageChangedEventArgs args)
    {
      if (onNodePageChange != null)
        onNodePageChange(this,args);
    }
    #endregion

    #region NodeRemoving
    /// <since>9.3</since>
    public event TreeViewPlusNodeRemovingEventHandler NodeRemoving
    {
      add { onNodeRemoving += value; }
      remove { onNodeRemoving -= value; }
    }

    /// <since>9.2</since>
    protected internal virtual void OnNodeRemoving(CancelableTreeViewPlusNodeEventArgs args)
    {
      if (onNodeRemoving != null)
      {
        // Handlers are called one at a time so the first one that sets Cancel stops the rest from
        // running.
        foreach (TreeViewPlusNodeRemovingEventHandler handler in onNodeRemoving.GetInvocationList())
        {
          handler(this, args);
          // Fast cancel
          if (args.Cancel)
            return;
        }
      }
    }
    #endregion

    #region NodeRemoved
    /// <since>9.2</since>
    public event TreeViewPlusNodeRemovedEventHandler NodeRemoved
    {
      add { onNodeRemoved += value; }
      remove { onNodeRemoved -= value; }
    }

    /// <since>9.2</since>
    protected internal virtual void OnNodeRemoved(TreeViewPlusNodeRemovedEventArgs args)
    {
      if (onNodeRemoved != null)
        onNodeRemoved(this,args);
    }
    #endregion

    #region NodeAdded
    /// <since>9.2</since>
    public event TreeViewPlusNodeAddedEventHandler NodeAdded
    {
      add { onNodeAdded += value; }
      remove { onNodeAdded -= value; }
    }

    /// <since>9.2</since>
    protected internal virtual void OnNodeAdded(TreeViewPlusNodeEventArgs args)
    {
      if (onNodeAdded != null)
        onNodeAdded(this,args);
    }
    #endregion
    #endregion
    #region Refresh
    /// <since>9.2</since>
    public override void Refresh()
    {
      // Used by the "clearAllNodes" callback to redraw the whole control.
      base.Refresh();
    }
    #endregion
    #region RenderAjaxControl
    
    /// <since>9.2</since>
    protected virtual void RenderAjaxControl()
    {
        // In callbacks, we are registering the script descriptors obtained from the GetScriptDescriptors
        // method using the Sys.Application.add_init method, We want to add callbacks from the client at
        // that point.
        if (ScriptManager == null || Page.IsCallback)
        {
            // Without a ScriptManager, or during a callback, the client object is created by a
            // start-up script instead of script descriptors. Both paths pass the same seven
            // properties.
            StringBuilder startupScript = new StringBuilder();
            startupScript.AppendLine("Sys.Application.add_init(function() {$create(ESRI.ADF.UI.TreeViewPlus, {");
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\"callbackFunctionString\":\"{0}\"", CallbackFunctionString);
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"clearAllId\":\"{0}\"", ClearAllLinkID);
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"collapsedImage\":\"{0}\"", CollapsedImage);
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"contentDivId\":\"{0}\"", ContentDivID);
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"expandedImage\":\"{0}\"", ExpandedImage);
            // bool.ToString gives "True" or "False", so it is lowercased to form a JavaScript
            // literal.
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"showClearAllOption\":{0}", this.ShowClearAllButton.ToString().ToLower());
            startupScript.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ",\"uniqueID\":\"{0}\"", UniqueID);
            // The doubled braces close the properties object literal, and $create binds the client
            // object to the element with this control's ClientID.
            startupScript.AppendLine(String.Format("}}, null, null, $get(\"{0}\"));", ClientID));
            startupScript.AppendLine("});");
            // The key includes ClientID, so the script is registered once per control instance in
            // each response.
            if (!Page.ClientScript.IsStartupScriptRegistered(this.ClientID + "_startup"))
                Page.ClientScript.RegisterStartupScript(this.GetType(), ClientID + "_startup", startupScript.ToString(), true);
        }
        else
        {
            // With a ScriptManager, the descriptors from GetScriptDescriptors are registered
            // instead.
            ScriptManager.RegisterScriptDescriptors(this);
        }
    }
    /// <since>9.2</since>
    public override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
    {
        // Holds the same values as the start-up script, built with the client type name and this
        // ClientID.
        ScriptControlDescriptor descriptor = new ScriptControlDescriptor("ESRI.ADF.UI.TreeViewPlus", this.ClientID);
        descriptor.AddProperty("uniqueID", this.UniqueID);
        descriptor.AddProperty("callbackFunctionString", CallbackFunctionString);
        descriptor.AddProperty("expandedImage", ExpandedImage);
        descriptor.AddProperty("collapsedImage", CollapsedImage);
        descriptor.AddProperty("contentDivId", ContentDivID);
        descriptor.AddProperty("showClearAllOption", ShowClearAllButton);
        descriptor.AddProperty("clearAllId", ClearAllLinkID);
        return new ScriptDescriptor[] { descriptor };
    }
    #endregion
    #region GetNodeOnMouseOver
    /// <since>9.2</since>
    internal virtual string GetNodeOnMouseOver()
    {
      // Returns an inline handler that shows a pointer and paints HoverColor as HTML colour text.
      return string.Format("this.style.cursor='pointer';this.style.backgroundColor='{0}';", ColorTranslator.ToHtml(this.HoverColor));
    }
    #endregion

    #region GetNodeOnMouseOut
    /// <since>9.2</since>
    internal virtual string GetNodeOnMouseOut(bool selected)
    {
      // A selected node goes back to SelectedColor. Any other node has its inline background
      // cleared, so its normal styling shows again.
      if (selected)
        return string.Format("this.style.backgroundColor='{0}';", ColorTranslator.ToHtml(this.SelectedColor));
      else
        return string.Format("this.style.backgroundColor='';");
    }
    #endregion

  }
}
