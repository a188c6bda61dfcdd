/*
 * Handler signature for a node expanding, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeExpandedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
