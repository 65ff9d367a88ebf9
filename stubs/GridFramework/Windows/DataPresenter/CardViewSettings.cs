// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CardViewSettings (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CardViewSettings : System.Windows.DependencyObject
	{
		public CardViewSettings() { }
		public System.Windows.Thickness Padding { get; set; }
		public System.Windows.Controls.Orientation Orientation { get; set; }
		public double CardHeight { get; set; }
		public double CardWidth { get; set; }
		public bool AllowCardHeightResizing { get; set; }
		public bool AllowCardWidthResizing { get; set; }
	}
}
