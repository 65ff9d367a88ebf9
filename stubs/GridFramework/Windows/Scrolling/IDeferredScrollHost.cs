// Stand-in for the grid vendor's Infragistics.Windows.Scrolling.IDeferredScrollHost (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Scrolling
{
	public interface IDeferredScrollHost
	{
		Infragistics.Windows.Scrolling.IDeferredScrollPanel ScrollPanel { get; }
	}
}
