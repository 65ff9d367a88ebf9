// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordCellAreaBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordCellAreaBase : System.Windows.Controls.Control
	{
		public RecordCellAreaBase() { }
	}
}
