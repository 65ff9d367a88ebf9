// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SelectedRecordCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SelectedRecordCollection : SelectedItemCollectionBase
	{
		public SelectedRecordCollection() { }
		public void InternalSetList(Infragistics.Windows.DataPresenter.SelectedRecordCollection p0) { }
		public void InternalInsert(int p0, Infragistics.Windows.DataPresenter.Record p1) { }
		public System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.Record> ToArray() { return default; }
		public object Owner { get; set; }
		public bool Contains(Infragistics.Windows.Selection.ISelectableItem p0) { return default; }
		public void Clear() { }
		public void Initialize(Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p0) { }
		public SelectedRecordCollection(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void InternalRemove(Infragistics.Windows.DataPresenter.Record p0) { }
		public void InternalAddRange(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Record> p0, bool p1) { }
		public void Remove(Infragistics.Windows.DataPresenter.Record p0) { }
		public void InternalClear() { }
		public void RemoveAt(int p0) { }
		public void InternalAddRange(Infragistics.Windows.DataPresenter.SelectedRecordCollection p0) { }
		public int Count { get; set; }
		public void InternalAdd(Infragistics.Windows.DataPresenter.Record p0) { }
		public Infragistics.Windows.DataPresenter.Record this[int p0] { get { return default; } set { } }
	}
}
