// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CarouselViewSettings (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CarouselViewSettings : System.Windows.DependencyObject
	{
		public CarouselViewSettings() { }
	}
}
