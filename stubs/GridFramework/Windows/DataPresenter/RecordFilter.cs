// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordFilter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordFilter
	{
		public RecordFilter() { }
		public bool InitializeFrom(Infragistics.Windows.DataPresenter.RecordFilter p0, bool p1, bool p2) { return default; }
		public Infragistics.Windows.DataPresenter.RecordFilter Clone(bool p0, object p1, bool p2) { return default; }
		public object ParentCollection { get; set; }
		public RecordFilter(Infragistics.Windows.DataPresenter.Field p0) { }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public bool HasConditions { get; set; }
		public Infragistics.Windows.Controls.ConditionGroup Conditions { get; set; }
		public string FieldName { get; set; }
	}
}
