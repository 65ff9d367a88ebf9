// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByRecord : Record
	{
		public GroupByRecord() { }
		public object Value { get; set; }
		public bool DoesRecordMatchGroup(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public void DirtyDescriptionWithSummaries() { }
		public System.Collections.Generic.IEnumerable<Infragistics.Windows.DataPresenter.SummaryResult> GetSummaryResults() { return default; }
		public Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecords { get; set; }
		public object CommonValueInternal { get; set; }
		public GroupByRecord(object p0, Infragistics.Windows.DataPresenter.RecordCollectionBase p1, Infragistics.Windows.DataPresenter.GroupInfo p2) { }
		public static bool ShouldDisplaySummaries(Infragistics.Windows.DataPresenter.GroupByRecord p0) { return default; }
		public Infragistics.Windows.DataPresenter.Field GroupByField { get; set; }
		public string DescriptionWithSummaries { get; set; }
		internal override void SortChildren() { }
		public override Infragistics.Windows.DataPresenter.Record GetAssociatedRecord() { return default; }
		internal override Infragistics.Windows.DataPresenter.RecordPresenter CreateRecordPresenter() { return default; }
		internal override bool get_HasChildrenInternal() { return default; }
		internal override bool HasChildrenInternal { get; set; }
		internal override Infragistics.Windows.DataPresenter.RecordCollectionBase get_ChildRecordsInternal() { return default; }
		internal override Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecordsInternal { get; set; }
		public override Infragistics.Windows.DataPresenter.RecordType get_RecordType() { return default; }
		public override Infragistics.Windows.DataPresenter.RecordType RecordType { get; set; }
	}
}
