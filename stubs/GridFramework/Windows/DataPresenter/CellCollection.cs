// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellCollection
	{
		public CellCollection() { }
		public int Count { get; set; }
		public CellCollection(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		public Infragistics.Windows.DataPresenter.Cell GetCellIfAllocated(object p0) { return default; }
		public bool IsCellAllocated(object p0) { return default; }
		public void CloneAssociatedCellSettings(Infragistics.Windows.DataPresenter.CellCollection p0) { }
		public Infragistics.Windows.DataPresenter.Cell this[Infragistics.Windows.DataPresenter.Field p0] { get { return default; } set { } }
	}
}
