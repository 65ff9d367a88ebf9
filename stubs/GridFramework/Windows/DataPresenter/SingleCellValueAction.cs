// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SingleCellValueAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class SingleCellValueAction : DataPresenterAction
	{
		public SingleCellValueAction() { }
		public SingleCellValueAction(object p0, bool p1, Infragistics.Windows.DataPresenter.DataRecord p2, Infragistics.Windows.DataPresenter.Field p3, object p4, bool p5) { }
		public static void ResumeRecordFiltering(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
