// Stand-in for the grid vendor's Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls.Events
{
	public partial class ExecutingCommandEventArgs : CancelableRoutedEventArgs
	{
		public ExecutingCommandEventArgs() { }
		public bool Cancel { get; set; }
		public bool ContinueKeyRouting { get; set; }
		public ExecutingCommandEventArgs(System.Windows.Input.RoutedCommand p0, object p1) { }
	}
}
