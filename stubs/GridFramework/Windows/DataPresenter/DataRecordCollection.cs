// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataRecordCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataRecordCollection : RecordCollectionBase, System.Collections.Generic.IList<DataRecord>
	{
		/// <summary>
		/// Every member is empty or returns its type's default, so this collection never holds
		/// records. Add and Insert store nothing, the enumerator yields nothing and the indexer
		/// returns null. Contains returns false even after Add, unlike the IList&lt;T&gt; contract.
		/// Count stays 0 unless it is set directly.
		/// </summary>
		public DataRecordCollection() { }
		public void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedAction p0, object p1, int p2, int p3) { }
		public void InitializeFieldLayout(Infragistics.Windows.DataPresenter.FieldLayout p0) { }
		public Infragistics.Windows.DataPresenter.SummaryResultCollection SummaryResultsIfAllocated { get; set; }
		public void EndUpdate(bool p0) { }
		public void BeginUpdate() { }
		public void RemoveAt(int p0) { }
		public void RemoveRecord(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		public void RaiseChangeEvents(bool p0) { }
		public Infragistics.Windows.DataPresenter.DataRecord GetDataRecordFromDataItem(object p0, bool p1) { return default; }
		public void InsertRecord(int p0, Infragistics.Windows.DataPresenter.DataRecord p1) { }
		public void Clear() { }
		public Infragistics.Windows.DataPresenter.RecordSparseArrayBase SparseArray { get; set; }
		public int Count { get; set; }
		public int IndexOf(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public Infragistics.Windows.DataPresenter.ViewableRecordCollection ViewableRecords { get; set; }
		public DataRecordCollection(Infragistics.Windows.DataPresenter.ExpandableFieldRecord p0, Infragistics.Windows.DataPresenter.RecordManager p1, Infragistics.Windows.DataPresenter.FieldLayout p2, bool p3) { }
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.DataRecord> GetEnumerator() { yield break; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
		public Infragistics.Windows.DataPresenter.DataRecord this[int p0] { get { return default; } set { } }
		public bool IsReadOnly { get; set; }
		public bool Remove(Infragistics.Windows.DataPresenter.DataRecord item) { return default; }
		public void CopyTo(Infragistics.Windows.DataPresenter.DataRecord[] array, int arrayIndex) { }
		public bool Contains(Infragistics.Windows.DataPresenter.DataRecord item) { return default; }
		public void Add(Infragistics.Windows.DataPresenter.DataRecord item) { }
		public void Insert(int index, Infragistics.Windows.DataPresenter.DataRecord item) { }
	}
}
