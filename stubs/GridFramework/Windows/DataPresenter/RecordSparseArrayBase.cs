// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordSparseArrayBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordSparseArrayBase : Infragistics.Collections.SparseArray
	{
		public RecordSparseArrayBase() { }
		public void Expand(int p0) { }
		public bool Contains(Infragistics.Windows.DataPresenter.Record p0) { return default; }
		public Infragistics.Windows.DataPresenter.DataRecord this[int p0] { get { return default; } set { } }
	}
}
