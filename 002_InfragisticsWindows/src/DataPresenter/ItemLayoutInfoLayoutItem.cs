/*
 * Places a field's cell or label at an explicit position from an ItemLayoutInfo instead of the
 * field's own constraint. The info is cloned, and when the owning layout uses cell presenters its
 * row, column and spans are remapped by AdjustPositionForCellPresenter together with the presenter
 * margin. Weights and alignment come from the given base constraint, or from the field's
 * LayoutConstraint when that is null.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class ItemLayoutInfoLayoutItem : CellLayoutItem, Infragistics.Controls.Layouts.Primitives.IGridBagConstraint
	{
		#region Member Variables

		private ItemLayoutInfo _layoutInfo;
		private Infragistics.Controls.Layouts.Primitives.IGridBagConstraint _fieldConstraint;
		private Nullable<Thickness> _margin;

		#endregion //Member Variables

		#region Constructors
		internal ItemLayoutInfoLayoutItem( FieldLayoutItemBase layoutItem, Infragistics.Controls.Layouts.Primitives.IGridBagConstraint baseConstaint, ItemLayoutInfo layoutInfo )
			: base( layoutItem )
		{
			GridUtilities.ValidateNotNull( layoutInfo );

			this._layoutInfo = layoutInfo.Clone();

			FieldLayout fl = this.Field.Owner;
			if ( null != fl && true == fl.UseCellPresenters )
			{
				int row = _layoutInfo.Row,
					col = _layoutInfo.Column,
					rowSpan = _layoutInfo.RowSpan,
					colSpan = _layoutInfo.ColumnSpan;

				// Example with LabelLeftOfValue at row 1, column 2, spans 1: the label gets row 2,
				// column 4, the value row 2, column 5, each with row span 2 and column span 1.
				Thickness margin = fl.TemplateDataRecordCache.GetCellPresenterMargin( this.Field );

				FieldLayoutItem.AdjustPositionForCellPresenter(
					this.Field.CellContentAlignmentResolved,
					this.IsLabel,
					ref col,
					ref row,
					ref rowSpan,
					ref colSpan,
					ref margin );

				this._layoutInfo.Row = row;
				this._layoutInfo.RowSpan = rowSpan;
				this._layoutInfo.Column = col;
				this._layoutInfo.ColumnSpan = colSpan;
				// Without cell presenters _margin stays null, so Margin falls back to the base
				// constraint's margin.
				this._margin = margin;
			}

			this._fieldConstraint = baseConstaint ?? layoutItem.Field.LayoutConstraint;
		}

		#endregion //Constructors	
    
		#region IGridBagConstraint Members

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Column
		{
			get { return _layoutInfo.Column; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnSpan
		{
			get { return _layoutInfo.ColumnSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnWeight
		{
			get { return _fieldConstraint.ColumnWeight; }
		}

		System.Windows.HorizontalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.HorizontalAlignment
		{
			get { return _fieldConstraint.HorizontalAlignment; }
		}

		Thickness Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Margin
		{
			get { return this._margin ?? _fieldConstraint.Margin; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Row
		{
			get { return _layoutInfo.Row; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowSpan
		{
			get { return _layoutInfo.RowSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowWeight
		{
			get { return _fieldConstraint.RowWeight; }
		}

		System.Windows.VerticalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.VerticalAlignment
		{
			get { return _fieldConstraint.VerticalAlignment; }
		}
		#endregion
	}
}
