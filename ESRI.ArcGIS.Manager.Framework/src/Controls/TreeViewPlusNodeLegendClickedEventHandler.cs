/*
 * Handler signature for a node's legend click, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeLegendClickedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
