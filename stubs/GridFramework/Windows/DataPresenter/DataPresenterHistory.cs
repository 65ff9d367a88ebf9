// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataPresenterHistory (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataPresenterHistory : DataHistory
	{
		public DataPresenterHistory() { }
		public DataPresenterHistory(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public int UndoLimit { get; set; }
		public void Clear() { }
		public bool PerformUndoRedo(bool p0) { return default; }
		internal void AddUndoActionInternal(Infragistics.Windows.DataPresenter.DataPresenterAction p0) { }
		internal Infragistics.Windows.DataPresenter.DescendantRecordInfo CreateUndeleteDescendantInfo(Infragistics.Windows.DataPresenter.DataRecord[] p0) { return default; }
		internal bool PerformAction(Infragistics.Windows.DataPresenter.DataPresenterAction p0, object p1) { return default; }
		public void FixGroupExpansionHistory(object p0) { }
		public void FixHistoryAfterUndelete(System.Collections.Generic.Dictionary<object, Infragistics.Windows.DataPresenter.DataRecord> p0) { }
	}
}
