// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordCollectionBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordCollectionBase
	{
		public RecordCollectionBase() { }
		public Infragistics.Windows.DataPresenter.ViewableRecordCollection ViewableRecordsIfAllocated { get; set; }
		public static bool HasAdditionalGroupByFields(object p0, object p1) { return default; }
		public static object GetValueKey(object p0) { return default; }
		public Infragistics.Windows.DataPresenter.RecordListControl LastRecordList { get; set; }
		public int IndexOf(Infragistics.Windows.DataPresenter.Record p0) { return default; }
		public Infragistics.Windows.DataPresenter.RecordType RecordsType { get; set; }
		public Infragistics.Windows.DataPresenter.ViewableRecordCollection ViewableRecords { get; set; }
		public Infragistics.Windows.DataPresenter.Record ParentRecord { get; set; }
		public Infragistics.Windows.DataPresenter.SummaryResultCollection SummaryResultsIfAllocated { get; set; }
		/// <summary>
		/// This stub adds nothing, so Count and the indexer do not change, unlike the grid's
		/// collection, which stores the record.
		/// </summary>
		public void AddRecord(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public Infragistics.Windows.DataPresenter.DataRecord ParentDataRecord { get; set; }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public Infragistics.Windows.DataPresenter.RecordManager ParentRecordManager { get; set; }
		public void RaiseChangeEvents(bool p0) { }
		public Infragistics.Collections.SparseArray SparseArray { get; set; }
		public int Count { get; set; }
		internal Infragistics.Windows.DataPresenter.DataRecordsSynchronizer _recordsSynchronizer { get; set; }
		public void InitializeGroupByField() { }
		public Infragistics.Windows.DataPresenter.Field GroupByField { get; set; }
		internal Infragistics.Windows.DataPresenter.GroupsSynchronizer _groupsSynchronizer { get; set; }
		/// <summary>
		/// This stub enumerates no records, whatever Count says or AddRecord was given, unlike the
		/// grid's collection, which yields its records.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.Record> GetEnumerator() { yield break; }
		public Infragistics.Windows.DataPresenter.Record this[int p0] { get { return default; } set { } }
	}
}
