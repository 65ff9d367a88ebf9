// Stand-in for the grid vendor's Infragistics.Windows.Controls.Events.ExecutedCommandEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls.Events
{
	public partial class ExecutedCommandEventArgs : System.Windows.RoutedEventArgs
	{
		public ExecutedCommandEventArgs() { }
		public ExecutedCommandEventArgs(System.Windows.Input.RoutedCommand p0, object p1) { }
	}
}
