// Stand-in for the grid vendor's Infragistics.Windows.Selection.ISelectionStrategyFilter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public interface ISelectionStrategyFilter
	{
		Infragistics.Windows.Selection.SelectionStrategyBase GetSelectionStrategyForItem(Infragistics.Windows.Selection.ISelectableItem p0);
	}
}
