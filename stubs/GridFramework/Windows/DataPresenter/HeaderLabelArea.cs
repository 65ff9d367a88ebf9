// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HeaderLabelArea (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HeaderLabelArea : System.Windows.Controls.Control
	{
		public HeaderLabelArea() { }
		public static object FieldLayoutProperty { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
	}
}
