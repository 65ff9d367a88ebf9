// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordFixedStateAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class RecordFixedStateAction : DataPresenterAction
	{
		public RecordFixedStateAction() { }
		public RecordFixedStateAction(Infragistics.Windows.DataPresenter.Record[] p0, Infragistics.Windows.DataPresenter.FixedRecordLocation p1) { }
	}
}
