/*
 * Defines the tree node click behaviors, and some behaviors have two names.
 */
using System;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
  [Serializable]
	public enum TreeViewPlusNodeClickBehavior
	{
		Link = 0,
		Selectable = 1,
    ExpandCollapse = 2,
    Click = 3,
    None = 4,
    /// <summary>
    /// These three names are aliases, reusing values 1, 2 and 4.
    /// </summary>
    SelectNode = Selectable,
    ToggleExpand = ExpandCollapse,
    NoAction = None
	}
}
