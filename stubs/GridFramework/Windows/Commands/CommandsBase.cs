// Stand-in for the grid vendor's Infragistics.Windows.Commands.CommandsBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Commands
{
	public partial class CommandsBase
	{
		public CommandsBase() { }
	}
}
