// Stand-in for the grid vendor's Infragistics.Windows.Selection.ISelectableElement (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public interface ISelectableElement
	{
		Infragistics.Windows.Selection.ISelectableItem SelectableItem { get; }
	}
}
