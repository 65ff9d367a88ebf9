// Stand-in for the grid vendor's Infragistics.Windows.Scrolling.ScrollSpeed (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Scrolling
{
	public enum ScrollSpeed
	{
		Fastest,
		Faster,
		Medium,
		Slow,
		Slower,
		Slowest,
		Fast,
	}
}
