// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class UndeleteRecordsStrategy
	{
		public UndeleteRecordsStrategy() { }

		public partial class RecordInfo
		{
			public RecordInfo() { }
			internal void AddChildren(Infragistics.Windows.DataPresenter.DataRecord p0, Infragistics.Windows.DataPresenter.DescendantRecordInfo p1) { }
			/// <summary>
			/// In this stub Create gives null for every record, while the vendor's factory builds a
			/// RecordInfo for the record passed in, so callers that read its members fail here.
			/// </summary>
			public static Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo Create(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
			public System.Collections.Generic.Dictionary<Infragistics.Windows.DataPresenter.Field, System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo>> Children { get; set; }
			public object DataItem { get; set; }
			public int DataItemIndex { get; set; }
			public Infragistics.Windows.DataPresenter.RecordManager RecordManager { get; set; }
		}
		public bool RestoreDescendantActions { get; set; }
		public System.Collections.Generic.Dictionary<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo, object> ProvideDescendantMapping(System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo> p0) { return default; }
		public void ProcessUndeletedRecords(System.Collections.ObjectModel.ReadOnlyCollection<Infragistics.Windows.DataPresenter.DataRecord> p0) { }
		public System.Collections.Generic.IDictionary<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo, object> Undelete(System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo> p0) { return default; }
		public bool CanUndelete(System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy.RecordInfo> p0) { return default; }
	}
}
