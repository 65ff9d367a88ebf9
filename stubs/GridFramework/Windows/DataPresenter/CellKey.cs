// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellKey (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellKey
	{
		public CellKey() { }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.DataRecord Record { get; set; }
		public CellKey(Infragistics.Windows.DataPresenter.DataRecord p0, Infragistics.Windows.DataPresenter.Field p1) { }
	}
}
