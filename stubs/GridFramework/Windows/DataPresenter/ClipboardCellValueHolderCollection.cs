// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ClipboardCellValueHolderCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ClipboardCellValueHolderCollection : CellValueHolderCollection
	{
		public ClipboardCellValueHolderCollection() { }
		public Infragistics.Windows.DataPresenter.CellValueHolder GetLabel(Infragistics.Windows.DataPresenter.Field p0) { return default; }
	}
}
