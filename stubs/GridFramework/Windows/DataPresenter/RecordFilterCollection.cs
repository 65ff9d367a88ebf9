// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordFilterCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordFilterCollection
	{
		public RecordFilterCollection() { }
		public object Owner { get; set; }
		public Infragistics.Windows.DataPresenter.RecordFilter GetItem(Infragistics.Windows.DataPresenter.Field p0, bool p1) { return default; }
		public void Clear() { }
		public bool ShouldSerialize() { return default; }
		public RecordFilterCollection(Infragistics.Windows.DataPresenter.RecordManager p0) { }
		public Infragistics.Windows.DataPresenter.RecordFilter this[Infragistics.Windows.DataPresenter.Field p0] { get { return default; } set { } }
		public Infragistics.Windows.DataPresenter.RecordFilterScope GetRecordFilterScopeResolved(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
	}
}
