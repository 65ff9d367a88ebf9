// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellValueHolder (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellValueHolder
	{
		public CellValueHolder() { }
		public object Value { get; set; }
		public bool Ignore { get; set; }
	}
}
