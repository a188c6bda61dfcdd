/*
 * Handler signature for a node being selected, taking TreeViewPlusNodeEventArgs.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeSelectedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
