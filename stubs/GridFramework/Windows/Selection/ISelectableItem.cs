// Stand-in for the grid vendor's Infragistics.Windows.Selection.ISelectableItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public interface ISelectableItem
	{
		bool IsSelected { get; }
		bool IsSelectable { get; }
		bool IsTabStop { get; }
		bool IsDraggable { get; }
		int NestingDepth { get; }
		Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; }
	}
}
