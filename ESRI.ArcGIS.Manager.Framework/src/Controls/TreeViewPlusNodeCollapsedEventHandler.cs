/*
 * Handler signature for a node collapsing, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeCollapsedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
