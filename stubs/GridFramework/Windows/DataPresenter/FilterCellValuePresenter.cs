// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilterCellValuePresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FilterCellValuePresenter : CellValuePresenter
	{
		public FilterCellValuePresenter() { }
		public bool IsOperatorDropDownOpen { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
	}
}
