/*
 * Handler signature for a node's checked event, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeCheckedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
