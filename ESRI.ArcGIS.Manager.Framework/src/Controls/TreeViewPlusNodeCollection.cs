using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// The child nodes of a tree or of a node. Adding and removing raise the tree's NodeAdded,
    /// NodeRemoving (which may cancel) and NodeRemoved events.
    /// </summary>
    [Serializable]
    public class TreeViewPlusNodeCollection : List<TreeViewPlusNode>
    {
        [NonSerialized]
        private ITreeViewPlusNodeContainer parent;
        [NonSerialized]
        private TreeViewPlus treeViewPlus;

        /// <summary>
        /// Adds the node under this collection's parent.
        /// </summary>
        public new void Add(TreeViewPlusNode node)
        {
            base.Add(node);
            TreeViewPlus tree = Adopt(node);
            if (tree != null)
                tree.OnNodeAdded(new TreeViewPlusNodeEventArgs(node));
        }

        /// <summary>
        /// Inserts the node at the index under this collection's parent.
        /// </summary>
        public new void Insert(int index, TreeViewPlusNode node)
        {
            base.Insert(index, node);
            Adopt(node);
        }

        /// <summary>
        /// Gives the node this collection's parent and tree; returns the tree.
        /// </summary>
        private TreeViewPlus Adopt(TreeViewPlusNode node)
        {
            node.setParent(parent);
            // A node's collection made before the node joined the tree has no tree of its own.
            TreeViewPlus tree = treeViewPlus;
            if (tree == null && parent is TreeViewPlusNode)
                tree = ((TreeViewPlusNode)parent).TreeViewPlus;
            node.setTreeViewPlus(tree);
            return tree;
        }

        /// <summary>
        /// Removes the node unless a NodeRemoving handler cancels; returns whether it was removed.
        /// </summary>
        public new bool Remove(TreeViewPlusNode node)
        {
            if (treeViewPlus != null)
            {
                CancelableTreeViewPlusNodeEventArgs args = new CancelableTreeViewPlusNodeEventArgs(node);
                treeViewPlus.OnNodeRemoving(args);
                if (args.Cancel)
                    return false;
            }
            bool removed = base.Remove(node);
            if (removed && treeViewPlus != null)
                treeViewPlus.OnNodeRemoved(new TreeViewPlusNodeRemovedEventArgs(node, parent));
            return removed;
        }

        /// <summary>
        /// Finds the node with the id in this collection or below it.
        /// </summary>
        public TreeViewPlusNode FindByNodeID(string nodeID)
        {
            foreach (TreeViewPlusNode node in this)
            {
                if (node.NodeID == nodeID)
                    return node;
                TreeViewPlusNode found = node.Nodes.FindByNodeID(nodeID);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Finds the node whose values from here down, joined by the tree's separator, are the path.
        /// </summary>
        public TreeViewPlusNode FindByValuePath(string valuePath)
        {
            if (string.IsNullOrEmpty(valuePath))
                return null;
            char separator = treeViewPlus != null ? treeViewPlus.ValuePathSeparator : '/';
            int index = valuePath.IndexOf(separator);
            string first = index < 0 ? valuePath : valuePath.Substring(0, index);
            foreach (TreeViewPlusNode node in this)
            {
                if (node.Value == first)
                    return index < 0 ? node : node.Nodes.FindByValuePath(valuePath.Substring(index + 1));
            }
            return null;
        }

        /// <summary>
        /// Marks the children of every node as to be rebuilt.
        /// </summary>
        public void InvalidateChildNodes()
        {
            foreach (TreeViewPlusNode node in this)
                node.InvalidateChildNodes();
        }

        internal void setParent(ITreeViewPlusNodeContainer parent)
        {
            this.parent = parent;
            foreach (TreeViewPlusNode node in this)
                node.setParent(parent);
        }

        internal void setTreeViewPlus(TreeViewPlus treeViewPlus)
        {
            this.treeViewPlus = treeViewPlus;
            foreach (TreeViewPlusNode node in this)
                node.setTreeViewPlus(treeViewPlus);
        }
    }
}
