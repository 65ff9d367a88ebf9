// Stand-in for the grid vendor's Infragistics.Windows.Commands.ICommandHost (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public interface ICommandHost
	{
		long GetCurrentState(long statesToQuery);
		bool Execute(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo);
		bool CanExecute(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo);
	}
}
