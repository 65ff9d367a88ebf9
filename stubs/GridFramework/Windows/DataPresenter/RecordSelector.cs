// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordSelector (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordSelector : System.Windows.Controls.Control
	{
		public RecordSelector() { }
		public static object FieldLayoutProperty { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
	}
}
