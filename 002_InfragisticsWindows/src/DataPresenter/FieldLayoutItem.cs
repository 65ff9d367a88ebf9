/*
 * Represents one field's cell or label as a grid-bag layout item. Size limits, size types and
 * visibility are cached and recomputed lazily whenever the field's LayoutItemVersion differs from
 * the stored _version; the size, visibility, size-type and constraint getters check the version
 * first. Setting a preferred width or height writes the cache and also records the size in the
 * field's explicit resize info. The grid-bag constraint is built on first access to
 * CellPresenterConstraint from the field's LayoutConstraint and remapped by
 * AdjustPositionForCellPresenter onto a grid where each field row and column becomes two slots, so
 * label and value can sit in separate slots.
 */
using System;
using System.Linq;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class FieldLayoutItem : FieldLayoutItemBase, Infragistics.Controls.Layouts.Primitives.IGridBagConstraint
	{


		/// <summary>
		/// Each field row and column becomes this many grid-bag slots, e.g. field column 3 maps to
		/// slot column 6.
		/// </summary>
		internal const int CellPresenterFactor = 2;
		/// <summary>
		/// Lower bound for the cached min width and height, unless that exceeds the max; labels
		/// under cell presenters use 0 instead.
		/// </summary>
		internal const int MinimumExtent = 6;

		#region Member Vars
		/// <summary>
		/// Indexed by the int value of LayoutItemSize; VerifyVersionImpl fills all six slots and
		/// the SetPreferred methods overwrite one.
		/// </summary>
		private double[] _sizes;
		private Visibility _visibility;
		/// <summary>
		/// Null until CellPresenterConstraint first creates it; InitializeGC does nothing while it
		/// is null.
		/// </summary>
		private GridBagConstraint _gc;
		/// <summary>
		/// Starts at -1 so the first VerifyVersion sees a mismatch unless the field's version is
		/// also -1.
		/// </summary>
		private int _version = -1;
		private ItemSizeType _sizeTypeWidth, _sizeTypeHeight;
		#endregion //Member Vars

		#region Constructor
		internal FieldLayoutItem( Field field, bool isLabel )
			: base( field, isLabel )
		{
			_sizes = new double[ 6 ]; //Numbers of possible return values below for GetSize
		}

		#endregion //Constructor

		#region Base class overrides

		#region GetSize

		/// <summary>
		/// A value stored by SetPreferredWidth or SetPreferredHeight is returned until the field's
		/// version next changes, when all six slots are recomputed from defaults.
		/// </summary>
		public sealed override double GetSize( LayoutItemSize size )
		{
			VerifyVersion();
			return _sizes[ (int)size ];
		}
		#endregion //GetSize

		#region GetVisibility

		protected override Visibility GetVisibility()
		{
			this.VerifyVersion();
			return _visibility;
		}
		#endregion //GetVisibility

		#region RecordSizingMode
		public override DataRecordSizingMode RecordSizingMode
		{
			get
			{
				return this.Field.Owner.DataRecordSizingModeResolved;
			}
		}
		#endregion //RecordSizingMode

		#region SetPreferredHeight
		public override void SetPreferredHeight( double value, ItemSizeType type )
		{
			// Labels update the label entry and cells the cell entry; with SyncCellLabelHeight
			// set, both entries get the same size.
			_sizes[ (int)LayoutItemSize.PreferredHeight ] = value;
			bool syncLabel = this.Field.SyncCellLabelHeight;

			Field.FieldResizeInfo resizeInfo = this.Field.ExplicitResizeInfo;
			if ( this.IsLabel || syncLabel )
				resizeInfo.SetSize( true, false, new FieldSize( value, type ) );
			if ( !this.IsLabel || syncLabel )
				resizeInfo.SetSize( false, false, new FieldSize( value, type ) );

			// we need to invalidate the size here because _size has been changed so it won't have been
			// invalidated by the FixedFieldLayoutItemBase
			OnHeightChanged();
		}
		#endregion //SetPreferredHeight

		#region SetPreferredWidth
		public override void SetPreferredWidth( double value, ItemSizeType type )
		{
			// Same pattern as SetPreferredHeight, with the width flag passed to SetSize and
			// SyncCellLabelWidth deciding whether both entries change.
			_sizes[ (int)LayoutItemSize.PreferredWidth ] = value;
			bool syncLabel = this.Field.SyncCellLabelWidth;
			
			Field.FieldResizeInfo resizeInfo = this.Field.ExplicitResizeInfo;
			if ( this.IsLabel || syncLabel )
				resizeInfo.SetSize( true, true, new FieldSize( value, type ) );
			if ( !this.IsLabel || syncLabel )
				resizeInfo.SetSize( false, true, new FieldSize( value, type ) );

			// we need to invalidate the size here because _size has been changed so it won't have been
			// invalidated by the FixedFieldLayoutItemBase
			OnWidthChanged();
		}
		#endregion //SetPreferredWidth

		#region SizeTypeHeight
		public override ItemSizeType SizeTypeHeight
		{
			get
			{
				this.VerifyVersion();
				return _sizeTypeHeight;
			}
		}
		#endregion //SizeTypeHeight

		#region SizeTypeWidth
		public override ItemSizeType SizeTypeWidth
		{
			get
			{
				this.VerifyVersion();
				return _sizeTypeWidth;
			}
		}
		#endregion //SizeTypeWidth

		#endregion

		#region Public methods

		#region AdjustPositionForCellPresenter

		/// <summary>
		/// Origins are multiplied by CellPresenterFactor; the span across the label/value split is
		/// multiplied, and the part placed second is shifted by the unscaled span along the split.
		/// The margin side facing the partner is zeroed so label and value meet. Example,
		/// LabelAboveValue at row 1, column 3, spans 1: both get column 6 with column span 2; the
		/// label gets row 2, the value row 3, each row span 1. Alignments not listed only have
		/// their origins scaled.
		/// </summary>
		internal static void AdjustPositionForCellPresenter( CellContentAlignment alignment,
			bool isLabel,
			ref int column, ref int row,
			ref int rowSpan, ref int columnSpan,
			ref Thickness margin )
		{
			// push the current row/col to the fast factor
			column *= CellPresenterFactor;
			row *= CellPresenterFactor;

			switch ( alignment )
			{
				case CellContentAlignment.LabelAboveValueAlignLeft:
				case CellContentAlignment.LabelAboveValueAlignCenter:
				case CellContentAlignment.LabelAboveValueAlignRight:
				case CellContentAlignment.LabelAboveValueStretch:
					columnSpan = columnSpan * CellPresenterFactor;
					if ( !isLabel )
						row += rowSpan;

					if ( isLabel )
						margin.Bottom = 0;
					else // must be content
						margin.Top = 0;
					break;
				case CellContentAlignment.LabelBelowValueAlignLeft:
				case CellContentAlignment.LabelBelowValueAlignCenter:
				case CellContentAlignment.LabelBelowValueAlignRight:
				case CellContentAlignment.LabelBelowValueStretch:
					columnSpan = columnSpan * CellPresenterFactor;
					if ( isLabel )
						row += rowSpan;

					if ( isLabel )
						margin.Top = 0;
					else // must be content
						margin.Bottom = 0;
					break;
				case CellContentAlignment.LabelLeftOfValueAlignTop:
				case CellContentAlignment.LabelLeftOfValueAlignMiddle:
				case CellContentAlignment.LabelLeftOfValueAlignBottom:
				case CellContentAlignment.LabelLeftOfValueStretch:
					rowSpan = rowSpan * CellPresenterFactor;
					if ( !isLabel )
						column += columnSpan;

					if ( isLabel )
						margin.Right = 0;
					else // must be content
						margin.Left = 0;
					break;
				case CellContentAlignment.LabelRightOfValueAlignTop:
				case CellContentAlignment.LabelRightOfValueAlignMiddle:
				case CellContentAlignment.LabelRightOfValueAlignBottom:
				case CellContentAlignment.LabelRightOfValueStretch:
					rowSpan = rowSpan * CellPresenterFactor;
					if ( isLabel )
						column += columnSpan;

					if ( isLabel )
						margin.Left = 0;
					else // must be content
						margin.Right = 0;
					break;
				// Only one part is shown, so it takes the whole doubled block in both directions.
				case CellContentAlignment.LabelOnly:
				case CellContentAlignment.ValueOnly:
					rowSpan = rowSpan * CellPresenterFactor;
					columnSpan = columnSpan * CellPresenterFactor;
					// no need to alter margin since there is no label/content
					break;
			}
		}
		#endregion //AdjustPositionForCellPresenter

		#endregion

		#region Private methods

		#region GetDefaultSize
		/// <summary>
		/// Synchronized fields take the shared synchronized size; otherwise labels and cells get
		/// their defaults from separate sources.
		/// </summary>
		private double GetDefaultSize(LayoutItemSize size)
		{
			if (ShouldSynchronize(size, this.Field))
				return GetSynchronizedSize(size, this.Field);

			return IsLabel ? GetDefaultLabelSize(size, this.Field) : GetDefaultCellSize(size, this.Field);
		}
		#endregion //GetDefaultSize

		#region VerifyVersion
		/// <summary>
		/// Cheap guard; the full recomputation runs only when the field's LayoutItemVersion no
		/// longer matches.
		/// </summary>
		internal void VerifyVersion()
		{
			int verify = this.Field.LayoutItemVersion;
			if (_version != verify)
				VerifyVersionImpl(verify);
		}
		#endregion //VerifyVersion

		#region VerifyVersionImpl
		private void VerifyVersionImpl(int fieldVersion)
		{
			// Stored before recomputing, so a VerifyVersion reached again during the calls below
			// finds a match and returns instead of recursing.
			_version = fieldVersion;

			int i;
			for (i = 0; i < 6; i++)
			{
				_sizes[i] = GetDefaultSize((LayoutItemSize)i);
			}

			_sizeTypeHeight = this.Field.GetResizeSize( this.IsLabel, false ).Type;
			_sizeTypeWidth = this.Field.GetResizeSize( this.IsLabel, true ).Type;

			double baseMinSize = MinimumExtent;

			FieldLayout layout = this.Field.Owner;
			bool useCellPresenters = null != layout && layout.UseCellPresenters;

			if ( this.IsLabel )
			{
				// the label and cell presenter share the same row/col so don't base
				// the label's size limits on those from the other limits (i.e. w/o this
				// the cell larea might be 12 and the label might end up being 12 and the
				// cell presenter (assuming a 5 point margin - which it doesn't but meh) 
				// would end up being 17
				if ( useCellPresenters )
					baseMinSize = 0;
			}

			// The min is raised to at least baseMinSize, then capped by the max so it never
			// exceeds it: min 2 with max 100 gives 6, min 2 with max 4 gives 4.
			_sizes[(int)LayoutItemSize.MinWidth] = Math.Min(_sizes[(int)LayoutItemSize.MaxWidth], Math.Max(baseMinSize, _sizes[(int)LayoutItemSize.MinWidth]));
			_sizes[(int)LayoutItemSize.MinHeight] = Math.Min(_sizes[(int)LayoutItemSize.MaxHeight], Math.Max(baseMinSize, _sizes[(int)LayoutItemSize.MinHeight]));

			// A field not shown in the cell area collapses both its label and cell; otherwise the
			// field's resolved visibility applies.
			this._visibility = this.Field.IsVisibleInCellArea ? this.Field.VisibilityResolved : Visibility.Collapsed;

			// Refresh an existing constraint so it follows the new field settings; one not yet
			// created is built on demand instead.
			if (null != _gc)
				InitializeGC();

			if (_visibility != Visibility.Collapsed)
			{
				// The collapsed label/cell area depends on the cell presenters.
				Visibility nonVisible = useCellPresenters ? Visibility.Collapsed : Visibility.Hidden;

				// Set when this item is the unused half of a ValueOnly or LabelOnly field and has
				// just been made non-visible.
				bool isLabelVisible = false;
				CellContentAlignment contentAlignment = this.Field.CellContentAlignmentResolved;
				switch (contentAlignment)
				{
					case CellContentAlignment.ValueOnly:
						if (this.IsLabel)
						{
							_visibility = nonVisible;
							isLabelVisible = true;
						}
						break;
					case CellContentAlignment.LabelOnly:
						if (!this.IsLabel)
						{
							_visibility = nonVisible;
							isLabelVisible = true;
						}
						break;
				}

				FieldLayout fl = this.Field.Owner;
				if (null != fl)
				{
					// Without cell presenters the unused half is Hidden and keeps its slot, so its
					// height in a vertical layout, or width in a horizontal one, gets 0 min and
					// preferred with no max and forces no space there.
					if (isLabelVisible && _visibility == Visibility.Hidden)
					{
						if (fl.IsHorizontal)
						{
							_sizes[(int)LayoutItemSize.MinWidth] = 0;
							_sizes[(int)LayoutItemSize.PreferredWidth] = 0;
							_sizes[(int)LayoutItemSize.MaxWidth] = double.PositiveInfinity;
						}
						else
						{
							_sizes[(int)LayoutItemSize.MinHeight] = 0;
							_sizes[(int)LayoutItemSize.PreferredHeight] = 0;
							_sizes[(int)LayoutItemSize.MaxHeight] = double.PositiveInfinity;
						}
					}
				}
			}
		}
		#endregion //VerifyVersionImpl

		#region InitializeGC
		/// <summary>
		/// Copies origin and spans from the field's LayoutConstraint and maps them with the
		/// presenter margin from the template cache, whether or not the layout uses cell
		/// presenters, then sets weights from the field's auto-fit weights. Without an owning
		/// layout the margin is zero and the auto-fit mode falls back to Always.
		/// </summary>
		private void InitializeGC()
		{
			if (null == _gc)
				return;

			GridBagConstraint subGC = this.Field.LayoutConstraint;
			int col = subGC.Column;
			int row = subGC.Row;
			int rowSpan = subGC.RowSpan;
			int columnSpan = subGC.ColumnSpan;

			FieldLayout fieldLayout = this.Field.Owner;

			Thickness margin = null != fieldLayout ? fieldLayout.TemplateDataRecordCache.GetCellPresenterMargin( this.Field ) : default(Thickness);

			AdjustPositionForCellPresenter( this.Field.CellContentAlignmentResolved, this.IsLabel, ref col, ref row, ref rowSpan, ref columnSpan, ref margin );

			_gc.Column = col;
			_gc.Row = row;
			_gc.RowSpan = rowSpan;
			_gc.ColumnSpan = columnSpan;
			_gc.Margin = margin;

			AutoFitMode autoFitMode = null != fieldLayout ? fieldLayout.AutoFitModeResolved : AutoFitMode.Always;
			// The first argument is true for cells and false for labels; true as the second gives
			// the column weight, false the row weight.
			_gc.ColumnWeight = this.Field.GetAutoFitWeight( !this.IsLabel, true, autoFitMode );
			_gc.RowWeight = this.Field.GetAutoFitWeight( !this.IsLabel, false, autoFitMode );
		}
		#endregion //InitializeGC

		#endregion

		#region Infragistics.Controls.Layouts.Primitives.IGridBagConstraint Members

		/// <summary>
		/// Every member reads through CellPresenterConstraint, so the constraint is created and
		/// version-checked on first use.
		/// </summary>
		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Column
		{
			get { return CellPresenterConstraint.Column; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnSpan
		{
			get { return CellPresenterConstraint.ColumnSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.ColumnWeight
		{
			get { return CellPresenterConstraint.ColumnWeight; }
		}

		System.Windows.HorizontalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.HorizontalAlignment
		{
			get { return CellPresenterConstraint.HorizontalAlignment; }
		}

		Thickness Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Margin
		{
			get { return CellPresenterConstraint.Margin; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.Row
		{
			get { return CellPresenterConstraint.Row; }
		}

		int Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowSpan
		{
			get { return CellPresenterConstraint.RowSpan; }
		}

		float Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.RowWeight
		{
			get { return CellPresenterConstraint.RowWeight; }
		}

		System.Windows.VerticalAlignment Infragistics.Controls.Layouts.Primitives.IGridBagConstraint.VerticalAlignment
		{
			get { return CellPresenterConstraint.VerticalAlignment; }
		}
		#endregion


		/// <summary>
		/// Creates and fills the constraint on first access, then VerifyVersion may refill it
		/// through VerifyVersionImpl when the field's version has changed.
		/// </summary>
		internal GridBagConstraint CellPresenterConstraint
		{
			get
			{
				if (null == _gc)
				{
					_gc = new GridBagConstraint();
					InitializeGC();
				}

				this.VerifyVersion();

				return _gc;
			}
		}
	}
}
