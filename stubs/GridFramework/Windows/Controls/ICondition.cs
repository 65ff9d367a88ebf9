// Stand-in for the grid vendor's Infragistics.Windows.Controls.ICondition (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls
{
	public interface ICondition
	{
	}
}
