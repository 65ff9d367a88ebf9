// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldPositionAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class FieldPositionAction : DataPresenterAction
	{
		public FieldPositionAction() { }
		public FieldPositionAction(Infragistics.Windows.DataPresenter.Field[] p0, object p1, object p2, object p3) { }
		public static object GetUndoReason(Infragistics.Windows.DataPresenter.FieldPositionChangeReason p0) { return default; }
	}
}
