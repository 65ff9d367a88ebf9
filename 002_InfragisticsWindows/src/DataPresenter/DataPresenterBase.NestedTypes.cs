/*
 * Nested helper types for DataPresenterBase. SelectedItemHolder keeps separate, lazily created
 * collections of selected fields, records and cells, and exposes them as one flat sequence in that
 * order through a position-based enumerator. A comparer orders selected items by their place in
 * the grid. RangeSelectionEvaluator decides whether a field or record lies between a pivot and an
 * end-of-range point. The drill-down types are small immutable holders. The style selectors search
 * field or field-layout settings from the most specific level to the presenter, and fall back to
 * the presenter's default style for an element type.
 */
using System;
using System.Collections;
using System.ComponentModel;

using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

using System.Windows.Markup;

using Infragistics.Windows.Controls;
using Infragistics.Windows.Resizing;

using Infragistics.Windows.Selection;

using Infragistics.Windows.Commands;
using Infragistics.Windows.Scrolling;
using Infragistics.Collections;
using Infragistics.Windows.DataPresenter.Events;

using System.Reflection;
using Infragistics.Windows.Licensing;
using System.Collections.Generic;
using Infragistics.Windows.Editors;
using Infragistics.Windows.DataPresenter.Internal;
using System.ComponentModel.Design;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Licensing.V103;
using Microsoft.Win32;
using System.Windows.Automation;
using System.IO.Packaging;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Abstract Class

	/// <summary>
	/// Root control for the DataPresenter component.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region Nested Class: DataPresenterSelectedItemHolder

		/// <summary>
		/// Class that is used to store infromation on the currently selected objects.
		/// </summary>
		/// <seealso cref="Selection.SelectedItemHolder"/>
        public class SelectedItemHolder : Infragistics.PropertyChangeNotifier, IEnumerable<Infragistics.Windows.Selection.ISelectableItem>
		{
			#region Member Variables

			/// <summary>
			/// The presenter handed to each selection collection when that collection is created
			/// lazily.
			/// </summary>
			private DataPresenterBase				_dp;
			/// <summary>
			/// Each of these three stays null until its property getter or a Set method supplies
			/// it; most internal members test the field directly and treat null as empty, so
			/// checking a selection never forces a collection to be created.
			/// </summary>
			private SelectedRecordCollection		_records;
			private SelectedFieldCollection			_fields;
			private SelectedCellCollection			_cells;

			#endregion //Member Variables	

			#region Constructor

			/// <summary>
			/// Only stores the presenter; no collection exists until one is first requested or
			/// assigned.
			/// </summary>
			internal SelectedItemHolder( DataPresenterBase dp ) 
				: base( )
			{
				_dp = dp;
			}
			#endregion //Constructor

			#region Public Properties

			/// <summary>
			/// Returns the <see cref="DataPresenterBase"/> instance with which this object is associated.
			/// </summary>
			/// <value>A <see cref="DataPresenterBase"/> instance that this object is associated with.</value>
			public DataPresenterBase DataPresenter
			{
				get
				{
					return _dp;
				}
			}

			/// <summary>
			/// Provides access to the <see cref="SelectedCellCollection"/>.
			/// </summary>
			public SelectedCellCollection Cells
			{
				get
				{
					// Lazy creation: the collection is built with the presenter and then
					// initialized with this holder as its owner, so later SetCells calls can tell
					// an owned collection from a fresh one.
					if ( _cells == null )
					{
						_cells = new SelectedCellCollection( _dp );
						_cells.Initialize( this );
					}

					return _cells;
				}
			}

			/// <summary>
			/// Provides access to the <see cref="SelectedFieldCollection"/>.
			/// </summary>
			public SelectedFieldCollection Fields
			{
				get
				{
					// Same lazy pattern as Cells; the new collection is owned by this holder.
					if ( _fields == null )
					{
						_fields = new SelectedFieldCollection( _dp );
						_fields.Initialize( this );
					}

					return _fields;
				}
			}

			/// <summary>
			/// Provides access to the <see cref="SelectedRecordCollection"/>.
			/// </summary>
			public SelectedRecordCollection Records
			{
				get
				{
					// Same lazy pattern as Cells; the new collection is owned by this holder.
					if ( _records == null )
					{
						_records = new SelectedRecordCollection( _dp );
						_records.Initialize( this );
					}

					return _records;
				}
			}

			#endregion Public Properties

			#region Internal Properties

			#region Count

			/// <summary>
			/// Total across all three kinds, counting only collections that already exist. The
			/// enumerator relies on this total matching the flat indexing used by GetItem.
			/// </summary>
			internal int Count
			{
				get
				{
					int count = 0;

					if ( _fields != null )
						count += _fields.Count;

					if (_records != null )
						count += _records.Count;

					if ( _cells != null )
						count += _cells.Count;

					return count;
				}
			}

			#endregion //Count

			#region HasCells
			internal bool HasCells
			{
				get
				{
					return _cells != null && _cells.Count > 0;
				}
			}
			#endregion //HasCells

			#region HasFields

			internal bool HasFields
			{
				get
				{
					return _fields != null && _fields.Count > 0;
				}
			}

			#endregion //HasFields

			#region HasMixedSelection

			/// <summary>
			/// True when at least two of the three kinds are non-empty. Example: 2 selected cells
			/// and 1 selected record give count 2, so true; 5 records alone give count 1, so false.
			/// </summary>
			internal bool HasMixedSelection
			{
				get
				{
					int count = 0;

					if ( this.HasCells )
						++count;

					if ( this.HasRecords )
						++count;

					if ( this.HasFields )
						++count;

					return count > 1;
				}
			}

			#endregion //HasMixedSelection

			#region HasRecords

			internal bool HasRecords
			{
				get
				{
					return _records != null && _records.Count > 0;
				}
			}

			#endregion //HasRecords

			#region HasSelection

			internal bool HasSelection
			{
				get
				{
                    return this.HasCells || this.HasFields || this.HasRecords;
				}
			}



			#endregion //HasSelection

			#endregion //Internal Properties
			#region Internal Methods

			#region ClearAllSelected
			
			/// <summary>
			/// Clears the selection for all types.
			/// </summary>
			internal void ClearAllSelected( )
			{
				// Calls the public Clear on each existing collection. InternalClearSelection uses
				// InternalClear instead. Collections that were never created are left null.
				if ( _records != null )
					_records.Clear( );

				if ( _fields != null )
					_fields.Clear( );

				if (_cells != null )
					_cells.Clear( );
			}
			#endregion //ClearAllSelected

			
			#region ClearItemsOfType

			/// <summary>
			/// Picks the collection from the runtime type of the item; the item does not have to be
			/// selected itself. The Has checks keep this from creating an empty collection. A null
			/// item or any other type matches no branch and nothing is cleared.
			/// </summary>
			internal void ClearItemsOfType( ISelectableItem item )
			{
				if ( item is Record && this.HasRecords  )
					this.Records.Clear( );
				else if ( item is Cell && this.HasCells  )
					this.Cells.Clear( );
				else if ( item is Field && this.HasFields  )
					this.Fields.Clear( );
			}
			#endregion //ClearItemsOfType

			#region CompareCollections

			/// <summary>
			/// Treats the two collections as equal when they hold the same members in any order. A
			/// null collection counts as empty. A matching order is tested first with reference
			/// comparison; only if that fails does it fall back to hashtable membership.
			/// </summary>
			private bool CompareCollections(ICollection coll1, ICollection coll2)
			{
				// if same object, then equal
				if ( coll1 == coll2 )
					return true;

				int count1 = coll1 != null ? coll1.Count : 0;
				int count2 = coll2 != null ? coll2.Count : 0;

                // Two empty or null collections are equal even when they are different objects.
                if (count1 <= 0 && count2 <= 0)
                    return true;

				// if different sizes, it is not equal
				if ( count1 != count2 )
					return false;

				// see if the items are in the same order
				bool orderSame = true;
				// Reached only when both counts are equal and positive, so neither collection is
				// null here; coll2 is walked in step with coll1.
				IEnumerator enum1 = coll2.GetEnumerator();
				enum1.Reset( );

				foreach( object item in coll1 )
				{
					// The != on object operands compares references, so this fast path succeeds
					// only when the same instances appear in the same positions.
					if ( !enum1.MoveNext( ) || item != enum1.Current )
					{
						orderSame = false;
						break;
					}
				}

				// if the order is the same, then return true
				if ( orderSame )
					return true;

				// they are the same size and order is not the same...
				// see if the items we have are the ame
				Hashtable list1 = new Hashtable( coll1.Count );
				// Duplicates collapse into single hashtable keys, so only the distinct members of
				// each collection are compared from here on, using the items' Equals and
				// GetHashCode.
				Hashtable list2 = new Hashtable( coll2.Count );

				object DUMMY_VALUE = new object( );

				foreach( object o in coll1 )
					list1[ o ] = DUMMY_VALUE;

				foreach( object o in coll2 )
					list2[ o ] = DUMMY_VALUE;

				// Equal raw counts do not guarantee equal distinct counts, so this is checked
				// before testing membership in both directions.
				if ( list1.Count != list2.Count )
					return false;

				foreach( object o in list1.Keys )
				{
					if ( ! list2.ContainsKey( o ) )
						return false;
				}

				foreach( object o in list2.Keys )
				{
					if ( !list1.ContainsKey( o ) )
						return false;
				}

				return true;
			}

			#endregion //CompareCollections

			#region GetItem

			/// <summary>
			/// Maps a flat index onto fields, then records, then cells. Example: with 2 fields, 3
			/// records and 1 cell, index 4 skips the fields (4 becomes 2) and returns _records[2];
			/// index 6 becomes 4, then 1, which is not below the cell count of 1, so null is
			/// returned.
			/// </summary>
			internal ISelectableItem GetItem( int index )
			{
				int count = 0;

				if ( _fields != null )
				{
					count = _fields.Count;

					if ( index < count )
						return _fields[ index ];

					index -= count;
				}

				if ( _records != null )
				{
					count = _records.Count;

					if ( index < count )
						return _records[ index ];

					index -= count;
				}

				if ( _cells != null )
				{
					count = _cells.Count;

					if ( index < count )
						return _cells[ index ];
				}
	
				return null;
			}

			#endregion //GetItem

			#region IsItemInCollection

			/// <summary>
			/// Checks records, then fields, then cells, and stops at the first hit. The null tests
			/// on the fields come first so the property getters never create a collection just to
			/// search it.
			/// </summary>
			internal bool IsItemInCollection( ISelectableItem item )
			{
				if ( item == null )
					return false;

				bool result = false;

				if ( _records != null && this.Records.Contains( item ) )
					result = true;

				if ( result == false &&
					 _fields != null && this.Fields.Contains( item ) )
					result = true;

				if ( result == false &&
					 _cells != null && this.Cells.Contains( item ) )
					result = true;

				return result;
			}

			#endregion //IsItemInCollection

			#region IsSelectionSameForItemType

			/// <summary>
			/// The collection is chosen from the item type (Record, Cell or Field, including
			/// subclasses), and this holder's collection is compared with the same collection of
			/// the other holder. Null collections count as empty. Any other type gives false.
			/// </summary>
			internal bool IsSelectionSameForItemType( Type itemType, DataPresenterBase.SelectedItemHolder selectionToCompareTo )
			{
				if ( typeof( Record ).IsAssignableFrom( itemType ) )
					return this.CompareCollections( this._records, selectionToCompareTo._records );
				if ( typeof( Cell ).IsAssignableFrom( itemType ) )
					return this.CompareCollections( this._cells, selectionToCompareTo._cells );
				if ( typeof( Field ).IsAssignableFrom( itemType ) )
					return this.CompareCollections( this._fields, selectionToCompareTo._fields );

				return false;
			}

			#endregion //IsSelectionSameForItemType

			#region InternalClearSelection
			/// <summary>
			/// Clears only the requested kinds that actually have items, using InternalClear.
			/// Returns true only when at least one collection held something to clear.
			/// </summary>
			internal bool InternalClearSelection( bool clearCells, bool clearRecords, bool clearFields )
			{
				bool anyRemoved = false;

				if ( clearCells )
				{
					if ( this.HasCells )
					{
						this.Cells.InternalClear( );
						anyRemoved = true;
					}
				}

				if ( clearRecords )
				{
					if ( this.HasRecords )
					{
						this.Records.InternalClear( );
						anyRemoved = true;
					}
				}

				if ( clearFields )
				{
					if ( this.HasFields )
					{
						this.Fields.InternalClear( );
						anyRemoved = true;
					}
				}

				return anyRemoved;
			}

			#endregion //InternalClearSelection

			/// <summary>
			/// remove all duplicate selectable items
			/// </summary>
			/// <param name="list">list of Records</param>
			internal static void RemoveDuplicateObjects( ArrayList list )
			{
				// In-place compaction that removes only adjacent repeats, compared by reference.
				// The list must already be ordered so that equal references sit together. Example:
				// [a,a,b,a] becomes [a,b,a], because the two a's at the end are not adjacent.
				int count = list.Count;
				// i is the write position for the next kept item; j scans ahead and skips each run
				// of the same reference down to its last element.
				int i = 0;

				// remove Duplicate Objects
				for ( int j = 0;j < count; )
				{
					// if we do not reach the end remove duplicates
					while ( j + 1 < count && Object.ReferenceEquals( list[j], list[j+1] ) )
						j ++;

					// if we still aren't at the end ...
					if ( j < count )
					{
						// remember this item
						list[ i ] = list[ j ];
						// The item at j is the last of its run and has been copied down to
						// position i; both cursors move past it.
						i++;
						j++;
					}
				}

				// if we have a smaller list
				if ( i < count )
				{
					// remove the extra items
					list.RemoveRange( i, count - i );
				}
			}

			#region RemoveItemFromCollection
		
			/// <summary>
			/// Removes the item from the collection that matches its runtime type. If that
			/// collection was never created, the item cannot be selected, so nothing is done. Other
			/// types are ignored.
			/// </summary>
			internal void RemoveItemFromCollection( ISelectableItem item )
			{
				if ( item is Record )
				{
					if ( _records != null )
					{
						this._records.Remove( (Record)item );
						return;
					}
				}
				else if ( item is Cell )
				{
					if ( _cells != null )
					{
						this._cells.Remove( (Cell)item );
						return;
					}
				}
				else if ( item is Field )
				{
					if ( _fields != null )
					{
						this._fields.Remove( (Field)item );
						return;
					}
				}
			}

			#endregion //RemoveItemFromCollection

			#region GetFieldLayoutFromItem

			/// <summary>
			/// Finds the owning layout of a record directly, of a cell through its record, and of a
			/// field through its Owner. Any other item gives null.
			/// </summary>
			private static FieldLayout GetFieldLayoutFromItem( ISelectableItem item )
			{
				FieldLayout fl = null;
				if ( item is Record )
					fl = ((Record)item).FieldLayout;
				else if ( item is Cell )
					fl = ((Cell)item).Record.FieldLayout;
				else if ( item is Field )
					fl = ((Field)item).Owner;

				return fl;
			}
			#endregion //GetFieldLayoutFromItem

			#region RemoveItemFromCollectionHelper

			/// <summary>
			/// Lets code that holds only an item reach the right selection. The presenter is found
			/// through the item's field layout, and the item is removed from that presenter's
			/// SelectedItems. When there is no layout or no presenter, nothing happens.
			/// </summary>
			internal static void RemoveItemFromCollectionHelper( ISelectableItem item )
			{
				FieldLayout fl = SelectedItemHolder.GetFieldLayoutFromItem( item );

				if ( fl != null )
				{
					DataPresenterBase dp = fl.DataPresenter;

					if ( dp != null )
					{
						SelectedItemHolder selInfo = dp.SelectedItems;
						selInfo.RemoveItemFromCollection( item );
					}
				}
			}

			#endregion //RemoveItemFromCollectionHelper

			#region SetCells

			internal void SetCells( SelectedCellCollection newCells )
			{
				// A null value is accepted; the Cells getter will then create a fresh collection
				// on its next use.
				_cells = newCells;

				// A collection that already has an owner is left attached to it; only an unowned
				// one is adopted by this holder. A property change named Cells is then raised.
				if ( _cells != null && _cells.Owner == null )
					_cells.Initialize( this );

				// notify the dataPresenter about this change
				base.RaisePropertyChangedEvent( "Cells" );
			}
			#endregion //SetCells

			#region SetFields
			internal void SetFields( SelectedFieldCollection newFields )
			{
				// Same replacement rules as SetCells, raising a change named Fields.
				_fields = newFields;

				if ( _fields != null && _fields.Owner == null )
					_fields.Initialize( this );

				// notify the dataPresenter about this change
				base.RaisePropertyChangedEvent( "Fields" );
			}
			#endregion //SetFields

			#region SetRecords
			internal void SetRecords( SelectedRecordCollection newRecords )
			{
				// Same replacement rules as SetCells, raising a change named Records.
				_records = newRecords;

				if ( _records != null && _records.Owner == null )
					_records.Initialize( this );

				// notify the dataPresenter about this change
				base.RaisePropertyChangedEvent( "Records" );
			}

			#endregion //SetRecords

			#endregion //Internal Methods
			#region IEnumerable implementation

			/// <summary>
			/// Both enumerators walk the flat fields-records-cells order defined by Count and
			/// GetItem.
			/// </summary>
			System.Collections.Generic.IEnumerator<ISelectableItem> System.Collections.Generic.IEnumerable<ISelectableItem>.GetEnumerator()
			{
				return new SelectableItemEnumerator(this);
			}

			IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return new SelectableItemEnumerator(this);
			}

			#region SelectableItemEnumerator Class

			/// <summary>
			/// Enumerates by position rather than by snapshot. Count is read again on every
			/// MoveNext, so changes made to the selection during enumeration shift which items are
			/// returned; nothing detects them.
			/// </summary>
			private class SelectableItemEnumerator : IEnumerator<ISelectableItem>
			{
				/// <summary>
				/// Sentinel that marks "no current item". It is distinct from a null that GetItem
				/// can return, so Current can tell an unset position from a null entry.
				/// </summary>
				private static object UnsetObjectMarker = new object();

				private SelectedItemHolder _selectedItemHolder;
				private int _currentPosition;
				private object _currentItem;

				internal SelectableItemEnumerator(SelectedItemHolder selectedItemHolder)
				{
					this._selectedItemHolder = selectedItemHolder;
					this._currentPosition = -1;
					this._currentItem = SelectableItemEnumerator.UnsetObjectMarker;
				}

				// IEnumerator<ISelectableItem> members:
				public ISelectableItem Current
				{
					get
					{
						// Current throws before the first MoveNext (position -1) with one message,
						// and after the end with another.
						if (this._currentItem == SelectableItemEnumerator.UnsetObjectMarker)
						{
							if (_currentPosition == -1)
								throw new System.InvalidOperationException( DataPresenterBase.GetString("LE_InvalidOperationException_25") );
							else
								throw new System.InvalidOperationException( DataPresenterBase.GetString("LE_InvalidOperationException_26") );

						}

						return this._currentItem as ISelectableItem;
					}
				}

				// IDisposable members:
				public void Dispose()
				{
					// Disposing only rewinds the position; the holder is not touched.
					this.Reset();
				}

				// IEnumerator members:
				public bool MoveNext()
				{
					// Example: with a Count of 3, the first three calls move to positions 0, 1 and
					// 2 and return true. The fourth call parks the position at 3, clears the
					// current item and returns false.
					int selectionCount = this._selectedItemHolder.Count;

					if (this._currentPosition < selectionCount - 1)
					{
						this._currentPosition++;
						this._currentItem = this._selectedItemHolder.GetItem(_currentPosition);
						return true;
					}

					this._currentPosition = selectionCount;
					this._currentItem = SelectableItemEnumerator.UnsetObjectMarker;
					return false;
				}

				public void Reset()
				{
					this._currentPosition = -1;
					this._currentItem = SelectableItemEnumerator.UnsetObjectMarker;
				}

				object System.Collections.IEnumerator.Current
				{
					get { return this.Current; }
				}
			}

			#endregion //SelectableItemEnumerator Class

			#endregion //IEnumerable implementation

			#region SelectionPositionSortComparer Class

			/// <summary>
			/// Orders selected items by position so that lists of them can be sorted. Each
			/// comparison must be between two items of the same kind.
			/// </summary>
			internal class SelectionPositionSortComparer : IComparer
			{
				internal SelectionPositionSortComparer( )
				{
				}

				/// <summary>
				/// Recurses up the parent chain first, so ancestor order decides before the
				/// records' own Index. Example: two child records whose parents have indexes 0 and
				/// 1 compare as -1, whatever the children's own indexes are.
				/// </summary>
				internal static int CompareRecord(
					Record recordX, 
					Record recordY)
				{
					// determine the index positions for the specified records
					Record parentX = recordX.ParentRecord;
					Record parentY = recordY.ParentRecord;

					// if the x record has a parent, first compare their positions
					if (parentX != null)
					{
						int parentRelativePosition = SelectionPositionSortComparer.CompareRecord(
							parentX, parentY );

						if (parentRelativePosition != 0)
							return parentRelativePosition;
					}

					// otherwise compare their own relative position
					return recordX.Index.CompareTo(recordY.Index);
				}

				// IComparer members
				int IComparer.Compare( object x, object y )
				{
					// Identical references are equal, and null sorts after any non-null item.
					if ( x == y )
						return 0;
					else if ( x == null )
						return 1;
					else if ( y == null )
						return -1;

					if ( x is Record && y is Record )
					{
						Record objX = (Record)x;
						Record objY = (Record)y;

						// Records in the same layout are ordered hierarchically. Records in
						// different layouts fall back to their OverallSelectionPosition values.
						if ( objX.FieldLayout == objY.FieldLayout )
							return SelectionPositionSortComparer.CompareRecord(objX, objY );
						
						return objX.OverallSelectionPosition.CompareTo( objY.OverallSelectionPosition );
					}
					else if ( x is Cell && y is Cell )
					{
						Cell objX = (Cell)x;
						Cell objY = (Cell)y;

						// first compare the row positions of the cell
						int rowPosition = ((IComparer)this).Compare( objX.Record, objY.Record );

						// if the row positions are the same, compare the column positions
						if ( rowPosition == 0 )
							return objX.Field.Index.CompareTo( objY.Field.Index );

						return rowPosition;
					}
					else if ( x is Field && y is Field )
					{
						Field objX = (Field)x;
						Field objY = (Field)y;

						return objX.Index.CompareTo(objY.Index);
					}

					// A mix of kinds, or any type that is not a record, cell or field, is
					// rejected.
					throw new ArgumentException( DataPresenterBase.GetString("LE_ArgumentException_11") );
				}
			}

			#endregion //SelectionPositionSortComparer Class
		}
		#endregion //DataPresenterSelectedItemHolder

		#region Nested Class: RangeSelectionEvaluator

		private partial class RangeSelectionEvaluator
		{
			#region Internal Methods

			/// <summary>
			/// Fields that are not Visible, or that are expandable, are never in range. The pivot
			/// and end fields are matched by identity and reported according to the exclude flags.
			/// Any other field is tested by its GridPosition, either along the linear snaking order
			/// or against the rectangle spanned by the pivot and end positions.
			/// </summary>
			internal bool IsFieldInRange(	Field field, bool excludePivot = false, bool excludeEndRange = false )
			{
				if ( field == null)
					return false;

				if ( field.VisibilityResolved != System.Windows.Visibility.Visible ||
					field.IsExpandableResolved == true )
					return false;

				if ( field == _pivotField )
					return !excludePivot;

				if ( field == _endOfRangeField )
					return !excludeEndRange;

				Field.FieldGridPosition pos = field.GridPosition;
				
				if ( _snaking )
				{
					// In snaking mode the range runs from the pivot to the end in one linear
					// order. When pivot and end compare equal, only a position equal to the pivot
					// qualifies.
					int pivotToEndResult = CompareFieldPositions(ref _pivotFieldPosition, ref _endOfRangeFieldPosition );
					int pivotToTestResult = CompareFieldPositions(ref _pivotFieldPosition, ref pos );

					if ( pivotToEndResult == 0 )
						return pivotToTestResult == 0;

					int endToTestResult = CompareFieldPositions(ref _endOfRangeFieldPosition, ref pos );
					
					// The test position must lie on the same side of the pivot as the end does,
					// and on the pivot's side of the end, with both boundaries included.
					if ( pivotToEndResult > 0 )
						return pivotToTestResult >= 0 && endToTestResult <= 0;
					else
						return pivotToTestResult <= 0 && endToTestResult >= 0;
				}
				else 
				{
					// Outside snaking mode, the pivot and end positions are handed as corners to
					// the rectangle test.
					bool result = IsPositionInFieldRectangle( ref _pivotFieldPosition, ref _endOfRangeFieldPosition, ref pos );

					return result;
				}
			}

			/// <summary>
			/// The pivot and end records are matched by identity and reported according to the
			/// exclude flags. Every other record is compared by OverallSelectionPosition with
			/// strict bounds. Example: pivot 5 and end 2 give _isPivotLessThanEnd false, so only
			/// positions 3 and 4 are in range.
			/// </summary>
			internal bool IsRecordInRange(Record record, bool excludePivot = false, bool excludeEndRange = false)
			{
				if (record == null)
					return false;

				if (record == _pivotRecord)
					return !excludePivot;

				if (record == _endOfRangeRecord)
					return !excludeEndRange;

				long compareToIndex = record.OverallSelectionPosition;

				if (_isPivotLessThanEnd)
					return compareToIndex > _pivotRecordPosition && compareToIndex < _endOfRangeRecordPosition;
				else
					return compareToIndex < _pivotRecordPosition && compareToIndex > _endOfRangeRecordPosition;
			}

			#endregion //Internal Methods

			#region Private Methods

			/// <summary>
			/// Caches the grid positions and overall selection positions of the pivot and end, so
			/// range tests do not recompute them. It also works out the direction of the range and
			/// reads the orientation and cell presentation from the field layout's style generator.
			/// </summary>
			private void Initialize()
			{
				bool usesRecords = false;
				FieldLayout fieldLayout = null;

				if (_endOfRangeField != null)
					_endOfRangeFieldPosition = _endOfRangeField.GridPosition;

				if (_pivotField != null)
				{
					_pivotFieldPosition = _pivotField.GridPosition;
					fieldLayout = _pivotField.Owner;
				}

				if (_endOfRangeRecord != null)
					_endOfRangeRecordPosition = _endOfRangeRecord.OverallSelectionPosition;

				if (_pivotRecord != null)
				{
					_pivotRecordPosition = _pivotRecord.OverallSelectionPosition;
					// Record ordering decides the direction only when a pivot record exists and
					// differs from the end record; otherwise the direction comes from the field
					// rows.
					usesRecords = _pivotRecord != _endOfRangeRecord;
					// When there is a pivot record, its layout takes precedence over the pivot
					// field's owner as the source of the generator settings.
					fieldLayout = _pivotRecord.FieldLayout;
				}

				if (usesRecords)
				{
					if (_pivotRecordPosition <= _endOfRangeRecordPosition)
						this._isPivotLessThanEnd = true;
				}
				else
				{
					// Equal rows also count as pivot-before-end. The null checks leave the flag
					// untouched when either field position is absent.
					if (_pivotFieldPosition != null && _endOfRangeFieldPosition != null && _pivotFieldPosition.Row <= _endOfRangeFieldPosition.Row)
						this._isPivotLessThanEnd = true;
				}

				if (fieldLayout != null)
				{
					// With no layout or no generator, the orientation and grid-view flags keep
					// whatever values they already had.
					FieldLayoutTemplateGenerator generator = fieldLayout.StyleGenerator;

					if (generator != null)
					{
						this._gridViewOrientation = generator.LogicalOrientation;

						if (generator.CellPresentation == CellPresentation.GridView)
							this._isGridView = true;
					}
				}
			}

			#endregion //Private Methods

		}
		#endregion //RangeSelectionEvaluator
			
		#region DrillDownStackItem Class

		/// <summary>
		/// Read-only holder that captures the drill-down context: a record list control and its
		/// offset, the expanded record, its record presenter, and a container element. Every value
		/// is set once in the constructor.
		/// </summary>
		private class DrillDownStackItem
		{
			#region Private Members

			private RecordListControl _recordListControl;
			private Point _recordListControlOffset;
			private Record _expandedRecord;
			private RecordPresenter _recordPresenter;
			private FrameworkElement _container;

			#endregion //Private Members
			
			#region Constructor

			internal DrillDownStackItem(RecordListControl recordListControl, Point recordListControlOffset, Record expandedRecord, RecordPresenter recordPresenter, FrameworkElement container )
			{
				this._recordListControl = recordListControl;
				this._recordListControlOffset = recordListControlOffset;
				this._expandedRecord = expandedRecord;
				this._recordPresenter = recordPresenter;
				this._container = container;
			}

			#endregion //Constructor

			#region Properties

			#region Public Properties

			#region Container

			internal FrameworkElement Container
			{
				get
				{
					return this._container;
				}
			}

			#endregion //Container

			#region ExpandedRecord

			internal Record ExpandedRecord
			{
				get
				{
					return this._expandedRecord;
				}
			}

			#endregion //ExpandedRecord

			#region RecordPresenter

			internal RecordPresenter RecordPresenter
			{
				get
				{
					return this._recordPresenter;
				}
			}

			#endregion //RecordPresenter

			#region RecordListControl

			internal RecordListControl RecordListControl
			{
				get
				{
					return this._recordListControl;
				}
			}

			#endregion //RecordListControl

			#region RecordListControlOffset

			internal Point RecordListControlOffset
			{
				get
				{
					return this._recordListControlOffset;
				}
			}

			#endregion //RecordListControlOffset

			#endregion //Public Properties

			#endregion //Properties
		}

		#endregion //DrillDownStackItem Class

		#region DrillActionItem Class

		/// <summary>
		/// Read-only pairing of a record with a flag exposed through Expand; both are fixed at
		/// construction.
		/// </summary>
		private class DrillActionItem
		{
			#region Private Members

			private bool _expand;
			private Record _record;

			#endregion //Private Members
			
			#region Constructor

			internal DrillActionItem( bool expand, Record record )
			{
				this._expand = expand;
				this._record = record;
			}

			#endregion //Constructor

			#region Properties

			#region Public Properties

			#region Expand

			internal bool Expand
			{
				get
				{
					return this._expand;
				}
			}

			#endregion //Expand

			#region Record

			internal Record Record
			{
				get
				{
					return this._record;
				}
			}

			#endregion //Record

			#endregion //Public Properties

			#endregion //Properties
		}

		#endregion //DrillActionItem Class
	
		#region Nested Class: ListBoxPanelSettings

		/// <summary>
		/// Pairs a panel with a layout version number; the version starts at -1 and the panel at
		/// null until they are assigned.
		/// </summary>
		private class ListBoxPanelSettings
		{
			internal Panel Panel = null;
			internal int LayoutVersion = -1;
		}

		#endregion //Nested Class: ListBoxPanelSettings

		#region Style Selectors

		#region FieldSettingsStyleSelector
		/// <summary>
		/// Selects a style based on settings at each level
		/// </summary>
		/// <remarks>
		/// <p class="note">This class simply provides a cleaner definition vs having to repeat this logic over and over again</p>
		/// </remarks>
		internal abstract class FieldSettingsStyleSelector : System.Windows.Controls.StyleSelector
		{
			/// <summary>
			/// The presenter supplies the top-level FieldSettings and the default style. The two
			/// dependency properties are read from each settings object, and the element type
			/// selects the default style.
			/// </summary>
			internal readonly DataPresenterBase _presenter;
			private DependencyProperty _styleProperty;
			private DependencyProperty _selectorProperty;
			private Type _elementType;

			/// <summary>
			/// Constructor
			/// </summary>
			protected FieldSettingsStyleSelector(DataPresenterBase presenter, DependencyProperty styleProperty, DependencyProperty selectorProperty, Type elementType)
			{
				this._presenter = presenter;
				this._styleProperty = styleProperty;
				this._selectorProperty = selectorProperty;
				this._elementType = elementType;
			}

			/// <summary>
			/// Gets the style for the specified settings object
			/// </summary>
			protected virtual Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
			{
				// A selector at a given level wins when it returns a style. Otherwise, or when no
				// selector is set, the plain style property at that level is used, which may also
				// be null.
				StyleSelector ss = (StyleSelector)settings.GetValue(this._selectorProperty);
				Style style = null;

				if (ss != null)
					style = ss.SelectStyle(item, container);

				return style != null ? style : (Style)settings.GetValue(this._styleProperty);
			}

			/// <summary>
			/// Selects the style
			/// </summary>
			protected Style SelectStyle(Field field, FieldLayout fieldLayout, object item, DependencyObject container)
			{
				// Search order: the field's own settings, then its owner layout's field settings,
				// then the presenter's field settings, then the default style for the element
				// type. When there is no element type, null is returned.
				Style result;
				
				if (field != null)
				{
					if (field.HasSettings)
					{
						result = this.GetSettingsStyle(field.Settings, item, container);
						if (result != null)
							return result;
					}

					// When a field is known, its Owner replaces the fieldLayout argument, so the
					// layout passed in is used only when no field was found.
					fieldLayout = field.Owner;
				}

				if (fieldLayout != null && fieldLayout.HasFieldSettings)
				{
					result = this.GetSettingsStyle(fieldLayout.FieldSettings, item, container);
					if (result != null)
						return result;
				}

				if (this._presenter.HasFieldSettings)
				{
					result = this.GetSettingsStyle(this._presenter.FieldSettings, item, container);
					if (result != null)
						return result;
				}

				if (this._elementType == null)
					return null;

				return this._presenter.GetDefaultStyle(this._elementType);
			}
		}

		#endregion //FieldSettingsStyleSelector
		
		#region FieldLayoutSettingsStyleSelector
		/// <summary>
		/// Selects a style based on settings at each level
		/// </summary>
		/// <remarks>
		/// <p class="note">This class simply provides a cleaner definition vs having to repeat this logic over and over again</p>
		/// </remarks>
		internal abstract class FieldLayoutSettingsStyleSelector : System.Windows.Controls.StyleSelector
		{
			internal readonly DataPresenterBase _presenter;
			private DependencyProperty _styleProperty;
			private DependencyProperty _selectorProperty;
			private Type _elementType;

			/// <summary>
			/// Constructor
			/// </summary>
			protected FieldLayoutSettingsStyleSelector(DataPresenterBase presenter, DependencyProperty styleProperty, DependencyProperty selectorProperty, Type elementType)
			{
				this._presenter = presenter;
				this._styleProperty = styleProperty;
				this._selectorProperty = selectorProperty;
				this._elementType = elementType;
			}

			/// <summary>
			/// Gets the style for the specified settings object
			/// </summary>
			protected Style GetSettingsStyle(FieldLayoutSettings settings, object item, DependencyObject container)
			{
				Style result = null;

				// The selector property may be null; both header selectors pass null, and then
				// only the style property is consulted.
				if (this._selectorProperty != null)
				{
					StyleSelector ss = (StyleSelector)settings.GetValue(this._selectorProperty);

					if (ss != null)
						result = ss.SelectStyle(item, container);
				}

				return result != null ? result : (Style)settings.GetValue(this._styleProperty);
			}

			/// <summary>
			/// Selects the style
			/// </summary>
			protected Style SelectStyle(FieldLayout fieldLayout, object item, DependencyObject container)
			{
				// Same precedence idea as the field version, with one level fewer: the layout's
				// settings, then the presenter's FieldLayoutSettings, then the default style.
				Style result;

				if (fieldLayout != null && fieldLayout.HasSettings)
				{
					result = this.GetSettingsStyle(fieldLayout.Settings, item, container);
					if (result != null)
						return result;
				}

				if (this._presenter.HasFieldLayoutSettings)
				{
					result = this.GetSettingsStyle(this._presenter.FieldLayoutSettings, item, container);
					if (result != null)
						return result;
				}

				if (this._elementType == null)
					return null;

				return this._presenter.GetDefaultStyle(this._elementType);
			}
		}

		#endregion //FieldLayoutSettingsStyleSelector

		#region DPCellPresenterStyleSelector

		/// <summary>
		/// Selects the cell presenter style.
		/// </summary>
		internal class DPCellPresenterStyleSelector : FieldSettingsStyleSelector
		{
			internal DPCellPresenterStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldSettings.CellPresenterStyleProperty, FieldSettings.CellPresenterStyleSelectorProperty, typeof(CellPresenter))
			{
			}

			/// <summary>
			/// Reads the typed CLR properties rather than going through GetValue with the
			/// properties passed to the base constructor.
			/// </summary>
			protected override Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
			{
				StyleSelector ss = settings.CellPresenterStyleSelector;
				Style style = null;

				if (ss != null)
					style = ss.SelectStyle(item, container);

				return style != null ? style : settings.CellPresenterStyle;
			}

			/// <summary>
			/// The field is looked for on the item, then on the container, then on an ancestor
			/// through CellPresenter.FieldProperty. A null layout is passed, so the layout comes
			/// from the field's owner. With no field, the search begins at the presenter's
			/// settings.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Field field	= null;

				if (item is CellPresenter)
					field = ((CellPresenter)item).Field;

				if (field == null && container != null)
				{
					if (container is CellPresenter)
						field = ((CellPresenter)container).Field;
				
					if (field == null && container is Visual)
						field = Utilities.GetAncestorPropertyValue((Visual)container, CellPresenter.FieldProperty, this._presenter) as Field;
				}

				return this.SelectStyle(field, null, item, container);
			}
		}
		#endregion //DPCellPresenterStyleSelector

		#region DPCellValuePresenterStyleSelector

		/// <summary>
		/// Selects the cellvalue presenter style.
		/// </summary>
		internal class DPCellValuePresenterStyleSelector : FieldSettingsStyleSelector
		{
			internal DPCellValuePresenterStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldSettings.CellValuePresenterStyleProperty, FieldSettings.CellValuePresenterStyleSelectorProperty, typeof(CellValuePresenter))
			{
			}

			/// <summary>
			/// Typed-property version of the base lookup, using the cell value presenter settings.
			/// </summary>
			protected override Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
			{
				StyleSelector ss = settings.CellValuePresenterStyleSelector;
				Style style = null;

				if (ss != null)
					style = ss.SelectStyle(item, container);

				return style != null ? style : settings.CellValuePresenterStyle;
			}

			/// <summary>
			/// Same field discovery as the cell presenter selector, except that the ancestor lookup
			/// uses DataItemPresenter.FieldProperty.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Field field = null;

				if (item is CellValuePresenter)
					field = ((CellValuePresenter)item).Field;

				if (field == null && container != null)
				{
					if (container is CellValuePresenter)
						field = ((CellValuePresenter)container).Field;

					if (field == null && container is Visual)
						field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
				}

				return this.SelectStyle(field, null, item, container);
			}
		}

		#endregion //DPCellValuePresenterStyleSelector
		
		#region DPEditorStyleSelector

		/// <summary>
		/// Selects the editor presenter style.
		/// </summary>
		internal class DPEditorStyleSelector : FieldSettingsStyleSelector
		{
			/// <summary>
			/// A null element type means no default style exists, so an editor style is returned
			/// only when some settings level supplies one.
			/// </summary>
			internal DPEditorStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldSettings.EditorStyleProperty, FieldSettings.EditorStyleSelectorProperty, null)
			{
			}

			/// <summary>
			/// Typed-property version of the base lookup, using the editor settings.
			/// </summary>
			protected override Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
			{
				StyleSelector ss = settings.EditorStyleSelector;
				Style style = null;

				if (ss != null)
					style = ss.SelectStyle(item, container);

				return style != null ? style : settings.EditorStyle;
			}

			/// <summary>
			/// Any style that is found is passed to ValidateTargetTypeOfStyle with ValueEditor as
			/// the expected type before it is returned.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Style style = this.SelectStyleHelper(item, container);

				if (style != null)
					Utilities.ValidateTargetTypeOfStyle(style, typeof(ValueEditor), "EditorStyle");

				return style;
			}

			/// <summary>
			/// Finds the field in the same way as the cell value presenter selector.
			/// </summary>
			private Style SelectStyleHelper(object item, DependencyObject container)
			{
				Field field = null;

				if (item is CellValuePresenter)
					field = ((CellValuePresenter)item).Field;

				if (field == null && container != null)
				{
					if (container is CellValuePresenter)
						field = ((CellValuePresenter)container).Field;

					if (field == null && container is Visual)
						field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
				}

				return this.SelectStyle(field, null, item, container);
			}
		}
		#endregion //DPEditorStyleSelector

		#region DPExpandedCellStyleSelector

		/// <summary>
		/// Selects the expanded cell style.
		/// </summary>
		internal class DPExpandedCellStyleSelector : FieldSettingsStyleSelector
		{
			internal DPExpandedCellStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldSettings.ExpandedCellStyleProperty, FieldSettings.ExpandedCellStyleSelectorProperty, typeof(ExpandedCellPresenter))
			{
			}

			/// <summary>
			/// Does not override GetSettingsStyle, so the base lookup reads the expanded-cell
			/// properties passed to the constructor through GetValue. The field is found from a
			/// CellValuePresenter item or container, or from an ancestor.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Field field = null;

				if (item is CellValuePresenter)
					field = ((CellValuePresenter)item).Field;

				if (field == null && container != null)
				{
					if (container is CellValuePresenter)
						field = ((CellValuePresenter)container).Field;

					if (field == null && container is Visual)
						field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
				}

				return this.SelectStyle(field, null, item, container);
			}
		}
		#endregion //DPExpandedCellStyleSelector

		#region DPLabelPresenterStyleSelector

		/// <summary>
		/// Selects the labelpresenter style.
		/// </summary>
		internal class DPLabelPresenterStyleSelector : FieldSettingsStyleSelector
		{
			internal DPLabelPresenterStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldSettings.LabelPresenterStyleProperty, FieldSettings.LabelPresenterStyleSelectorProperty, typeof(LabelPresenter))
			{
			}

			/// <summary>
			/// Typed-property version of the base lookup, using the label presenter settings.
			/// </summary>
			protected override Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
			{
				StyleSelector ss = settings.LabelPresenterStyleSelector;
				Style style = null;

				if (ss != null)
					style = ss.SelectStyle(item, container);

				return style != null ? style : settings.LabelPresenterStyle;
			}

			/// <summary>
			/// The field is found from a LabelPresenter item or container, otherwise from an
			/// ancestor through DataItemPresenter.FieldProperty.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Field field = null;

				if (item is LabelPresenter)
					field = ((LabelPresenter)item).Field;

				if (field == null && container != null)
				{
					if (container is LabelPresenter)
						field = ((LabelPresenter)container).Field;

					if (field == null && container is Visual)
						field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
				}

				return this.SelectStyle(field, null, item, container);
			}
		}
		#endregion //DPLabelPresenterStyleSelector

		#region DPHeaderPresenterStyleSelector

		/// <summary>
		/// Selects the header presenter style.
		/// </summary>
		internal class DPHeaderPresenterStyleSelector : FieldLayoutSettingsStyleSelector
		{
			/// <summary>
			/// Passes no selector property, so each level offers only its HeaderPresenterStyle
			/// before the default HeaderPresenter style is used.
			/// </summary>
			internal DPHeaderPresenterStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldLayoutSettings.HeaderPresenterStyleProperty, null, typeof(HeaderPresenter))
			{
			}

			/// <summary>
			/// The layout is taken from the item itself, or failing that from the container's
			/// DataContext. With neither, the search begins at the presenter's settings.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				FieldLayout fl = item as FieldLayout;

				if (fl == null && container is FrameworkElement)
					fl = ((FrameworkElement)container).DataContext as FieldLayout;

				return this.SelectStyle(fl, item, container);
			}
		}
		#endregion //DPHeaderPresenterStyleSelector

		#region DPHeaderLabelAreaStyleSelector

		/// <summary>
		/// Selects the header label area style.
		/// </summary>
		internal partial class DPHeaderLabelAreaStyleSelector : FieldLayoutSettingsStyleSelector
		{
			/// <summary>
			/// Passes no selector property, so only HeaderLabelAreaStyle is consulted at each level
			/// before the default HeaderLabelArea style is used.
			/// </summary>
			internal DPHeaderLabelAreaStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldLayoutSettings.HeaderLabelAreaStyleProperty, null, typeof(HeaderLabelArea))
			{
			}
		}
		#endregion //DPHeaderLabelAreaStyleSelector

		#endregion //Style Selectors
	}
	#endregion DataPresenterBase Abstract Class
}
