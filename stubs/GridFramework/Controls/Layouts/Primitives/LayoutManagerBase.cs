// Stand-in for the grid vendor's Infragistics.Controls.Layouts.Primitives.LayoutManagerBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Controls.Layouts.Primitives
{
	public partial class LayoutManagerBase
	{
		public LayoutManagerBase() { }
		public void LayoutContainer(Infragistics.Controls.Layouts.Primitives.ILayoutContainer p0, System.Windows.Rect p1) { }
		public void InvalidateLayout() { }
	}
}
