/*
 * Turns one WPF RowDefinition or ColumnDefinition into a hidden grid-bag layout item that carries
 * that row's or column's limits and star weight into the layout. A row item sits in column 0 and a
 * column item in row 0; both span one slot, or CellPresenterFactor slots with origins scaled when
 * cell presenters are used. Star sizes become weights, pixel sizes the preferred extent, and min
 * and max are read from the definition on each GetSize call. IsItemNeeded tells whether a
 * definition adds any limit at all.
 */
using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class GridDefinitionLayoutItem : LayoutItem, Infragistics.Controls.Layouts.Primitives.IGridBagConstraint
	{
		#region Constants
		private static readonly Thickness EmptyThickness = default(Thickness);
		#endregion //Constants

		#region Member Vars

		private DefinitionBase _rowCol;
		private int _originX;
		private int _originY;
		private float _weightX;
		private float _weightY;
		private int _span;

		private double _preferredX;
		private double _preferredY;

		#endregion //Member Vars

		#region Constructor
		internal GridDefinitionLayoutItem( RowDefinition row, int originY, bool usingCellPresenters )
			: this( row, 0, originY, usingCellPresenters ) { }

		internal GridDefinitionLayoutItem( ColumnDefinition col, int originX, bool usingCellPresenters )
			: this( col, originX, 0, usingCellPresenters ) { }

		/// <summary>
		/// Example with cell presenters: a column definition at index 3 becomes column 6 with span
		/// 2; without them it stays column 3 with span 1.
		/// </summary>
		private GridDefinitionLayoutItem( DefinitionBase rowCol, int originX, int originY, bool usingCellPresenters )
		{
			if ( usingCellPresenters )
			{
				originX *= FieldLayoutItem.CellPresenterFactor;
                originY *= FieldLayoutItem.CellPresenterFactor;
			}

			_rowCol = rowCol;
			RowDefinition row = _rowCol as RowDefinition;
			ColumnDefinition col = _rowCol as ColumnDefinition;

			_originX = originX;
			_originY = originY;
			_span = usingCellPresenters ? FieldLayoutItem.CellPresenterFactor : 1;

			if ( null != col )
			{
				// A width of 2* gives weight 2 and preferred 0, 50 pixels gives weight 0 and
				// preferred 50, and Auto gives 0 for both.
				_weightX = col.Width.IsStar ? ( float )col.Width.Value : 0;
				_preferredX = col.Width.IsAbsolute ? col.Width.Value : 0d;
			}
			else
			{
				// Any definition that is not a column is treated as a row; the two internal
				// constructors pass only these two types.
				_weightY = row.Height.IsStar ? ( float )row.Height.Value : 0;
				_preferredY = row.Height.IsAbsolute ? row.Height.Value : 0d;
			}
		}

		#endregion //Constructor

		#region Base class overrides

		public override double PreferredWidth
		{
			get
			{
				return this._preferredX;
			}
		}

		public override double PreferredHeight
		{
			get
			{
				return this._preferredY;
			}
		}

		#endregion //Base class overrides

		#region Internal Methods

		/// <summary>
		/// An Auto row with min 0 and an unbounded max limits nothing, so it needs no item; any
		/// other height, a non-zero min or a finite max does.
		/// </summary>
		internal static bool IsItemNeeded( RowDefinition row )
		{
			return !row.Height.IsAuto || row.MinHeight != 0d || !double.IsPositiveInfinity( row.MaxHeight );
		}

		internal static bool IsItemNeeded( ColumnDefinition col )
		{
			return !col.Width.IsAuto || col.MinWidth != 0d || !double.IsPositiveInfinity( col.MaxWidth );
		}

		#endregion //Internal Methods

		#region Base Class Overrides

		/// <summary>
		/// A row item reports width limits of 0 and infinity, and a column item height limits of 0
		/// and infinity, so each constrains only its own axis. Any other size value returns 0.
		/// </summary>
		public override double GetSize( LayoutItemSize size )
		{
			RowDefinition row = _rowCol as RowDefinition;
			ColumnDefinition col = _rowCol as ColumnDefinition;

			switch ( size )
			{
				case LayoutItemSize.MinWidth:
					if ( null == col )
						return 0d;

					return col.MinWidth;
				case LayoutItemSize.MaxWidth:
					if ( null == col )
						return double.PositiveInfinity;

					return col.MaxWidth;
				case LayoutItemSize.PreferredWidth:
					return this.PreferredWidth;
				case LayoutItemSize.MinHeight:
					if ( null == row )
						return 0d;

					return row.MinHeight;
				case LayoutItemSize.MaxHeight:
					if ( null == row )
						return double.PositiveInfinity;

					return row.MaxHeight;
				case LayoutItemSize.PreferredHeight:
					return this.PreferredHeight;
			}

			return 0;
		}

		/// <summary>
		/// Hidden rather than Collapsed, so the item still takes part in sizing while nothing is
		/// shown for it.
		/// </summary>
		protected override Visibility GetVisibility()
		{
			return Visibility.Hidden;
		}

		/// <summary>
		/// The size type is ignored; the value replaces the preferred extent taken from the
		/// definition.
		/// </summary>
		public override void SetPreferredHeight( double value, ItemSizeType type )
		{
			_preferredY = value;
		}

		public override void SetPreferredWidth( double value, ItemSizeType type )
		{
			_preferredX = value;
		}

		#endregion //Base Class Overrides

		#region Infragistics.Controls.Layouts.Primitives.IGridBagConstraint Members

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Column
		{
			get { return _originX; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnSpan
		{
			get { return _span; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnWeight
		{
			get { return _weightX; }
		}

		System.Windows.HorizontalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.HorizontalAlignment
		{
			get { return System.Windows.HorizontalAlignment.Left; }
		}

		Thickness Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Margin
		{
			get { return EmptyThickness; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Row
		{
			get { return _originY; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowSpan
		{
			get { return _span; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowWeight
		{
			get { return _weightY; }
		}

		System.Windows.VerticalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.VerticalAlignment
		{
			get { return System.Windows.VerticalAlignment.Top; }
		}
		#endregion
	}
}
