// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByRecordCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByRecordCollection : RecordCollectionBase
	{
		public GroupByRecordCollection() { }
		public void RaiseChangeEvents(bool p0) { }
		public void CreateGroupByRecordsHelper(Infragistics.Windows.DataPresenter.DataRecord[] p0) { }
		public void VerifySortOrder(bool p0) { }
		public Infragistics.Collections.SparseArray SparseArray { get; set; }
		public void Clear() { }
		public Infragistics.Windows.DataPresenter.ViewableRecordCollection ViewableRecords { get; set; }
		public int Count { get; set; }
		public void InitializeFieldLayout(Infragistics.Windows.DataPresenter.FieldLayout p0) { }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public GroupByRecordCollection(Infragistics.Windows.DataPresenter.ExpandableFieldRecord p0, Infragistics.Windows.DataPresenter.RecordManager p1, Infragistics.Windows.DataPresenter.FieldLayout p2) { }
		public Infragistics.Windows.DataPresenter.GroupByRecord this[int p0] { get { return default; } set { } }
	}
}
