using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Reporting;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// <b>Abstract</b> base class for <see cref="XamDataGrid"/> and <see cref="XamDataCarousel"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body"><b>DataPresenterBase</b> is an <b>IGControlBase</b> derived class that serves as the basis for a family of controls that are used to display hierarchical data. Instances of <see cref="XamDataGrid"/> and <see cref="XamDataCarousel"/> are the two types of DataPresenterBase objects that are currently supported in NetAdvantage for WPF controls product. Other controls may be defined in the future which are derived from DataPresenterBase to provide other hierarchical data display mechanisms.</para>
	/// <para class="body">Many of the properties are virtual and are automatically resolved regardless of where they're set. This mechanism is called the inheritance properties setting scheme since these properties automatically inherit values based upon where they're set. Each of the inheritance properties has a resolution order based upon these property setting locations in combination with the settings for the <b>IsDataBound</b> property. There are five locations for setting inheritance properties within each DataPresenterBase control. </para>
	/// <para class="note"><span>Note:</span> The inheritance properties setting scheme applies only between controls. When properties are set in objects derived from XamDataPresenter (e.g., <see cref="XamDataGrid"/>), they do not trickle down to other objects such as the <see cref="FieldLayout"/> and <see cref="Field"/> objects.</para>
	/// <para class="body">The first step in the resolution process is a check of whether the value has been set in the object or not. Field, FieldLayout and DataPresenterBase objects each have a resolved property and a non-resolved property. For example, if you set the <see cref="Field.Width"/> property on a Field object, Width resolution will result in that field value being used. If the property value is not set, another of the five setting locations is checked. Once that location is checked, the next location is checked, and so on through the sequence as needed until a value is found. The resolution order is listed below. If no value is found in any of the five locations, then a default value is used for that property.</para>
	/// <ol>
	/// <li>Field level</li>
	/// <li>FieldLayout level</li>
	/// <li>DataPresenter level</li>
	/// <li>Style</li>
	/// <li>Template</li>
	/// </ol>
	/// <para class="body">For example, the <see cref="Field.Width"/> property can be set in a Field object, in the field's owner FieldLayout object, in the owner <see cref="XamDataGrid"/> object, in a <see cref="Style"/> object, or in a <see cref="ControlTemplate"/> object. The Width resolution process will first check whether it is set in the Field object. This is location 1 above. If it is not set at the Field then the FieldLayout level is checked next. If Width is not set in the field's FieldLayout, then the XamDataGrid level is checked. If Width is not set in XamDataGrid, then the Style is checked. If no value has been set for Width in the Style then the Template is checked. If still no value is found for the Width property, then a default value is chosen.</para>
	/// <para class="body">Default values are generally the same for all locations regardless of how the DataPresenterBase is bound, with unbound and XmlDataSource binding sharing the same defaults. There are notable exceptions such as the default value for <see cref="FieldLayout.AllowAddNew"/> when setting the <see cref="DataPresenterBase.DataSource"/> property to an object that implements <b>IBindingList</b>. In this case the default value is <b>true</b>. An example for properties having the same default value for all locations regardless of the binding technique is <see cref="Field.Label"/>. It's default value is <b>null</b> for all binding types. </para>
	/// </remarks>
	public abstract partial class DataPresenterBase : IGControlBase, Resizing.IResizeHost, Selection.ISelectionHost, Commands.ICommandHost, Scrolling.IDeferredScrollHost, IViewPanelInfo, Resizing.IAutoResizeHost, System.Windows.IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region Nested Classes

		#region DataItemsCollection class

		/// <summary>
		/// The types of items that can be collected in a <see cref="DataPresenterBase.DataItems"/> collection are defined here.
		/// </summary>
		#region DataItemsCollection
		public class DataItemsCollection : ObservableCollection<object>
		{
			#region Private Members

			private DataPresenterBase _dp;

			#endregion //Private Members

			#region Private Constructors

			internal DataItemsCollection(DataPresenterBase dp)
			{
				this._dp = dp;
			}

			#endregion //Private Constructors	
    
			#region Base Class Overrides

			#region ClearItems

			/// <summary>
			/// Clears the items.
			/// </summary>
			protected override void ClearItems()
			{
				foreach (object item in this)
				{
					this._dp.InternalRemoveLogicalChild(item);
				}
				
				base.ClearItems();
			}

			#endregion //ClearItems

			#region InsertItem

			/// <summary>
			/// Inserts an item at the specified position.
			/// </summary>
			protected override void InsertItem(int index, object item)
			{
				if (this._dp.DataSource != null)
				{
					throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_8")); //"Cannot populate DataItems collection when the DataSource property is set."
				}

				base.InsertItem(index, item);

				if (this._dp.DataSourceInternal != this)
				{
					this._dp.InitializeRecordManagerDataSource();
				}

				this._dp.InternalAddLogicalChild(item);					
			}

			#endregion //InsertItem

			#region MoveItem

			/// <summary>
			/// Moves an item within the collection.
			/// </summary>
			protected override void MoveItem(int oldIndex, int newIndex)
			{
				base.MoveItem(oldIndex, newIndex);
			}

			#endregion //MoveItem	
    
			#region RemoveItem

			/// <summary>
			/// Removes an item from the collection.
			/// </summary>
			protected override void RemoveItem(int index)
			{
				object item = this[index];

				base.RemoveItem(index);

				this._dp.InternalRemoveLogicalChild( item );
			}

			#endregion //RemoveItem	
    
			#region SetItem

			/// <summary>
			/// Sets the value of an item at the specified position.
			/// </summary>
			protected override void SetItem(int index, object item)
			{
				object origItem = this[index];

				base.SetItem(index, item);

				this._dp.InternalRemoveLogicalChild(origItem);
				this._dp.InternalAddLogicalChild(item);
			}

			#endregion //SetItem

			#endregion //Base Class Overrides
		}
		#endregion //DataItemsCollection

		#endregion //DataItemsCollection class

		#region DataSourceRootListChangeListener class

		private class DataSourceRootListChangeListener : System.Windows.IWeakEventListener
		{
			#region Private Members

			private DataPresenterBase _dataPresenter;

			#endregion //Private Members

			#region Constructor 

			internal DataSourceRootListChangeListener(DataPresenterBase dataPresenter)
			{
				this._dataPresenter = dataPresenter;
			}

			#endregion // Constructor 
			
			bool System.Windows.IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
			{
				if (managerType == typeof(CollectionChangedEventManager)
					&& e is System.Collections.Specialized.NotifyCollectionChangedEventArgs)
				{
					this._dataPresenter.OnRootCollectionChanged();
					return true;
				}
				else if (managerType == typeof(BindingListChangedEventManager)
						&& e is System.ComponentModel.ListChangedEventArgs)
				{
					this._dataPresenter.OnRootCollectionChanged();
					return true;
				}

				return false;
			}
		}

		#endregion // DataSourceRootListChangeListener class 

		#region RangeSelectionEvaluator class

		/// <summary>
		/// Class used to evaluate whether an individual cell is passes for being included in a range of cells.
		/// </summary>
		private partial class RangeSelectionEvaluator
		{
			#region Private Members

			private Record	_pivotRecord;
			private Cell	_pivotCell;
			private Field	_pivotField;
			private Record _endOfRangeRecord;
			private Cell	_endOfRangeCell;
			private Field _endOfRangeField;
			private bool	_snaking = false;
			private bool	_isPivotLessThanEnd = false;
			private bool	_isGridView = false;
			private System.Windows.Controls.Orientation _gridViewOrientation;
			#endregion Private Members

			#region Private Caches

			private long _pivotRecordPosition;
			private long _endOfRangeRecordPosition;
			private Field.FieldGridPosition _pivotFieldPosition;
			private Field.FieldGridPosition _endOfRangeFieldPosition;

			#endregion Private Caches

			#region Constructor

			/// <summary>
			/// Constructs an instance of RangeSelectionEvaluator for a range of one or more records.
			/// </summary>
			/// <param name="pivotRecord">Record containing the pivot cell</param>
			/// <param name="record"></param>
			/// <param name="snaking"></param>
			internal RangeSelectionEvaluator( Record pivotRecord, Record record, bool snaking)
			{
				if (pivotRecord == null)
					throw new ArgumentNullException("pivotRecord", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				if (record == null)
					throw new ArgumentNullException("Record", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				this._pivotRecord = pivotRecord;
				this._endOfRangeRecord = record;
				this._snaking = snaking;

				this.Initialize();
			}

			/// <summary>
			/// Constructs an instance of RangeSelectionEvaluator from a cell range.
			/// </summary>
			/// <param name="pivotCell"></param>
			/// <param name="cell"></param>
			/// <param name="snaking"></param>
			internal RangeSelectionEvaluator(Cell pivotCell, Cell cell, bool snaking)
			{
				if (pivotCell == null)
					throw new ArgumentNullException("pivotCell", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				if (cell == null)
					throw new ArgumentNullException("Cell", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				this._pivotCell = pivotCell;
				this._pivotRecord = pivotCell.Record;
				this._pivotField = pivotCell.Field;
				this._endOfRangeCell = cell;
				this._endOfRangeRecord = cell.Record;
				this._endOfRangeField = cell.Field;
				this._snaking = snaking;
				
				this.Initialize();
			}

			/// <summary>
			/// Constructs an instance of RangeSelectionEvaluator from a field range.
			/// </summary>
			/// <param name="pivotField"></param>
			/// <param name="field"></param>
			/// <param name="snaking"></param>
			internal RangeSelectionEvaluator( Field pivotField, Field field, bool snaking )
			{
				if (pivotField == null)
					throw new ArgumentNullException("pivotField", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				if (field == null)
					throw new ArgumentNullException("Field", DataPresenterBase.GetString("LE_ArgumentNullException_2"));

				this._pivotField = pivotField;
				this._endOfRangeField = field;
				this._snaking = snaking;

				this.Initialize();
			}

			#endregion Constructor	
    
			#region Properties

			#region Public Properties

			#region EndOfRangeCell

			internal Cell EndOfRangeCell { get { return this._endOfRangeCell; } }

			#endregion EndOfRangeCell	
    
			#region EndOfRangeField

			internal Field EndOfRangeField { get { return this._endOfRangeField; } }

			#endregion EndOfRangeField

			#region EndOfRangeRecord

			internal Record EndOfRangeRecord { get { return this._endOfRangeRecord; } }

			#endregion EndOfRangeRecord

			#region IsRangeOfCells

			internal bool IsRangeOfCells
			{
				get
				{
					return this._pivotCell != null;
				}
			}

			#endregion IsRangeOfCells

			#region IsRangeOfFields

			internal bool IsRangeOfFields
			{
				get
				{
					return this._pivotField != null && this.IsRangeOfCells == false;
				}
			}

			#endregion IsRangeOfFields

			#region IsRangeOfRecords

			internal bool IsRangeOfRecords
			{
				get
				{
					return this._pivotRecord != null && this.IsRangeOfCells == false;
				}
			}

			#endregion IsRangeOfRecords

			#region PivotCell

			internal Cell PivotCell { get { return this._pivotCell; } }

			#endregion PivotCell

			#region PivotField

			internal Field PivotField { get { return this._pivotField; } }

			#endregion PivotField

			#region PivotRecord

			internal Record PivotRecord { get { return this._pivotRecord; } }

			#endregion PivotRecord

			#endregion Public Properties

			#endregion Properties

			#region Methods

			internal static int CompareFieldPositions(ref Field.FieldGridPosition position1, ref Field.FieldGridPosition position2)
			{
				if (position1.Row == position2.Row)
				{
					if (position1.Column == position2.Column)
					{
						return 0;
					}
					else if (position1.Column < position2.Column)
					{
						return 1;
					}
					else if (position1.Column > position2.Column)
					{
						return -1;
					}
				}
				else if (position1.Row < position2.Row)
				{
					return 1;
				}

				return -1;
			}

			internal static bool IsPositionInFieldRectangle( ref Field.FieldGridPosition fromPosition, ref Field.FieldGridPosition thruPosition, ref Field.FieldGridPosition testPosition )
			{
				int fromRow, thruRow, fromColumn, thruColumn;
				int testFromRow, testThruRow, testFromColumn, testThruColumn;

				fromRow = Math.Min(fromPosition.Row, thruPosition.Row);
				thruRow = Math.Max(fromPosition.Row + fromPosition.RowSpan, thruPosition.Row + thruPosition.RowSpan);
				fromColumn = Math.Min(fromPosition.Column, thruPosition.Column);
				thruColumn = Math.Max(fromPosition.Column + fromPosition.ColumnSpan, thruPosition.Column + thruPosition.ColumnSpan);

				testFromRow = testPosition.Row;
				testThruRow = testPosition.Row + testPosition.RowSpan;
				testFromColumn = testPosition.Column;
				testThruColumn = testPosition.Column + testPosition.ColumnSpan;

				return (testFromRow >= fromRow
						&& testThruRow <= thruRow
						&& testFromColumn >= fromColumn
						&& testThruColumn <= thruColumn);
			}

			internal bool IsPositionInRectangularCellSlice( Record record, Field field )
			{
				int fromOffset, thruOffset, fromOther, thruOther; 
				int testFromOffset, testThruOffset;
				Field.FieldGridPosition testFieldPosition = field.GridPosition;

				if (this._gridViewOrientation == System.Windows.Controls.Orientation.Vertical)
				{
					fromOffset = this._pivotFieldPosition.Column;
					thruOffset = this._pivotFieldPosition.ColumnSpan;
					fromOther = this._endOfRangeFieldPosition.Column;
					thruOther = this._endOfRangeFieldPosition.ColumnSpan;
					testFromOffset = testFieldPosition.Column;
					testThruOffset = testFieldPosition.ColumnSpan;
				}
				else
				{
					fromOffset = this._pivotFieldPosition.Row;
					thruOffset = this._pivotFieldPosition.RowSpan;
					fromOther = this._endOfRangeFieldPosition.Row;
					thruOther = this._endOfRangeFieldPosition.RowSpan;
					testFromOffset = testFieldPosition.Row;
					testThruOffset = testFieldPosition.RowSpan;
				}

				int fromMin, thruMax;
				int fromThruOffset = fromOffset + thruOffset;
				int fromThruOther = fromOther + thruOther;

				thruMax = Math.Max(fromThruOffset, fromThruOther);

				if (fromOffset <= fromOther)
					fromMin = fromOffset;
				else
					fromMin = fromOther;

				if (testFromOffset < fromMin || testFromOffset + testThruOffset > thruMax)
					return false;

				if (record == this._pivotRecord || record == this._endOfRangeRecord)
				{
					if (this._gridViewOrientation == System.Windows.Controls.Orientation.Vertical)
					{
						fromOffset = this._pivotFieldPosition.Row;
						thruOffset = this._pivotFieldPosition.RowSpan;
						fromOther = this._endOfRangeFieldPosition.Row;
						thruOther = this._endOfRangeFieldPosition.RowSpan;
						testFromOffset = testFieldPosition.Row;
						testThruOffset = testFieldPosition.RowSpan;
					}
					else
					{
						fromOffset = this._pivotFieldPosition.Column;
						thruOffset = this._pivotFieldPosition.ColumnSpan;
						fromOther = this._endOfRangeFieldPosition.Column;
						thruOther = this._endOfRangeFieldPosition.ColumnSpan;
						testFromOffset = testFieldPosition.Column;
						testThruOffset = testFieldPosition.ColumnSpan;
					}
					if (record == this._pivotRecord)
					{
						if (this._isPivotLessThanEnd)
							return (testFromOffset >= fromOffset);
						return (testFromOffset + testThruOffset <= fromOffset + thruOffset);
					}
					else if (record == this._endOfRangeRecord)
					{
						if (this._isPivotLessThanEnd)
							return (testFromOffset + testThruOffset <= fromOther + thruOther);
						return (testFromOffset >= fromOther);
					}
				}

				return true;
			}

			internal bool IsCellInRange(Record record, Field field, bool excludePivot = false, bool excludeEndRange = false)
			{
				if (record == null ||
					field == null ||
					this._pivotCell == null ||
					this._endOfRangeCell == null)
				{
					return false;
				}

				if (field == this._pivotCell.Field && record == this._pivotCell.Record)
					return !excludePivot;

				if (field == this._endOfRangeCell.Field && record == this._endOfRangeCell.Record)
					return !excludeEndRange;

				if (field.VisibilityResolved != Visibility.Visible ||
					field.CellContentAlignmentResolved == CellContentAlignment.LabelOnly ||
					field.IsExpandableResolved)
				{
					return false;
				}

				bool isRecordInRange = this.IsRecordInRange(record, this._snaking, this._snaking);

				if (this._snaking)
				{
					if (isRecordInRange)
						return true;
					else if (this._pivotRecord == this._endOfRangeRecord)
					{
						return this.IsFieldInRange(field, false, false);
					}
					else if (this._pivotRecord != record && this._endOfRangeRecord != record)
						return false;

					Field.FieldGridPosition testFieldPosition = field.GridPosition;
					int currentRangeDirection;
					
					if (this._isPivotLessThanEnd)
						currentRangeDirection = -1;
					else
						currentRangeDirection = 1;

					int fieldFromPivotOrEndRange;

					if (this._pivotRecord == record)
					{
						currentRangeDirection *= -1;
						fieldFromPivotOrEndRange = CompareFieldPositions(ref this._pivotFieldPosition, ref testFieldPosition);
					}
					else
					{
						fieldFromPivotOrEndRange = CompareFieldPositions(ref this._endOfRangeFieldPosition, ref testFieldPosition);
					}

					if (currentRangeDirection >= 0)
					{
						return fieldFromPivotOrEndRange >= 0;
					}

					return fieldFromPivotOrEndRange <= 0;
				}
				else if (isRecordInRange == false)
				{
					return false;
				}
				else if (this._pivotRecord == this._endOfRangeRecord ||
					this._isGridView == false)
				{
					return IsFieldInRange(field, false, false);
				}

				return IsPositionInRectangularCellSlice( record, field );
			}

			#endregion Methods
		}

		#endregion // RangeSelectionEvaluator class

		#endregion Nested Classes		

		#region Interface Implementations

		#region IDeferredScrollHost

		Infragistics.Windows.Scrolling.IDeferredScrollPanel Infragistics.Windows.Scrolling.IDeferredScrollHost.ScrollPanel
		{
			get
			{
				return this.CurrentPanel as Infragistics.Windows.Scrolling.IDeferredScrollPanel;
			}
		}

		#endregion //IDeferredScrollHost

		#region ISelectionHost

		#region GetSelectionStrategyForItem

		Selection.SelectionStrategyBase Selection.ISelectionHost.GetSelectionStrategyForItem(Selection.ISelectableItem item)
		{
			Selection.SelectionStrategyBase strategy = null;

			if (null != this._selectionStrategyFilter)
			{
				strategy = this._selectionStrategyFilter.GetSelectionStrategyForItem(item);

				if (null != strategy)
					return strategy;
			}

			FieldLayout fl = GetFieldLayoutForSelectableItem(item);

			if (null != fl)
				strategy = fl.GetSelectionStrategyForItem(item);

			return strategy;
		}

		#endregion // GetSelectionStrategyForItem

		#region IsItemSelectableWithCurrentSelection

		bool Selection.ISelectionHost.IsItemSelectableWithCurrentSelection( Selection.ISelectableItem item )
		{
			if (item == null)
				return false;

			if (item.IsSelectable == false)
				return false;

			return this.IsItemSelectableWithCurrentSelection(item);
		}

		#endregion //IsItemSelectableWithCurrentSelection

		#region IsMaxSelectedItemsReached

		bool Selection.ISelectionHost.IsMaxSelectedItemsReached(Selection.ISelectableItem item)
		{
			Record record = item as Record;

			if (null != record)
			{
				FieldLayout fl = record.FieldLayout;

				if (null == fl)
					return false;

				int maxSelectedRecords = fl.MaxSelectedRecordsResolved;

				if (null != this._selectedItems &&
					this._selectedItems.HasRecords &&
					this._selectedItems.Records.Count >= maxSelectedRecords )
				{
					return true;
				}
				else
					return false;

			}

			Cell cell = item as Cell;

			if (null != cell)
			{
				FieldLayout fl = cell.Field.Owner;

				if (null == fl)
					return false;

				int maxSelectedCells = fl.MaxSelectedCellsResolved;

				if (null != this._selectedItems &&
					this._selectedItems.HasCells &&
					this._selectedItems.Cells.Count >= maxSelectedCells)
				{
					return true;
				}
				else
					return false;
			}

			return false;
		}

		#endregion //IsMaxSelectedItemsReached	
    
		#region OnDragStart

		bool Selection.ISelectionHost.OnDragStart( Selection.ISelectableItem item, MouseEventArgs e )
		{
			if (item is Field)
			{
				Field field = (Field)item;
				SelectedFieldCollection selectedFields = this.SelectedItems.Fields;
				int selectedCount = selectedFields.Count;

				if (selectedCount <= 1 || !selectedFields.Contains(field))
					return this.StartFieldDragHelper(field, e);
			}

			return false;
		}

		#endregion // OnDragStart
    
		#region OnDragMove
        
        void Selection.ISelectionHost.OnDragMove(MouseEventArgs e)
		{
			if (this._fieldDragManager != null)
			{
				this._fieldDragManager._selectionHost_LastDragMoveEventArgs = e;
				this._fieldDragManager.OnMouseMove(e);
			}
		}

		#endregion // OnDragMove
    
		#region OnDragEnded

		void Selection.ISelectionHost.OnDragEnd(bool canceled)
		{
			if (this._fieldDragManager != null)
			{
				MouseEventArgs eLast = this._fieldDragManager._selectionHost_LastDragMoveEventArgs;
				this._fieldDragManager.OnDragEnd( eLast, canceled || null == eLast );
			}
		}

		#endregion // OnDragEnded

		#region OnMouseUp

		void Selection.ISelectionHost.OnMouseUp(MouseEventArgs e)
		{
			if (this._itemPendingScrollItemIntoView != null)
			{
				// Since the bring into view methods can throw exceptions, we make sure to reset _itemPendingScrollItemIntoView
				// to null before returning from this method.
				try
				{
					Cell c = this._itemPendingScrollItemIntoView as Cell;

					if (null != c && c == this.ActiveCell)
					{
						this.BringCellIntoView(c);
						return;
					}

					Record r = this._itemPendingScrollItemIntoView as Record;

					if (null != r && r == this.ActiveRecord)
					{
						this.BringRecordIntoView(r);
						return;
					}

					Field f = this._itemPendingScrollItemIntoView as Field;

					if (null != f)
					{
						this.BringFieldIntoView(f);
						return;
					}
				}
				finally
				{
					this._itemPendingScrollItemIntoView = null;
				}
			}
		}

		#endregion // OnMouseUp
    
		#region SelectItem

		bool Selection.ISelectionHost.SelectItem(Selection.ISelectableItem item, bool clearExistingSelection)
		{
			this._snaking = false;
			return this.InternalSelectItem(item, clearExistingSelection, true);
		}

		#endregion // SelectItem

		#region SelectRange

		bool Selection.ISelectionHost.SelectRange(Selection.ISelectableItem item, bool clearExistingSelection)
		{
			bool	ret = this.InternalSelectRange(item, clearExistingSelection, true);

			if (this._snaking && null != this._pivotCell)
			{
				Cell cell = item as Cell;
				ViewBase currentView = this.CurrentViewInternal;

				if (null != cell &&
					null != currentView &&
					this._pivotCell.IsOnSameTier(cell, currentView.LogicalOrientation))
				{
					this._snaking = false;
				}
			}

			return ret;
		}

		#endregion // SelectRange

		#region SetPivotItem

		void Selection.ISelectionHost.SetPivotItem(Selection.ISelectableItem item, bool isRangeSelect)
		{
			Selection.ISelectableItem currentPivotItem = ((Selection.ISelectionHost)this).GetPivotItem(item);

			this._selectionPoint = null;

			if (isRangeSelect && null != currentPivotItem)
				return;

			if (item is Cell)
			{
				this.SetPivotMember<Cell>(ref this._pivotCell, item as Cell);
			}
			else if (item is Record)
			{
				this.SetPivotMember<Record>(ref this._pivotRecord, item as Record);
			}
			else if (item is Field)
			{
				this.SetPivotMember<Field>(ref this._pivotField, item as Field);
			}
		}

		#endregion // SetPivotItem

		#region SnapshotSelection

		void Selection.ISelectionHost.SnapshotSelection(Selection.ISelectableItem item)
		{
			if (item is Record)
			{
				if (this.SelectedItems.Records.Count > 0)
					this.SelectionSnapshot.Records.InternalAddRange(this.SelectedItems.Records);
			}
			else if (item is Cell)
			{
				if (this.SelectedItems.Cells.Count > 0)
					this.SelectionSnapshot.Cells.InternalAddRange(this.SelectedItems.Cells);
			}
			else if (item is Field)
			{
				SelectedFieldCollection selectedFields = this.SelectedItems.Fields;
				if (selectedFields.Count > 0)
					this.SelectionSnapshot.Fields.InternalAddRange(selectedFields);
			}
		}

		#endregion // SnapshotSelection

		#region TranslateItem

		Selection.ISelectableItem Selection.ISelectionHost.TranslateItem(Selection.ISelectableItem item)
		{
			Cell cell = item as Cell;

			// we need to select the record when cell click action is select record
			if (null != cell && cell.Record.GetCellClickActionResolved(cell.Field) == CellClickAction.SelectRecord)
				return cell.Record;

			return item;
		}

		#endregion //TranslateItem

		#endregion //ISelectionHost

		#region ICommandHost

		#region GetCurrentState

		long Commands.ICommandHost.GetCurrentState(long statesToQueryLong)
		{
			States state = (States)0;
			States statesToQuery = (States)statesToQueryLong;

			SelectedItemHolder selectedItemHolder = this.SelectedItems;
			if (selectedItemHolder.HasSelection == true)
			{
				state |= States.ItemsSelected;

				if (0 != (States.DataRecordsSelected & statesToQuery) && true == selectedItemHolder.HasRecords)
				{
					if (selectedItemHolder.Records[0] is DataRecord)
						state |= States.DataRecordsSelected;
				}

				if (0 != (States.CellsSelected & statesToQuery))
				{
					if (true == selectedItemHolder.HasCells)
						state |= States.CellsSelected;
				}
			}

			if (0 != (States.Records & statesToQuery))
			{
				if (this.RecordManager.ViewableRecords.Count > 0)
				{
					state |= States.Records;
				}
			}

			IViewPanel panel = this.CurrentPanel as IViewPanel;
			Record record = this.ActiveRecord;

			if (null != record)
			{
				state |= States.Record;
				DataRecord dataRecord = record as DataRecord;

				if (0 != (States.RecordExpandable & statesToQuery))
				{
					if (record.ExpansionIndicatorVisibility == Visibility.Visible)
						state |= States.RecordExpandable;
				}

				if (0 != (States.RecordHasPendingChanges & statesToQuery))
				{
					if (null != dataRecord && dataRecord.IsDataChanged)
						state |= States.RecordHasPendingChanges;
				}

				if (0 != (States.RecordExpanded & statesToQuery))
				{
					if (true == record.IsExpanded)
						state |= States.RecordExpanded;
				}

				if (0 != (States.GroupByRecord & statesToQuery))
				{
					if (record is GroupByRecord)
						state |= States.GroupByRecord;
				}

				if (0 != (States.ExpandableFieldRecord & statesToQuery))
				{
					if (record is ExpandableFieldRecord)
						state |= States.ExpandableFieldRecord;
				}

				FilterRecord filterRecord = record as FilterRecord;

				if (null != filterRecord)
				{
					state |= States.FilterRecord;

					if (0 != (States.FilterRecordHasActiveFilters & statesToQuery))
					{
						if (filterRecord.HasActiveFilters)
							state |= States.FilterRecordHasActiveFilters;
					}
				}

				if (null != panel)
				{
					if (0 != (States.RecordFirstDisplayed & statesToQuery))
					{
						if (record == panel.GetFirstDisplayedRecord(typeof(Record)))
							state |= States.RecordFirstDisplayed;
					}

					if (0 != (States.RecordLastDisplayed & statesToQuery))
					{
						if (record == panel.GetLastDisplayedRecord(typeof(Record)))
							state |= States.RecordLastDisplayed;
					}

					if (0 != (States.RecordFirstOverall & statesToQuery))
					{
						if (record == panel.GetFirstOverallRecord(typeof(Record)))
							state |= States.RecordFirstOverall;
					}

					if (0 != (States.RecordLastOverall & statesToQuery))
					{
						if (record == panel.GetLastOverallRecord(typeof(Record)))
							state |= States.RecordLastOverall;
					}
				}

				Cell cell = this.ActiveCell;

				if (null != cell)
				{
					state |= States.Cell;

					if (0 != (States.IsInEditMode & statesToQuery))
					{
						if (null != this.EditHelper.CellValuePresenter)
							state |= States.IsInEditMode;
					}

					DataRecord firstDisplayedDataRecord, lastDisplayedDataRecord;

					if (null != panel)
					{
						if (0 != (States.CellFirstDisplayed & statesToQuery))
						{
							firstDisplayedDataRecord = panel.GetFirstDisplayedRecord(typeof(DataRecord)) as DataRecord;

							if (null != firstDisplayedDataRecord && firstDisplayedDataRecord.IsFirstDisplayedCell(cell))
								state |= States.CellFirstDisplayed;
						}

						if (0 != (States.CellLastDisplayed & statesToQuery))
						{
							lastDisplayedDataRecord = panel.GetLastDisplayedRecord(typeof(DataRecord)) as DataRecord;

							if (null != lastDisplayedDataRecord && lastDisplayedDataRecord.IsLastDisplayedCell(cell))
								state |= States.CellLastDisplayed;
						}
					}

					DataRecord firstOverallDataRecord;
					DataRecord lastOverallDataRecord;

					if (0 != (States.CellFirstOverall & statesToQuery))
					{
						firstOverallDataRecord = this.FirstOverallDataRecord;

						if (null != firstOverallDataRecord && firstOverallDataRecord.IsFirstDisplayedCell(cell))
							state |= States.CellFirstOverall;
					}

					if (0 != (States.CellLastOverall & statesToQuery))
					{
						lastOverallDataRecord = this.LastOverallDataRecord;

						if (null != lastOverallDataRecord && lastOverallDataRecord.IsLastDisplayedCell(cell))
							state |= States.CellLastOverall;
					}

					if (null != dataRecord)
					{
						if (0 != (States.CellFirstInRecord & statesToQuery))
						{
							if (dataRecord.IsFirstDisplayedCell(cell))
								state |= States.CellFirstInRecord;
						}

						if (0 != (States.CellLastInRecord & statesToQuery))
						{
							if (dataRecord.IsLastDisplayedCell(cell))
								state |= States.CellLastInRecord;
						}
					}

					FilterCell filterCell = cell as FilterCell;

					if (null != filterCell)
					{
						state |= States.FilterCell;

						if (0 != (States.FilterCellHasActiveFilters & statesToQuery))
						{
							if (filterCell.HasActiveFilters)
								state |= States.FilterCellHasActiveFilters;
						}
					}
				}
			}

			if (null != panel)
			{
				if (panel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal)
				{
					state |= States.NavigationLayoutStyleGridViewHorizontal;
				}
				else if (panel.LayoutStyle == PanelLayoutStyle.GridViewVertical)
				{
					state |= States.NavigationLayoutStyleGridViewVertical;
				}
				else if (this.CurrentViewInternal is CardView)
				{
					CardViewSettings cardViewSettings = ((CardView)this.CurrentViewInternal).ViewSettings;

					if (cardViewSettings.Orientation == Orientation.Vertical)
					{
						state |= States.NavigationLayoutStyleCardViewHorizontal;
					}
					else
					{
						state |= States.NavigationLayoutStyleCardViewVertical;
					}
				}
			}

			return (long)state & statesToQueryLong;
		}

		#endregion // GetCurrentState

		#region CanExecute

		bool Commands.ICommandHost.CanExecute(Commands.ExecuteCommandInfo commandInfo)
		{			
			RoutedCommand routedCommand = commandInfo.RoutedCommand;

			if ( null != routedCommand )
			{
				// Fields FixedLocation
				//
				FixedFieldLocation? fixedFieldLocation = null;

				if (routedCommand == DataPresenterCommands.FixFieldNear)
					fixedFieldLocation = FixedFieldLocation.FixedToNearEdge;
				else if (routedCommand == DataPresenterCommands.FixFieldFar)
					fixedFieldLocation = FixedFieldLocation.FixedToFarEdge;
				else if (routedCommand == DataPresenterCommands.UnfixField)
					fixedFieldLocation = FixedFieldLocation.Scrollable;
				else if ( routedCommand == DataPresenterCommands.Undo )
					return this.CanExecuteUndoCommand(commandInfo);
				else if ( routedCommand == DataPresenterCommands.Redo )
					return this.CanExecuteUndoCommand(commandInfo);
				else if (routedCommand == DataPresenterCommands.Cut)
					return this.ClipboardOperationInfo.CanPerformOperation(Infragistics.Windows.DataPresenter.ClipboardOperation.Cut);
				else if (routedCommand == DataPresenterCommands.Copy)
					return this.ClipboardOperationInfo.CanPerformOperation(Infragistics.Windows.DataPresenter.ClipboardOperation.Copy);
				else if (routedCommand == DataPresenterCommands.Paste)
					return this.ClipboardOperationInfo.CanPerformOperation(Infragistics.Windows.DataPresenter.ClipboardOperation.Paste);
				else if (routedCommand == DataPresenterCommands.ClearCellContents)
					return this.ClipboardOperationInfo.CanPerformOperation(Infragistics.Windows.DataPresenter.ClipboardOperation.ClearContents);
				else if (routedCommand == DataPresenterCommands.ToggleRecordIsExpanded)
					return CanToggleIsExpanded(commandInfo);
				else if (routedCommand == DataPresenterCommands.AutoSizeField)
					return this.CanAutoSizeField(commandInfo);
				else if (routedCommand == DataPresenterCommands.ToggleCardCollapsedState)
					return CanToggleCardCollapsedState(commandInfo);
				else if (routedCommand == DataPresenterCommands.ToggleEmptyCardCellsCollapsedState)
					return CanToggleEmptyCardCellsCollapsedState(commandInfo);

				if (fixedFieldLocation.HasValue)
				{
					Field field = commandInfo.Parameter as Field;

					if (field == null)
						return false;

					return field.IsFixedLocationAllowed(fixedFieldLocation.Value);
				}
			}

			return (null != routedCommand && routedCommand.OwnerType == typeof(DataPresenterCommands));			
		}

		#endregion // CanExecute

		#region Execute

		bool Commands.ICommandHost.Execute(Commands.ExecuteCommandInfo commandInfo)
		{
			if (commandInfo.RoutedCommand != null && this.ExecuteCommandImpl(commandInfo, true))
				return true;

			return false;
		} 
		#endregion // Execute

		#endregion //ICommandHost

		#region IViewPanelInfo

		#region CachedOverallScrollCount

		int IViewPanelInfo.OverallScrollCount
		{
			get
			{
				if (this._cachedOverallScrollCountDirty)
				{
					this._cachedOverallScrollCount = this.ViewableRecords != null ? this.ViewableRecords.ScrollCount : 0;
					this._cachedOverallScrollCountDirty = false;
				}

				return this._cachedOverallScrollCount;
			}
		}

		#endregion //CachedOverallScrollCount

		#region OverallScrollPosition

		int IViewPanelInfo.OverallScrollPosition
		{
			get
			{
				return Math.Max(0, Math.Min(this._overallScrollPosition, ((IViewPanelInfo)this).OverallScrollCount - 1));
			}
			set
			{
				if (value != this._overallScrollPosition)
				{
					this._overallScrollPosition = Math.Max(0, Math.Min(value, ((IViewPanelInfo)this).OverallScrollCount - 1));

					if (this.CurrentPanel is CardViewPanel)
						((CardViewPanel)this.CurrentPanel).SetScrollPosition(this._overallScrollPosition);

					this.BumpRecordsInViewVersion();
				}
			}
		}

		#endregion //OverallScrollPosition

		#region IsOkToScroll

		bool IViewPanelInfo.IsOkToScroll()
		{
			Cell cell = this.ActiveCell;

			// If we are currently processing a suspendable event then return true since
			// the insitigator ensured that it was safe to scroll
			if (cell != null &&
				cell.IsInEditMode &&
				this._endEditOnScrollSuspendCount == 0)
			{
				Record record = cell.Record;

				
				if (record != null)
				{
					// We only endedit if the owning record is either not fixed or if
					// approaching a fixed record from within the scrollable area of the
					// record list. Fixed records that are descendants of a scrollable
					// record should not cause an endedit since they can be interacted
					// with while the scrollable record is in the viewable area.
					//
					if (record.IsFixed == false || record.ParentRecord != null)
					{
						cell.EndEditMode(true, false);

						if (cell.IsInEditMode)
							return false;
					}
				}
			}

			return true;
		}

		#endregion //IsOkToScroll

		#region GetOverallScrollPositionForRecord
		int IViewPanelInfo.GetOverallScrollPositionForRecord(Record record)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			if (record.DataPresenter != this)
				throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_13"), "record");

			return record.OverallScrollPosition;
		}
		#endregion //GetOverallScrollPositionForRecord

		#region GetRecordAtOverallScrollPosition
		Record IViewPanelInfo.GetRecordAtOverallScrollPosition(int scrollPosition)
		{
			if (scrollPosition < 0)
				return null;

			// check overall scroll count first
			int count = ((IViewPanelInfo)this).OverallScrollCount;

			if (scrollPosition >= count)
				return null;


			return this.ViewableRecords.GetRecordAtScrollPosition(scrollPosition);
		}
		#endregion //GetRecordAtOverallScrollPosition

		#region OnRecordsInViewChanged


		void IViewPanelInfo.OnRecordsInViewChanged()
		{
			this.BumpRecordsInViewVersion();

			if (this.IsSynchronousControl)
			{
				this.NotifyAutoSizeInViewRecordsChanged();
				this.ProcessPostedRecordsInViewChanged(null);
			}
			else
			{
				if (null == this._postRecordsInViewChangedOperation)
				{
					this.NotifyAutoSizeInViewRecordsChanged();

					object versionObj = this.CellContainerGenerationMode != CellContainerGenerationMode.PreLoad ? this.GetValue(ScrollVersionProperty) : null;

					// We should used Input priority here but it causes a crash in the Dispatcher object w/
					// hit counts since we are possibly queueing several operations at that
					// priority The Render priority seems a good compromise for startup
					// perf and our requirements
					this._postRecordsInViewChangedOperation = this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new DispatcherOperationCallback(this.ProcessPostedRecordsInViewChanged), versionObj);
				}
			}
		}

		private void NotifyAutoSizeInViewRecordsChanged()
		{
			if (this.FieldLayoutAutoSizeRecordsInViewCount > 0)
			{
				for (int i = 0, count = this._fieldLayouts.Count; i < count; i++ )
				{
					FieldLayout fl = this._fieldLayouts[i];

					if (fl.IsInitialRecordLoaded)
						fl.AutoSizeInfo.OnRecordsInViewChanged();
				}
			}
		}
		#endregion //OnRecordsInViewChanged

		#endregion //IViewPanelInfo

		#region IEmbeddedVisualPagniatorFactory

		Infragistics.Windows.Reporting.IEmbeddedVisualPaginator IEmbeddedVisualPaginatorFactory.Create()
		{
			DataPresenterReportControl dataPresenterReportControl = new DataPresenterReportControl(this);
			return dataPresenterReportControl;
		}

		#endregion //IEmbeddedVisualPagniatorFactory	

		#endregion //Interface Implementations	

		#region Event Handlers

		bool System.Windows.IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			return this.OnReceiveWeakEvent(managerType, sender, e);
		}

		#endregion // Event Handlers
	}
}
