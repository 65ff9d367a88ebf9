// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataRecordAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class DataRecordAction : DataPresenterAction
	{
		public DataRecordAction() { }
		public DataRecordAction(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		protected internal virtual Infragistics.Windows.Helpers.ActionHistory.ActionBase Perform(object context) { return default; }
		public Infragistics.Windows.DataPresenter.Record Record { get; set; }
	}
}
