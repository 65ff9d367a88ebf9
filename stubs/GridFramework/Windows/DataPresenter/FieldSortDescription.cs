// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldSortDescription (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldSortDescription
	{
		public FieldSortDescription() { }
		public void ToggleDirection() { }
		public void Seal() { }
		public System.ComponentModel.ListSortDirection GetToggleDirection() { return default; }
		public bool IsGroupBy { get; set; }
		public System.ComponentModel.ListSortDirection? Direction { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.FieldSortDescription Clone() { return default; }
		public string FieldName { get; set; }
	}
}
