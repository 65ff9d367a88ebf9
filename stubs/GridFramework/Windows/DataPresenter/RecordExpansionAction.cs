// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordExpansionAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class RecordExpansionAction : DataPresenterAction
	{
		public RecordExpansionAction() { }
		public RecordExpansionAction(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Record> p0, bool p1) { }
	}
}
