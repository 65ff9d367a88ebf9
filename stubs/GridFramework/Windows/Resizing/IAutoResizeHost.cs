// Stand-in for the grid vendor's Infragistics.Windows.Resizing.IAutoResizeHost (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Resizing
{
	public interface IAutoResizeHost
	{
		bool PerformAutoSize(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis);
	}
}
