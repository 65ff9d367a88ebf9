// Stand-in for the grid vendor's Infragistics.Windows.Commands.CommandWrapper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public partial class CommandWrapper
	{
		public CommandWrapper() { }
		public System.Windows.Input.RoutedCommand Command { get; set; }
		public CommandWrapper(System.Windows.Input.RoutedCommand p0, long p1, long p2, System.Windows.Input.InputGestureCollection p3, System.Windows.Input.ModifierKeys p4) { }
		public CommandWrapper(System.Windows.Input.RoutedCommand p0, int p1, long p2) { }
		public CommandWrapper(System.Windows.Input.RoutedCommand p0, long p1, long p2, System.Windows.Input.InputGestureCollection p3) { }
	}
}
