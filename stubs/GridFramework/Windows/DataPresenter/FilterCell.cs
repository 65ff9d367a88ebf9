// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilterCell (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FilterCell : Cell
	{
		public FilterCell() { }
		public bool HasActiveFilters { get; set; }
		public object AssociatedCellValuePresenter { get; set; }
		public void ClearActiveFilters(bool p0) { }
		public bool IsInEditMode { get; set; }
		public bool IsActive { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.Record Record { get; set; }
	}
}
