// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataHistory (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataHistory
	{
		public DataHistory() { }
		public bool CanRedo() { return default; }
		public bool CanUndo() { return default; }
	}
}
