/*
 * Supplies one shared, stateless layout container whose bounds are the Rect passed as context and
 * whose PositionItem does nothing, so a layout run against it only measures.
 */
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	class CalcSizeLayoutContainer : Infragistics.Controls.Layouts.Primitives.ILayoutContainer
	{
		private CalcSizeLayoutContainer() { }

		internal static readonly Infragistics.Controls.Layouts.Primitives.ILayoutContainer Instance = new CalcSizeLayoutContainer();

		Rect Infragistics.Controls.Layouts.Primitives.ILayoutContainer.GetBounds( object containerContext )
		{
			// The context must be a boxed Rect; unboxing anything else throws.
			return (Rect)containerContext;
		}

		void Infragistics.Controls.Layouts.Primitives.ILayoutContainer.PositionItem( Infragistics.Controls.Layouts.Primitives.ILayoutItem item, Rect rect, object containerContext )
		{
			// we're just trying to get a preferred size
		}
	}
}
