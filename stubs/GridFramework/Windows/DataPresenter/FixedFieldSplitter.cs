// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FixedFieldSplitter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FixedFieldSplitter : System.Windows.Controls.Primitives.Thumb
	{
		public FixedFieldSplitter() { }
	}
}
