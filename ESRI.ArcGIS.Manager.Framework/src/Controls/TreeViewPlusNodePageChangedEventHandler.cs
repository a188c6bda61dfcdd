/*
 * Handler signature for a node page change, with its own args type.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodePageChangedEventHandler(object sender, TreeViewPlusNodePageChangedEventArgs args);
}
