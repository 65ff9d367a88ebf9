/*
 * Builds, on first use, a row-by-column grid of a field layout's navigable fields and uses it to
 * choose the cell that keyboard navigation should move to. Every accessor passes through
 * VerifyInitialized, which builds the grid lazily, and ResetMap clears it so that the next access
 * rebuilds it. GetNavigationTargetCell first searches the current record's grid; if that finds
 * nothing and leaving the record is allowed, it asks the panel for a neighbouring record, chooses
 * an entry row and column there, and searches that record's own grid. Next and Previous follow a
 * flat row-major order of unique fields, while arrows walk the grid and may wrap to the adjacent
 * row or column.
 */
using System;
using System.Windows;

using System.Collections.Generic;
using System.Windows.Controls;




using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	internal class GridFieldMap
	{
		#region Private Member Variables

		
		/// <summary>
		/// Indexed as [row, column] and sized by the layout's generated rows and columns. Every
		/// slot a field spans holds that field, and a slot holds null when no navigable field
		/// covers it.
		/// </summary>
		private Field[,] _map;
		/// <summary>
		/// The generator whose orientation decides how this layout's directions are translated and
		/// where navigation enters a neighbouring record.
		/// </summary>
		private FieldLayoutTemplateGenerator _fieldLayoutTemplateGenerator;
		private readonly FieldLayout _fieldLayout;
		/// <summary>
		/// The row-major linear index of the last populated slot, computed as row times columns
		/// plus column; first and last fields are searched only up to it.
		/// </summary>
		private int _maxSeqOffset;
		private Field _firstField;
		private Field _lastField;
		/// <summary>
		/// Each navigable field appears once, in row-major order of its top-left slot; Next and
		/// Previous step through this array.
		/// </summary>
		private Field[] _navigationFields;

		#endregion //Private Member Variables

		#region Constructor

		internal GridFieldMap( FieldLayoutTemplateGenerator fieldLayoutTemplateGenerator )
		{
			_fieldLayoutTemplateGenerator = fieldLayoutTemplateGenerator;
			_fieldLayout = fieldLayoutTemplateGenerator.FieldLayout;
		} 

		#endregion //Constructor

		#region Properties

		#region Public Properties

		public Field[,] Map
		{
			get 
			{ 
				// Reading Map builds the grid if it has not been built yet, so callers never see a
				// null map.
				this.VerifyInitialized();
				return _map; 
			}
		} 

		#endregion //Public Properties 

		#endregion //Properties	
    
		#region Methods

		#region Internal Methods

		internal Field GetFirstField()
		{
			this.VerifyInitialized();
			return _firstField;
		}

		internal Field GetLastField()
		{
			this.VerifyInitialized();
			return _lastField;
		}

		#region GetNavigationIndex

		internal int GetNavigationIndex( Field field, int previousIndex )
		{
			this.VerifyInitialized();

			// Reusing the caller's cached index skips the linear search. Example: fields [A, B, C]
			// with previousIndex 1 for B returns 1 directly, while previousIndex 5 falls back to
			// IndexOf; a field that is not present gives -1.
			int index = previousIndex;

			// the previous index can only be reused if it still refers to the field
			if ( previousIndex < 0 || previousIndex >= _navigationFields.Length || _navigationFields[ previousIndex ] != field )
				index = Array.IndexOf<Field>( _navigationFields, field );

			return index;
		}

		#endregion // GetNavigationIndex

		#region GetNavigationOrderFields

		internal Field[] GetNavigationOrderFields()
		{
			this.VerifyInitialized();
			return _navigationFields;
		}

		#endregion // GetNavigationOrderFields

		internal Cell GetNavigationTargetCell(
            Cell currentCell,
            PanelNavigationDirection navigationDirection,
            IViewPanel panelNavigator,
            Infragistics.Windows.Selection.ISelectionHost selectionHost,
            bool shiftKeyDown,
            bool ctlKeyDown,
            PanelSiblingNavigationStyle siblingNavigationStyle)
        {
			// The current cell's grid position is the starting point for the search inside its own
			// record.
			Field.FieldGridPosition gp = currentCell.Field.GridPosition;

			int gridRow = gp.Row;
			int gridColumn = gp.Column;

			// first try to find the cell within the current record
			Cell navCell = GetCell(currentCell.Record, gridRow, gridColumn, navigationDirection, siblingNavigationStyle, false);

			if (null != navCell)
				return navCell;

			// when we need to stay within the same parent we cannot leave the record
			if (siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentAndWrap ||
				siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentNoWrap)
				return null;

			// at this point we need to navigate outside of the record and keep going
			// up, down, left and right until we find a record and cell
			PanelNavigationDirection navDirection;

			// Without a logical orientation, arrows cannot be matched to an axis, so Right and
			// Below collapse to Next and Left and Above to Previous for the record step.
			if (false == _fieldLayoutTemplateGenerator.HasLogicalOrientation)
			{
				// in card/item view it the directions dont relate to the
				// dimensions of the fieldlayout so we have ot work with
				// next and previous
				switch (navigationDirection)
				{
					case PanelNavigationDirection.Right:
					case PanelNavigationDirection.Below:
					case PanelNavigationDirection.Next:

						navDirection = PanelNavigationDirection.Next;
						break;

					case PanelNavigationDirection.Left:
					case PanelNavigationDirection.Above:
					case PanelNavigationDirection.Previous:

						navDirection = PanelNavigationDirection.Previous;
						break;

					default:
						navDirection = navigationDirection;
						break;

				}
			}
			else
				// convert the cell navigation direction to a record navigation directon
				navDirection = _fieldLayoutTemplateGenerator.GetRecordNavigationDirectionFromCellNavigationDirection(navigationDirection);

			// get the navigation record
			DataRecord navRecord;

			// With Shift held, the record step always uses StayWithinParentNoWrap, whatever
			// sibling style the caller passed.
			if (shiftKeyDown)
			{
				// don't allow shift key navigation to cross record boundaries
				navRecord = panelNavigator.GetNavigationTargetRecord(
					currentCell.Record,
					navDirection,
					selectionHost,
					shiftKeyDown,
					ctlKeyDown,
					PanelSiblingNavigationStyle.StayWithinParentNoWrap,
					typeof(DataRecord)) as DataRecord;
			}
			else
			{
				navRecord = panelNavigator.GetNavigationTargetRecord(
					currentCell.Record,
					navDirection,
					selectionHost,
					shiftKeyDown,
					ctlKeyDown,
					siblingNavigationStyle,
					typeof(DataRecord)) as DataRecord;
			}

			// A header record has no cells to move into, so the search ends without a target.
			if (null == navRecord || navRecord is HeaderRecord)
				return null;

			FieldLayout navFieldLayout = navRecord.FieldLayout;

			FieldLayoutTemplateGenerator generator = navFieldLayout.StyleGenerator;

			// Building the target layout's map verifies its generated templates before
			// TotalRowsGenerated and TotalColumnsGenerated are read below.
			if ( generator != null )
				generator.GridFieldMap.VerifyInitialized();

			// Normally the navigate into a record start at (0,0) but if we are
			// navigating left or up he want to navigate into the last cell.
			//
			switch (navigationDirection)
			{
				// The entry point depends on the original cell direction, not on the translated
				// one. Example: moving Above in Horizontal into a layout of 3 rows and 4 columns
				// starts at (2, 3), its last slot; in Vertical only the row becomes 2 and the
				// column is kept.
				case PanelNavigationDirection.Above:

					if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Horizontal)
					{
						gridColumn = navFieldLayout.TotalColumnsGenerated - 1;
						gridRow = navFieldLayout.TotalRowsGenerated - 1;
					}
					else
						gridRow = navFieldLayout.TotalRowsGenerated - 1;
					break;

				case PanelNavigationDirection.Below:

					if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Horizontal)
					{
						gridColumn = 0;
						gridRow = 0;
					}
					else
						gridRow = 0;
					break;

				case PanelNavigationDirection.Left:

					// only reposition to the end of the field layout if
					// we are not rearranging the records into rows and cols
					if (false == generator.AreRecordsArrangedInRowsAndCols)
					{
						if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Vertical)
						{
							gridRow = navFieldLayout.TotalRowsGenerated - 1;
							gridColumn = navFieldLayout.TotalColumnsGenerated - 1;
						}
						else
							gridColumn = navFieldLayout.TotalColumnsGenerated - 1;
					}

					break;

				case PanelNavigationDirection.Right:
					// only reposition to the end of the field layout if
					// we are not rearranging the records into rows and cols
					if (false == generator.AreRecordsArrangedInRowsAndCols)
					{
						if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Vertical)
						{
							gridRow = 0;
							gridColumn = 0;
						}
						else
							gridColumn = 0;
					}

					break;

				case PanelNavigationDirection.Previous:

					if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Horizontal)
					{
						gridRow = navFieldLayout.TotalRowsGenerated - 1;
						gridColumn = navFieldLayout.TotalColumnsGenerated - 1;
					}
					else
					{
                        gridRow = navFieldLayout.TotalRowsGenerated - 1;
                        gridColumn = navFieldLayout.TotalColumnsGenerated - 1;
					}

					break;

				case PanelNavigationDirection.Next:

					if (_fieldLayoutTemplateGenerator.LogicalOrientation == Orientation.Horizontal)
					{
						gridColumn = 0;
						gridRow = 0;
					}
					else
					{
						gridRow = 0;
                        gridColumn = 0;
					}

					break;

			}

			// the cell in the target record is a new target so pass true for includeCurrent
			return GetCell(navRecord, gridRow, gridColumn, navigationDirection, siblingNavigationStyle, true);
		}

		#region Initialize
		private void Initialize()
		{
			// Template verification runs first, because the generated row and column totals read
			// next are used as the grid's dimensions.
			_fieldLayout.VerifyStyleGeneratorTemplates();

			int rows = _fieldLayout.TotalRowsGenerated;
			int columns = _fieldLayout.TotalColumnsGenerated;

			_map = new Field[rows, columns];

			foreach ( Field field in _fieldLayout.Fields )
			{
				CellContentAlignment cellContentAlignment = field.CellContentAlignmentResolved;
				
				// Fields that are label-only, not visible or expandable never enter the map, so
				// navigation cannot land on them.
				if ( cellContentAlignment != CellContentAlignment.LabelOnly && field.VisibilityResolved == Visibility.Visible && !field.IsExpandableResolved)
				{
					Field.FieldGridPosition position = field.GridPosition;

					for ( int r = position.Row; r < position.Row + position.RowSpan; r++ )
					{
						// The breaks clip any span that runs past the generated grid, so the field
						// keeps only the slots inside it.
						if ( r >= rows ) break;

						for ( int c = position.Column; c < position.Column + position.ColumnSpan; c++ )
						{
							if ( c >= columns ) break;

							// When fields overlap, the first one in the Fields collection keeps
							// the slot.
							if ( _map[ r, c ] == null )
								_map[ r, c ] = field;
						}
					}
				}
			}
			
			// figure out the max seq number which is the number of
			// cells we have to deal with
			_maxSeqOffset = (columns * rows) - 1;

			// now reduce the max seq offset until we find a cell that
			// is populated (sometimes the last row or col may be empty)
			while (_maxSeqOffset > 0)
			{
				int r = _maxSeqOffset / columns;
				int c = _maxSeqOffset % columns;

				Field field = _map[r, c];

				if (field != null)
					break;

				_maxSeqOffset--;
			}

			// get the first field
			_firstField = null;
			// Scans forward in row-major order; the first non-null slot gives the first field.
			for (int i = 0; i <= _maxSeqOffset; i++)
			{
				int r = i / columns;
				int c = i % columns;

				this._firstField = _map[r, c];

				if (null != this._firstField)
					break;
			}

			// get the last field
			this._lastField = null;
			// Scans backward from the trimmed offset; the first non-null slot gives the last
			// field.
			for (int i = this._maxSeqOffset; i >= 0; i--)
			{
				int r = i / columns;
				int c = i % columns;

				this._lastField = this._map[r, c];

				if (null != this._lastField)
					break;
			}

			{
				List<Field> navigationFields = new List<Field>(_fieldLayout.Fields.Count);

				// To efficiently determine if we have a new unique cell we can
				// simply compare the current field with the neighbor. If we
				// are dealing a spanning cell, then the above cell will also
				// contain the same field; otherwise if the above cell doesn't
				// contain the same field then we cannot have a spanning field
				// with the same field. If the previous cell contains the same
				// field then we have a spanning field and as a result this
				// is - by definition - not unique
				//
				bool bGoRowsFirst = true;

				// go through the rows and within each row through the columns
				int outerCount = bGoRowsFirst ? rows : columns;

				for (int outer = 0; outer < outerCount; outer++)
				{
					int innerCount = bGoRowsFirst ? columns : rows;

					// now go through the cells of that row, getting the cell at that intersection
					for (int inner = 0; inner < innerCount; inner++)
					{
						int r = bGoRowsFirst ? outer : inner;
						int c = bGoRowsFirst ? inner : outer;

						Field field = _map[r, c];

						if (null == field)
							continue;

						// if the cell above has the same field, then this is a spanning
						// field and we've already processed it
						if (r > 0 && _map[r - 1, c] == field)
							continue;

						// if the cell next to us in the row/col before has the same field
						// the dont' bother doing the comparison against the previous row/col
						if (c > 0 && _map[r, c - 1] == field)
							continue;

						navigationFields.Add(field);
					}
				}

				this._navigationFields = navigationFields.ToArray();
			}
		} 
		#endregion // Initialize

		#endregion //Internal Methods	

		#region Public Methods

		/// <summary>
		/// Resets the map so it needs to be recalculated
		/// </summary>
		internal void ResetMap()
		{
			// Clearing the map makes the next accessor rebuild the grid. The navigation array and
			// sequence offset are not cleared here; the rebuild overwrites them.
			_map = null;
			_lastField = _firstField = null;
        }

		#endregion //Public Methods	
    
		#region Private Methods

		#region CompressFieldMap

		/// <summary>
		/// Removes every row, and then every column, in which all slots are collapsible for this
		/// record, so navigation can step over collapsed cells as if they were absent.
		/// </summary>
		private static Field[,] CompressFieldMap( Field[,] fieldMap, Record record )
		{
			int rowCount = fieldMap.GetLength( 0 );
			int colCount = fieldMap.GetLength( 1 );

			Field[,] tempMap = new Field[ rowCount, colCount ];

			// remove extraneous rows based on whether non-compressible fields exist
			// in them
			//
			int realRowCount = 0;
			int c;

			for ( int r = 0; r < rowCount; r++ )
			{
				bool bNonCompressibleField = false;

				for ( c = 0; c < colCount; c++ )
				{
					// Each row is copied into slot realRowCount, and the slot advances only when
					// the row keeps a field, so the next row overwrites a collapsible one.
					// Example: rows A(collapsible), B, C(collapsible), D end up as B, D, with
					// realRowCount 2.
					tempMap[ realRowCount, c ] = fieldMap[ r, c ];

					if ( false == record.ShouldCollapseCell( fieldMap[ r, c ] ) )
						bNonCompressibleField = true;
				}

				if ( bNonCompressibleField )
					realRowCount++;
			}

			// These dimensions are those of the original grid; only the first realRowCount rows of
			// tempMap are used from here on.
			rowCount = tempMap.GetLength( 0 );
			colCount = tempMap.GetLength( 1 );

			// now remove extraneous columns based on whether non-compressible fields
			// exist in them
			//
			Field[,] tempMap2 = new Field[ realRowCount, colCount ];

			int realColCount = 0;
			int r2;

			for ( c = 0; c < colCount; c++ )
			{
				bool bNonCompressibleField = false;

				for ( r2 = 0; r2 < realRowCount; r2++ )
				{
					// Columns are compacted the same way, working only on the rows that were kept.
					tempMap2[ r2, realColCount ] = tempMap[ r2, c ];

					if ( false == record.ShouldCollapseCell( tempMap[ r2, c ] ) )
						bNonCompressibleField = true;
				}

				if ( bNonCompressibleField )
					realColCount++;
			}

			// if the array we created was exactly the right size then simply
			// return it. Otherwise we should return an array with only the
			// valid cells
			if ( tempMap2.GetLength( 1 ) == realColCount )
				return tempMap2;

			Field[,] newMap = new Field[ realRowCount, realColCount ];

			for ( r2 = 0; r2 < realRowCount; r2++ )
			{
				for ( c = 0; c < realColCount; c++ )
				{
					newMap[ r2, c ] = tempMap2[ r2, c ];
				}
			}

			return newMap;
		}

		#endregion CompressFieldMap

		#region GetCellInDirection

		private static Cell GetCellInDirection(
			Field[,] fields,
			int row,
			int column,
			DataRecord record,
			Field startingField,
			bool includeCurrent,
			PanelNavigationDirection direction,
			bool wrap )
		{
			// If we're dealing with collapsed cells then we need to compress
			// the layout to get the logical navigation from an in memory perspective.
			//
			Field[,] fieldMap;
			int rowCount, colCount;

			// When the record collapses empty cells, navigation runs on the compressed grid, so
			// the starting coordinates are looked up again in that grid.
			if ( record.ShouldCollapseEmptyCellsResolved )
			{
				fieldMap = CompressFieldMap(fields, record);

				rowCount = fieldMap.GetLength(0);
				colCount = fieldMap.GetLength(1);

				int gridRow, gridCol;
				GetFieldRowColInMap(fieldMap, startingField, out gridRow, out gridCol);
				if (gridRow > -1 && gridCol > -1)
				{
					row = gridRow;
					column = gridCol;
				}
				else
				{
					// if this field doesn't exist anymore, make up a corrdinate to navigate from.
					row = Math.Min(rowCount - 1, row);
					// If the starting field is not in the compressed grid, the old coordinates are
					// clamped into it and the field found there becomes the new start.
					column = Math.Min(colCount - 1, column);

					startingField = fieldMap[row, column];
				}
			}
			else
			{
				fieldMap = fields;
				rowCount = fields.GetLength(0);
				colCount = fields.GetLength(1);
			}
            
			// The loop count is the number of slots from the start position to the grid edge,
			// including the start slot. Example: Below with 4 rows from row 1 gives 3 steps, over
			// rows 1, 2 and 3; Left from column 2 gives 3 steps, over columns 2, 1 and 0.
			int loopCount; // we never want to go wider than the intersection spanning the row and col number
			int rowDirection = 0;
			int colDirection = 0;
			bool loopColsFirstToCheckDepth = false;

			ScanLine:
			switch ( direction )
			{
				case PanelNavigationDirection.Above:
					loopCount = row + 1;
					rowDirection = -1;
					break;
				case PanelNavigationDirection.Below:
					loopCount = rowCount - row;
					rowDirection = 1;
					break;
				case PanelNavigationDirection.Left:
					loopColsFirstToCheckDepth = true;
					loopCount = column + 1;
					colDirection = -1;
					break;
				case PanelNavigationDirection.Right:
					loopColsFirstToCheckDepth = true;
					loopCount = colCount - column;
					colDirection = 1;
					break;
				default:
					return null;
			}

			Cell cell = null;

			for ( int loopIndex = 0; loopIndex < loopCount; loopIndex++ )
			{
				int r = row + rowDirection * loopIndex;
				int c = column + colDirection * loopIndex;

				Field field = fieldMap[ r, c ];

				if ( field != null && false == record.ShouldCollapseCell( field ) )
				{
					if ( true == record.ShouldCollapseEmptyCellsResolved ||	// for in-memory operations (all field types?)
						
						// for traditional display operations
						(
						   ( loopColsFirstToCheckDepth && field.GridPosition.Row == r ) ||
						   ( false == loopColsFirstToCheckDepth && field.GridPosition.Column == c )
						) 
					  )
					{
						// GetNavigationCell rejects the starting field unless includeCurrent is
						// set, and rejects cells that are not tab stops, so the scan continues
						// past them.
						cell = GetNavigationCell( startingField, record, includeCurrent, field );
						if ( null != cell )
							break;
					}
				}
			}

			if ( cell == null )
			{
				if ( wrap )
				{
					bool wrapped = false;

					switch ( direction )
					{
						case PanelNavigationDirection.Above:
							// Wrapping moves to the adjacent line and searches it again from its
							// far end. Example: Above from row 0 of column 1 in a grid with 3 rows
							// continues at row 2 of column 0. Wrapping stops once the first or
							// last column or row is reached.
							if ( column > 0 )
							{
								wrapped = true;
								row = rowCount - 1;
								column--;
							}

							break;
						case PanelNavigationDirection.Below:
							if ( column < colCount - 1 )
							{
								wrapped = true;
								row = 0;
								column++;
							}

							break;
						case PanelNavigationDirection.Left:
							if ( row > 0 )
							{
								wrapped = true;
								column = colCount - 1;
								row--;
							}

							break;
						case PanelNavigationDirection.Right:
							if ( row < rowCount - 1 )
							{
								wrapped = true;
								column = 0;
								row++;
							}

							break;
					}

					if ( wrapped )
					{
						// The scan moves one line per pass, so at most one pass is made for
						// each row or column of the grid.
						goto ScanLine;
					}
				}
			}

			return cell;
		}

		#endregion GetCellInDirection
    
		#region GetCell

		private static Cell GetCell(DataRecord record, int row, int column, PanelNavigationDirection navigationDirection, PanelSiblingNavigationStyle siblingNavigationStyle, bool includeCurrent)
		{
			// Navigation always uses the grid of the record's own field layout, which may differ
			// from the layout this map was built for.
			FieldLayout fieldLayout	 = record.FieldLayout;
			FieldLayoutTemplateGenerator t = fieldLayout.StyleGenerator;

			// make sure the map used for getting the cells is initialized
			GridFieldMap map = t.GridFieldMap;
			map.VerifyInitialized();

			Field[,] fieldMap = map.Map;

			int rowCount = fieldMap.GetLength( 0 );
			int colCount = fieldMap.GetLength( 1 );

			// bail if we can't get a cell map or the field map is empty
			if ( colCount == 0 || rowCount == 0 )
				return null;

			// The incoming coordinates may come from another layout or from the last-slot entry
			// rule, so they are clamped into this grid.
			column = Math.Max( 0, Math.Min( colCount - 1, column ) );
			row = Math.Max( 0, Math.Min( rowCount - 1, row ) );

			Field startingField = fieldMap[ row, column ];

			// when in card view, handle the navigation in a sequential fashion
			// based on the navigationdirection and whether we want to wrap
			switch ( navigationDirection )
			{
				case PanelNavigationDirection.Next:
				case PanelNavigationDirection.Previous:
					// Next and Previous wrap only under StayWithinParentAndWrap.
					bool wrap = siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentAndWrap;
					return GetNextPreviousCell( map,
						row, column, record, startingField, includeCurrent, navigationDirection == PanelNavigationDirection.Next, wrap );
				
				case PanelNavigationDirection.Left:
				case PanelNavigationDirection.Right:
				case PanelNavigationDirection.Above:
				case PanelNavigationDirection.Below:

					// for gridview and headeredgridview, we need to
					// potentially wrap if we are going from row 0
					// or column 0 respectively
					wrap = siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentAndWrap;

					if ( false == wrap )
					{
						bool hasLogicalOrientation = t.HasLogicalOrientation;
						Orientation logicalOrientation = t.LogicalOrientation;
						bool lateralMove = navigationDirection == PanelNavigationDirection.Left || navigationDirection == PanelNavigationDirection.Right;
						// Even without that sibling style, arrows wrap within the record when they
						// run across the direction records are stacked in. In Vertical, Left and
						// Right wrap between rows, and in Horizontal, Above and Below wrap between
						// columns. This needs a logical orientation and records that are not
						// arranged in rows and columns.
						wrap = 
							hasLogicalOrientation
							&& lateralMove == ( logicalOrientation == Orientation.Vertical )
							&& false == t.AreRecordsArrangedInRowsAndCols;
					}

					return GetCellInDirection( map.Map,
						row, column, record, startingField, includeCurrent, navigationDirection, wrap );
			}

			return null;
		}
		#endregion // GetCell	
    
		#region GetFieldRowColInMap

		static private void GetFieldRowColInMap( Field[,] fieldMap, Field field, out int row, out int col )
		{
			int rowCount = fieldMap.GetLength( 0 );
			int colCount = fieldMap.GetLength( 1 );

			// Row-major search, so a spanning field is reported at its top-left slot.
			for ( int r = 0; r < rowCount; r++ )
				for ( int c = 0; c < colCount; c++ )
					if ( fieldMap[ r, c ] == field )
					{
						row = r;
						col = c;
						return;
					}

			// if we couldn't find it return -1
			row = -1;
			col = -1;
		}

		#endregion GetFieldRowColInMap

		#region GetNavigationCell
		static private Cell GetNavigationCell( Field startingField, DataRecord record, bool includeCurrent, Field field )
		{
			if (null == field)
				return null;

			if ( field == startingField && false == includeCurrent )
				return null;

			// The cell is looked up in this record by its field, so the same grid serves every
			// record of the layout.
			Cell cell = record.Cells[field];

			if ( null != cell && cell.IsTabStop == false )
				return null;

			return cell;
		} 
		#endregion GetNavigationCell

		#region GetNextPreviousCell

		/// <summary>
		/// Returns the next or previous cell based on the direction, starting cell and whether navigation
		/// can wrap
		/// </summary>
		private static Cell GetNextPreviousCell( 
		GridFieldMap gridFieldMap,
        int row, int column, DataRecord record, Field startingField, bool includeCurrent, bool next, bool wrap )
		{
			// navigation is based on the navigation order of the fields
			Field[] fieldNavigationOrder = gridFieldMap._navigationFields;

			int count = fieldNavigationOrder.Length;

			// first use the starting field or the first/last field based on the forward direction
			if (null == startingField)
			{
				// if the navigation fields is empty then there are no cells to navigate to
				if (count == 0)
					return null;

				// for card views, use the navigationfields arrays to determine the first/last
				if (next)
					startingField = fieldNavigationOrder[0];
				else
					startingField = fieldNavigationOrder[count-1];
			}

			// NavigationIndex is used here as the field's position in the navigation array.
			int startingIndex = startingField.NavigationIndex;

			// The first pass scans from the start toward the end in the direction of travel,
			// inclusive. Example: with 5 fields and start index 2, Next scans 2, 3 and 4, and
			// Previous scans 2, 1 and 0.
			Cell cell = GetNextPreviousCellHelper( startingField, record, includeCurrent, fieldNavigationOrder, next, startingIndex, next ? count - startingIndex : startingIndex + 1);

			if ( null == cell && wrap )
			{
				// When wrapping is allowed and the first pass finds nothing, a second pass
				// restarts from the opposite end of the navigation order.
				cell = GetNextPreviousCellHelper( startingField, record, includeCurrent, fieldNavigationOrder, next, next ? 0 : count - 1, next ? startingIndex : count - startingIndex );
			}

			return cell;
		}

		/// <summary>
		/// Helper method for obtaining the next/previous cell based on the array of fields and the starting point and count to search
		/// </summary>
		/// <param name="startingField">The field from which to start searching</param>
		/// <param name="record">The record in which the search is to be performed</param>
		/// <param name="includeCurrent">Indicates whether to consider the cell whose field is specified by <paramref name="startingField"/></param>
		/// <param name="navigationFields">An array of fields which indicate the fields supported by navigation whether through tab keys or arrows</param>
		/// <param name="next">Determines whether to increment or decrement through the field array</param>
		/// <param name="start">The starting index</param>
		/// <param name="count">The number of fields in the array to consider when looking for the next cell</param>
		/// <returns>The next cell within the array of fields that is associated with the given record and optionally considers the cell associated with the starting field if requested.</returns>
		private static Cell GetNextPreviousCellHelper( Field startingField, DataRecord record, bool includeCurrent, Field[] navigationFields, bool next, int start, int count )
		{
			// A start outside the array yields no cell; within the array, the caller picks counts
			// that keep every index in range.
			if (start < 0 || start >= navigationFields.Length)
				return null;

			for ( int i = 0; i < count; i++ )
			{
                int index = start + (next ? i : -i);
				
				Field field = navigationFields[index];

				Cell cell = GetNavigationCell( startingField, record, includeCurrent, field );

				// If a field is supposed to be collapsed during the current pass then skip it.
				if (null != cell && false == record.ShouldCollapseCell(field))
					return cell;
			}

			return null;
		}
		#endregion // GetNextPreviousCell

		#region VerifyInitialized

		private void VerifyInitialized()
		{
			// If the map hasn't been generated yet, we need to initialize it.
			if ( _map == null )
				this.Initialize();
		}

		#endregion // VerifyInitialized 
    
		#endregion //Private Methods
		#endregion //Methods
	}
}
