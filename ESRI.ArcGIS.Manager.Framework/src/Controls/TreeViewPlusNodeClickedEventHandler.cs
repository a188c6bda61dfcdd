/*
 * Handler signature for a node click, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeClickedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
