// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryRecord : Record
	{
		public SummaryRecord() : base(null, null) { }
		public System.Collections.Generic.IEnumerable<Infragistics.Windows.DataPresenter.SummaryResult> GetFixedSummaryResults(Infragistics.Windows.DataPresenter.Field p0, bool p1) { return default; }
		public SummaryRecord(Infragistics.Windows.DataPresenter.FieldLayout p0, object p1, object p2) : base(p0, null) { }
		internal override void SortChildren() { }
		public override Infragistics.Windows.DataPresenter.Record GetAssociatedRecord() { return default; }
		internal override Infragistics.Windows.DataPresenter.RecordPresenter CreateRecordPresenter() { return default; }
		internal override bool HasChildrenInternal { get { return default; } }
		internal override Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecordsInternal { get { return default; } }
		/// <summary>
		/// This stub gives the enum's default value, while the grid's SummaryRecord reports
		/// RecordType.SummaryRecord.
		/// </summary>
		public override Infragistics.Windows.DataPresenter.RecordType RecordType { get { return default; } }
	}
}
