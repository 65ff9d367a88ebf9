/*
 * Internal and private helpers of the data presenter control that keep its active record and cell,
 * its selection and its panel state consistent. Activating a cell first activates its record
 * through ActiveRecord, which calls SetActiveRecord; SetActiveRecord then synchronizes the current
 * item of each ancestor record manager and wires or unwires collection view events on the non-root
 * managers it tracks in a weak list. Several helpers act as paired counters or stacks:
 * SuspendEndEditOnScroll with ResumeEndEditOnScroll, and SuspendInitializeRecordFor with
 * ResumeInitializeRecordFor, which share _initializeRecordSuspendedFor and its overflow list.
 * Other helpers cache the items panel per ItemsControl, check whether UI operations are allowed
 * and cancel their events, build range selections from a pivot item, and pick scroll step sizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Selection;
using Infragistics.Collections;
using Infragistics.Windows.Scrolling;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Licensing;

using AvalonLogicalTreeHelper = System.Windows.LogicalTreeHelper;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.DataPresenter.Internal;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Commands;


namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	public abstract partial class DataPresenterBase : IGControlBase,
													  IResizeHost,
													  ISelectionHost,
													  ICommandHost,
													  IDeferredScrollHost,
													  IViewPanelInfo,
													  IAutoResizeHost,
													  System.Windows.IWeakEventListener,
                                                      IEmbeddedVisualPaginatorFactory
	{
        #region Methods
        #region Internal Methods

        #region ProcessRecordWithPendingFilterHelper

        /// <summary>
        /// Clears the pending dirty-filter record when the given record is that record, or when
        /// null is passed, which matches whatever record is pending. Its filter state is only
        /// dirtied if its field layout resolves ReevaluateFiltersOnDataChange to true; otherwise
        /// the pending state is simply dropped.
        /// </summary>
        internal void ProcessRecordWithPendingFilterHelper(Record record)
        {
            Record activePendingDirtyFilterRecord = _activeRecordWithPendingDirtyFilterState;

            if (activePendingDirtyFilterRecord != null &&
                (activePendingDirtyFilterRecord == record || record == null))
            {
                // The field is cleared before DirtyFilterState runs, so a nested call made during
                // that work finds nothing pending and does not process the record twice.
                _activeRecordWithPendingDirtyFilterState = null;

                FieldLayout fl = activePendingDirtyFilterRecord.FieldLayout;
                if (fl != null && fl.ReevaluateFiltersOnDataChangeResolved)
                    activePendingDirtyFilterRecord.DirtyFilterState();
            }
        }

        #endregion //ProcessRecordWithPendingFilterHelper	
    
            #region QueueNestedContentInitializationRequest
    
        /// <summary>
        /// Queues a record presenter for nested content initialization, which is done later from
        /// the OnLayoutUpdated callback; the queue is created on first use.
        /// </summary>
        internal void QueueNestedContentInitializationRequest(RecordPresenter rp)
        {
            if (null == _recordsPendingNestedContentInitialization)
            {
                _recordsPendingNestedContentInitialization = new Queue<RecordPresenter>();
            }

            // The callback is wired only when the queue goes from empty to non-empty, so a batch
            // of requests shares one registration; presenters are not checked for duplicates
            // before being enqueued.
            if (0 == _recordsPendingNestedContentInitialization.Count)
            {
                this.WireLayoutUpdated(this.OnLayoutUpdated);
            }

            _recordsPendingNestedContentInitialization.Enqueue(rp);
        }
            #endregion //QueueNestedContentInitializationRequest
        
            #region RemoveStatusControl
        /// <summary>
        /// A null control is ignored, and the control is removed only when its visual parent is the
        /// data area grid; one hosted anywhere else is left in place.
        /// </summary>
        internal void RemoveStatusControl(RecordExportStatusControl ctrl)
		{
			if (null != ctrl)
			{
                DependencyObject parent = VisualTreeHelper.GetParent(ctrl);
                if (null != this._dataAreaGrid && parent == this._dataAreaGrid)
    				this._dataAreaGrid.Children.Remove(ctrl);
			}
		}
        #endregion //RemoveStatusControl
        
        #region ResetAllRecordsAutoSizeMaxDepth

        internal void ResetAllRecordsAutoSizeMaxDepth()
        {
            this._allRecordsAutoSizeMaxDepth = -2;
        }
        #endregion // ResetAllRecordsAutoSizeMaxDepth

    
			#region ResetGroupBySettings

        /// <summary>
        /// Clear empties the whole SortedFields collection, so on a layout that has group-by
        /// fields, its plain sort fields are removed along with the group-by ones; layouts without
        /// group-by fields keep their sorting untouched.
        /// </summary>
        internal void ResetGroupBySettings()
        {
            FieldLayoutCollection layouts = this.FieldLayouts;

            if (null != layouts)
            {
                foreach (FieldLayout fl in layouts)
                {
                    if (fl.HasGroupBySortFields)
                        fl.SortedFields.Clear();
                }
            }
        }
        #endregion // ResetGroupBySettings

            #region ResetItemsPanel

        /// <summary>
        /// Forces the current items panel to measure again and drops the panel settings cached on
        /// the record list control; the default field layout is reset even when no panel exists
        /// yet.
        /// </summary>
        internal void ResetItemsPanel()
        {
            System.Windows.Controls.Panel panel = this.CurrentPanel;

            if (null != panel)
            {
                panel.InvalidateMeasure();
                // With the cached settings gone, the next VerifyCurrentPanel call finds no
                // settings that match and caches the panel again.
                SetPanelSettings(this._currentRecordListControl, null);
            }

            FieldLayout defaultFieldLayout = this.DefaultFieldLayout;
            if ( null != defaultFieldLayout )
                defaultFieldLayout.Reset( );
        }

            #endregion //ResetItemsPanel

			#region ResumeEndEditOnScroll

		/// <summary>
		/// Undoes one SuspendEndEditOnScroll call; the count is not clamped, so it returns to zero
		/// only when each suspend is matched by exactly one resume.
		/// </summary>
		internal void ResumeEndEditOnScroll()
		{
			_endEditOnScrollSuspendCount--;
		} 

			#endregion // ResumeEndEditOnScroll

			#region ResumeInitializeRecordFor

		/// <summary>
		/// Suspended records form a stack: the most recent one is held in
		/// _initializeRecordSuspendedFor and older ones sit in the list. For example, after
		/// suspending A, B and C the top is C and the list is [A, B]; resuming C makes B the top
		/// with list [A]; resuming B makes A the top and drops the list; resuming A leaves nothing
		/// suspended.
		/// </summary>
		internal void ResumeInitializeRecordFor(Record record)
		{
			if (record == _initializeRecordSuspendedFor)
			{
				_initializeRecordSuspendedFor = null;

				if (_initializeRecordSuspendedFor_List != null)
				{
					int count = _initializeRecordSuspendedFor_List.Count;

					// Index is the last list entry, which becomes the new top; an empty list gives
					// -1 and leaves the top null.
					int index = count - 1;

					if (index >= 0)
					{
						_initializeRecordSuspendedFor = _initializeRecordSuspendedFor_List[index];
						_initializeRecordSuspendedFor_List.RemoveAt(index);
					}

					// When the only remaining entry has just been moved to the top, the emptied
					// list is released so later checks can test it for null.
					if (0 == index)
						_initializeRecordSuspendedFor_List = null;
				}
			}
			else if (_initializeRecordSuspendedFor_List != null)
			{
				// Resuming a record that is not the top removes it from the middle of the stack
				// and leaves the top unchanged; a record that was never suspended changes nothing.
				_initializeRecordSuspendedFor_List.Remove(record);

				if (_initializeRecordSuspendedFor_List.Count < 1)
					_initializeRecordSuspendedFor_List = null;
			}
		}

			#endregion //ResumeInitializeRecordFor	
    
			#region SelectNewSelection

        /// <summary>
        /// Performs the actual operation of swapping selection. Returns true if selection is changed, otherwise false.
        /// </summary>
        /// <param name="type"><see cref="SelectionOperationType"/> for this selection.</param>
        /// <param name="selected"><see cref="SelectedItemHolder"/> object containing details about the new selection</param>
        /// <returns>True if the opearation is successful otherwise false</returns>
        internal bool SelectNewSelection(Type type, SelectedItemHolder selected)
        {
            // If the cell is in edit mode, give the editor a chance to cancel the selection
            // change so that its pending updates are not lost.
            if (null != this.ActiveCell && !this.ActiveCell.EndEditMode())
            {
                // Ending edit mode failed, so the selection is left as it is and the change is
                // reported as not made.
                return false;
            }

            // The changing event is raised before UpdateSelectedItems, so a handler that cancels
            // leaves the current selection fully intact; the changed event follows only after the
            // update.
            SelectedItemsChangingEventArgs e = new SelectedItemsChangingEventArgs(type, selected);
            this.RaiseSelectedItemsChanging(e);

            // see if the operation was canceled
            if (e.Cancel)
                return false;

            this.UpdateSelectedItems(selected);

            SelectedItemsChangedEventArgs ec = new SelectedItemsChangedEventArgs(type);
            this.RaiseSelectedItemsChanged(ec);

            return true;
		}

        #endregion // SelectNewSelection

        #region SetActiveCell

        /// <summary>
        /// Activation runs in a fixed order: activate the owning record, clear the old cell, raise
        /// CellActivating, store the new cell, link it to its CellValuePresenter, notify the new
        /// and then the old cell, and raise CellActivated. After each step that can run handler
        /// code, the method checks whether _activeCell or the active record changed underneath it
        /// and stops if so.
        /// </summary>
        private void SetActiveCell(Cell newValue)
        {
            this.VerifyAccess();

			if (newValue == this._activeCell)
				return;

			if (newValue != null)
			{
				// A cell without a record is ignored without an error, while a cell owned by
				// another data presenter throws.
				if ( newValue.Record == null )
					return;

				if ( newValue.Record.DataPresenter != this )
					throw new ArgumentException( DataPresenterBase.GetString( "LE_ArgumentException_9" ) );
			}

			// Setting ActiveRecord runs SetActiveRecord, which can refuse the record, for instance
			// when it is disabled or when clearing the old record fails.
			if ( newValue != null && newValue.Record != this.ActiveRecord )
			{
				this.ActiveRecord = newValue.Record;

				// Don't let the code below handle it if the record wasn't actually activated.
				//
				if (this.ActiveRecord != newValue.Record)
				{
					// The record switch was refused, so the field is brought back in line with
					// what ActiveCell reports and no cell events are raised.
					this._activeCell = this.ActiveCell;

					return;
				}
			}

			// ClearActiveCell may raise events whose handlers activate another cell; in that case
			// that cell wins and this activation stops.
			Cell oldValue = this._activeCell;

			if ( oldValue != null )
			{
				// Cancel any edits made to the record so that the dirty data does not
				// follow the active record when switching records.
				//
                this.ClearActiveCell(_forceClearActiveRecord, true);

				if ( this._activeCell != null )
					return; // active cell changed probably because of active cell change event
			}

			if ( newValue != null )
			{
				CellActivatingEventArgs e = new CellActivatingEventArgs(newValue);
				RaiseCellActivating(e);
				if (e.Cancel)
				{
					// The activation was canceled after the old cell had already been cleared, so
					// the old cell is told its active state changed even though no new cell took
					// its place.
					if (this._activeCell != oldValue && oldValue != null)
						oldValue.OnActiveCellChanged();

					return; // active cell changed
				}
			}

			this._activeCell = newValue;

			if ( this._activeCell != null )
			{
				// A handler may have changed the active record during the events above; a cell
				// whose record is no longer active is not kept.
				if ( this._activeRecord == null || this._activeRecord != this._activeCell.Record )
				{
					this._activeCell = null;
				}
				else
				{
					// Associate the cell valuepresenter object with the cell
					RecordPresenter rp = this._activeRecord.AssociatedRecordPresenter;

					if (rp != null)
					{
						Field field = this._activeCell.Field;

						// The presenter is looked up only when the record has a presenter, so a
						// record that has scrolled out of view leaves the cell without a presenter
						// link.
						CellValuePresenter presenter = CellValuePresenter.FromRecordAndField(this._activeCell.Record, field);

						if (presenter != null)
							// use internal shortcut property to set cvp without verification
							this._activeCell.AssociatedCellValuePresenterInternal = presenter;
					}

					if (this._activeCell != null)
						this._activeCell.OnActiveCellChanged();
				}
			}

			// The old cell is notified after _activeCell already holds the new value, so it sees
			// the new state when it updates.
			if (oldValue != null)
				oldValue.OnActiveCellChanged();

			// CellActivated is raised only when a cell ended up active; clearing the active cell
			// to null raises no activated event.
			if ( this._activeCell != null )
			{
				CellActivatedEventArgs ec = new CellActivatedEventArgs(this._activeCell);
				RaiseCellActivated(ec);
			}
        }
		#endregion // SetActiveCell

        #region SetActiveRecord

        /// <summary>
        /// Changes the active record and, when data source synchronization is enabled, pushes the
        /// new position into the current item of each record manager from the root down to the
        /// record's own manager.
        /// </summary>
        internal void SetActiveRecord(Record record, bool scrollIntoView)
        {
            this.VerifyAccess();
        
            if (record == this._activeRecord)
                return;

			// Don't activate a record that is disabled or whose parent is disabled
			if (record != null && !record.IsEnabledResolved)
				return;

			// With the force-clear flag set, clearing skips OnActiveRecordCleared and all
			// activation events; both fields are nulled first and then the old cell and the old
			// record are told they changed, in that order.
			if (record == null && this._forceClearActiveRecord)
			{
				Record curActiveRecord = this._activeRecord;
				Cell curActiveCell = this._activeCell;

				// clear the data immediately - we want to bypass the normal cleanup
				this._activeRecord = null;
				this._activeCell = null;

				if (curActiveCell != null)
					curActiveCell.OnActiveCellChanged();

				if (curActiveRecord != null)
					curActiveRecord.OnActiveRecordChanged();

				return;
			}

            // This check comes after the force-clear path, so a null record never throws here.
            if (record != null && record.DataPresenter != this)
                throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_10"));
							
			// If clearing the current active record fails, nothing changes and the old record
			// stays active.
			if (this.OnActiveRecordCleared(true))
				{
					// The record is scrolled into view only when the caller asks for it and
					// scrolling is not being bypassed.
					this.OnActiveRecordChange(record, scrollIntoView && !this._bypassScrollIntoView);

					// Synchronize the current item of the data source with the active record.
					//
					if (this.IsSynchronizedWithCurrentItem)
					{
						if (null == record)
							this.RecordManager.SetCurrentItemFromActiveRecord();
						else
						{
							// A record of any other type synchronizes through its parent data
							// record; a record with no data record above it falls back to the root
							// manager.
							DataRecord dataRecord = record.RecordType == RecordType.DataRecord ? record as DataRecord : record.ParentDataRecord;

							// The chain is pushed from the record up to its top ancestor, so
							// popping yields the root first. For C under B under A, the pushes are
							// C, B, A and the pops are A, B, C.
							Stack<DataRecord> recordsStack = new Stack<DataRecord>();

							while (null != dataRecord)
							{
								recordsStack.Push(dataRecord);
								dataRecord = dataRecord.ParentDataRecord;
							}

							bool isFirst = true;

							if (0 == recordsStack.Count)
								this.RecordManager.SetCurrentItemFromActiveRecord();
							else
							{
								while (0 < recordsStack.Count)
								{
									dataRecord = recordsStack.Pop();
									RecordManager rm = dataRecord.RecordManager;
									// Synchronization stops at the first manager that fails to
									// take the current item, so managers deeper in the chain are
									// left unchanged.
									if (!rm.SetCurrentItemFromActiveRecord())
										break;

									// Root record manager's active record synchronization is already
									// handled by the above if statement.
									if (isFirst)
									{
										// The first manager popped belongs to the top ancestor,
										// whose currency is already followed by the control, so
										// only deeper collection-view managers are wired and
										// tracked.
										isFirst = false;
									}
									else if (rm.IsCollectionView)
									{
										bool contains = false;
										if (null == this._nonRootCurrencyTrackingManagers)
											this._nonRootCurrencyTrackingManagers = new WeakList<RecordManager>();
										else
											contains = this._nonRootCurrencyTrackingManagers.Contains(rm);

										// Each manager is wired once, and the weak list remembers
										// it so a later activation elsewhere can unwire it.
										if (!contains)
										{
											rm.WireCollectionViewEvents();
											this._nonRootCurrencyTrackingManagers.Add(rm);
										}
									}
								}
							}
						}
					}

					// Unwire the collection view events from the record managers that are not
					// ancestors of the new active record anymore.
					//
					if (null != this._nonRootCurrencyTrackingManagers && this._nonRootCurrencyTrackingManagers.Count > 0)
					{
						// This cleanup runs on every successful activation, even when
						// synchronization is off. Managers no longer in the active record chain
						// are collected first and removed afterwards, so the weak list is not
						// changed while it is being enumerated.
						List<RecordManager> nonAncestorManagers = null;

						foreach (RecordManager rm in this._nonRootCurrencyTrackingManagers)
						{
							if (!rm.IsInActiveRecordChain)
							{
								if (null == nonAncestorManagers)
									nonAncestorManagers = new List<RecordManager>();

								nonAncestorManagers.Add(rm);
							}
						}

						if (null != nonAncestorManagers)
						{
							for (int i = 0, count = nonAncestorManagers.Count; i < count; i++)
							{
								RecordManager rm = nonAncestorManagers[i];
								this._nonRootCurrencyTrackingManagers.Remove(rm);
								rm.UnwireCollectionViewEvents();
							}
						}
					}
				}
		}
		#endregion // SetActiveRecord

        #region SetDefaultValue

        /// <summary>
        /// Reads a default value for a property of target from a style: the data presenter's
        /// default resource for the target's type, or the generic resource when dp is null. target
        /// must not be null, since its type is read first. The style's setter for sourceProperty is
        /// tried first, then the setter for targetProperty when the flag allows; the result is true
        /// when either one set the value.
        /// </summary>
        internal static bool SetDefaultValue(DataPresenterBase dp, FrameworkElement target, DependencyProperty targetProperty, DependencyProperty sourceProperty, bool extractTargetPropifSourceNotFound)
        {
            Style style;
            if (dp != null)
                style = dp.GetDefaultResource(target.GetType(), false) as Style;
            else
                style = DataPresenterBase.GetGenericResource(target.GetType()) as Style;
            

            bool retVal = false;

            if (style != null)
            {
                retVal = Utilities.SetPropertyFromStyle(target, targetProperty, style as Style, sourceProperty, true);

                if (!retVal)
                {
                    // Optionally fall back to the value of the target property in the style.
                    //
                    if (extractTargetPropifSourceNotFound)
                        retVal = Utilities.SetPropertyFromStyle(target, targetProperty, style as Style, targetProperty, true);
                }
            }

            return retVal;
        }
        #endregion //SetDefaultValue

        #region SetFieldDragManagerHelper
        /// <summary>
        /// The field is assigned before the loop, so anything a field chooser reads back while it
        /// runs UpdateIsDraggingItemFromDataPresenter already reflects the new manager, including
        /// null when a drag ends.
        /// </summary>
        internal void SetFieldDragManagerHelper( FieldDragManager fieldDragManager )
		{
			this._fieldDragManager = fieldDragManager;

			WeakList<FieldChooser> registeredFieldChoosers = this._registeredFieldChoosers;
			if (null != registeredFieldChoosers)
				foreach (FieldChooser chooser in registeredFieldChoosers)
					chooser.UpdateIsDraggingItemFromDataPresenter( );
		}

    #endregion // SetFieldDragManagerHelper

    #region StartFieldDragHelper

    /// <summary>
    /// If field is being dragged, start drag operation and return true.
    /// </summary>
    /// <param name="field"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    internal bool StartFieldDragHelper(Field field, MouseEventArgs e)
    {
        // first try the source element of the mouse event
        DependencyObject ele = e.Source as DependencyObject;
        // Walks up from the event source to the nearest LabelPresenter, counting the source
        // itself.
        LabelPresenter labelPresenter = null != ele ? Utilities.GetAncestorFromType(ele, typeof(LabelPresenter), true) as LabelPresenter : null;

        // if we didn't wind up with a label presenter then try
        // the element under the mouse position
        if (null == labelPresenter)
        {
            // The source may not sit inside a label, so the element under the mouse, with the
            // position taken relative to this control, is tried next.
            ele = this.InputHitTest(e.GetPosition(this)) as DependencyObject;

            labelPresenter = null != ele ? Utilities.GetAncestorFromType(ele, typeof(LabelPresenter), true) as LabelPresenter : null;
        }

        // A drag starts only from a label that belongs to the requested field and only if that
        // label agrees to start it.
        if (null != labelPresenter &&
            labelPresenter.Field == field &&
            labelPresenter.StartDragHelper(e, false))
        {
            return true;
        }
        return false;
    }
        #endregion // StartFieldDragHelper

			#region SuspendEndEditOnScroll

		/// <summary>
		/// Each call must be matched by one ResumeEndEditOnScroll call, since only the count
		/// records how many are active.
		/// </summary>
		internal void SuspendEndEditOnScroll()
		{
			_endEditOnScrollSuspendCount++;
		} 

			#endregion // SuspendEndEditOnScroll

			#region SuspendInitializeRecordFor

		/// <summary>
		/// Returns true and changes nothing when the record is already suspended, either as the top
		/// or in the list. Otherwise the current top moves onto the end of the list, the record
		/// becomes the new top, and false is returned. For example, with A on top, suspending B
		/// stores A in the list and returns false; suspending A again then returns true.
		/// </summary>
		internal bool SuspendInitializeRecordFor(Record record)
		{
			if (_initializeRecordSuspendedFor == null)
			{
				_initializeRecordSuspendedFor = record;
			}
			else
			{
				if (record == _initializeRecordSuspendedFor)
					return true;

				if (_initializeRecordSuspendedFor_List == null)
					_initializeRecordSuspendedFor_List = new List<Record>();
				else
				{
					if (_initializeRecordSuspendedFor_List.Contains(record))
						return true;
				}
				_initializeRecordSuspendedFor_List.Add(_initializeRecordSuspendedFor);
				_initializeRecordSuspendedFor = record;
			}

			return false;
		}

			#endregion //SuspendInitializeRecordFor	
    
        #region ToggleFocus

        /// <summary>
        /// Only acts while the active cell is in edit mode. The editor's text selection is saved,
        /// RefocusActiveCell is queued at Render priority with those values, and the control itself
        /// takes focus right away, so focus leaves the editor now and returns later with, for
        /// example, start 3 and length 2 restored.
        /// </summary>
        internal void ToggleFocusAsync()
        {
			Cell cell = this.ActiveCell;
			if (cell != null && cell.IsInEditMode)
            {
                //  Save off the textbox selection points
                int? selectionStart = null;
                int? selectionLength = null;

                TextBox t = this.GetActiveCellTextBoxWithFocus();
                if (null != t)
                {
                    selectionStart = t.SelectionStart;
                    selectionLength = t.SelectionLength;
                }

				this.Dispatcher.BeginInvoke( DispatcherPriority.Render, new RefocusActiveCellDelegate( this.RefocusActiveCell ), selectionStart, selectionLength );

				this.Focus();
            }
        }
        #endregion // ToggleFocus

    #region VerifyCurrentPanel

    /// <summary>
    /// Returns the record list control's panel. If the cached settings are missing or hold another
    /// panel, settings for the current one are cached first, so a panel that has been replaced is
    /// picked up the next time this is called.
    /// </summary>
    internal System.Windows.Controls.Panel VerifyCurrentPanel()
    {
        if (null == _currentRecordListControl)
            return null;

        ListBoxPanelSettings settings = GetPanelSettings(_currentRecordListControl);
        System.Windows.Controls.Panel panel = _currentRecordListControl.Panel;
        if (null != panel)

        {
            if (settings != null && settings.Panel == panel)
                return panel;

            if (null != panel)
                CachePanelSettings(panel, _currentRecordListControl);
        }
        return panel;
    }

        #endregion //VerifyCurrentPanel

			#region VerifyCurrentPanelForContainer

        /// <summary>
        /// Only runs while CurrentPanel is still unresolved. The container is used when it is a
        /// Visual; otherwise the item itself is used, which is the case when it is its own
        /// container.
        /// </summary>
        internal void VerifyCurrentPanel(object item, DependencyObject container)
        {
            // if for some reason we didn't get our panel yet then try to resolve it now
            if (null != this.CurrentPanel)
                return;

            Visual containerVisual = container as Visual;

            // the item won't be a visual unless
            // there are no record templates so try
            // using the item if the cast above failed
            if (null == containerVisual)
                containerVisual = item as Visual;

            System.Windows.Controls.Panel panel = null;

            // get the items host any time around now since it
            // will initialize the panel for the item container
            if (null != containerVisual)
                panel = Utilities.GetItemsHostFromItem(containerVisual) as System.Windows.Controls.Panel;

            // if we got a panel then cache it with the itemscontrol
            // in case we later don't have access to the container
            if (null != panel)
            {

                ListBoxPanelSettings panelSettings = null;
                ItemsControl ic = System.Windows.Controls.ItemsControl.GetItemsOwner(panel);

                if (null != ic)
                {
                    panelSettings = GetPanelSettings(ic);

                    // Settings are cached only when none exist or they hold no panel, so a panel
                    // that is already cached is not replaced.
                    if (null == panelSettings || panelSettings.Panel == null)
                        CachePanelSettings(panel, ic);
                }
            }
        }

			#endregion //VerifyCurrentPanelForContainer	
    	
			#region VerifyInternalRecords

        /// <summary>
        /// In a flat view InternalRecords is a FlatScrollRecordsCollection over the root record
        /// manager, reused while it still wraps that same manager; in any other view it is bound
        /// one way to ViewableRecords. Nothing happens until a view exists.
        /// </summary>
        internal void VerifyInternalRecords()
        {
            ViewBase view = this.CurrentViewInternal;

            if (null == view)
                return;

            bool isFlatView = this.IsFlatView;

            ViewableRecordCollection vrc = this.ViewableRecords;

            RecordManager rm = this.RecordManager;

            if (isFlatView)
            {
                if (this.InternalRecords is FlatScrollRecordsCollection && 
                    ((FlatScrollRecordsCollection)this.InternalRecords).RecordManager == rm)
                    return;

                // Setting a local value removes any one-way binding set in the non-flat branch,
                // and the binding call replaces the local value when the view stops being flat.
                this.SetValue(DataPresenterBase.InternalRecordsProperty, new FlatScrollRecordsCollection(rm));
                return;
            }

            this.SetBinding(DataPresenterBase.InternalRecordsProperty, Utilities.CreateBindingObject(DataPresenterBase.ViewableRecordsProperty, BindingMode.OneWay, this));            
        }

			#endregion //VerifyInternalRecords	
    
			#region VerifyOperationIsAllowed

        /// <summary>
        /// Maps the event's argument type to a UIOperation and checks it. Types it does not
        /// recognize, and position change reasons other than the five listed, are always allowed.
        /// </summary>
        internal bool VerifyOperationIsAllowed(System.Windows.RoutedEventArgs args)
        {
            UIOperation op;
            if (args is EditModeStartingEventArgs)
            {
                op = UIOperation.Edit;
            }
            else if (args is FieldPositionChangingEventArgs)
            {
                FieldPositionChangingEventArgs fieldPositionChanging = args as FieldPositionChangingEventArgs;

                switch (fieldPositionChanging.ChangeReason)
                {
                    case FieldPositionChangeReason.Moved:
                        op = UIOperation.FieldMoving;
                        break;
                    case FieldPositionChangeReason.Hidden:
                    case FieldPositionChangeReason.Displayed:
                        op = UIOperation.FieldVisibility;
                        break;
                    case FieldPositionChangeReason.Fixed:
                    case FieldPositionChangeReason.Unfixed:
                        op = UIOperation.FieldFixing;
                        break;
                    default:
                        return true;
                }
            }
            else if (args is GroupingEventArgs)
            {
                op = UIOperation.FieldGrouping;
            }
            else if (args is RecordsDeletingEventArgs)
            {
                op = UIOperation.DeleteRecord;
            }
            else if (args is RecordFixedLocationChangingEventArgs)
            {
                op = UIOperation.RecordFixing;
            }
            else if (args is RecordFilterChangingEventArgs)
            {
                op = UIOperation.RecordFiltering;
            }
            else if (args is RecordExpandingEventArgs || args is RecordCollapsingEventArgs)
            {
                op = UIOperation.RecordExpandCollapse;
            }
            else if (args is SummarySelectionControlOpeningEventArgs)
            {
                op = UIOperation.FieldSummaries;
            }
            else if ( args is Infragistics.Windows.DataPresenter.Events.SortingEventArgs )
            {
                op = UIOperation.FieldSorting;
            }
            else if (args is Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs)
            {
                op = UIOperation.Paste;
            }
            else
            {
                return true;
            }

            // A disallowed operation has already shown a message box by the time this returns; the
            // event is then canceled through CancelableRoutedEventArgs or, if it isn't one of
            // those, through EditModeStartingEventArgs, and false is returned.
            if (this.VerifyOperationIsAllowed(op))
                return true;

            // Try to cancel the event, as appropriate
            Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs cancelableArgs = args as CancelableRoutedEventArgs;
            if (cancelableArgs != null)
            {
                cancelableArgs.Cancel = true;
            }
            else
            {
                EditModeStartingEventArgs editModeStarting = args as EditModeStartingEventArgs;
                if (editModeStarting != null)
                    editModeStarting.Cancel = true;
            }

            return false;
        }

        /// <summary>
        /// When the operation is not allowed, a modal warning is shown whose text is looked up with
        /// a key built from the enum name; UIOperation.Edit gives "UIOperation_Edit".
        /// </summary>
        internal bool VerifyOperationIsAllowed(UIOperation operation)
        {
            if (this.IsOperationAllowed(operation))
                return true;

            string operationString = "UIOperation_" + operation.ToString();

            string message = DataPresenterBase.GetString("ExportOperationDisabled_Message", DataPresenterBase.GetString(operationString));
            string title = DataPresenterBase.GetString("ExportOperationDisabled_Title");

            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            return false;
        }

        #endregion //VerifyOperationIsAllowed	
    
			#region VerifyRecordManagerDataSource

        internal void VerifyRecordManagerDataSource()
        {
            // Before initialization this only proceeds for an export control that is not a report
            // control; every other control waits until it is initialized.
            if (!this.IsInitialized)
            {
                if (!this.IsExportControl || this.IsReportControl)
                    return;
            }

            // With no DataSource set, the items collection is used as the internal source, but
            // only when it holds at least one item.
            if (null == this.DataSource && null != this._dataItems && 0 < this._dataItems.Count)
            {
                this.SetValue(DataPresenterBase.DataSourceInternalPropertyKey, this._dataItems);
            }
    				    
            this.RecordManager.DataSource = this.DataSourceInternal as System.Collections.IEnumerable;

            // The initialized flag is set once the record manager has a source; assigning a null
            // source later does not clear it here.
            if (null != this.RecordManager.DataSource)
                this._isRecordManagerDataSourceInitialized = true;

            GridUtilities.NotifyCalcAdapter(this, this, "DataSource", null);
        }

			#endregion //VerifyRecordManagerDataSource	
        
			#region WireLayoutUpdated

        /// <summary>
        /// Registers a callback to be run from ProcessLayoutUpdatedCallbackList. The count is taken
        /// before Add, so the LayoutUpdated handler is attached only when the set was empty, and
        /// one handler serves every registered callback.
        /// </summary>
        internal void WireLayoutUpdated(GridUtilities.MethodDelegate callback)
        {
			if (null == this._layoutUpdatedCallbacks)
				this._layoutUpdatedCallbacks = new HashSet();

			int count = this._layoutUpdatedCallbacks.Count;

			this._layoutUpdatedCallbacks.Add(callback);

			if (count == 0)
			{
				this.LayoutUpdated += new EventHandler(this.ProcessLayoutUpdatedCallbackList);
			}
        }
        #endregion //WireLayoutUpdated
        #endregion //Internal Methods

        #region Protected/Public Methods
        #region GetRecordListControlStyle

        /// <summary>
        /// Returns the style for the <see cref="RecordListControl"/> associated with the specified <see cref="FieldLayout"/>.
        /// </summary>
        /// <param name="fieldLayout">The <see cref="FieldLayout"/> for which the style should be returned.</param>
        /// <returns>A <see cref="Style"/> for the <see cref="RecordListControl"/> associated with the specified <see cref="FieldLayout"/> or null if no style is available.</returns>
        protected internal virtual Style GetRecordListControlStyle(FieldLayout fieldLayout)
        {
			// The style is resolved in order: field layout settings, then the data presenter's
			// field layout settings, then the control's resources. FindResource throws when no
			// resource exists for the key, and a resource that is not a Style yields null.
			Style style = null;

			// first check the field layout's settings
			if (fieldLayout != null && fieldLayout.HasSettings)
				style = fieldLayout.Settings.RecordListControlStyle;

			// if still not found then check the data presenter's settings if they exist
			if (null == style && this.HasFieldLayoutSettings)
				style = this.FieldLayoutSettings.RecordListControlStyle;

			if (null != style)
				return style;

			// if still not found then resolve it from the control's resources
			return this.FindResource(typeof(RecordListControl)) as Style;
        }

        #endregion //GetRecordListControlStyle


		#region OnReceiveWeakEvent

		/// <summary>
		/// Notification that an event that this listener is listening for has been raised.
		/// </summary>
		/// <param name="managerType">The type of <see cref="System.Windows.WeakEventManager"/> calling this method.</param>
		/// <param name="sender">Object that originated the event.</param>
		/// <param name="e">Event data.</param>
		/// <returns>True if the event was handled, otherwise false.</returns>
		protected virtual bool OnReceiveWeakEvent(System.Type managerType, object sender, EventArgs e)
		{
			// Only property change notifications are handled: changes from FieldLayoutSettings and
			// FieldSettings are forwarded, other senders are accepted without action, and any
			// other manager type returns false.
			if (managerType == typeof(System.ComponentModel.PropertyChangedEventManager))
			{
				System.ComponentModel.PropertyChangedEventArgs args = e as System.ComponentModel.PropertyChangedEventArgs;
				if (args != null)
				{
					if (sender is FieldLayoutSettings)
					{
						this.OnFieldLayoutSettingsPropertyChanged(sender, args);
					}
					else if (sender is FieldSettings)
					{
						this.OnFieldSettingsPropertyChanged(sender, args);
					}
					
					return true;
				}
			}

			return false;
		}

		#endregion //OnReceiveWeakEvent

            #region OnSortCriteriaChanged

            /// <summary>
            /// Called when a property is explicitly changed on the fieldlayout that 
            /// affects the resolved sort directions of fields. This method will then
            /// apply the new sort criteria to all dependent records.
            /// </summary>
            /// <param name="fieldLayout"></param>
            protected internal virtual void OnSortCriteriaChanged(FieldLayout fieldLayout)
            {
                // A loaded control applies the sort criteria at once. An unloaded one queues the
                // work at Input priority, unless it is a synchronous control; a synchronous
                // control applies it at once, except a report control, which skips it here.
                if (this.IsLoaded)
                {
                    this.OnProcessSortCriteria(fieldLayout);  
                }
                else
                {
                    // The control is not loaded yet so process the sort criteria asynchronously
                    // unless this is a synchronous control.
                    if (!this.IsSynchronousControl)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ProcessSortCriteria(this.OnProcessSortCriteria), fieldLayout);
                    }
                    else
                    {
                        if (!this.IsReportControl)
                        {
                            this.OnProcessSortCriteria(fieldLayout);
                        }
                    }
                }
            }

            #endregion //OnSortCriteriaChanged
            
        #endregion // Protected/Public Methods
        #region Private Methods
			#region AddToSelectedCollection

        /// <summary>
        /// Adds the item to the records, cells or fields collection that matches its runtime type;
        /// items of any other type are ignored.
        /// </summary>
        private void AddToSelectedCollection(SelectedItemHolder selected, Infragistics.Windows.Selection.ISelectableItem item)
        {
            if (item is Record)
                selected.Records.InternalAdd(item as Record);
            else if (item is Cell)
                selected.Cells.InternalAdd(item as Cell);
            else if (item is Field)
                selected.Fields.InternalAdd(item as Field);
        }
			#endregion //AddToSelectedCollection

            #region CachePanelSettings

        /// <summary>
        /// A new settings object is created on each call and replaces any settings already cached
        /// on the ItemsControl; a null panel or control is ignored.
        /// </summary>
        private void CachePanelSettings(System.Windows.Controls.Panel panel, ItemsControl ic)
        {
            if (null == panel || null == ic)
                return;

            ListBoxPanelSettings settings = new ListBoxPanelSettings();
            settings.Panel = panel;

            SetPanelSettings(ic, settings);
        }

			#endregion //CachePanelSettings

            #region CalculateSelectionRange

        /// <summary>
        /// Builds a cell range from the pivot cell to the given cell. Every record and field the
        /// evaluator returns is crossed, and a cell is added only when its record is a data record,
        /// the cell falls inside the range and it is selectable. Nothing is added without a pivot
        /// cell or when either cell has no record.
        /// </summary>
        private void CalculateSelectionRange(Cell cell, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
        {
            if ( null == this._pivotCell || null == cell )
                return;

            Record record = cell.Record;
            Record pivotRecord = this._pivotCell.Record;

            if ( pivotRecord == null || record == null )
                return;

            // Since records can be sorted and grouped, calculate the range such that it includes all the records
            // that fall in between the pivot and new record.
            RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotCell, cell, this._snaking);

            SelectedRecordCollection recs = this.GetRecordsForSelection( select, evaluator );

            SelectedFieldCollection fields = this.GetFieldsForSelection( select, evaluator );

            for ( int i = 0; i < recs.Count; i++ )
            {
                for ( int j = 0; j < fields.Count; j++ )
                {
                    DataRecord dataRecord = recs[i] as DataRecord;
    					
                    if ( dataRecord != null )
                    {
                        Field fld = fields[j];

                        if ( evaluator.IsCellInRange( dataRecord, fld, false, false ) )
                        {
                            Cell c = dataRecord.Cells[ fld ];

                            if ( null != c && ( ( Infragistics.Windows.Selection.ISelectableItem ) c ).IsSelectable )
                                newSelection.Cells.InternalAdd( c );
                        }
                    }
                }
            }

            // Handle CTRL+Shift ( Range with toggle select off ).
            //
            if ( !clearExistingSelection )
            {
                // When the existing selection is kept, cells come from the snapshot and are kept
                // when the evaluator, called with the inverse of select, reports them outside the
                // range; fields come from the current selection.
                foreach ( Cell c in this.SelectionSnapshot.Cells )
                {
                    if ( !evaluator.IsCellInRange( c.Record, c.Field, !select, false ) )
                        newSelection.Cells.InternalAdd( c );
                }

                // Since we are not clearing the existing selection, also copy over the
                // existing field selection.
                //
                newSelection.Fields.InternalAddRange( this.SelectedItems.Fields );
            }
        }

			#endregion //CalculateSelectionRange

            #region CalculateSelectionRange

        /// <summary>
        /// When no pivot field exists, the given field becomes the pivot, so the range starts and
        /// ends on it and holds just that field.
        /// </summary>
        private void CalculateSelectionRange(Field field, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
        {
            if (null == this._pivotField)
                ((ISelectionHost)this).SetPivotItem(field, false);

            RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotField, field, this._snaking);

            newSelection.Fields.InternalAddRange(this.GetFieldsForSelection(select, evaluator));

            if (!clearExistingSelection)
            {
                // Take into account the current selection.
                foreach (Field fld in this.SelectionSnapshot.Fields)
                {
                    if (!evaluator.IsFieldInRange(fld, !select, false))
                        newSelection.Fields.InternalAdd(fld);
                }

                // Since we are not clearing the existing selection, also copy over the
                // existing cell and record selections.
                //
                newSelection.Cells.InternalAddRange(this.SelectedItems.Cells);
                newSelection.Records.InternalAddRange(this.SelectedItems.Records);
            }
        }

			#endregion //CalculateSelectionRange

			#region CalculateSelectionRange

        /// <summary>
        /// When no pivot record exists, the given record becomes the pivot, so the first range
        /// holds only that record.
        /// </summary>
        private void CalculateSelectionRange(Record record, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
        {
            if (null == this._pivotRecord)
                ((ISelectionHost)this).SetPivotItem(record, false);

            RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotRecord, record, this._snaking);

            newSelection.Records.InternalAddRange(this.GetRecordsForSelection(select, evaluator));

            if (!clearExistingSelection)
            {
                // Snapshot records the evaluator reports outside the range are kept, and current
                // field selections are copied; selected cells are not carried over.
                foreach (Record rec in this.SelectionSnapshot.Records)
                {
                    if (!evaluator.IsRecordInRange(rec, !select, false))
                        newSelection.Records.InternalAdd(rec);
                }

                // Since we are not clearing the existing selection, also copy over the
                // existing field selection.
                //
                newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
            }
        }
		#endregion //CalculateSelectionRange

            #region CalculateScrollOffsetFactorInRecords

        /// <summary>
        /// Records per scroll step: 2 for Fast and 1 for every other speed.
        /// </summary>
        private double CalculateScrollOffsetFactorInRecords(ScrollSpeed speed, double viewportExtent)
        {
            switch (speed)
            {
                case ScrollSpeed.Fast: return 2;
                default: return 1;
            }
        }

		#endregion // CalculateScrollOffsetFactorInRecords

			#region CalculateScrollOffsetFactorInPixels

        /// <summary>
        /// Pixels per scroll step: fixed for the four slowest speeds, and for faster speeds a share
        /// of the viewport clamped to a range. Fast takes a fifth within 35 to 50, so a 300 pixel
        /// viewport gives 60, capped to 50, and a 100 pixel one gives 20, raised to 35. Faster
        /// takes a quarter within 40 to 100, and any other speed a third within 50 to 200, so 450
        /// gives 150.
        /// </summary>
        private double CalculateScrollOffsetFactorInPixels(ScrollSpeed speed, double viewportExtent)
        {
            switch (speed)
            {
                case ScrollSpeed.Slowest: return 2;
                case ScrollSpeed.Slower: return 8;
                case ScrollSpeed.Slow: return 16;
                case ScrollSpeed.Normal: return 30;
                case ScrollSpeed.Fast: return Math.Max(35, Math.Min(50, viewportExtent / 5));
                case ScrollSpeed.Faster: return Math.Max(40, Math.Min(100, viewportExtent / 4));
                default: return Math.Max(50, Math.Min(200, viewportExtent / 3));
            }
        }

			#endregion //CalculateScrollOffsetFactorInPixels

			#region CanAutoSizeField

        /// <summary>
        /// Auto-sizing is possible only when the command parameter is a Field whose resolved
        /// auto-size options are not None.
        /// </summary>
        private bool CanAutoSizeField(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo)
        {
            Field field = commandInfo.Parameter as Field;

            return null != field && FieldAutoSizeOptions.None != field.AutoSizeOptionsResolved;
        }

			#endregion //CanAutoSizeField	
    
			#region CanExecuteUndoCommand

		private bool CanExecuteUndoCommand(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo)
		{
			if ( !this.IsUndoEnabled )
			{
				// With undo disabled, routing continues so an element further up the tree can
				// handle the command.
				commandInfo.ContinueRouting = true;
				return false;
			}

			if ( null == this._history )
				return false;

			// Undo and Redo each depend on the history; any other command routed here is reported
			// as not executable.
			if ( commandInfo.Command == DataPresenterCommands.Undo )
				return this._history.CanUndo();
			else if ( commandInfo.Command == DataPresenterCommands.Redo )
				return this._history.CanRedo();

			return false;
		}

			#endregion // CanExecuteUndoCommand
    
			#region CanToggleIsExpanded

        /// <summary>
        /// Enabled whenever a record can be resolved from the command info; the record's current
        /// state is not checked.
        /// </summary>
        private static bool CanToggleIsExpanded(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo)
        {
            Record rec = DataPresenterBase.GetRecord(commandInfo);

            return null != rec;
        }

			#endregion //CanToggleIsExpanded

			#region CanToggleCardCollapsedState

        private static bool CanToggleCardCollapsedState(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo)
        {
            Record rec = DataPresenterBase.GetRecord(commandInfo);

            return null != rec;
        }


			#endregion //CanToggleCardCollapsedState	
    
			#region CanToggleEmptyCardCellsCollapsedState

        private static bool CanToggleEmptyCardCellsCollapsedState(Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo)
        {
            Record rec = DataPresenterBase.GetRecord(commandInfo);

            return null != rec;
        }

			#endregion //CanToggleEmptyCardCellsCollapsedState

			#region CommitChangesToRecord

        /// <summary>
        /// Commits a data record that has changes; a null or unchanged record is ignored.
        /// </summary>
        private void CommitChangesToRecord(DataRecord record)
        {
            if (null == record)
                return;

            if (!record.IsDataChanged)
                return;
            
            // If we are committing the new record, we'll need to invalidate the generated styles
            // after updating.
            //
            bool isNewRecordUpdate = record.IsAddRecord && !record.IsAddRecordTemplate;

            if (record.Update())
            {
                if ( isNewRecordUpdate )
                {
                    // Styles whose invalidation was deferred are rebuilt once the new record has
                    // been committed.
                    if ( this._invalidateGeneratedStylesPending )
                        this.OnInvalidateGeneratedStyles();
                }

                // if the new record was updated then scroll it into view
                if (isNewRecordUpdate)
                {
                    // The layout is updated synchronously so the panel has arranged the committed
                    // record before it is asked to bring that record into view; panels that are
                    // not IViewPanel don't scroll.
                    UpdateLayout( );

                    IViewPanel vp = this.CurrentPanel as IViewPanel;
                    if (null != vp)
                        vp.EnsureRecordIsVisible(record);
                }
            }
        }
		#endregion // CommitChangesToRecord
        #endregion //Private Methods
    
        #endregion //Methods
    } 
	#endregion // DataPresenterBase


}
