// Stand-in for the grid vendor's Infragistics.Windows.Resizing.ResizeController (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Resizing
{
	public partial class ResizeController
	{
		public ResizeController() { }
		public object InterItemSpacingY { get; set; }
		public object InterItemSpacingX { get; set; }
		public ResizeController(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
	}
}
