// Stand-in for the grid vendor's Infragistics.Windows.Resizing.ResizeConstraints (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Resizing
{
	public partial class ResizeConstraints
	{
		public ResizeConstraints() { }
		public bool ResizeInXAxis { get; set; }
		public bool ResizeWhileDragging { get; set; }
		public double MaxExtent { get; set; }
		public double MinExtent { get; set; }
		public ResizeConstraints(object p0, System.Windows.FrameworkElement p1, bool p2) { }
	}
}
