using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Ink;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	/// <summary>
	/// Base element class for XamDataGrid, XamDataPresenter and XamOlapGrid.
	/// </summary>
	/// <seealso cref="XamDataGrid"/>
	/// <seealso cref="XamDataCards"/>
	/// <seealso cref="XamOlapGrid"/>
	/// <seealso cref="XamOlapCards"/>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, Scrolling.IDeferredScrollHost, IViewPanelInfo, Resizing.IAutoResizeHost, System.Windows.IWeakEventListener, Reporting.IEmbeddedVisualPaginatorFactory
	{
		#region Private Members

		/// <summary>
		/// Caps the maximum resize extent of a fixed field so it cannot push the scrollable cells
		/// out of view. Non-fixed fields are left untouched.
		/// </summary>
		private void ConstrainFixedFieldMaxExtent( FrameworkElement resizableItem, Resizing.ResizeConstraints constraints, Field field, VirtualizingDataRecordCellPanel panel )
		{
			if ( false == field.IsFixed )
				return;

			bool isHorizontal = field.Owner.IsHorizontal;

			// Check if the resizing axis is perpendicular to the fixed axis
			if ( constraints.ResizeInXAxis == isHorizontal )
				return;
			
			// Check if there is no way to determine the amount to constrain by
			if ( isHorizontal ? field.Owner.IsAutoFitHeight : field.Owner.IsAutoFitWidth )
				return;

			double fieldItemExtent = isHorizontal ? resizableItem.ActualHeight : resizableItem.ActualWidth;

			// Get the current extent of the data record cell panel
			double extentOfFixedPanel = isHorizontal 
				? panel.ScrollableAreaRect.Height
				: panel.ScrollableAreaRect.Width;

			double amountForFixedMemberOffset = 0;

			RecordPresenter rp = Utilities.GetAncestorFromType(panel, typeof(RecordPresenter), true, this) as RecordPresenter;

			if ( null != rp )
			{
				// Get the extents of the panel and the record presenter
				double extentOfGrid = isHorizontal
					? panel.ActualHeight
					: panel.ActualWidth;

				double extentOfRecordPresenter = isHorizontal
					? rp.ActualHeight
					: rp.ActualWidth;

				// constrain the extentOfRecordPresenter to the extent of its parent 
				// scroll content presenter if the record was partially clipped.
				ScrollContentPresenter scp = Utilities.GetAncestorFromType(rp, typeof(ScrollContentPresenter), false, null, typeof(ScrollViewer)) as ScrollContentPresenter;

				if ( null != scp )
					extentOfRecordPresenter = Math.Min(extentOfRecordPresenter, isHorizontal ? scp.ActualHeight : scp.ActualWidth);

				// Calculate the visible offset of the top of the record presenter
				// from the top of the grid. We can only grow the controlling member
				// (i.e. height for horizontal members) by the amount of free space in 
				// the grid below the top of the record presenter
				Internal.TemplateDataRecordCache cache = field.Owner.TemplateDataRecordCache;
				double virtPanelOffsetOfRecordPresenter = cache.GetVirtPanelOffsetToRecordPresenter(true, true);

				// Set the amount for fixed member offset to be the same as the extra extent
				// we can display from the top of the visible record
				amountForFixedMemberOffset = Math.Max(extentOfRecordPresenter - (extentOfGrid + virtPanelOffsetOfRecordPresenter), 0);
			}

			// Make the max amount the larger of the total extent
			// and the current extent
			const double MIN_UNCONSTRAINED_EXTENT = 8.0;

			// The resize may grow the field by at most the free space in the fixed panel plus the
			// offset allowance, less 8 pixels kept for the scrollable area; never below the
			// current extent and never above the existing maximum. Example: item 100, panel 300,
			// offset 0 gives a cap of 392.
			constraints.MaxExtent = Math.Min(
				constraints.MaxExtent,
				Math.Max(
					fieldItemExtent,
					extentOfFixedPanel + fieldItemExtent + amountForFixedMemberOffset - MIN_UNCONSTRAINED_EXTENT));
		}

		// Ensures that any items in a new selection are always within the valid 
		// bounds of the MaxSelectedRecords or MaxSelectedCells resolved value. 
		// Items are always taken from the end of the selected collection.
		private void EnsureItemsWithinMaxSelectedItemsBounds( Selection.ISelectableItem item, SelectedItemHolder newSelection)
		{
			// Only records and cells have a maximum; any other item type leaves the selection
			// untouched.
			if ( item is Record )
			{
				FieldLayout fl = ((Record)item).FieldLayout;
				int max = fl.MaxSelectedRecordsResolved;

				if ( newSelection.Records.Count > max )
				{
					// Removes from the end backwards so indices stay valid, leaving exactly max
					// items; a count already within the limit is left alone.
					for ( int i = newSelection.Records.Count - 1; i >= max; i-- )
						newSelection.Records.RemoveAt(i);
				}
			}
			else if ( item is Cell )
			{
				FieldLayout fl = ((Cell)item).Record.FieldLayout;
				int max = fl.MaxSelectedCellsResolved;

				if ( newSelection.Cells.Count > max )
				{
					for ( int i = newSelection.Cells.Count - 1; i >= max; i-- )
						newSelection.Cells.RemoveAt(i);
				}
			}
		}

		private TextBox GetActiveCellTextBoxWithFocus()
		{
			Cell activeCell = this.ActiveCell;
			if ( activeCell == null )
				return null;
			
			CellValuePresenter cvp = activeCell.AssociatedCellValuePresenterInternal;
			if ( cvp != null && cvp.IsKeyboardFocusWithin )
			{
				DependencyObject focusedElement = FocusManager.GetFocusedElement( FocusManager.GetFocusScope(this) ) as DependencyObject;
				if ( focusedElement != null )
				{
					if ( focusedElement is TextBox )
						return focusedElement as TextBox;
					else
						return Utilities.GetAncestorFromType(focusedElement, typeof(TextBox), true, cvp) as TextBox;
				}
			}

			return null;
		}

		internal IList<FieldLayoutItemBase> GetAllResizableFieldItems( VirtualizingDataRecordCellPanel panel, Field field, bool isLabel, bool resizeInXAxis, bool autoSize )
		{
			FieldGridBagLayoutManager lm = panel.GetResizeLayoutManager();

			return GetAllResizableFieldItems( lm, field, isLabel, resizeInXAxis, autoSize );
		}

		internal IList<FieldLayoutItemBase> GetAllResizableFieldItems(FieldGridBagLayoutManager lm, Field field, bool isLabel, bool resizeInXAxis, bool autoSize)
		{
			List<FieldLayoutItemBase> items = new List<FieldLayoutItemBase>();


			// A resize (not auto-size) only groups the selected fields; it returns null when the
			// field is unselected, the selection is in another field layout, or only one field is
			// selected.
			bool autoSizeSelection = !autoSize;

			bool hasSelectedFieldsInPanel = SelectedItems.HasFields && (SelectedItems.Fields[0].Owner == field.Owner);
			bool isFieldInSelection = field.IsSelected;
			
			if ( autoSizeSelection )
			{
				if ( !isFieldInSelection 
					|| !hasSelectedFieldsInPanel 
					|| SelectedItems.Fields.Count == 1 )
					return null;
			}

			FieldLayoutItemBase baseFieldLayoutItem = lm.GetLayoutItem( field, isLabel );

			if ( null == baseFieldLayoutItem )
				return null;

			items.Add( baseFieldLayoutItem );

			// The start row for this specific field label
			Infragistics.Controls.Layouts.Primitives.IGridBagConstraint baseCon = ((Infragistics.Controls.Layouts.Primitives.LayoutManagerBase)lm).LayoutItems.GetConstraint(baseFieldLayoutItem) as Infragistics.Controls.Layouts.Primitives.IGridBagConstraint;
                        
			// The edge index (start plus span) is used to group items that end on the same column
			// or row as the resized item.
			int baseTargetRow = resizeInXAxis
				? baseCon.Column + baseCon.ColumnSpan
				: baseCon.Row + baseCon.RowSpan;

			LayoutItemSize baseSyncInfo = resizeInXAxis
				? LayoutItemSize.Width
				: LayoutItemSize.Height;

			// When sizes are synchronized across all fields, selected label and cell items are
			// linked even if their edges differ.
			bool linkALLFields = FieldLayoutItemBase.ShouldSynchronize( baseSyncInfo, field );

			// Iterate through all of the fields, find the corresponding field items for each field
			// and determine if that field item meets the criteria to be resized together with the 
			// specified field.
			foreach ( Field groupField in field.Owner.Fields )
			{
				// Only fields in the layout that may be resized take part
				if ( false == groupField.IsInLayout || false == groupField.AllowResizeResolved )
				{
					continue;
				}

				if ( autoSize && groupField.AutoSizeOptionsResolved == FieldAutoSizeOptions.None )
				{
					continue;
				}

				// If the resize was started on a selected field then only the other
				// selected fields are included
				if ( isFieldInSelection && hasSelectedFieldsInPanel && false == groupField.IsSelected )
				{
					continue;
				}

				// Get the field item for this specific field
				for ( int i = 0; i < 2; i++ )
				{
					bool isLabelItem = i == 0;

					FieldLayoutItemBase fieldLayoutItem = lm.GetLayoutItem( groupField, isLabelItem );

					if ( null == fieldLayoutItem )
						continue;

					if ( autoSizeSelection )
					{
						// If the field layout item is equal to the specified field layout item
						// don't add it
						if ( object.ReferenceEquals(fieldLayoutItem, baseFieldLayoutItem) )
							continue;

						// Only add those items with the same isLabel setting
						if (isLabel != isLabelItem)
							continue;
					}
					else
					{
						// If the group field layout item is not the one that initiated the resize
						// and the group field layout item is not the label when the baseFieldLayoutItem
						// is the label (or vice versa) . . .
						if ( false == object.ReferenceEquals(fieldLayoutItem, baseFieldLayoutItem) )
						{
							Infragistics.Controls.Layouts.Primitives.IGridBagConstraint groupCon = ((Infragistics.Controls.Layouts.Primitives.LayoutManagerBase)lm).LayoutItems.GetConstraint(fieldLayoutItem) as Infragistics.Controls.Layouts.Primitives.IGridBagConstraint;
							
							int groupTargetRow = resizeInXAxis
								? groupCon.Column + groupCon.ColumnSpan
								: groupCon.Row + groupCon.RowSpan;

							// Selected items that differ in kind from the base and end on another
							// edge are skipped unless all fields are synchronized; unselected
							// items must share the base edge.
							if ( isFieldInSelection && groupField.IsSelected )
							{
								if ( ( linkALLFields == false ) && 
									( isLabel != isLabelItem ) &&
									( groupTargetRow != baseTargetRow ) )
									continue;
							}
							else if ( groupTargetRow != baseTargetRow )
							{
								continue;
							}
						}
					}

					items.Add( fieldLayoutItem );
				}
			}

			// The base item is always first in the returned list.
			return items;
		}

		private Selection.ISelectableElement GetCompatibleSelectableElement( Selection.ISelectableItem item, DependencyObject element )
		{
			if ( element is Selection.ISelectableElement )
			{
				Selection.ISelectableItem destElementItem = ((Selection.ISelectableElement)element).SelectableItem;

				// An unselectable target blocks record selection outright, but for fields and
				// cells the walk continues up the tree.
				if ( false == ((Selection.ISelectionHost)this).IsItemSelectableWithCurrentSelection(destElementItem) )
				{
					// Without the ability to select the item, we shouldn't consider this a valid element
					if (item is Record)
						return null;
				}
				else
				{
					if ( item is Record )
					{
						if ( destElementItem is Record )
							return element as Selection.ISelectableElement;
					}
					else if ( item is Field )
					{
						if ( destElementItem is Field )
							return element as Selection.ISelectableElement;
					}
					else if ( item is Cell )
					{
						if ( destElementItem is Cell )
							return element as Selection.ISelectableElement;
					}
				}
			}

			// The walk up the element tree stops at this control or at the root, returning null.
			if ( element == this )
				return null;

			DependencyObject parentElement = Utilities.GetParent(element);

			if ( null == parentElement )
				return null;
			
			return this.GetCompatibleSelectableElement( item, parentElement );
		}

		private RecordPresenter GetCompatibleRecordPresenter( Selection.ISelectableItem item, DependencyObject element )
		{
			// Field is an ISelectableItem but not an ISelectableElement so
			// there is no compatible record presenter
			if ( item is Field )
				return null;

			RecordPresenter rp = element as RecordPresenter;

			if ( null == rp )
				rp = Utilities.GetAncestorFromType(element as Visual, typeof(RecordPresenter), true, this) as RecordPresenter;

			// Only a presenter whose record is a sibling of the item's record is compatible, so
			// drag selection stays within one record collection.
			if ( null != rp && null != rp.Record )
			{
				if ( item is Record )
				{
					if ( rp.Record.IsSiblingOf(item as Record) )
						return rp;
				}
				else if ( item is Cell )
				{
					if ( rp.Record.IsSiblingOf((item as Cell).Record) )
						return rp;
				}
			}

			return null;
		}

		private System.Windows.Style GetDefaultStyle(Type type)
		{
			return null;
		}

		private SelectedFieldCollection GetFieldsForSelection( bool select, RangeSelectionEvaluator evaluator )
		{
			SelectedFieldCollection selectedFields = new SelectedFieldCollection(this);

			if ( evaluator.IsRangeOfCells )
			{
				// A range of cells selects every field of the pivot field's layout.
				selectedFields.InternalAddRange( evaluator.PivotField.Owner.Fields );
			}
			else
			{
				// We always deselect the EOR but we only select it if we were generally selecting and EOR is currently not selected.
				bool checkIsSelected = evaluator.IsRangeOfFields && false == select;

				foreach ( Field field in evaluator.PivotField.Owner.Fields )
				{
					if ( evaluator.IsFieldInRange(field, checkIsSelected, false) )
					{
						// If we are creating a selection of fields because of a range of fields then we should only select
						// the field if its selectable.
						if ( evaluator.IsRangeOfCells || ((Selection.ISelectableItem)field).IsSelectable )
							selectedFields.InternalAdd( field );
					}
				}
			}

			return selectedFields;
		}

		private static FieldLayout GetFieldLayoutForSelectableItem( Selection.ISelectableItem item )
		{
			if ( item is Record )
				return ((Record)item).FieldLayout;

			if ( item is Cell )
				return ((Cell)item).Record.FieldLayout;

			if ( item is Field )
				return ((Field)item).Owner;

			return null;
		}

		private void GetGroupByAndDataAreaRows(ref int groupByAreaRow, ref int dataAreaRow)
		{
			// Depending on the GroupByAreaLocation, the position of the
			// GroupByArea changes. 
			if (this.GroupByAreaLocation == GroupByAreaLocation.BelowDataArea)
			{
				// With the group-by area below, the data area takes row 0 and the group-by area
				// row 1.
				groupByAreaRow = 1;
				dataAreaRow = 0;
			}
			else
			{
				// Default is to use the original layout
				groupByAreaRow = 0;
				dataAreaRow = 1;
			}
		}

		private Cell GetNavigationTargetCell(Cell currentCell, PanelNavigationDirection navigationDirection, Selection.ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle)
		{
			if ( null == currentCell )
				throw new ArgumentNullException("currentCell");

			if ( null == selectionHost )
				throw new ArgumentNullException("selectionHost");

			Selection.SelectionStrategyBase selectionStrategy = selectionHost.GetSelectionStrategyForItem(currentCell);

			if ( null == selectionStrategy )
				throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_4") );

			FieldLayoutTemplateGenerator flg = currentCell.Record.FieldLayout.StyleGenerator;
			
			Cell targetCell = flg.GridFieldMap.GetNavigationTargetCell( currentCell, navigationDirection, this.CurrentPanel as IViewPanel, selectionHost, shiftKeyDown, ctlKeyDown, siblingNavigationStyle );

			// The grid map's candidate is returned only if the selection strategy allows
			// navigating to it with the current modifier keys.
			if ( targetCell != null && selectionStrategy.CanItemBeNavigatedTo( targetCell, shiftKeyDown, ctlKeyDown ) )
				return targetCell;

			return null;
		}

		private Cell GetNearestCompatibleCell( Selection.ISelectableItem item, Point pt )
		{
			if ( this._pivotCell == null )
				return null;

			if ( !( item is Cell ) )
				return null;

			Record nearestRecord;
			Field nearestField;

			GetNearestCompatibleField( item, pt, this._pivotCell.Field, this._pivotCell.Record as Record, true, null, out nearestRecord, out nearestField );

			// Only data records yield a cell; header records are excluded even though they pass
			// the data record check.
			if ( !( nearestRecord is DataRecord ) || nearestField == null )
				return null;

			if ( nearestRecord is HeaderRecord )
				return null;

			return ( (DataRecord)nearestRecord ).Cells[nearestField];
		}

		private Field GetNearestCompatibleField( Selection.ISelectableItem item, Point pt, RecordPresenter rp )
		{
			if ( this._pivotField == null )
				return null;

			if ( !( item is Field ) )
				return null;

			Record nearestRecord;
			Field nearestField;

			Record defaultRecord = null;

			// Label panels are searched first, then cell panels as a fallback.
			if ( GetNearestCompatibleField( item, pt, this._pivotField, defaultRecord, false, rp, out nearestRecord, out nearestField ) || 
				GetNearestCompatibleField( item, pt, this._pivotField, defaultRecord, true, rp, out nearestRecord, out nearestField ) )
			{
				return nearestField;
			}

			return null;
		}
		
		private bool GetNearestCompatibleField(
			Selection.ISelectableItem item, 
			Point pt, 
			Field pivotField, 
			Record pivotRecord, 
			bool cells,
			RecordPresenter rp,
			out Record nearestRecord, 
			out Field nearestField )
		{
			nearestField = null;
			nearestRecord = null;

			if ( pivotField == null )
				return false;

			// Look to the record presenter first because we may be pivoted to a field
			// that is in a fixed position
			DataRecordPresenter drp = rp as DataRecordPresenter ?? GetNearestCompatibleRecordPresenter(item, pt) as DataRecordPresenter;

			VirtualizingDataRecordCellPanel panel = GridUtilities.GetCellPanel( drp, !cells );

			if ( panel == null )
				return false;

			Rect targetRect = panel.GetInViewRect();

			if ( targetRect.IsEmpty )
				return false;

			Point ptContents = this.TransformToDescendant( panel ).Transform( pt );

			// make sure the point is within the target rect
			if ( ptContents.X < targetRect.X )
				ptContents.X = targetRect.X;
			else if ( ptContents.X >= targetRect.Right )
				ptContents.X = targetRect.Right - 1;

			if ( ptContents.Y < targetRect.Y )
				ptContents.Y = targetRect.Y;
			else if ( ptContents.Y >= targetRect.Bottom )
				ptContents.Y = targetRect.Bottom - 1;

			nearestField = panel.GetNearestCompatibleField( item, ptContents, pivotField, pivotRecord );

			if ( nearestField != null )
				nearestRecord = drp.Record;

			return nearestField != null;
		}

		private RecordPresenter GetNearestCompatibleRecordPresenter( Selection.ISelectableItem item, Point pt )
		{
			RecordPresenter matchingRP = null;
			Record pivotRecord = this._pivotRecord;

			if ( item is Cell )
			{
				if ( this._pivotCell != null )
					pivotRecord = this._pivotCell.Record;
			}
			else if ( item is Field )
			{
				if ( _pivotField != null )
				{
					if ( _pivotField.Owner != null )
						matchingRP = Utilities.GetAncestorFromType( _pivotField.Owner.LastSelectableItemLabel, typeof( RecordPresenter ), true, this ) as RecordPresenter;

					if ( matchingRP != null )
					{
						pivotRecord = matchingRP.Record;
						// A header record is replaced by the record it is attached to, so field
						// drags resolve to that record's presenter.
						if ( pivotRecord is HeaderRecord )
							pivotRecord = ( (HeaderRecord)pivotRecord ).AttachedToRecord;
					}
				}

			}

			if ( item is Field )
			{
				if (pivotRecord != null)
					return pivotRecord.AssociatedRecordPresenter;
				return null;
			}

			if ( pivotRecord == null )
				return null;

			ViewBase cv = CurrentViewInternal;

			if ( !cv.HasLogicalOrientation )
				return null;

			double nearestDistance = double.NaN;
			RecordPresenter nearestMatch = null;


			// Iterate thru each visible record
			List<RecordPresenter> visibleRecords = this.GetRecordPresentersInView(true, true);

			foreach ( RecordPresenter vr in visibleRecords )
			{
				Record r = vr.Record;

				if ( r != null && r.FieldLayout == pivotRecord.FieldLayout && r.ParentCollection == pivotRecord.ParentCollection )
				{
					matchingRP = vr;

					Point ptUpperLeft = matchingRP.TranslatePoint( new Point( 0, 0 ), this );
					Point ptLowerRight = matchingRP.TranslatePoint( new Point( matchingRP.ActualWidth, matchingRP.ActualHeight ), this );

					double distance;

					if ( cv.LogicalOrientation == Orientation.Vertical )
					{
						// A point inside a presenter along the scroll orientation returns it at
						// once; otherwise the presenter with the smallest distance along that axis
						// wins.
						if ( pt.Y >= ptUpperLeft.Y && pt.Y <= ptLowerRight.Y )
							return matchingRP;

						if ( pt.Y < ptUpperLeft.Y )
							distance = ptUpperLeft.Y - pt.Y;
						else
							distance = pt.Y - ptLowerRight.Y;
					}
					else
					{
						if ( pt.X >= ptUpperLeft.X && pt.X <= ptLowerRight.X )
							return matchingRP;

						if ( pt.X < ptUpperLeft.X )
							distance = ptUpperLeft.X - pt.X;
						else
							distance = pt.X - ptLowerRight.X;
					}

					// NaN marks no candidate yet, so the first match is always taken.
					if ( double.IsNaN( nearestDistance ) || distance < nearestDistance )
					{
						nearestDistance = distance;
						nearestMatch = matchingRP;
					}
				}
			}

			return nearestMatch;
		}

		private static Record GetRecord( ExecuteCommandInfo commandInfo )
		{
			Record rec = commandInfo.Parameter as Record;

			// Only an absent parameter falls back to the record presenter around the command
			// source; a non-record parameter yields null.
			if ( null == rec && null == commandInfo.Parameter )
			{
				DependencyObject source = commandInfo.OriginalSource as DependencyObject;

				if ( null != source )
				{
					RecordPresenter rp = source as RecordPresenter ?? Utilities.GetAncestorFromType( source, typeof(RecordPresenter), true ) as RecordPresenter;

					if ( null != rp )
						rec = rp.Record;
				}
			}

			return rec;
		}

		// The range selection is applied in parts:
		// 1) select items (in the inclusive range, i.e. the records sibling to the EOR) *if* we were selecting
		// 2) select the pivot record *if* we were selecting or the range is of cells
		private SelectedRecordCollection GetRecordsForSelection( bool select, RangeSelectionEvaluator evaluator )
		{
			SelectedRecordCollection selectedRecords = new SelectedRecordCollection(this);

			Record pivotRecord = evaluator.PivotRecord;
			Record endOfRangeRecord = evaluator.EndOfRangeRecord;
			long endOfRangeRecordPosition = endOfRangeRecord.OverallSelectionPosition;
			long pivotRecordPosition = pivotRecord.OverallSelectionPosition;

			FieldLayout fl = pivotRecord.FieldLayout;
			int nestingDepth = pivotRecord.NestingDepth;

			// find all records in the pivot record pane based on the EOR
			//
			long start = endOfRangeRecordPosition;
			long stop = pivotRecordPosition;

			if ( start != stop )
			{
				// Only select items after the EOR if we're selecting.
				if ( select )
				{
					// The enumerator direction depends on whether the end-of-range lies after the
					// pivot in overall selection position.
					RecordSelectionEnumerator enumerator = new RecordSelectionEnumerator( endOfRangeRecord, pivotRecord, (endOfRangeRecordPosition > pivotRecordPosition) );
					while ( enumerator.MoveNext() )
					{
						Record record = enumerator.Current as Record;
						// Only records with the pivot's field layout and nesting depth, selectable
						// and visible, are added.
						if ( null != record
							&& record.FieldLayout == fl && record.NestingDepth == nestingDepth
							&& ((Selection.ISelectableItem)record).IsSelectable && record.VisibilityResolved == Visibility.Visible )
							selectedRecords.InternalAdd( record );
					}
				}
			}

			// Select the pivot record only if we're selecting which is generally
			// true, except for when we're deselecting but this is a range of cells
			// since we want to make sure the state is cells (i.e. in case the pivot was cells)
			if ( select || evaluator.IsRangeOfCells )
			{
				// Double-check that the pivot record is selectable
				if ( pivotRecord.IsSelectable )
					selectedRecords.InternalInsert( 0, pivotRecord );
			}

			return selectedRecords;
		}
        
		private void InitializeRecordManagerDataSource()
		{
			// Nothing is done until the content site grid exists, unless the data source was
			// already initialized.
			if (null == this._contentSiteGrid && _isRecordManagerDataSourceInitialized == false)
			{
				return;
			}

			this.VerifyRecordManagerDataSource();
			this.InitializeItemsPanel();
		}


		private ItemsPanelTemplate InitializeRecordListControlPanel( RecordListControl rlc, System.Type panelType)
		{
			#region Create the ItemsPanelTemplate for the RecordListControl

			ItemsPanelTemplate template = new ItemsPanelTemplate();

			FrameworkElementFactory virtualizingDataRecordCellPanelFactory = new FrameworkElementFactory( panelType );

			// Set the panel as the template for the ItemsPanel 
			// property of the record list control
			template.VisualTree = virtualizingDataRecordCellPanelFactory;

			// Set the binding for the DataPresenter property
			virtualizingDataRecordCellPanelFactory.SetBinding( DataPresenterProperty, Utilities.CreateBindingObject( "", BindingMode.OneTime, this ) );

			// Hook the CurrentView property of the itemspanel to the CurrentView of this instance.
			virtualizingDataRecordCellPanelFactory.SetBinding( CurrentViewProperty, Utilities.CreateBindingObject( "", System.Windows.Data.BindingMode.OneTime, this.CurrentViewInternal ) );

			// Set up the grid row so the group by area, if visible, appears on top
			Grid.SetRow( rlc, 1 );

			Style rlcStyle = this.GetRecordListControlStyle(this.DefaultFieldLayout);
			if (rlcStyle != null)
				rlc.Style = rlcStyle;

			#endregion //Create the ItemsPanelTemplate for the RecordListControl


			// Access the count of the viewable records so they get verified
			if ( null != this.ViewableRecords )
			{
				// Reading the count forces the viewable records to be verified; the value is
				// unused.
				int i = this.RecordManager.ViewableRecords.Count;
			}


			// An export control gets no items source binding.
			if ( false == this.IsExportControl )
			{
				// Need to verify that the internal record manager is hooked up
				this.VerifyInternalRecords();

				// Internal records are passed to the RecordListControl so it is always up to date.
				rlc.SetBinding(ItemsControl.ItemsSourceProperty, Utilities.CreateBindingObject(InternalRecordsProperty, BindingMode.OneWay, this));
			}

			// Put the control in the record list host
			this.ReplaceDataAreaContent( rlc );

			return template;
		}

		private void InitializeSpacingOnResizeController()
		{
			if (_resizeController == null)
				return;

			ViewBase cv = this.CurrentViewInternal;

			if (cv == null)
				return;

			this._resizeController.InterItemSpacingX = cv.InterRecordSpacingX;
			this._resizeController.InterItemSpacingY = cv.InterRecordSpacingY;
		}

		#endregion // Private Members

		#region Event Handling

		private void ApplyAsyncCommand( AsyncPageCommand apc )
		{
			// Only the latest queued page command is applied; a stale one is ignored, and nothing
			// happens while unloaded or hidden.
			if ( apc != this._asyncCommand )
				return;

			this._asyncCommand = null;

			if ( false == this.IsLoaded || false == this.IsVisible )
				return;

			RoutedCommand command = apc.Command;

			this.SelectFirstOrLastDisplayedRecord( 
				command == DataPresenterCommands.RecordPageAbove || command == DataPresenterCommands.RecordPageLeft,
				false, false );
		}

		/// <summary>
		/// Called when the RecordManager's OnChildRecordsDisplayOrderChanged method is called.
		/// </summary>
		internal void OnChildRecordsDisplayOrderChanged()
		{
			// ScrollCountRecalcVersion is used to invalidate the cached scroll counts, so it needs to be incremented here.
			this.BumpScrollCountRecalcVersion();
			this.UpdateScrollBarVisibility();
		}

		private void OnCurrentViewStateChanged( object sender, Events.ViewStateChangedEventArgs e)
		{
			// ScrollCountRecalcVersion is used to invalidate the cached scroll counts, so it needs to be incremented
			// when the field layouts are invalidated.
			switch ( e.Action )
			{
				case ViewStateChangedAction.InvalidateArrange:
					this.InvalidateArrange();
					break;

				case ViewStateChangedAction.InvalidateFieldLayouts:
					this.BumpScrollCountRecalcVersion();
					this.OnFormatSettingsInvalidated();

					this.InitializeSpacingOnResizeController();
					break;

				case ViewStateChangedAction.InvalidateMeasure:
					this.InvalidateMeasure();

					this.InitializeSpacingOnResizeController();
					break;

				case ViewStateChangedAction.InvalidateRender:
				{
					this.InvalidateVisual();

					this.InitializeSpacingOnResizeController();
				}
					break;
			}

			this.UpdateScrollBarVisibility();
		}

		private void OnInvalidateGeneratedStyles()
		{
			if ( this._invalidateGeneratedStylesPending )
			{
				this.InvalidateGeneratedStyles( true, false );
				this._invalidateGeneratedStylesPending = false;
			}
		}

		private void OnLayoutUpdated()
		{
			Queue<RecordPresenter> pendingNestedInit = _recordsPendingNestedContentInitialization;
			if (pendingNestedInit != null)
			{
				// A new collection will be created when another initialization is pending
				this._recordsPendingNestedContentInitialization = null;

				while (pendingNestedInit.Count > 0)
				{
					RecordPresenter recordPresenter = pendingNestedInit.Dequeue();
					if (recordPresenter.IsVisible)
						recordPresenter.InitializeNestedDataContent();
				}

				// Reduce deactivated containers when necessary. This is based on the last scroll
				// dimension to see if the extent size changed.
				Infragistics.Windows.Virtualization.RecyclingItemsPanel panel = this.CurrentPanel as Infragistics.Windows.Virtualization.RecyclingItemsPanel;
				if (panel != null)
				{
					bool removeAllDeactivatedContainers = false;

					switch (this.RecordContainerRetentionMode)
					{
						case RecordContainerRetentionMode.RetainDeactivatedContainersUntilResize:
						{
							ViewBase currentView = this.CurrentViewInternal;
							if ( false == currentView.HasLogicalOrientation )
								break;

							double newScrollDimension = currentView.LogicalOrientation == Orientation.Vertical ? this.ActualHeight : this.ActualWidth;
							// Under retain-until-resize, deactivated containers are discarded only
							// when the scrolling dimension shrinks.
							if (newScrollDimension < _lastScrollDimensionExtent)
								removeAllDeactivatedContainers = true;

							_lastScrollDimensionExtent = newScrollDimension;
							break;
						}

						// Unknown retention modes behave like discard.
						default:
						case RecordContainerRetentionMode.DiscardDeactivatedContainers:
							removeAllDeactivatedContainers = true;
							break;

						case RecordContainerRetentionMode.RetainDeactivatedContainers:
							break;
					}

					if (removeAllDeactivatedContainers)
						panel.RemoveAllDeactivatedContainers();
				}
			}


			this.ProcessPendingAutoSizeOperations();
		}

		private void OnUnloaded( object sender, RoutedEventArgs e )
		{
			// Attach to the Loaded event when the parent Page is unloaded. 
			// When that Page is loaded again, we need to hook up this grid's
			// Loaded event again to support animated page transitions,
			// in which the Page is unloaded, then reloaded. 
			Page page = Utilities.GetAncestorFromType(this, typeof(Page), true) as Page;
			if (null != page && false == page.IsLoaded)
			{
				// Swapping back to the Loaded handler lets a page that is unloaded and reloaded
				// hook this grid up again.
				this.Unloaded -= new RoutedEventHandler(OnUnloaded);
				this.Loaded += new RoutedEventHandler(OnLoaded);
			}


			// A running scrolling timer is finished now so IsScrolling does not stay true after
			// unload.
			if ( null != this._isScrollingTimer && this._isScrollingTimer.IsEnabled )
				this.ProcessIsScrollingTimerTick();
		}

		private void OnLoaded( object sender, RoutedEventArgs e )
		{
			// Loaded and Unloaded alternate so only one of the two handlers is attached at a time.
			this.Loaded -= new RoutedEventHandler(OnLoaded);
			this.Unloaded += new RoutedEventHandler(OnUnloaded);

			this.RefreshFieldLayout();
		}

		private object OnPerformFieldAutoSize( object parameter )
		{
			this.ProcessPendingAutoSizeOperations();

			return null;
		}

		private void OnProcessSortCriteria(FieldLayout fieldLayout)
		{
			// When the grid is a standalone export control it does
			// not have a record list control and we want to continue
			// and sort the records. If we have no record manager we cannot sort.
			if ((this._currentRecordListControl == null && (!this.IsExportControl || this.IsReportControl)) || this._recordManager == null)
				return;

			int iNewVersion = 0;

			if (this.DefaultFieldLayout != null && this.DefaultFieldLayout.HasSortedFields)
				iNewVersion = this.DefaultFieldLayout.SortedFields.GroupbyVersion;

			BumpOverallSortVersion();

			// A changed group-by version resets the scroll position to the first record before the
			// sort is verified.
			if (iNewVersion != this._groupbyVersion)
			{
				this._groupbyVersion = iNewVersion;

				// We need to reset the scroll position back to the
				// first record since we will likely have different data now.
				((IViewPanelInfo)this).OverallScrollPosition = 0;

				this._recordManager.VerifySort();
				return;
            }

			this._recordManager.VerifySort();
		}

		private static void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			// When the request comes with an empty target rect we bring the element 
			// that was last clicked into view ourselves and mark the event handled so
			// that ancestors do not scroll unexpectedly.
			if (e.OriginalSource == sender)
			{
				DataPresenterBase dp = sender as DataPresenterBase;

				if (e.TargetRect.IsEmpty)
				{
					if (dp._previewMouseDownArgs != null)
					{
						Point ptHit = dp._previewMouseDownArgs.GetPosition(dp);

						dp._previewMouseDownArgs = null;
						
						DependencyObject element = dp.InputHitTest(ptHit) as DependencyObject;

						if (element != null)
						{
							// Content elements are not visuals, so the logical tree is climbed to
							// reach one.
							while (element is ContentElement)
								element = LogicalTreeHelper.GetParent(element);

							DependencyObject firstFocusableElement = null;

							while (element != null)
							{
								// Special case cell value presenters, label presenters, cell presenters
								// record cell areas, record presenters, group by areas and dp since we
								// want to bring the whole thing into view NOT the child object that
								// was clicked on
								if (element is CellValuePresenter ||
									element is LabelPresenter ||
									element is CellPresenterBase ||
									element is RecordCellAreaBase ||
									element is RecordPresenter ||
									element is GroupByAreaBase ||
									element == dp)
									break;

								if (firstFocusableElement == null)
								{
									IInputElement inputElement = element as IInputElement;

									if (inputElement != null && inputElement.Focusable)
										firstFocusableElement = element;
								}

								element = Utilities.GetParent(element, false);
							}

							// With no special container found, the first focusable element met on
							// the way is used.
							if (element == null)
								element = firstFocusableElement;

							UIElement uie = element as UIElement;

							if (uie != null && uie != dp)
							{
								GeneralTransform transform = uie.TransformToAncestor(dp);

								if (transform != null)
								{
									Rect rect = transform.TransformBounds(new Rect(uie.RenderSize));

									// The rectangle is clipped to this control's bounds; an empty
									// result brings nothing into view.
									rect.Intersect(new Rect(dp.RenderSize));

									if (!rect.IsEmpty)
										dp.BringIntoView(rect);
								}
							}
						}

						// The event is handled whenever a preceding mouse down was recorded, even
						// if nothing was brought into view.
						e.Handled = true;
					}
				}
			}
		}

		private static void OnScrollViewerScrollChanged(object sender, RoutedEventArgs e)
		{
			// Since the scroll viewers belong to the RecordPresenters, we need to handle scroll
			// changes from within the DataPresenter so we can bump the version.
			DataPresenterBase dataPresenter = sender as DataPresenterBase;
			if (dataPresenter != null)
				dataPresenter.ScrollVersion++;
		}

		#endregion Event Handling

		#region Private Methods

		#region OnIsScrollingTimerTick

		private void OnIsScrollingTimerTick( object sender, EventArgs e )
		{
			this.ProcessIsScrollingTimerTick();
		}

		private void ProcessIsScrollingTimerTick()
		{
			this._isScrollingTimer.Stop();
			this.SetValue( IsScrollingPropertyKey, KnownBoxes.FalseBox );
		}

		#endregion // OnIsScrollingTimerTick

		private void ProcessPendingAutoSizeOperations()
		{
			// if we have no pending operations then just return
			if ( false == GridUtilities.HasItems( _fieldLayoutsAutoSizePending ) )
				return;

			// we don't want to handle this multiple times (i.e. when recursively called via autofit and due to
			// nested field belonging to the autosized data)
			if ( true == _processingFieldAutoSize )
				return;

			// we don't want to re-enter here
			_processingFieldAutoSize = true;

			try
			{
				// when processing deferred autofit operations we need to find all of the records and their
				// descendants that are associated with the pending field layouts so we'll have an easy way to 
				// retrieve the record rather than having to iterate through the records in view.
				AutoSizeFieldLayoutInfo.WalkAllRecordItems( _fieldLayoutsAutoSizePending );

				// then we need to transfer any associated records as appropriate (i.e. move any cached records
				// that are associated with records that are still valid. 
				AutoSizeFieldLayoutInfo.TransferViewableRecords( _fieldLayoutsAutoSizePending );

				// verify the list of items so that we will get the proper rows associated with the proper scroll positions
				int scrollcount = this.ViewableRecords.ScrollCount;

				// first we need to abort any pending operations since we may have been invalidated
				if ( null != _pendingFieldAutoSize && _pendingFieldAutoSize.Status == System.Windows.Threading.DispatcherOperationStatus.Pending )
					_pendingFieldAutoSize.Abort();

				// cache off this reference now so we can make sure we're in a valid state when processing the operations
				List<FieldLayout> fieldLayoutsPending = _fieldLayoutsAutoSizePending;

				// clear it out now so we can determine if we're in a dirty or invalid state when reentering here
				_fieldLayoutsAutoSizePending = null;

				// the execute will create a new deferred operation if its invalidated as it needs to start over
				// from the very first strategy/record, it will also aggregate the width/height of all autosized
				// fields encountered while processing so we only apply the largest extent to the final template
				RecordsInViewHelper helper = new RecordsInViewHelper(this);
				AutoSizeFieldLayoutInfo.ProcessPendingOperations( fieldLayoutsPending, helper );
			}
			finally
			{
				_processingFieldAutoSize = false;
				// Reset in finally so a failed pass does not leave auto-sizing blocked.
				_pendingFieldAutoSize = null;
			}

			// determine if we need to setup the operation to get the next subset
			this.SetupAsyncAutoSize();
		}

		#endregion Private Methods
	}

	#endregion // DataPresenterBase Class
}
