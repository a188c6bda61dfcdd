/*
 * Handler signature for a node removal, with TreeViewPlusNodeRemovedEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeRemovedEventHandler(object sender, TreeViewPlusNodeRemovedEventArgs args);
}
