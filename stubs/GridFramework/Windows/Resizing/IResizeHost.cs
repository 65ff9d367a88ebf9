// Stand-in for the grid vendor's Infragistics.Windows.Resizing.IResizeHost (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Resizing
{
	public interface IResizeHost
	{
		void InitializeResizeConstraints(System.Windows.FrameworkElement p0, System.Windows.FrameworkElement p1, Infragistics.Windows.Resizing.ResizeConstraints p2);
		System.Windows.FrameworkElement GetResizeAreaForItem(System.Windows.FrameworkElement p0);
		void Resize(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis, double delta);
		void RemoveResizerBar(System.Windows.FrameworkElement resizerBar);
		System.Windows.Input.Cursor GetResizeCursor(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis, System.Windows.Input.Cursor cursor);
		bool CanResize(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis);
		void AddResizerBar(System.Windows.FrameworkElement resizerBar);
		System.Windows.FrameworkElement RootElement { get; }
		Infragistics.Windows.Resizing.ResizeController Controller { get; }
	}
}
