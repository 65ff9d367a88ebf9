// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ViewableRecordCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ViewableRecordCollection : ReadOnlyRecordCollection
	{
		public ViewableRecordCollection() { }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public int CountOfFixedRecordsOnTop { get; set; }
		public int CountOfFixedRecordsOnBottom { get; set; }
		public void OnScrollCountDirtiedHelper() { }
		public void RaiseChangeEvents(bool p0) { }
		public void RaisePropertyChangedEvent(string p0) { }
		public void RaiseCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs p0) { }
		public Infragistics.Windows.DataPresenter.Record GetRecordAtScrollPosition(int p0) { return default; }
		public void RefreshSortOrderOfFixedRecords() { }
		public int GetScopedScrollIndexOfRecord(Infragistics.Windows.DataPresenter.Record p0, bool p1, bool p2) { return default; }
		public void OnRecordVisibilityChanged(Infragistics.Windows.DataPresenter.Record p0, System.Windows.Visibility p1, int p2) { }
		public int GetIndexOf(Infragistics.Windows.DataPresenter.Record p0, bool p1) { return default; }
		public bool ShouldRaiseCollectionNotifications { get; set; }
		public void OnRecordRefreshSortPosition(Infragistics.Windows.DataPresenter.Record p0) { }
		public void ClearCachedRecordsOnTop() { }
		public int ScrollCount { get; set; }
		public Infragistics.Windows.DataPresenter.RecordListControl LastRecordList { get; set; }
		/// <summary>
		/// IndexOf gives 0 for any record in this stub, unlike the vendor's collection, which gives
		/// the record's position, or -1 when it is not there.
		/// </summary>
		public int IndexOf(Infragistics.Windows.DataPresenter.Record p0) { return default; }
		public void OnFixedStatusChanged(Infragistics.Windows.DataPresenter.Record p0) { }
		public bool EnsureFiltersEvaluated() { return default; }
		public Infragistics.Windows.DataPresenter.MainRecordSparseArray RecordCollectionSparseArray { get; set; }
		public void ClearFixedRecords() { }
		public System.Collections.Generic.List<Infragistics.Windows.DataPresenter.DataRecord> RecordsInsertedAtTop { get; set; }
		public void DirtySpecialRecords(bool p0) { }
		/// <summary>
		/// Count is a plain settable value that stays 0 unless set, whereas the vendor's Count
		/// reports how many records the collection holds.
		/// </summary>
		public int Count { get; set; }
		public bool IsAddRecordOnTop { get; set; }
		public void MoveRecord(Infragistics.Windows.DataPresenter.Record p0, int p1, int p2) { }
		public int GetSortedIndexFromUnsortedIndex(int p0) { return default; }
		public void DirtyFixedRecordOrder() { }
		public void VerifyFixedRecordLists() { }
		public void RemoveRecordAtUnsortedIndex(int p0, bool p1) { }
		public void RemoveRecord(Infragistics.Windows.DataPresenter.Record p0, bool p1) { }
		public void InsertDataRecordInGroupBySlot(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		/// <summary>
		/// Enumeration here yields nothing, while the vendor's collection enumerates its records.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.ExpandableFieldRecord> GetEnumerator() { yield break; }
		/// <summary>
		/// The indexer always gives null and drops any assigned value in this stub; the vendor's
		/// collection returns the record at that index.
		/// </summary>
		public Infragistics.Windows.DataPresenter.Record this[int p0] { get { return default; } set { } }
	}
}
