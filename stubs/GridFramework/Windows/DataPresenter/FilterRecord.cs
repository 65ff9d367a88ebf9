// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilterRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FilterRecord : DataRecord
	{
		public FilterRecord() : base(null, null) { }
		public new FilterCellCollection Cells { get; set; }
		public bool HasActiveFilters { get; set; }
		public void ClearActiveFilters(bool p0) { }
		public Infragistics.Windows.DataPresenter.RecordFilterCollection Filters { get; set; }
	}
}
