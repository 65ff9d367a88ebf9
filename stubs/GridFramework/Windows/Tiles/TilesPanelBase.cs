// Stand-in for the grid vendor's Infragistics.Windows.Tiles.TilesPanelBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Tiles
{
	public partial class TilesPanelBase : System.Windows.Controls.Panel
	{
		public TilesPanelBase() { }
		public System.Windows.Rect GetInViewRect(System.Windows.UIElement p0) { return default; }
	}
}
