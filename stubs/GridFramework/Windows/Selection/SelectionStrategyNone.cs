// Stand-in for the grid vendor's Infragistics.Windows.Selection.SelectionStrategyNone (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public partial class SelectionStrategyNone : SelectionStrategyBase
	{
		public SelectionStrategyNone() { }
		public SelectionStrategyNone(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
	}
}
