/*
 * Builds a compact grid description of a field layout for export. It runs the header or cell
 * grid-bag layout, reads its column widths and row heights, and maps each visible field's label or
 * cell constraint to a FieldPosition. Columns and rows whose extent is zero are dropped.
 * Constraints are therefore shifted through per-slot delta tables, which are built before the
 * arrays are compacted. Callers then read the compacted widths, heights and per-field positions
 * through the three getters.
 */
using System.Collections.Generic;
using System.Windows;
using System;

namespace Infragistics.Windows.DataPresenter.Internal
{
	/// <summary>
	/// Class that provides access to column widths, rows heights and field positions.
	/// </summary>
	public class ExportLayoutInformation
	{

		#region Constructor 

		/// <summary>
		/// Constructs and instance of ExportLayoutInformation.
		/// </summary>
		/// <param name="fieldLayout">A FieldLayout.</param>
		/// <param name="header">Indicates whether to create information for the header or the body.</param>
		public ExportLayoutInformation( FieldLayout fieldLayout, bool header )
		{
			GridUtilities.ValidateNotNull( fieldLayout, "fieldLayout" );

			this._fieldLayout = fieldLayout;
			fieldLayout.TemplateDataRecordCache.Verify( );

			var managerType = header ? LayoutManagerType.Header : LayoutManagerType.Cell;

			var gbagLayMan = GridUtilities.CreateGridBagLayoutManager( fieldLayout, managerType );

			// The layout must be verified and measured before ColumnWidths and RowHeights are
			// read. A null result is replaced by an empty array, so the later loops simply do
			// nothing.
			gbagLayMan.VerifyLayout( );
			gbagLayMan.CalculatePreferredSize( );

			this._columnWidths = gbagLayMan.ColumnWidths ?? new double[0];
			this._rowHeights = gbagLayMan.RowHeights ?? new double[0];
			this._cellPositions = new Dictionary<Field, FieldPosition>( );
			this._labelPositions = new Dictionary<Field, FieldPosition>( );

			// Deltas are taken from the uncompacted arrays because the constraints still use the
			// original slot indexes.
			int[] colDeltas = GetDeltas( this._columnWidths );
			int[] rowDeltas = GetDeltas( this._rowHeights );

			foreach ( var li in gbagLayMan.LayoutItems )
			{
				var item = li as FieldLayoutItemBase;

				if ( item != null )
				{
					var field = item.Field;
					var gc = (Infragistics.Controls.Layouts.Primitives.IGridBagConstraint)gbagLayMan.LayoutItems.GetConstraint( li );

					// Collapsed items get no entry, so GetFieldPosition returns null for them. A
					// field whose whole span falls on zero-extent slots is left out the same way.
					if ( li.Visibility != Visibility.Collapsed )
					{
						FieldPosition? position = GetPosition( gc, ref this._columnWidths, ref this._rowHeights, ref colDeltas, ref rowDeltas );

						if ( position != null )
						{
							// Labels and cells go into separate maps keyed by field. A second item
							// of the same kind for a field overwrites the first.
							if ( item.IsLabel )
								this._labelPositions[field] = position.Value;
							else
								this._cellPositions[field] = position.Value;
						}
					}
				}
			}

			// Compacting must come after every position is computed, because the delta tables
			// refer to indexes in the full arrays.
			this._columnWidths = RemoveZeroWidths( this._columnWidths );
			this._rowHeights = RemoveZeroWidths( this._rowHeights );
		}

		#endregion //Constructor

		#region GetColumnWidths

		/// <summary>
		/// Gets an array of the column widths.
		/// </summary>
		public double[] GetColumnWidths( )
		{
			return this._columnWidths;
		}
		
		#endregion //GetColumnWidths	
	
		#region GetRowHeights

		/// <summary>
		/// Gets an array of the row heights.
		/// </summary>
		public double[] GetRowHeights( )
		{
			return this._rowHeights;
		}
		
		#endregion //GetRowHeights	
	
		#region GetFieldPosition

