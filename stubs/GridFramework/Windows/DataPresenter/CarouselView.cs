// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CarouselView (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CarouselView : ViewBase
	{
		public CarouselView() { }
		public static object ViewSettingsProperty { get; set; }
	}
}
