// Stand-in for the grid vendor's Infragistics.Windows.Selection.SelectionStrategyBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public partial class SelectionStrategyBase
	{
		public SelectionStrategyBase() { }
		public bool IsMultiSelect { get; set; }
		public bool SelectItemViaKeyboard(object p0, bool p1, bool p2, bool p3) { return default; }
		public bool IsSingleSelect { get; set; }
		public bool CanItemBeNavigatedTo(Infragistics.Windows.DataPresenter.Cell p0, bool p1, bool p2) { return default; }
	}
}
