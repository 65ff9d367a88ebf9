// Stand-in for the grid vendor's Infragistics.Controls.Layouts.Primitives.IGridBagConstraint (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Controls.Layouts.Primitives
{
	public interface IGridBagConstraint
	{
		int RowSpan { get; }
		int Row { get; }
		int ColumnSpan { get; }
		int Column { get; }
		System.Windows.VerticalAlignment VerticalAlignment { get; }
		float RowWeight { get; }
		System.Windows.Thickness Margin { get; }
		System.Windows.HorizontalAlignment HorizontalAlignment { get; }
		float ColumnWeight { get; }
	}
}
