// Stand-in for the grid vendor's Infragistics.Windows.Commands.Commands (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public partial class Commands<T> : CommandsBase
	{
		public Commands() { }
		public static bool IsMinimumStatePresentForCommand(T p0, System.Windows.Input.RoutedCommand p1) { return default; }
		public virtual bool ProcessKeyboardInput(System.Windows.Input.KeyEventArgs p0, Infragistics.Windows.Commands.ICommandHost p1) { return default; }
		public static void Initialize(Infragistics.Windows.Commands.CommandWrapper[] p0) { }
	}
}
