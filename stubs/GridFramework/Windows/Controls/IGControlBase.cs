// Stand-in for the grid vendor's Infragistics.Windows.Controls.IGControlBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls
{
	public partial class IGControlBase : System.Windows.Controls.Control
	{
		public IGControlBase() { }
		protected internal virtual Infragistics.Windows.Commands.CommandsBase Commands { get; set; }
	}
}
