// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SelectedItemCollectionBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SelectedItemCollectionBase : System.Collections.ICollection
	{
		public SelectedItemCollectionBase() { }
		public void EndUpdate() { }
		public void BeginUpdate() { }
		public System.Collections.IEnumerator GetEnumerator() { return default; }
		public bool IsSynchronized { get; set; }
		public object SyncRoot { get; set; }
		public int Count { get; set; }
		public void CopyTo(System.Array array, int index) { }
	}
}
