/*
 * Turns each routed command aimed at the data presenter into the matching action, and reports
 * whether the command was handled. The actions cover records, cells, selection, filters, fixed
 * fields and records, undo and clipboard, and cards. A command first has to pass the minimum-state
 * check. When events are on, it then passes the cancellable executing event. The keyboard
 * modifiers are read once, and a long if/else chain picks the first branch whose command matches
 * by reference; that branch sets the result. Some branches call ExecuteCommandImpl again with
 * events off. The branches share the record manager, the deferred page command, the pivot cell and
 * snaking flag, and the record being discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase class

	/// <summary>
	/// Abstract base class for the data presenter controls.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, Infragistics.Windows.Resizing.IResizeHost, ISelectionHost, ICommandHost, Infragistics.Windows.Scrolling.IDeferredScrollHost, IViewPanelInfo, Infragistics.Windows.Resizing.IAutoResizeHost, System.Windows.IWeakEventListener, Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
	{
		#region Command Helper Methods

		/// <summary>
		/// Needs a non-null RoutedCommand in commandInfo, or it throws ArgumentNullException.
		/// Returns true when the command was handled. A false result lets the key or command keep
		/// routing, so callers rely on false meaning "not handled" rather than "failed". A command
		/// that matches no branch leaves the result false and raises no executed event.
		/// </summary>
		private bool ExecuteCommandImpl( Commands.ExecuteCommandInfo commandInfo, bool raiseEvents )
		{
			RoutedCommand command	= commandInfo.RoutedCommand;
			object	 parameter		= commandInfo.Parameter;

			if ( command == null )
				throw new ArgumentNullException( "command" );

			// Commands whose minimum state is missing are rejected before any event is raised.
			if ( Commands<DataPresenterBase>.IsMinimumStatePresentForCommand( this, command ) == false )
				return false;

			// first raise the event...
			//
			if ( raiseEvents )
			{
				Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs executingArgs = new Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs( command, parameter );

				// When a handler cancels the executing event, the method stops there. It returns
				// true unless the handler set ContinueKeyRouting, in which case it returns false
				// so the key passes on to other handlers.
				if ( RaiseExecutingCommand( executingArgs ) == false )
					return executingArgs.ContinueKeyRouting == false;
			}

			// This is null when CurrentPanel does not implement IViewPanel; the record-move, page
			// and cell-move branches check for that before using it.
			IViewPanel panel = this.CurrentPanel as IViewPanel;

			// Modifier state is captured once here, so later branches that clear shiftPressed only
			// change their own local copy.
			bool shiftPressed = ( Keyboard.Modifiers & ModifierKeys.Shift ) != 0;

			bool ctrlPressed = ( Keyboard.Modifiers & ModifierKeys.Control ) != 0;

			// This tells a real Tab keystroke apart from the by-tab commands run some other way,
			// and it decides the cell-move result when no target cell exists.
			bool tabPressed = Keyboard.IsKeyDown( Key.Tab );

			bool ret = false;
			#region Record Commands
			if (command == DataPresenterCommands.ClearAllSelected)
			{
				ret = this.ClearAllSelected();
			}
			else if (command == DataPresenterCommands.DeleteSelectedDataRecords)
			{
				// Selected records are deleted through DeleteSelectedRecords with true as its
				// argument, and its result becomes the command result.
				ret = this.DeleteSelectedRecords( true );
			}
			else if (command == DataPresenterCommands.CollapseRecord ||
				command == DataPresenterCommands.ExpandRecord)
			{
				// Expand and collapse act only on the active record; with no active record the
				// result stays false.
				Record record = this.ActiveRecord;

				if ( null != record )
					ret = record.ExpandCollapse( command == DataPresenterCommands.ExpandRecord, true );
			}
			else if (command == DataPresenterCommands.StartEditMode)
			{
				// Edit mode can only start when the active cell has a realized CellValuePresenter;
				// a cell without one yields false.
				Cell cell = this.ActiveCell;
				if (null != cell)
				{
					CellValuePresenter cvp = cell.AssociatedCellValuePresenter;

					if (null != cvp)
						ret = cvp.StartEditMode();
				}
			}
			else if (command == DataPresenterCommands.EndEditModeAndAcceptChanges ||
				command == DataPresenterCommands.EndEditModeAndDiscardChanges ||
				command == DataPresenterCommands.EndEditModeAndCommitRecord)
			{
				// The result is true whenever there is an active cell, even when the cell stays in
				// edit mode because its value was rejected.
				Cell cell = this.ActiveCell;

				if (null != cell)
				{
					// Accept and commit both end edit mode keeping the edited value; only the
					// discard command passes false.
					if ( command == DataPresenterCommands.EndEditModeAndAcceptChanges ||
						command == DataPresenterCommands.EndEditModeAndCommitRecord )
						cell.EndEditMode( true );
					else
						cell.EndEditMode( false );

					// if we're committing the record then do that 
					// on the record we're in, unless the cell stayed
					// in edit mode because of an invalid value
					// 
					if (	command == DataPresenterCommands.EndEditModeAndCommitRecord &&
						cell.IsInEditMode == false )
						this.CommitChangesToRecord( cell.Record );

					ret = true;
				}
			}
			else if (command == DataPresenterCommands.CommitChangesToActiveRecord)
			{
				// The result shows whether the commit actually cleared IsDataChanged, so a commit
				// that leaves pending changes returns false.
				DataRecord dr = this.ActiveRecord as DataRecord;

				if (null != dr)
				{
					this.CommitChangesToRecord( dr );
					ret = dr.IsDataChanged == false;
				}
			}
			else if (command == DataPresenterCommands.CommitChangesToAllRecords)
			{
				// This differs from the discard-all branch only in the first argument, false here
				// and true there. The result is true even with no record manager.
				if ( null != this._recordManager )
					this._recordManager.UpdateRecordsWithPendingChanges( false, true );

				ret = true;
			}
			else if (command == DataPresenterCommands.DiscardChangesToActiveRecord)
			{
				// The record stays in _recordWhoseChangesAreBeingDiscarded only while CancelUpdate
				// runs. The result is true once the record no longer reports changed data.
				DataRecord dr = this.ActiveRecord as DataRecord;

				if (null != dr)
				{
					// hang on to the record for the life of the discard changes call
					//
					this._recordWhoseChangesAreBeingDiscarded = dr;
					if (dr.IsDataChanged)
						dr.CancelUpdate();

					this._recordWhoseChangesAreBeingDiscarded = null;
					ret = dr.IsDataChanged == false;
				}
			}
			else if (command == DataPresenterCommands.DiscardChangesToAllRecords)
			{
				// Same call as commit-all except for the first argument. Returns true whether or
				// not a record manager exists.
				if ( null != this._recordManager )
					this._recordManager.UpdateRecordsWithPendingChanges( true, true );

				ret = true;
			}
			#endregion //Record Commands
			#region RecordMove
			else if (command == DataPresenterCommands.RecordAbove ||
				command == DataPresenterCommands.RecordBelow ||
				command == DataPresenterCommands.RecordLeft ||
				command == DataPresenterCommands.RecordRight ||
				command == DataPresenterCommands.RecordNext ||
				command == DataPresenterCommands.RecordPrevious )
			{
				if ( null != panel )
				{
					// Above, Below, Left and Right map straight across. Next and Previous depend
					// on the panel layout: RecordNext goes Below in GridViewVertical, Right in
					// GridViewHorizontal and Next in Custom. RecordPrevious goes Above, Left or
					// Previous in the same three layouts.
					PanelNavigationDirection dir = 
						command == DataPresenterCommands.RecordAbove ? PanelNavigationDirection.Above
						: command == DataPresenterCommands.RecordBelow ? PanelNavigationDirection.Below
						: command == DataPresenterCommands.RecordLeft ? PanelNavigationDirection.Left
						: command == DataPresenterCommands.RecordRight ? PanelNavigationDirection.Right
						:	command == DataPresenterCommands.RecordNext && panel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Below
						:	command == DataPresenterCommands.RecordNext && panel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Right
						:	command == DataPresenterCommands.RecordPrevious && panel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Above
						:	command == DataPresenterCommands.RecordPrevious && panel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Left
						:	command == DataPresenterCommands.RecordNext && panel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.Next
						:	command == DataPresenterCommands.RecordPrevious && panel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.Previous
						:	PanelNavigationDirection.Previous;

					// The search moves across parent boundaries without wrapping, and
					// typeof(Record) limits the target to records.
					Record record = panel.GetNavigationTargetRecord(this.ActiveRecord, dir, this, shiftPressed, ctrlPressed, PanelSiblingNavigationStyle.AcrossParentsNoWrap, typeof(Record));
					
					if ( null != record )
					{
						// A target record with no selection strategy is still scrolled into view
						// and focused, but the result is then true only for the four directional
						// commands.
						SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(record);

						if ( null != selectionStrategy )
						{
							// Shift is dropped for RecordPrevious, so moving back selects the
							// target record by keyboard without extending a range.
							if ( DataPresenterCommands.RecordPrevious == command )
								shiftPressed = false;

							selectionStrategy.SelectItemViaKeyboard(record, shiftPressed, ctrlPressed, false);

							ret = true;
						}

						// The record is scrolled into view whether or not a selection was made.
						this.BringRecordIntoView( record );

						// Attempt to set focus to the record.
						//
						if (null != record && this.IsKeyboardFocusWithin)
							record.FocusIfActive();
					}

					// The command is still considered handled when there is no record to move to
					// in these directions.
					//
					if (	command == DataPresenterCommands.RecordAbove ||
						command == DataPresenterCommands.RecordBelow ||
						command == DataPresenterCommands.RecordLeft ||
						command == DataPresenterCommands.RecordRight )
						ret = true;
				}
			}
			else if (command == DataPresenterCommands.RecordFirstDisplayed ||
				command == DataPresenterCommands.RecordLastDisplayed ||
				command == DataPresenterCommands.RecordFirstOverall ||
				command == DataPresenterCommands.RecordLastOverall )
			{
				// The record comes from the panel's first or last displayed record, or its first
				// or last overall record; any command other than the first three lands on the last
				// overall record.
				Record record = command == DataPresenterCommands.RecordFirstDisplayed ? panel.GetFirstDisplayedRecord(typeof(Record))
					: command == DataPresenterCommands.RecordLastDisplayed ? panel.GetLastDisplayedRecord(typeof(Record))
					: command == DataPresenterCommands.RecordFirstOverall ? panel.GetFirstOverallRecord(typeof(Record))
					: panel.GetLastOverallRecord(typeof(Record));

				SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(record);

				if (null != selectionStrategy)
				{
					selectionStrategy.SelectItemViaKeyboard( record, shiftPressed, ctrlPressed, false );

					// Only have to do this the first and last overall records. 
					// Otherwise, the record has to already be in view
					//
					if (command == DataPresenterCommands.RecordFirstOverall ||
						command == DataPresenterCommands.RecordLastOverall)
					{
						// Pending generated styles are applied and layout is updated before
						// IsFixed is checked and the record is scrolled, so the visibility request
						// runs against the current layout.
						if (this._invalidateGeneratedStylesPending)
							this.OnInvalidateGeneratedStyles();

						this.UpdateLayout();

						// a fixed record cannot be scrolled into view so use the
						// first/last scrollable record instead
						//
						if (record.IsFixed)
						{
							// A fixed record is swapped for the nearest scrollable one. With 10
							// viewable records, 2 fixed on top and 1 on the bottom, 10 > 3, so
							// FirstOverall uses vrc[2] and LastOverall uses vrc[10 - 2] = vrc[8].
							// If every record is fixed, the original record is kept.
							ViewableRecordCollection vrc = record.ParentCollection.ViewableRecords;

							if (vrc != null && vrc.Count > vrc.CountOfFixedRecordsOnBottom + vrc.CountOfFixedRecordsOnTop)
							{
								if (command == DataPresenterCommands.RecordFirstOverall)
									record = vrc[vrc.CountOfFixedRecordsOnTop];
								else
									record = vrc[vrc.Count - (vrc.CountOfFixedRecordsOnBottom + 1)];
							}
						}

						if (null != record)
							panel.EnsureRecordIsVisible(record);
					}

					ret = true;
				}

				// Focus moves to the record only when keyboard focus is already inside the
				// control, so the command never steals focus from elsewhere.
				if (null != record && this.IsKeyboardFocusWithin)
					record.FocusIfActive();
			}
			else if (command == DataPresenterCommands.RecordPageAbove ||
				command == DataPresenterCommands.RecordPageBelow ||
				command == DataPresenterCommands.RecordPageLeft ||
				command == DataPresenterCommands.RecordPageRight )
			{
				if ( null != panel )
				{
					// For the paging scenarios the panel must have a last displayed record and
					// first displayed record since we navigate using these records.
					//
					States currentState = (States)((ICommandHost)this).GetCurrentState( (long)( States.RecordFirstDisplayed | States.RecordLastDisplayed ) );

					bool performPageCommand = true;

					if ( command == DataPresenterCommands.RecordPageBelow ||
						command == DataPresenterCommands.RecordPageRight )
					{
						// Without a last displayed record there is nothing to page from. The
						// command hands off to RecordLastDisplayed through the three-argument
						// overload, with a null parameter and false, and the scroll is skipped.
						if ((States.RecordLastDisplayed & currentState) == 0)
						{
							ret = this.ExecuteCommandImpl( DataPresenterCommands.RecordLastDisplayed, null, false );
							performPageCommand = false;
						}
					}
					else if ( command == DataPresenterCommands.RecordPageAbove ||
						command == DataPresenterCommands.RecordPageLeft )
					{
						if ((States.RecordFirstDisplayed & currentState) == 0)
						{
							ret = this.ExecuteCommandImpl(DataPresenterCommands.RecordFirstDisplayed, null, false);
							performPageCommand = false;
						}
					}

					if ( performPageCommand )
					{
						if ( command == DataPresenterCommands.RecordPageAbove )
							panel.Scroll( PanelNavigationScrollType.PageAbove );
						else if ( command == DataPresenterCommands.RecordPageBelow )
							panel.Scroll( PanelNavigationScrollType.PageBelow );
						else if ( command == DataPresenterCommands.RecordPageLeft )
							panel.Scroll( PanelNavigationScrollType.PageLeft );
						else
							panel.Scroll( PanelNavigationScrollType.PageRight );

						// The panel is invalidated after scrolling so its next measure picks up
						// the new scroll position.
						this.CurrentPanel.InvalidateMeasure();

						// With no modifiers during a page up/down sequence, selecting the record
						// is deferred to an AsyncPageCommand. One instance is reused, with its
						// Command updated on each press. Otherwise any pending deferred command is
						// detached and dropped, layout is forced, and the first displayed record
						// (page above or left) or the last (page below or right) is selected right
						// away.
						if ( false == shiftPressed && false == ctrlPressed && this._isInPageUpDown )
						{
							if ( null == this._asyncCommand )
								this._asyncCommand = new AsyncPageCommand( this );

							this._asyncCommand.Command = command;
						}
						else
						{
							// now we can clean up the deferred command
							if ( null != this._asyncCommand )
							{
								this._asyncCommand.Detach();
								this._asyncCommand = null;
							}

							this.CurrentPanel.UpdateLayout();
							this.SelectFirstOrLastDisplayedRecord(command == DataPresenterCommands.RecordPageAbove || command == DataPresenterCommands.RecordPageLeft,
								shiftPressed, ctrlPressed);
						}

						ret = true;
					}
				}
			}
			#endregion //RecordMove
			#region CellMove
			else if (command == DataPresenterCommands.CellAbove ||
				command == DataPresenterCommands.CellBelow ||
				command == DataPresenterCommands.CellLeft ||
				command == DataPresenterCommands.CellRight ||
				command == DataPresenterCommands.CellNext ||
				command == DataPresenterCommands.CellPrevious ||
				command == DataPresenterCommands.CellNextByTab ||
				command == DataPresenterCommands.CellPreviousByTab)
			{

				// In right-to-left layout, CellLeft and CellRight are swapped before directions
				// are mapped, so the arrow keys follow what the user sees.
				if (this.FlowDirection == FlowDirection.RightToLeft)
				{
					if (command == DataPresenterCommands.CellRight)
						command = DataPresenterCommands.CellLeft;
					else if (command == DataPresenterCommands.CellLeft)
						command = DataPresenterCommands.CellRight;
				}

				if ( null != panel )
				{
					Cell activeCell	= this.ActiveCell;

					bool isInEditMode = null != activeCell && activeCell.IsInEditMode;

					// The by-tab commands use the same Next and Previous directions as CellNext
					// and CellPrevious; what sets them apart is the edit-mode handling and the
					// tab-specific result further down.
					PanelNavigationDirection dir = 
						command == DataPresenterCommands.CellAbove ? PanelNavigationDirection.Above
						: command == DataPresenterCommands.CellBelow ? PanelNavigationDirection.Below
						: command == DataPresenterCommands.CellLeft ? PanelNavigationDirection.Left
						: command == DataPresenterCommands.CellRight ? PanelNavigationDirection.Right
						: command == DataPresenterCommands.CellNext || command == DataPresenterCommands.CellNextByTab ? PanelNavigationDirection.Next
						: command == DataPresenterCommands.CellPrevious || command == DataPresenterCommands.CellPreviousByTab ? PanelNavigationDirection.Previous
						: PanelNavigationDirection.Next;

					PanelSiblingNavigationStyle style = PanelSiblingNavigationStyle.AcrossParentsNoWrap;

					// Shift+Tab arrives with Shift held. Clearing it stops backward tabbing from
					// being treated as a range extension.
					if ( tabPressed && command == DataPresenterCommands.CellPreviousByTab )
						shiftPressed = false;

					Cell targetCell;

					targetCell = this.GetNavigationTargetCell(activeCell, dir, this, shiftPressed, ctrlPressed, style);

					if ( null != targetCell )
					{
						SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem( targetCell );

						if ( null != selectionStrategy )
						{
							// if the user is in the middle of a snaking selection, check to see
							// if this item would definitely lead to a changing of snaking direction.
							if ( shiftPressed && null != this._pivotCell )
							{
								ViewBase viewBase = this.CurrentViewInternal;

								if ( null != viewBase )
								{
									Orientation logicalOrientation = viewBase.LogicalOrientation;

									if ( this._pivotCell.IsOnSameTier( activeCell, logicalOrientation ) )
									{
										if ( Orientation.Vertical == logicalOrientation )
										{
											if (command == DataPresenterCommands.CellLeft || command == DataPresenterCommands.CellRight)
												this._snaking = true;
										}
										else if (command == DataPresenterCommands.CellAbove || command == DataPresenterCommands.CellBelow)
											this._snaking = true;
									}
								}
							}

							// The target is scrolled into view only when the keyboard selection
							// actually changed something.
							bool wasSelectionChangeMade = selectionStrategy.SelectItemViaKeyboard(targetCell, shiftPressed, ctrlPressed, false);

							if (wasSelectionChangeMade)
								this.BringCellIntoView(targetCell);

							// After tabbing onto an editable cell that became active, edit mode
							// starts if the cell's click action is EnterEditModeIfAllowed. For
							// SelectCell or SelectRecord it starts only if the previous active
							// cell was being edited. Any other click action leaves the cell out of
							// edit mode.
							if ((command == DataPresenterCommands.CellPreviousByTab || command == DataPresenterCommands.CellNextByTab) &&
								targetCell.IsEditingAllowed && targetCell.IsActive)
							{
								// if the new target is an editor and the original Active cell was in edit mode, 
								// open the new cells editor
								bool goToEditMode = false;
								switch (targetCell.Record.GetCellClickActionResolved(targetCell.Field))
								{
									case CellClickAction.EnterEditModeIfAllowed:
										goToEditMode = true;
										break;
									case CellClickAction.SelectCell:
									case CellClickAction.SelectRecord:
										goToEditMode = isInEditMode;

										break;
								}

								if (goToEditMode)
								{
									// Use the method off of the command to ensure none of the commands prevent editing.
									//
									this.ExecuteCommand( DataPresenterCommands.StartEditMode );
								}
							}

						}
						// If we've navigated to a cell but there is no selection strategy then we should at 
						// least bring the cell into view.
						else
							this.BringCellIntoView(targetCell);

						// Attempt to set focus to the cell.
						//
						if (this.IsKeyboardFocusWithin)
							targetCell.FocusIfActive();

					}
					else
					{
						// There is no target cell here. When a real Tab runs CellNextByTab off the
						// end of a bottom add-new record, the record is committed and the same
						// command is re-run through the overload with false. That lets tabbing
						// continue into the committed data, and the re-run cannot recurse again
						// because this block needs raiseEvents.
						FieldLayout fl = activeCell.Field.Owner;

						if ( tabPressed && command == DataPresenterCommands.CellNextByTab && null != activeCell && activeCell.Record.IsAddRecord )
						{
							if ( raiseEvents && fl != null && fl.AddNewRecordLocationResolved == AddNewRecordLocation.OnBottom )
							{
								this.CommitChangesToRecord( activeCell.Record );
								this.ExecuteCommandImpl( command, parameter, false );
							}
						}
					}

					// When tabbing and there is no target cell we return false so the
					// focus can move on.
					//
					ret = null != targetCell || false == tabPressed;
				}
			}
			#endregion //CellMove
			#region CellToCellNavigation
			else if (command == DataPresenterCommands.CellFirstDisplayed ||
				command == DataPresenterCommands.CellLastDisplayed ||
				command == DataPresenterCommands.CellFirstOverall ||
				command == DataPresenterCommands.CellLastOverall ||
				command == DataPresenterCommands.CellFirstInRecord ||
				command == DataPresenterCommands.CellLastInRecord)
			{
				// The data record comes from the panel's first or last displayed data record, the
				// first or last overall data record, or the active record for the in-record
				// variants. A record that is not a DataRecord leaves the result false.
				DataRecord dr = null;

				if ( command == DataPresenterCommands.CellFirstDisplayed )
					dr = panel.GetFirstDisplayedRecord( typeof ( DataRecord ) ) as DataRecord;
				else if ( command == DataPresenterCommands.CellLastDisplayed )
					dr = panel.GetLastDisplayedRecord( typeof ( DataRecord ) ) as DataRecord;
				else if ( command == DataPresenterCommands.CellFirstOverall )
					dr = this.FirstOverallDataRecord;
				else if ( command == DataPresenterCommands.CellLastOverall )
					dr = this.LastOverallDataRecord;
				else if ( command == DataPresenterCommands.CellFirstInRecord || command == DataPresenterCommands.CellLastInRecord )
					dr = this.ActiveRecord as DataRecord;

				if ( null != dr )
				{
					Cell selection = null;

					// The First* commands pick the record's first displayed cell; the Last*
					// commands pick its last displayed cell.
					if ( command == DataPresenterCommands.CellFirstDisplayed ||
						command == DataPresenterCommands.CellFirstOverall ||
						command == DataPresenterCommands.CellFirstInRecord )
						selection = dr.FirstDisplayedCell;
					else
						selection = dr.LastDisplayedCell;

					if ( null != selection )
					{
						SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(selection);

						if ( null != selectionStrategy )
						{
							selectionStrategy.SelectItemViaKeyboard( selection, shiftPressed, ctrlPressed, false );

							// Layout is updated after selecting so positions are current. The
							// overall variants scroll the record into view first because it may
							// lie far outside the viewport, and only then bring the cell into
							// view.
							this.UpdateLayout();

							// In these cases, we should ensure the record is visible as well.
							//
							if ( command == DataPresenterCommands.CellFirstOverall ||
								command == DataPresenterCommands.CellLastOverall )
								panel.EnsureRecordIsVisible( dr );

							this.BringCellIntoView( selection );

							ret = true;
						}

						if (null != selection && this.IsKeyboardFocusWithin)
							selection.FocusIfActive();
					}

				}
			}
			#endregion //CellToCellNavigation
			#region Page Up/Down cell navigation
			else if (command == DataPresenterCommands.CellPageAbove ||
				command == DataPresenterCommands.CellPageBelow ||
				command == DataPresenterCommands.CellPageLeft ||
				command == DataPresenterCommands.CellPageRight)
			{
				// Cell paging only runs when the active cell's record and the cell itself can be
				// made visible. The active record's presenter is then located among the data
				// record presenters in view, so the target can be chosen at a similar position
				// after paging.
				Cell cellActive = this.ActiveCell;

				// make sure the record containing the cell is visible, otherwise we skip this
				if (null != cellActive && null != panel && panel.EnsureRecordIsVisible(cellActive.Record))
				{
					this.UpdateLayout();

					// now make sure the cell there is visible
					// this will guarantee at least a partially visible record
					if (panel.EnsureCellIsVisible(cellActive))
					{
						bool isMovingForwards = (command == DataPresenterCommands.CellPageRight || command == DataPresenterCommands.CellPageBelow);
						bool horizontal = (command == DataPresenterCommands.CellPageLeft || command == DataPresenterCommands.CellPageRight);

						this.UpdateLayout();

						List<RecordPresenter> viewableRecords = new List<RecordPresenter>();
						// Collects the data record presenters currently in view. The two
						// orientation flags are set from whether the paging is horizontal.
						GetRecordPresentersInViewHelper(
							this, this.CurrentPanel, viewableRecords, true, horizontal, !horizontal, true, typeof(DataRecord), true);

						// now we need to find the DataRecordPresenter which is in view
						int indexOfDataRecordPresenterInView = -1;
						// The index stays -1 when no presenter in view belongs to the active
						// record; the rest of the paging is then skipped and the result stays
						// false.
						for (int i = 0; i < viewableRecords.Count; i++)
						{
							DataRecordPresenter dataRecordPresenter = viewableRecords[i] as DataRecordPresenter;

							if (null != dataRecordPresenter && dataRecordPresenter.Record == cellActive.Record)
							{
								indexOfDataRecordPresenterInView = i;
								break;
							}
						}

						if (indexOfDataRecordPresenterInView >= 0)
						{
							// get the dimensions of the cell and translate to our coordinate space
							CellValuePresenter cvp = cellActive.AssociatedCellValuePresenter;
							// The active cell's bounds are measured in this control's coordinates
							// so they can be compared with cells in other records; without a
							// presenter the bounds are Rect.Empty.
							Rect activeCellRect = null != cvp
								? new Rect(cvp.TranslatePoint(new Point(0, 0), this), new Size(cvp.ActualWidth, cvp.ActualHeight))
								: Rect.Empty;


							bool shouldScroll = false;
							PanelNavigationScrollType scrollDir = PanelNavigationScrollType.PageAbove;
							// The panel scrolls only when the active record is already at the edge
							// of the view. For example, with 8 presenters in view and the active
							// one at index 3 moving forward, there is no scroll and the fallback
							// target is index 7. At index 7, the panel scrolls PageBelow, or
							// PageRight when paging horizontally.
							if (isMovingForwards)
							{
								// determine if we should scroll ahead to get the last record in view
								if (indexOfDataRecordPresenterInView >= viewableRecords.Count - 1)
								{
									shouldScroll = true;
									scrollDir = horizontal ? PanelNavigationScrollType.PageRight : PanelNavigationScrollType.PageBelow;
								}

							}
							else // moving backwards
							{
								// determine if we should scroll back to get the first record in view
								if (indexOfDataRecordPresenterInView < 1)
								{
									shouldScroll = true;
									scrollDir = horizontal ? PanelNavigationScrollType.PageLeft : PanelNavigationScrollType.PageAbove;
								}
							}

							RecordPresenter target = null;
							List<RecordPresenter> prevRecordPresentersInView = new List<RecordPresenter>(viewableRecords);

							int iterations = 0;
							// The panel scrolls at most twice. The loop ends early in two cases:
							// when the presenter count and first presenter are unchanged, which
							// means the panel could not scroll further, or when the chosen target
							// belongs to a different record than the active cell.
							while (shouldScroll && iterations < 2)
							{
								target = null;
								panel.Scroll(scrollDir);

								// we only want to loop at most twice.
								iterations++;

								// and then we'll redo the calcs after scrolling
								this.UpdateLayout();

								List<RecordPresenter> currentRecordPresentersInView = new List<RecordPresenter>();
								GetRecordPresentersInViewHelper(
									this, this.CurrentPanel, currentRecordPresentersInView, true, horizontal, !horizontal, true, typeof(DataRecord), true);

								// If the panel cannot scroll anymore then the record 
								// presenters will be the same and we should just stop.
								//
								if (prevRecordPresentersInView.Count == currentRecordPresentersInView.Count)
								{
									bool different = false;
									if (currentRecordPresentersInView.Count > 0)
										different = prevRecordPresentersInView[0] != currentRecordPresentersInView[0];

									if (!different)
										break;
								}

								if (currentRecordPresentersInView.Count > 0 &&
									currentRecordPresentersInView[0] != viewableRecords[0])
								{
									// the first in view should have changed. Get the record 
									// presenter in the same relative position as we started
									// with
									if (isMovingForwards)
									{
										target = currentRecordPresentersInView[currentRecordPresentersInView.Count - 1];
									}
									else
									{
										// Paging backwards keeps the active record's original
										// index, clamped to the last presenter now in view; paging
										// forwards takes the last presenter in view.
										target = currentRecordPresentersInView[Math.Min(indexOfDataRecordPresenterInView,
											currentRecordPresentersInView.Count - 1)];
									}

									if (target.Record != cellActive.Record)
										break;
								}

								// make a copy of the list since its going to be recreated
								prevRecordPresentersInView = new List<RecordPresenter>(currentRecordPresentersInView);
							}

							// if we couldn't find another one 
							if (null == target)
							{
								// If scrolling produced no target, paging stays within the
								// original view: forwards picks the last presenter and backwards
								// picks the first.
								if (isMovingForwards)
								{
									if (viewableRecords.Count > 0)
										target = viewableRecords[viewableRecords.Count - 1];
								}
								else
								{
									if (viewableRecords.Count > 0)
										target = viewableRecords[0];
								}
							}

							if (null != target)
							{
								DataRecordPresenter drp = target as DataRecordPresenter;
								Cell cellFinal = null;

								// determine which cell in the target record is closest to where we started.
								//
								if (null != drp)
								{
									// Within the same field layout, the target cell is simply the
									// same field's cell. Otherwise the cells are compared by
									// position, with the cross axis copied from the active cell so
									// only the paging axis counts. The first cell that overlaps
									// wins. Failing that, the first cell where "active edge is
									// before this cell" flips from the previous cell wins. If
									// nothing matched and every cell lies past the active edge,
									// the first cell is used; otherwise the last.
									if (drp.FieldLayout == cellActive.Field.Owner)
									{
										cellFinal = drp.DataRecord.Cells[cellActive.Field];
									}
									else
									{
										CellValuePresenter[] prs = drp.GetChildCellValuePresenters();
										if (null != prs && prs.Length > 0)
										{
											bool isCellBeforeStart = true;
											bool isPreviousCellBeforeStart = true;
											for (int i = 0; i < prs.Length; i++)
											{
												cvp = prs[i];

												Rect rect = new Rect(cvp.TranslatePoint(new Point(0, 0), this)
													, new Size(cvp.ActualWidth, cvp.ActualHeight));

												// only compare along the direction of the paging

												if (horizontal)
												{
													rect.Y = activeCellRect.Y;
													rect.Height = activeCellRect.Height;
												}
												else
												{
													rect.X = activeCellRect.X;
													rect.Width = activeCellRect.Width;
												}

												if (rect.IntersectsWith(activeCellRect))
												{
													cellFinal = cvp.Cell;
													break;
												}

												if (horizontal)
													isCellBeforeStart = activeCellRect.Left < rect.Left;
												else
													isCellBeforeStart = activeCellRect.Top < rect.Top;

												if (i > 0 && isCellBeforeStart != isPreviousCellBeforeStart)
												{
													cellFinal = cvp.Cell;
													break;
												}

												isPreviousCellBeforeStart = isCellBeforeStart;
											}

											if (null == cellFinal && isPreviousCellBeforeStart)
												cellFinal = prs[0].Cell;
											else if (null == cellFinal)
												cellFinal = prs[prs.Length - 1].Cell;
										}
									}

								}

								ISelectableItem target2Select;

								if (null != cellFinal)
									target2Select = cellFinal;
								else
								{
									// otherwise select the record
									target2Select = target.Record;

									// When no cell can be chosen the record itself is selected,
									// and the modifiers are cleared so that selection is neither a
									// range nor a toggle.
									shiftPressed = ctrlPressed = false;
								}

								SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(target2Select);

								if (null != selectionStrategy)
									selectionStrategy.SelectItemViaKeyboard(target2Select, shiftPressed, ctrlPressed, false);

								// The target record is activated if the selection did not already
								// make it active, so later keyboard commands start from it.
								if (false == target.Record.IsActive)
									this.ActiveRecord = target.Record;

								if (null != cellFinal)
									panel.EnsureCellIsVisible(cellFinal);
								else if (null != target.Record)
									panel.EnsureRecordIsVisible(target.Record);

								// Layout is forced after scrolling so the selected cell or record
								// is positioned before the command returns true.
								this.UpdateLayout();
								ret = true;
							}


						}
					}
				}


			}
			#endregion //Page Up/Down cell navigation
			#region Record or Cell Selection
			else if (command == DataPresenterCommands.ToggleActiveCellSelectionState)
			{
				// Toggling only applies with a single- or multi-select strategy. The selection
				// call passes true as its last argument, and the result is true only when
				// IsSelected actually changed.
				Cell c = this.ActiveCell;
				if (null != c && ((ISelectableItem)c).IsSelectable)
				{
					SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(c);

					if (null != selectionStrategy && (selectionStrategy.IsMultiSelect || selectionStrategy.IsSingleSelect))
					{
						bool wasSelected = c.IsSelected;
						selectionStrategy.SelectItemViaKeyboard(c, shiftPressed, ctrlPressed, true);

						ret = wasSelected != c.IsSelected;
					}
				}
			}
			else if (command == DataPresenterCommands.ToggleActiveRecordSelectionState)
			{
				Record r = this.ActiveRecord;
				if (null != r && ((ISelectableItem)r).IsSelectable)
				{
					SelectionStrategyBase selectionStrategy = ((ISelectionHost)this).GetSelectionStrategyForItem(r);

					if (null != selectionStrategy && (selectionStrategy.IsMultiSelect || selectionStrategy.IsSingleSelect))
					{
						bool wasSelected = r.IsSelected;
						// The active cell is cleared before the record is toggled. The null check
						// that follows skips the toggle if ActiveCell is still set afterwards.
						if (null != this.ActiveCell)
							this.ActiveCell = null;

						if (null == this.ActiveCell)
						{
							selectionStrategy.SelectItemViaKeyboard(r, shiftPressed, ctrlPressed, true);

							ret = wasSelected != r.IsSelected;
						}
					}
				}
			}
			#endregion //Record or Cell Selection
			#region FilterCellCleanup
			else if (command == DataPresenterCommands.ClearActiveCellFilters ||
				command == DataPresenterCommands.ToggleFilterOperatorDropDown)
			{
				// find the FilterCell to use from the parameter, falling back to the active cell
				//
				FilterCell fc = commandInfo.Parameter as FilterCell;

				// A Field parameter resolves to that field's cell in the active filter record, but
				// only when the field belongs to that record's layout. A FilterCellValuePresenter
				// parameter supplies its own cell. The active cell is the last fallback.
				if (null == fc)
				{
					if (commandInfo.Parameter is Field)
					{
						Field field = (Field)commandInfo.Parameter;
						FilterRecord fr = this.ActiveRecord as FilterRecord;

						if (null != fr && field.Owner == fr.FieldLayout)
							fc = fr.Cells[field];
					}
					if (commandInfo.Parameter is FilterCellValuePresenter)
						fc = ((FilterCellValuePresenter)commandInfo.Parameter).Cell as FilterCell;
				}

				if (null == fc)
					fc = this.ActiveCell as FilterCell;


				// The command goes ahead only if the filter cell is already being edited or any
				// current edit ends successfully with its changes kept.
				if (null != fc && (fc.IsInEditMode || this.EndEditMode(true, false)))
				{
					if (command == DataPresenterCommands.ClearActiveCellFilters)
					{
						fc.ClearActiveFilters(true);
						ret = true;
					}
					else
					{
						// The cell is brought into view and layout is updated first, so its
						// presenter exists before the drop-down state is flipped. The toggle, and
						// a true result, happen only when the field's filter operator is visible.
						this.BringCellIntoView(fc);

						this.UpdateLayout();

						FilterCellValuePresenter cvp = fc.AssociatedCellValuePresenter as FilterCellValuePresenter;

						if (cvp != null && cvp.Field != null && cvp.Field.FilterOperatorVisibilityResolved == Visibility.Visible)
						{
							cvp.IsOperatorDropDownOpen = !cvp.IsOperatorDropDownOpen;
							ret = true;
						}
					}
				}
			}
			else if (command == DataPresenterCommands.ClearActiveRecordCellFilters)
			{
				// find the FilterRecord to use from the parameter, falling back to the active record
				//
				FilterRecord fr = commandInfo.Parameter as FilterRecord;

				// The filter record comes from the parameter itself, from a RecordPresenter
				// parameter's record, or from the active record.
				if (null == fr)
				{
					if (commandInfo.Parameter is RecordPresenter)
						fr = ((RecordPresenter)commandInfo.Parameter).Record as FilterRecord;
				}

				if (null == fr)
					fr = this.ActiveRecord as FilterRecord;

				if (null != fr)
				{
					fr.ClearActiveFilters(true);
					ret = true;
				}
			}
			#endregion FilterCellCleanup
			#region FixedCellRecords

			else if (command == DataPresenterCommands.FixFieldFar ||
				command == DataPresenterCommands.FixFieldNear ||
				command == DataPresenterCommands.UnfixField)
			{
				// Fixing a field needs a Field parameter. The command does nothing when the field
				// is already at the requested location or that location is not allowed. Otherwise
				// the changing event can cancel it. If it goes ahead, an undo action is recorded
				// with the old location, the field is moved, generated styles are invalidated, and
				// the changed event is raised.
				Field field = commandInfo.Parameter as Field;
				if (field != null)
				{
					FixedFieldLocation newValue;
					if (command == DataPresenterCommands.FixFieldNear)
						newValue = FixedFieldLocation.FixedToNearEdge;
					else if (command == DataPresenterCommands.FixFieldFar)
						newValue = FixedFieldLocation.FixedToFarEdge;
					else
						newValue = FixedFieldLocation.Scrollable;

					if (field.FixedLocation != newValue && field.IsFixedLocationAllowed(newValue))
					{
						FieldPositionChangeReason reason = newValue == FixedFieldLocation.Scrollable ? FieldPositionChangeReason.Unfixed : FieldPositionChangeReason.Fixed;
						Events.FieldPositionChangingEventArgs args = new Events.FieldPositionChangingEventArgs(field, reason);
						this.RaiseFieldPositionChanging(args);

						if (args.Cancel == false)
						{
							// push the undo record
							if ( this.IsUndoEnabled )
							{
								// Both the field layout info and the field's current FixedLocation
								// are captured here, before SetFixedLocation runs, so the undo
								// action holds the state from before the change.
								FieldPositionAction a = new FieldPositionAction( new Field[] {field}, field.Owner.GetFieldLayoutInfo(true, true),
									FieldPositionAction.GetUndoReason( reason ),
									field.FixedLocation );

								this.History.AddUndoActionInternal( a );
							}
							
							// Set the location of the field
							field.SetFixedLocation(newValue);

							// invalidate the generated styles
							if (field.Owner != null)
								field.Owner.InvalidateGeneratedStyles(false, false);

							// Return true
							ret = true;

							// Raise the appropriate events
							this.RaiseFieldPositionChanged(new Events.FieldPositionChangedEventArgs(field, reason));
						}
					}
				}
			}

			else if (command == DataPresenterCommands.FixRecordTop ||
				command == DataPresenterCommands.FixRecordBottom ||
				command == DataPresenterCommands.UnfixRecord)
			{
				// Record fixing follows the same steps as field fixing: it needs a Record
				// parameter, does nothing when the location is unchanged or not allowed, can be
				// cancelled by the changing event, and records an undo action with the old
				// location before the new one is set.
				Record record = commandInfo.Parameter as Record;
				if (record != null)
				{
					FixedRecordLocation newValue;
					if (command == DataPresenterCommands.FixRecordTop)
						newValue = FixedRecordLocation.FixedToTop;
					else if (command == DataPresenterCommands.FixRecordBottom)
						newValue = FixedRecordLocation.FixedToBottom;
					else
						newValue = FixedRecordLocation.Scrollable;

					if (record.FixedLocation != newValue && record.IsFixedLocationAllowed(newValue))
					{
						Events.RecordFixedLocationChangingEventArgs args = new Events.RecordFixedLocationChangingEventArgs(record, newValue);
						this.RaiseRecordFixedLocationChanging(args);

						if (args.Cancel == false)
						{
							// push the undo record
							if ( this.IsUndoEnabled )
							{
								RecordFixedStateAction a = new RecordFixedStateAction( new Record[] { record }, record.FixedLocation );
								this.History.AddUndoActionInternal( a );
							}

							// Set the location of the record
							record.FixedLocation = newValue;

							// Return true
							ret = true;

							// Raise the appropriate events
							this.RaiseRecordFixedLocationChanged(new Events.RecordFixedLocationChangedEventArgs(record));
						}
					}
				}
			}
			#endregion //FixedCellRecords
			#region Undo/Redo/Clipboard
			else if (command == DataPresenterCommands.Undo || command == DataPresenterCommands.Redo)
			{
				// With no history object, undo and redo report false.
				ret = null != this._history
					? this._history.PerformUndoRedo( command == DataPresenterCommands.Undo )
					: false;
			}
			else if (command == DataPresenterCommands.Cut ||
				command == DataPresenterCommands.Copy ||
				command == DataPresenterCommands.Paste ||
				command == DataPresenterCommands.ClearCellContents)
			{
				// The clipboard helper decides whether cut, copy, paste or clear succeeded, and
				// its answer becomes the result.
				ret = this.ClipboardOperationInfo.PerformOperation( command );
			}
			#endregion //Undo/Redo/Clipboard
			#region Record Cards
			else if ( DataPresenterCommands.ToggleRecordIsExpanded == command )
			{
				// The record is resolved from commandInfo by GetRecord, and its expanded state is
				// flipped to the opposite of IsExpanded.
				Record record = GetRecord( commandInfo );

				if ( null != record )
					ret = record.ExpandCollapse( false == record.IsExpanded, true );
			}
			else if ( DataPresenterCommands.ToggleCardCollapsedState == command )
			{
				Record record = GetRecord( commandInfo );

				if ( null != record )
					ret = record.ToggleContainingCardCollapsedState( true );
			}
			else if ( DataPresenterCommands.ToggleEmptyCardCellsCollapsedState == command )
			{
				Record record = GetRecord( commandInfo );

				if ( null != record )
					ret = record.ToggleContainingCardEmptyCellsCollapsedState( true );
			}
			#endregion //Record Cards
			#region Minor Stuff...
			else if ( DataPresenterCommands.AutoSizeField == command )
			{
				Field field = commandInfo.Parameter as Field;

				if (field != null)
				{
					// Auto-sizing uses the field's resolved options and scope and needs a Field
					// parameter; anything else leaves the result false.
					field.PerformAutoSize( field.AutoSizeOptionsResolved, field.AutoSizeScopeResolved, true );
					ret = true;
				}
			}
			else if ( DataPresenterCommands.ShowFieldChooser == command )
			{
				// A parameter that is not a FieldLayout is passed on as null. The command always
				// reports true.
				FieldLayout fl = parameter as FieldLayout;
				this.ShowFieldChooser( fl, true, true );
				ret = true;
			}
			#endregion //Minor Stuff...

			// The executed event fires only for handled commands and only when events are on, so
			// internal re-runs with events off never raise it.
			if ( raiseEvents )
				if ( ret )
					RaiseExecutedCommand( new Infragistics.Windows.Controls.Events.ExecutedCommandEventArgs( command, parameter ) );

			return ret;
		}
		#endregion //Command Helper Methods
	}

	#endregion // DataPresenterBase class
}
