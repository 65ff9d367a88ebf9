// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HeaderRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HeaderRecord : Record
	{
		public HeaderRecord() : base(null, null) { }
		public Infragistics.Windows.DataPresenter.Record AttachedToRecord { get; set; }
		internal override void SortChildren() { }
		public override Infragistics.Windows.DataPresenter.Record GetAssociatedRecord() { return default; }
		internal override Infragistics.Windows.DataPresenter.RecordPresenter CreateRecordPresenter() { return default; }
		internal override bool HasChildrenInternal { get { return default; } }
		internal override Infragistics.Windows.DataPresenter.RecordCollectionBase ChildRecordsInternal { get { return default; } }
		public override Infragistics.Windows.DataPresenter.RecordType RecordType { get { return default; } }
	}
}
