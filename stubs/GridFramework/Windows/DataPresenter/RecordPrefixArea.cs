// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordPrefixArea (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordPrefixArea : System.Windows.Controls.Control
	{
		public RecordPrefixArea() { }
		public static object FieldLayoutProperty { get; set; }
	}
}
