// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HeaderPrefixArea (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HeaderPrefixArea : System.Windows.Controls.Control
	{
		public HeaderPrefixArea() { }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
	}
}
