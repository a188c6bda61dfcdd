/*
 * Contract for anything that owns a TreeViewPlusNodeCollection; only Nodes and Value are settable,
 * while the path and position values are read-only.
 */
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    public interface ITreeViewPlusNodeContainer
    {
        TreeViewPlusNodeCollection Nodes { get; set; }
        string Value { get; set; }
        string ValuePath { get; }
        int Depth { get; }
        int Offset { get; }
        int StartingPosition { get; }
    }
}
