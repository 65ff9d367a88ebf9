/*
 * Holds a plain, mutable grid-bag constraint whose settable position, span, weight, margin and
 * alignment are exposed read-only through explicit IGridBagConstraint members. A new instance sits
 * at row 0, column 0 with a 1 by 1 span, stretch alignment both ways, zero weights and a zero
 * margin.
 */
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class GridBagConstraint : Infragistics.Controls.Layouts.Primitives.IGridBagConstraint
	{
		public GridBagConstraint()
		{
			// Spans and alignments are the only values set here; Column, Row, both weights and
			// Margin keep their type defaults of zero.
			this.RowSpan = 1;
			this.ColumnSpan = 1;
			this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
		}

		public int Column { get; set; }
		public int ColumnSpan { get; set; }
		public float ColumnWeight { get; set; }
		public int Row { get; set; }
		public int RowSpan { get; set; }
		public float RowWeight { get; set; }
		public Thickness Margin { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }

		#region IGridBagConstraint Members

		/// <summary>
		/// The explicit members return the public properties directly, so a value changed through a
		/// setter is seen on the layout's next read.
		/// </summary>
		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Column
		{
			get { return this.Column; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnSpan
		{
			get { return this.ColumnSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnWeight
		{
			get { return this.ColumnWeight; }
		}

		System.Windows.HorizontalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.HorizontalAlignment
		{
			get { return this.HorizontalAlignment; }
		}

		Thickness Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Margin
		{
			get { return this.Margin; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Row
		{
			get { return this.Row; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowSpan
		{
			get { return this.RowSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowWeight
		{
			get { return this.RowWeight; }
		}

		System.Windows.VerticalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.VerticalAlignment
		{
			get { return this.VerticalAlignment; }
		}
		#endregion
	}
}
