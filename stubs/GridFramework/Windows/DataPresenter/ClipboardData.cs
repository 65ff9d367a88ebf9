// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ClipboardData (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ClipboardData
	{
		public ClipboardData() { }
		public static object Create(Infragistics.Windows.DataPresenter.ClipboardCellValueHolderCollection p0) { return default; }
		public Infragistics.Windows.DataPresenter.CellValueHolder[,] GetCellValues() { return default; }
	}
}