		/// <summary>
		/// Returns the position of the specified field.
		/// </summary>
		/// <param name="field">The field whose position is to be returned.</param>
		/// <param name="label">If true, the position of the label is returned.</param>
		/// <returns>FieldPosition of the field.</returns>
		public FieldPosition? GetFieldPosition( Field field, bool label )
		{
			FieldPosition ret;
			var positions = label ? this._labelPositions : this._cellPositions;
			return positions.TryGetValue( field, out ret ) ? ret : (FieldPosition?)null;
		}
		
		#endregion //GetFieldPosition	
	
		#region Private Members

		#region AdjustOriginAndSpan

		/// <summary>
		/// Drops zero-extent slots from a span and remaps the origin to its index in the compacted
		/// array. Returns false when no slot of nonzero extent remains. Example with extents
		/// [10,0,20,0,5] and deltas [0,-1,-1,-2,-2]: origin 1 with span 2 checks slots 1 and 2.
		/// Slot 1 is zero, so origin becomes 2 and span 1. Then origin 2 plus delta -1 gives 1,
		/// which is 20 in the compacted [10,20,5].
		/// </summary>
		private static bool AdjustOriginAndSpan( ref int origin, ref int span, ref double[] extents, ref int[] deltas )
		{
			if ( span <= 0 )
				return false;

			// The end is fixed before the loop, so moving origin forward does not widen the range
			// checked. Slots past the array end are not examined.
			for ( int i = origin, end = Math.Min( extents.Length, origin + span ); i < end; i++ )
			{
				if ( IsZero( extents[i] ) )
				{
					if ( i == origin )
						origin++;

					span--;
					if ( span <= 0 )
						return false;
				}
			}

			// An origin outside the delta table is left unshifted.
			int originDelta = (origin >= 0 && origin < deltas.Length) ? deltas[origin] : 0;
			origin += originDelta;

			return true;
		}
		
		#endregion //AdjustOriginAndSpan

		#region GetDeltas

		/// <summary>
		/// Returns, for each index, minus the number of zero-extent slots at or before it; for
		/// [10,0,20,0,5] that is [0,-1,-1,-2,-2]. Adding an entry to its original index yields the
		/// compacted index.
		/// </summary>
		private static int[] GetDeltas( double[] extents )
		{
			int count = 0;
			int[] arr = new int[extents.Length];
			for ( int i = 0; i < extents.Length; i++ )
			{
				if ( IsZero( extents[i] ) )
					count--;
				
				arr[i] = count;
			}

			return arr;
		}
		
		#endregion //GetDeltas	

		#region GetPosition

		private static FieldPosition? GetPosition( Infragistics.Controls.Layouts.Primitives.IGridBagConstraint gc, ref double[] columns, ref double[] rows, ref int[] colDeltas, ref int[] rowDeltas )
		{
			int column = gc.Column;
			int row = gc.Row;
			int columnSpan = gc.ColumnSpan;
			int rowSpan = gc.RowSpan;

			if ( !AdjustOriginAndSpan( ref column, ref columnSpan, ref columns, ref colDeltas ) )
				return null;

			if ( !AdjustOriginAndSpan( ref row, ref rowSpan, ref rows, ref rowDeltas ) )
				return null;

			return new FieldPosition( column, row, columnSpan, rowSpan );
		}
		
		#endregion //GetPosition

		#region IsZero

		/// <summary>
		/// Uses the grid's closeness test rather than exact equality, so tiny rounding leftovers
		/// also count as zero.
		/// </summary>
		private static bool IsZero( double dbl )
		{
			return GridUtilities.AreClose( 0d, dbl );
		}
		
		#endregion //IsZero

		#region RemoveZeroWidths

		private double[] RemoveZeroWidths( double[] extents )
		{
			List<double> list = new List<double>( );

			foreach ( double dbl in extents )
			{
				if ( !IsZero( dbl ) )
					list.Add( dbl );
			}

			return list.ToArray( );
		}
		
		#endregion //RemoveZeroWidths	
	
		#endregion //Private Members

		#region Fields

		private FieldLayout _fieldLayout;
		private Dictionary<Field, FieldPosition> _labelPositions;
		private Dictionary<Field, FieldPosition> _cellPositions;
		private double[] _columnWidths;
		private double[] _rowHeights;

		#endregion //Fields
	}
}
