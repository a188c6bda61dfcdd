/*
 * Handler signature before removal, taking the cancelable node args type instead.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  public delegate void TreeViewPlusNodeRemovingEventHandler(object sender, CancelableTreeViewPlusNodeEventArgs args);
}
