// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ClipboardEncoding (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ClipboardEncoding
	{
		public ClipboardEncoding() { }
		public virtual object GetClipboardData(Infragistics.Windows.DataPresenter.ClipboardCellValueHolderCollection cellValues, bool includeHeaders) { return default; }
		public virtual Infragistics.Windows.DataPresenter.CellValueHolder[,] GetCellValues(string format, System.Windows.IDataObject dataObject) { return default; }
	}
}
