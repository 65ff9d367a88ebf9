// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordFilterCommandBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordFilterCommandBase
	{
		public RecordFilterCommandBase() { }
		protected virtual bool CanExecute(Infragistics.Windows.DataPresenter.Field p0, Infragistics.Windows.DataPresenter.RecordManager p1) { return default; }
		protected virtual Infragistics.Windows.Controls.ICondition GetCondition(Infragistics.Windows.DataPresenter.Field field, Infragistics.Windows.DataPresenter.RecordManager recordManager) { return default; }
		public void SetField(ref Infragistics.Windows.Controls.ICondition p0, Infragistics.Windows.Controls.ICondition p1, string p2) { }
		public bool ShowCustomFilterDialog { get; set; }
	}
}
