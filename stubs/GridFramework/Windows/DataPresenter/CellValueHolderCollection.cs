// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellValueHolderCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellValueHolderCollection
	{
		public CellValueHolderCollection() { }
		public int RecordCount { get; set; }
		public int FieldCount { get; set; }
		public Infragistics.Windows.DataPresenter.DataRecord GetRecord(int p0) { return default; }
		public int IndexOf(object p0) { return default; }
		public Infragistics.Windows.DataPresenter.Field GetField(int p0) { return default; }
		public Infragistics.Windows.DataPresenter.Cell GetCell(int p0, int p1) { return default; }
	}
}
