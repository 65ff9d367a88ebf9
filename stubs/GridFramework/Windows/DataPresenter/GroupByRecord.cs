// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByRecord : Record
	{
		public GroupByRecord() : base(null, null) { }
		public object Value { get; set; }
		/// <summary>
		/// Always false here, so no data record matches this group, where the library tests the
		/// record's value against the group.
		/// </summary>
		public bool DoesRecordMatchGroup(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public void DirtyDescriptionWithSummaries() { }
		public System.Collections.Generic.IEnumerable<Infragistics.Windows.DataPresenter.SummaryResult> GetSummaryResults() { return default; }
		public Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecords { get; set; }
		public object CommonValueInternal { get; set; }
		public GroupByRecord(object p0, Infragistics.Windows.DataPresenter.RecordCollectionBase p1, Infragistics.Windows.DataPresenter.GroupInfo p2) : base(p0 as Infragistics.Windows.DataPresenter.FieldLayout, p1) { }
		public static bool ShouldDisplaySummaries(Infragistics.Windows.DataPresenter.GroupByRecord p0) { return default; }
		public Infragistics.Windows.DataPresenter.Field GroupByField { get; set; }
		public string DescriptionWithSummaries { get; set; }
		internal override void SortChildren() { }
		public override Infragistics.Windows.DataPresenter.Record GetAssociatedRecord() { return default; }
		internal override Infragistics.Windows.DataPresenter.RecordPresenter CreateRecordPresenter() { return default; }
		internal override bool HasChildrenInternal { get { return default; } }
		internal override Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecordsInternal { get { return default; } }
		public override Infragistics.Windows.DataPresenter.RecordType RecordType { get { return default; } }
	}
}
