// Stand-in for the grid vendor's Infragistics.Collections.ObservableCollectionExtended (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public partial class ObservableCollectionExtended<T> : System.Collections.ObjectModel.ObservableCollection<T>
	{
		public ObservableCollectionExtended() { }
		public void EndUpdate() { }
		public void RemoveRange(int p0, int p1) { }
		public void BeginUpdate() { }
	}
}
