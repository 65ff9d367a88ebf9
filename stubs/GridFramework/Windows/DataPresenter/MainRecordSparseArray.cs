// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.MainRecordSparseArray (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class MainRecordSparseArray : RecordSparseArrayBase
	{
		public MainRecordSparseArray() { }
		public void DirtyScrollCount() { }
		public void NotifyItemScrollCountChanged(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
