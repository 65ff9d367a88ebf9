/*
 * Holds a field's cell position in a record or card grid as column, row and their spans, readable
 * but not settable from outside. The public constructor forces spans below 1 up to 1. CreateHelper
 * stores spans unchanged, and Contains treats a zero or negative span as covering nothing.
 */
using System.Windows;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Represents the position of a field in a record or card grid. Used by the <see cref="Infragistics.Windows.DataPresenter.Field.Position"/> property of the field.
	/// </summary>
	/// <seealso cref="Infragistics.Windows.DataPresenter.Field.Position"/>
	/// <seealso cref="Infragistics.Windows.DataPresenter.RecordPresenter"/>
	public struct FieldPosition
	{
		private int		_column;
		private int		_row;
		private int		_columnSpan;
		private int		_rowSpan;

		/// <summary>
		/// Initializes a new instance of the FieldPosition structure that has the specified column and row index.
		/// </summary>
		/// <param name="column">Column in which the item will be placed</param>
		/// <param name="row">Row in which the item will be placed</param>
		/// <param name="columnSpan">Number of columns spanned</param>
		/// <param name="rowSpan">Number of rows spanned</param>
		public FieldPosition( int column, int row, int columnSpan, int rowSpan )
		{
			this._column = column;
			this._row = row;

			// Example: FieldPosition(2, 1, 0, -3) stores a column span of 1 and a row span of 1.
			this._columnSpan = columnSpan > 0 ? columnSpan : 1;
			this._rowSpan = rowSpan > 0 ? rowSpan : 1;
		}

		/// <summary>
		/// The row in which the item will be placed.
		/// </summary>
		public int Row
		{
			get { return this._row; }
		}

		/// <summary>
		/// The column in which the item will be placed.
		/// </summary>
		public int Column
		{
			get { return this._column; }
		}

		/// <summary>
		/// The number of rows the item will span.
		/// </summary>
		public int RowSpan
		{
			get { return this._rowSpan; }
		}

		/// <summary>
		/// The number of columns the item will span.
		/// </summary>
		public int ColumnSpan
		{
			get { return this._columnSpan; }
		}

		/// <summary>
		/// Ranges are half-open. Column 2 with span 3 covers columns 2, 3 and 4, so col 5 returns
		/// false, and a zero span contains nothing.
		/// </summary>
		internal bool Contains(int row, int col)
		{
			return _columnSpan > 0 && _rowSpan > 0 &&
				_row <= row && row < _row + _rowSpan &&
				_column <= col && col < _column + _columnSpan;
		}

		/// <summary>
		/// The object initializer writes the private fields directly and skips the clamping, so
		/// spans of 0 or less survive; default(FieldPosition) also has zero spans.
		/// </summary>
		internal static FieldPosition CreateHelper(int col, int row, int colSpan, int rowSpan)
		{
			return new FieldPosition { _column = col, _row = row, _columnSpan = colSpan, _rowSpan = rowSpan };
		}
	}
}
