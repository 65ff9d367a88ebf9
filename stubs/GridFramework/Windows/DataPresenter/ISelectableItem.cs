// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ISelectableItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public interface ISelectableItem
	{
		bool IsSelected { get; }
		int NestingDepth { get; }
		Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; }
		bool IsSelectable { get; }
		bool IsTabStop { get; }
		bool IsSelected { get; }
		bool IsSelectable { get; }
		bool IsDraggable { get; }
	}
}
