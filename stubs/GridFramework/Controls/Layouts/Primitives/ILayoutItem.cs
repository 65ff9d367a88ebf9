// Stand-in for the grid vendor's Infragistics.Controls.Layouts.Primitives.ILayoutItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Controls.Layouts.Primitives
{
	public interface ILayoutItem
	{
		System.Windows.Visibility Visibility { get; }
	}
}
