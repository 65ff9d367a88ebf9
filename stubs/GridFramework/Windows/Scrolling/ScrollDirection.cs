// Stand-in for the grid vendor's Infragistics.Windows.Scrolling.ScrollDirection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Scrolling
{
	public enum ScrollDirection
	{
		Increment,
		Backward,
		Forward,
	}
}
