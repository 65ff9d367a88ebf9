// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.UnboundCell (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class UnboundCell : Cell
	{
		public UnboundCell() { }
		public void RefreshBindings() { }
		public void RefreshCellValue() { }
		public object ValueInternal { get; set; }
		public object DataErrorInternal { get; set; }
	}
}
