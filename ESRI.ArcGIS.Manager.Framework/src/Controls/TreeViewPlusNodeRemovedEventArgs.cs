using System;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// Arguments of the NodeRemoved event: the node and the container it was removed from.
    /// </summary>
    public class TreeViewPlusNodeRemovedEventArgs : EventArgs
    {
        private TreeViewPlusNode node;
        private ITreeViewPlusNodeContainer parent;

        public TreeViewPlusNodeRemovedEventArgs(TreeViewPlusNode node, ITreeViewPlusNodeContainer parent)
        {
            this.node = node;
            this.parent = parent;
        }

        public TreeViewPlusNode Node
        {
            get { return node; }
        }

        public ITreeViewPlusNodeContainer Parent
        {
            get { return parent; }
        }
    }
}
