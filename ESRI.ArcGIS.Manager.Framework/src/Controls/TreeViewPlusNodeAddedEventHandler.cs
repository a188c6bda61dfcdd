/*
 * Handler signature for a node being added, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeAddedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
