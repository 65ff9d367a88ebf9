// Stand-in for the grid vendor's Infragistics.Collections.SparseArray (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public partial class SparseArray
	{
		public SparseArray() { }
		public bool Contains(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public void NotifyItemScrollCountChanged(Infragistics.Windows.DataPresenter.Record p0) { }
		internal void Sort(Infragistics.Windows.DataPresenter.RecordManager.RecordsSortComparer p0) { }
		public int Count { get; set; }
		public void AddRange(Infragistics.Windows.DataPresenter.Record[] p0) { }
		public Infragistics.Windows.DataPresenter.Record[] ToArray(object p0) { return default; }
		public void RemoveAt(int p0) { }
		public Infragistics.Windows.DataPresenter.Record GetItem(int p0, bool p1) { return default; }
		public int IndexOf(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public void Insert(int p0, Infragistics.Windows.DataPresenter.Record p1) { }
		public void Clear() { }
		public System.Collections.IEnumerable NonNullItems { get; set; }
	}
}
