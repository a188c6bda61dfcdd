/*
 * Handler signature for a node cleared event, using TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeClearedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
