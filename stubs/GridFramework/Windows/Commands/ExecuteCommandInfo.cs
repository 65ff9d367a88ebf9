// Stand-in for the grid vendor's Infragistics.Windows.Commands.ExecuteCommandInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public partial class ExecuteCommandInfo
	{
		public ExecuteCommandInfo() { }
		public object OriginalSource { get; set; }
		public ExecuteCommandInfo(System.Windows.Input.RoutedCommand p0, object p1, object p2) { }
		public System.Windows.Input.RoutedCommand RoutedCommand { get; set; }
		public System.Windows.Input.RoutedCommand Command { get; set; }
		public bool ContinueRouting { get; set; }
		public object Parameter { get; set; }
	}
}
