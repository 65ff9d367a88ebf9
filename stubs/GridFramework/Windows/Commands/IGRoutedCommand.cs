// Stand-in for the grid vendor's Infragistics.Windows.Commands.IGRoutedCommand (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public partial class IGRoutedCommand : System.Windows.Input.RoutedCommand
	{
		public IGRoutedCommand() { }
		public IGRoutedCommand(string p0, System.Type p1, long p2, long p3) { }
	}
}
