// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CollectionViewWrapper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CollectionViewWrapper : System.Collections.IList
	{
		public CollectionViewWrapper() { }
		public CollectionViewWrapper(System.Windows.Data.CollectionView p0, Infragistics.Windows.DataPresenter.EditableCollectionViewProxy p1) { }
		public Infragistics.Windows.DataPresenter.EditableCollectionViewProxy EditableCollectionViewProxy { get; set; }
		public System.Windows.Data.CollectionView View { get; set; }
		public void MoveCurrentToPosition(int p0) { }
		public int CurrentPosition { get; set; }
		public System.Collections.IEnumerator GetEnumerator() { return default; }
		public bool IsSynchronized { get; set; }
		public object SyncRoot { get; set; }
		public int Count { get; set; }
		public void CopyTo(System.Array array, int index) { }
		public bool IsFixedSize { get; set; }
		public bool IsReadOnly { get; set; }
		public object this[int index] { get { return default; } set { } }
		public void RemoveAt(int index) { }
		public void Remove(object value) { }
		public void Insert(int index, object value) { }
		public int IndexOf(object value) { return default; }
		public void Clear() { }
		public bool Contains(object value) { return default; }
		public int Add(object value) { return default; }
	}
}
