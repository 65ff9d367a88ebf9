// Stand-in for the grid vendor's Infragistics.Controls.Layouts.Primitives.ILayoutContainer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Controls.Layouts.Primitives
{
	public interface ILayoutContainer
	{
		void PositionItem(Infragistics.Controls.Layouts.Primitives.ILayoutItem item, System.Windows.Rect rect, object containerContext);
		System.Windows.Rect GetBounds(object containerContext);
	}
}
