using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

using Infragistics.Collections;
using Infragistics.Controls.Layouts;
using Infragistics.Controls.Layouts.Primitives;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Base Class

	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		internal void SetActiveRecord(Record record, bool scrollIntoView)
		{
			this.VerifyAccess();

			if (record == _activeRecord)
				return;

			if (null != record && false == record.IsEnabledResolved)
				return;

			if (null == record && _forceClearActiveRecord == true)
			{
				Record prevRecord = _activeRecord;
				Cell prevCell = _activeCell;

				_activeRecord = null;
				_activeCell = null;

				if (prevCell != null)
					prevCell.OnActiveCellChanged();

				if (prevRecord != null)
					prevRecord.OnActiveRecordChanged();

				return;
			}

			if (null != record && record.DataPresenter != this)
				throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_10"));

			if (this.OnActiveRecordCleared(true))
			{
				this.OnActiveRecordChange(record, scrollIntoView && !_bypassScrollIntoView);

				if (this.IsSynchronizedWithCurrentItem)
				{
					if (null == record)
						this.RecordManager.SetCurrentItemFromActiveRecord();
					else
					{
						DataRecord dataRecord = null != record && record.RecordType == RecordType.DataRecord ? record as DataRecord : record.ParentDataRecord;

						Stack<DataRecord> recordsToSetFromMostRootRecordToLeastRootRecord = new Stack<DataRecord>();

						while (null != dataRecord)
						{
							recordsToSetFromMostRootRecordToLeastRootRecord.Push(dataRecord);
							dataRecord = dataRecord.ParentDataRecord;
						}

						bool setCurrentItemFromRootRecord = true;

						if (recordsToSetFromMostRootRecordToLeastRootRecord.Count == 0)
						{
							this.RecordManager.SetCurrentItemFromActiveRecord();
						}
						else
						{
							while (recordsToSetFromMostRootRecordToLeastRootRecord.Count > 0)
							{
								dataRecord = recordsToSetFromMostRootRecordToLeastRootRecord.Pop();

								RecordManager rm = dataRecord.RecordManager;

								if (rm.SetCurrentItemFromActiveRecord() == false)
									break;

								if (setCurrentItemFromRootRecord)
								{
									setCurrentItemFromRootRecord = false;
								}
								else if (rm.IsCollectionView)
								{
									bool alreadyWiredUp = false;

									if (null == _nonRootCurrencyTrackingManagers)
										_nonRootCurrencyTrackingManagers = new WeakList<RecordManager>();
									else
										alreadyWiredUp = _nonRootCurrencyTrackingManagers.Contains(rm);

									if (alreadyWiredUp == false)
									{
										rm.WireCollectionViewEvents();
										_nonRootCurrencyTrackingManagers.Add(rm);
									}
								}
							}
						}
					}
				}


				if (_nonRootCurrencyTrackingManagers != null && _nonRootCurrencyTrackingManagers.Count > 0)
				{
					List<RecordManager> managersToUnWireCollectionViewEvents = null;

					foreach (RecordManager rm in _nonRootCurrencyTrackingManagers)
					{
						if (false == rm.IsInActiveRecordChain)
						{
							if (null == managersToUnWireCollectionViewEvents)
								managersToUnWireCollectionViewEvents = new List<RecordManager>();

							managersToUnWireCollectionViewEvents.Add(rm);
						}
					}


					if (null != managersToUnWireCollectionViewEvents)
					{
						int count = managersToUnWireCollectionViewEvents.Count;
						for (int i = 0; i < count; i++)
						{
							RecordManager rm = managersToUnWireCollectionViewEvents[i];
							_nonRootCurrencyTrackingManagers.Remove(rm);
							rm.UnwireCollectionViewEvents();
						}
					}
				}
			}
		}

		internal static bool SetDefaultValue(DataPresenterBase dp, FrameworkElement target, DependencyProperty targetProperty, DependencyProperty sourceProperty, bool extractTargetPropifSourceNotFound)
		{
			Style defaultStyle;

			if (null != dp)
				defaultStyle = dp.GetDefaultResource(target.GetType(), false) as System.Windows.Style;
			else
				defaultStyle = DataPresenterBase.GetGenericResource(target.GetType()) as System.Windows.Style;

			bool retVal = false;

			if (null != defaultStyle)
			{
				retVal = Utilities.SetPropertyFromStyle(target, targetProperty, defaultStyle, sourceProperty, true);

				if (retVal == false)
				{
					if (extractTargetPropifSourceNotFound == true)
						retVal = Utilities.SetPropertyFromStyle(target, targetProperty, defaultStyle, targetProperty, true);
				}
			}

			return retVal;
		}

		internal void SetFieldDragManagerHelper(FieldDragManager fieldDragManager)
		{
			_fieldDragManager = fieldDragManager;

			// Put in a back reference to the FieldDragManager in the FieldChoosers registered with this DataPresenter
			//
			WeakList<FieldChooser> registeredFieldChoosers = _registeredFieldChoosers;
			if (registeredFieldChoosers != null)
			{
				foreach (FieldChooser fc in registeredFieldChoosers)
					fc.UpdateIsDraggingItemFromDataPresenter();
			}
		}
		/// <summary>
		/// Called from the LabelPresenter.Start drag event handler to start 
		/// dragging a field from a different DataPresenter
		/// </summary>
		/// <param name="field"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		internal bool StartFieldDragHelper(Field field, MouseEventArgs e)
		{
			// The LabelPresenter can reference whatever DataPresenter it originated from so we need to determine
			// that and verify it is the one currently being dragged from, otherwise we may mistake the Dragging from the
			// wrong DataPresenter and then open an invalid drag operation
			//
			DependencyObject dp = e.Source as DependencyObject;
			LabelPresenter lp = dp != null ? Utilities.GetAncestorFromType(dp, typeof(LabelPresenter), true) as LabelPresenter : null;

			// this should only occur if the mouse button is stilled pressed down after the GotKeyboardFocus event 
			// has been handled and we are here to start a drag operation
			if (null == lp)
			{	
				dp = this.InputHitTest(e.GetPosition(this)) as DependencyObject;
				lp = dp != null ? Utilities.GetAncestorFromType(dp, typeof(LabelPresenter), true) as LabelPresenter : null;
			}

			if (null != lp && lp.Field == field && lp.StartDragHelper(e, false))
				return true;

			return false;
		}

		internal void SuspendEndEditOnScroll()
		{
			_endEditOnScrollSuspendCount++;
		}

		internal bool SuspendInitializeRecordFor(Record record)
		{
			//if we haven't set the property before then set it and avoid a 
			//double check in the actual property value for null
			if (null == _initializeRecordSuspendedFor)
				_initializeRecordSuspendedFor = record;
			else
			{
				//if the record is already the one that we are suspending for then
				//ignore the call
				if (record == _initializeRecordSuspendedFor)
				{
					return true;
				}
				//otherwise check the list that may have the value
				else
				{
					//if it isn't null then we may find it in the list
					if (null == _initializeRecordSuspendedFor_List)
						_initializeRecordSuspendedFor_List = new List<Record>();
					//otherwise if we found it in the list then return 
					else if (_initializeRecordSuspendedFor_List.Contains(record))
					{
						return true;
					}

					//if we didn't find it in the list then add the current value
					//to the list
					_initializeRecordSuspendedFor_List.Add(_initializeRecordSuspendedFor);

					//and set the current property value to the passed in record
					_initializeRecordSuspendedFor = record;
				}
			}

			//otherwise return false so the calling method will proceed.
			return false;
		}

		internal void ToggleFocusAsync()
		{
			this.Focus();

			var activeCell = this.ActiveCell;
			if (activeCell != null && activeCell.IsInEditMode)
				this.Dispatcher.BeginInvoke(DispatcherPriority.Render, (GridUtilities.MethodDelegate)this.RefocusActiveCell);
		}

		/// <summary>
		/// Verifies that the Panel property on the CurrentRecordListControl returns a non-null ViewDefinitionPanel.
		/// </summary>
		/// <returns>Panel of <see cref="ViewDefinitionPanel"/>.</returns>
		internal System.Windows.Controls.Panel VerifyCurrentPanel()
		{
			if (null == _currentRecordListControl)
				return null;

			ListBoxPanelSettings currentPanelSetting = GetPanelSettings(_currentRecordListControl);
			Panel panel = _currentRecordListControl.Panel;

			if (panel != null)
			{
				if (null != currentPanelSetting && currentPanelSetting.Panel == panel)
					return panel;
				else if (null != panel)
					CachePanelSettings(panel, _currentRecordListControl);
			}

			return panel;
		}

		internal void VerifyCurrentPanel(object item, DependencyObject container)
		{
			if (this.CurrentPanel != null)
				return;

			// try to find the panel from a container/item
			Visual visualItem = container as Visual;

			if (null == visualItem)
				visualItem = item as Visual;

			Panel panel = null;

			if (null != visualItem)
				panel = Utilities.GetItemsHostFromItem(visualItem) as Panel;

			if (panel != null)
			{
				ListBoxPanelSettings itemPanelSetting = null;
				ItemsControl itemsControl = ItemsControl.GetItemsOwner(panel);

				if (null != itemsControl)
				{
					itemPanelSetting = DataPresenterBase.GetPanelSettings(itemsControl);

					if (null == itemPanelSetting || null == itemPanelSetting.Panel)
						this.CachePanelSettings(panel, itemsControl);
				}
			}
		}

		private void CachePanelSettings(Panel panel, ItemsControl ic)
		{
			if (null == panel || null == ic)
				return;

			DataPresenterBase.ListBoxPanelSettings panelSettings = new DataPresenterBase.ListBoxPanelSettings();
			panelSettings.Panel = panel;
			DataPresenterBase.SetPanelSettings(ic, panelSettings);
		}

		/// <summary>
		/// Checks the current view and forces a rebind if the view is not a flat view and the records list is flat. Or, checks the current view is a flat view and the records list is hierarchical and forces a re-bind.
		/// </summary>
		/// <remarks>
		/// Note: this method is also called as an optimization to see if our binding for ViewableRecords is initialized and if it isn't and it can finally
		/// be initialized then if the ViewableRecords isn't initialized by the time a FindResource is called then ViewBase.GetDefaultResource will pick
		/// up the wrong style for valuerecordpresenter since it won't know about the card templates defined in the markup until the ViewableRecords are
		/// initialized.
		/// </remarks>
		internal void VerifyInternalRecords()
		{
			ViewBase view = this.CurrentViewInternal;

			if (view == null)
				return;

			bool isFlatView = this.IsFlatView;

			// make sure its been lazy-loaded 
			ReadOnlyRecordCollection viewableRecords = this.ViewableRecords;

			// get the source collection 
			RecordManager rm = this.RecordManager;

			// for flatviews, we don't want to bind to the collection      
			if (isFlatView)
			{
				// do we already have a flat scroll record collection on the current rm? 
				FlatScrollRecordsCollection existingFsrc = this.InternalRecords as FlatScrollRecordsCollection;
				if (existingFsrc != null && existingFsrc.RecordManager == rm)
					return;

				this.SetValue(DataPresenterBase.InternalRecordsProperty, new FlatScrollRecordsCollection(rm));
			}
			else
			{
				this.SetBinding(DataPresenterBase.InternalRecordsProperty, Utilities.CreateBindingObject(DataPresenterBase.ViewableRecordsProperty, BindingMode.OneWay, this));
			}
		}

		/// <summary>
		/// Binds the DataSourceInternal to the RecordManager.DataSource.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This call will only be made once the IGControlBase is initialized (i.e. the OnInitialized override has been called). Attempts to call this before the control has been initialized will be ignored.
		/// </para>
		/// </remarks>
		internal void VerifyRecordManagerDataSource()
		{
			if (!this.IsInitialized)
			{
				if (!this.IsExportControl || this.IsReportControl)
					return;
			}

			// when no data source was provided but data items were added directly,
			// use the data items as the internal data source
			//
			if (this.DataSource == null && _dataItems != null && _dataItems.Count > 0)
				this.SetValue(DataPresenterBase.DataSourceInternalPropertyKey, _dataItems);

			RecordManager rm = this.RecordManager;

			// we need to set the record manager's data source to the resolved data source
			rm.DataSource = (this.DataSourceInternal as IEnumerable);

			if (this.RecordManager.DataSource != null)
				_isRecordManagerDataSourceInitialized = true;
		}

		internal void WireLayoutUpdated(GridUtilities.MethodDelegate callback)
		{
			if (_layoutUpdatedCallbacks == null)
				_layoutUpdatedCallbacks = new Infragistics.Windows.Helpers.HashSet();

			int prevCount = _layoutUpdatedCallbacks.Count;
			_layoutUpdatedCallbacks.Add(callback);

			if (prevCount == 0)
				this.LayoutUpdated += this.ProcessLayoutUpdatedCallbackList;
		}

		#region GetRecordListControlStyle

		/// <summary>
		/// Returns the style that should be applied to <see cref="RecordListControl"/> elements for the specified <see cref="FieldLayout"/>.
		/// </summary>
		/// <param name="fieldLayout">The field layout for which the style is needed.</param>
		/// <returns>The style for a RecordListControl or null if no style is defined.</returns>
		protected internal virtual System.Windows.Style GetRecordListControlStyle(FieldLayout fieldLayout)
		{
			Style style = null;

			if (null != fieldLayout && fieldLayout.HasSettings)
				style = fieldLayout.Settings.RecordListControlStyle;

			if (style == null && this.HasFieldLayoutSettings)
				style = this.FieldLayoutSettings.RecordListControlStyle;

			return style;
		}

		#endregion //GetRecordListControlStyle

		#region OnDelayedSortCriteriaChanged

		/// <summary>
		/// Called when the sort criteria for a FieldLayout is (a) about to be changed or (b) has changed and the events are delivered at a delayed priority to give the data manager a chance to sort it self
		/// </summary>
		/// <param name="fieldLayout">FieldLayout that will have the sort criteria changed.</param>
		protected internal virtual void OnSortCriteriaChanged(FieldLayout fieldLayout)
		{
			if (this.IsLoaded)
			{
				this.OnProcessSortCriteria(fieldLayout);
				return;
			}

			if (!this.IsSynchronousControl)
			{
				// notify the DM after its had a chance to sort itself for performance. Render priority wasn't
				// good enough since one of the arguments to various methods touching the field layout cells
				// is the Field when it should be the FieldLayout as the container
				this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ProcessSortCriteria(OnProcessSortCriteria), fieldLayout);
			}
			else
			{
				if (!this.IsReportControl)
					// if its a synchronous control then just do it immediately
					OnProcessSortCriteria(fieldLayout);
			}
		}
		#endregion //OnDelayedSortCriteriaChanged

		#region OnReceiveWeakEvent

		/// <summary>
		/// Processes a weak event handler notification.
		/// </summary>
		protected virtual bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(PropertyChangedEventManager))
			{
				System.ComponentModel.PropertyChangedEventArgs pcea = e as System.ComponentModel.PropertyChangedEventArgs;

				if (null != pcea)
				{
					if (sender is FieldLayoutSettings)
						this.OnFieldLayoutSettingsPropertyChanged(sender, pcea);
					else if (sender is FieldSettings)
						this.OnFieldSettingsPropertyChanged(sender, pcea);

					return true;
				}
			}

			return false;
		}
		#endregion //OnReceiveWeakEvent

		#region AddToSelectedCollection
		
		private void AddToSelectedCollection(SelectedItemHolder selected, ISelectableItem item)
		{
			if (item is Record)
				selected.Records.InternalAdd(item as Record);
			else if (item is Cell)
				selected.Cells.InternalAdd(item as Cell);
			else if (item is Field)
				selected.Fields.InternalAdd(item as Field);
		}

		#endregion // AddToSelectedCollection
		#region CalculateSelectionRange

		private void CalculateSelectionRange(Cell cell, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			if (null == _pivotCell || null == cell)
			{
				return;
			}

			Record ourDataRecord = cell.Record as DataRecord;
			Record pivotDataRecord = _pivotCell.Record as DataRecord;
			if (null == ourDataRecord || null == pivotDataRecord)
			{
				return;
			}

			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(_pivotCell, cell, _snaking);

			SelectedRecordCollection recordsToProcess = this.GetRecordsForSelection(select, evaluator);
			SelectedFieldCollection fieldsToProcess = this.GetFieldsForSelection(select, evaluator);

			for (int recordIndex = 0; recordIndex < recordsToProcess.Count; recordIndex++)
			{
				for (int fieldIndex = 0; fieldIndex < fieldsToProcess.Count; fieldIndex++)
				{
					DataRecord dataRecord = recordsToProcess[recordIndex] as DataRecord;
					if (dataRecord == null)
						continue;

					Field field = fieldsToProcess[fieldIndex];

					if (evaluator.IsCellInRange(dataRecord, field))
					{
						Cell c = dataRecord.Cells[field];
						if (c != null && ((ISelectableItem)c).IsSelectable)
							newSelection.Cells.InternalAdd(c);
					}
				}
			}

			if (!clearExistingSelection)
			{
				foreach (Cell c in this.SelectionSnapshot.Cells)
				{
					if (!evaluator.IsCellInRange(c.Record, c.Field, !select))
						newSelection.Cells.InternalAdd(c);
				}

				newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
		}

		private void CalculateSelectionRange(Field field, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			if (null == _pivotField)
			{
				((ISelectionHost)this).SetPivotItem(field, false);
			}

			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(_pivotField, field, _snaking);

			// add additional fields to the selected fields
			newSelection.Fields.InternalAddRange(this.GetFieldsForSelection(select, evaluator));

			if (!clearExistingSelection)
			{
				foreach (Field f in this.SelectionSnapshot.Fields)
				{
					if (!evaluator.IsFieldInRange(f, !select))
						newSelection.Fields.InternalAdd(f);
				}

				newSelection.Cells.InternalAddRange(this.SelectedItems.Cells);
				newSelection.Records.InternalAddRange(this.SelectedItems.Records);
			}
		}

		private void CalculateSelectionRange(Record record, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			if (null == _pivotRecord)
			{
				((ISelectionHost)this).SetPivotItem(record, false);
			}

			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(_pivotRecord, record, _snaking);

			// add additional records to the selected records
			newSelection.Records.InternalAddRange(this.GetRecordsForSelection(select, evaluator));

			if (!clearExistingSelection)
			{
				foreach (Record r in this.SelectionSnapshot.Records)
				{
					if (!evaluator.IsRecordInRange(r, !select))
						newSelection.Records.InternalAdd(r);
				}

				newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
		}
		#endregion //CalculateSelectionRange

		#region CalculateScrollOffsetFactorInRecords

		private double CalculateScrollOffsetFactorInRecords(ScrollSpeed speed, double viewportExtent)
		{
			switch (speed)
			{
				case ScrollSpeed.Fast:
					return 2.0;

				default:
					return 1.0;
			}
		}
		#endregion //CalculateScrollOffsetFactorInRecords

		#region CalculateScrollOffsetFactorInPixels

		private double CalculateScrollOffsetFactorInPixels(ScrollSpeed speed, double viewportExtent)
		{
			switch (speed)
			{
				case ScrollSpeed.Slowest:
					return 2.0;

				case ScrollSpeed.Slower:
					return 8.0;

				case ScrollSpeed.Slow:
					return 16.0;

				case ScrollSpeed.Medium:
					return 30.0;

				case ScrollSpeed.Fast:
					return Math.Max(35, Math.Min(50, viewportExtent / 5.0));

				case ScrollSpeed.Faster:
					return Math.Max(40, Math.Min(100, viewportExtent / 4.0));

				default:
				case ScrollSpeed.Fastest:
					return Math.Max(50, Math.Min(200, viewportExtent / 3.0));
			}
		}
		#endregion //CalculateScrollOffsetFactorInPixels
		
		#region CanAutoSizeField
		private bool CanAutoSizeField(ExecuteCommandInfo commandInfo)
		{
			Field f = commandInfo.Parameter as Field;
			return null != f && f.AutoSizeOptionsResolved != FieldAutoSizeOptions.None;
		}
		#endregion //CanAutoSizeField

		#region CanExecuteUndoCommand

		private bool CanExecuteUndoCommand(ExecuteCommandInfo commandInfo)
		{
			if (!this.IsUndoEnabled)
			{
				commandInfo.ContinueRouting = true;
				return false;
			}

			DataHistory dataHistory = _history;

			if (dataHistory == null)
				return false;

			if (commandInfo.Command == DataPresenterCommands.Undo)
				return dataHistory.CanUndo();
			else if (commandInfo.Command == DataPresenterCommands.Redo)
				return dataHistory.CanRedo();

			return false;
		}
		#endregion //CanExecuteUndoCommand

		#region CanToggleIsExpanded

		private static bool CanToggleIsExpanded(ExecuteCommandInfo commandInfo)
		{
			Record record = GetRecord(commandInfo);
			return null != record;
		}
		#endregion //CanToggleIsExpanded

		#region CanToggleCardCollapsedState

		private static bool CanToggleCardCollapsedState(ExecuteCommandInfo commandInfo)
		{
			Record record = GetRecord(commandInfo);
			return null != record;
		}
		#endregion //CanToggleCardCollapsedState

		#region CanToggleEmptyCardCellsCollapsedState

		private static bool CanToggleEmptyCardCellsCollapsedState(ExecuteCommandInfo commandInfo)
		{
			Record record = GetRecord(commandInfo);
			return null != record;
		}
		#endregion //CanToggleEmptyCardCellsCollapsedState

		#region CommitChangesToRecord

		private void CommitChangesToRecord(DataRecord record)
		{
			if (null == record || false == record.IsDataChanged)
				return;

			bool wasAddRecord = record.IsAddRecord && 
				false == record.IsAddRecordTemplate;

			if (record.Update())
			{
				// When an add-record is committed the generated styles may need to be
				// refreshed and the committed record needs to be scrolled into view.
				if (wasAddRecord)
				{
					if (_invalidateGeneratedStylesPending)
						this.OnInvalidateGeneratedStyles();

					// make sure the current panel is updated before scrolling the record into view
					this.UpdateLayout();

					IViewPanel view_panel = this.CurrentPanel as IViewPanel;

					if (view_panel != null)
						view_panel.EnsureRecordIsVisible(record);
				}
			}
		}
		#endregion //CommitChangesToRecord	
    
		#region EnsureItemsWithinMaxSelectedItemsBounds

		private void EnsureItemsWithinMaxSelectedItemsBounds(ISelectableItem item, SelectedItemHolder newSelection)
		{
			if (item is Record)
			{
				FieldLayout fl = (item as Record).FieldLayout;
				int maxSelectedRecords = fl.MaxSelectedRecordsResolved;

				// trim selected records if applicable
				//
				if (newSelection.Records.Count > maxSelectedRecords)
				{
					for (int i = newSelection.Records.Count - 1; i >= maxSelectedRecords; i--)
						newSelection.Records.RemoveAt(i);
				}
			}
			else if (item is Cell)
			{
				FieldLayout fl = (item as Cell).Record.FieldLayout;
				int maxSelectedCells = fl.MaxSelectedCellsResolved;

				// trim selected cells if applicable
				//
				if (newSelection.Cells.Count > maxSelectedCells)
				{
					for (int i = newSelection.Cells.Count - 1; i >= maxSelectedCells; i--)
						newSelection.Cells.RemoveAt(i);
				}
			}
		}

		#endregion // EnsureItemsWithinMaxSelectedItemsBounds

		#region GetAllResizableFieldItems

		internal IList<FieldLayoutItemBase> GetAllResizableFieldItems(VirtualizingDataRecordCellPanel panel, Field field, bool isLabel, bool resizeInXAxis, bool autoSize)
		{
			return this.GetAllResizableFieldItems(panel.GetResizeLayoutManager(), field, isLabel, resizeInXAxis, autoSize);
		}

		internal IList<FieldLayoutItemBase> GetAllResizableFieldItems(FieldGridBagLayoutManager lm, Field field, bool isLabel, bool resizeInXAxis, bool autoSize)
		{	
			bool resizeAll = !autoSize;

			bool hasSelectedFields = this.SelectedItems.HasFields && this.SelectedItems.Fields[0].Owner == field.Owner;
			bool isSelected = field.IsSelected;

			if (resizeAll)
			{
				// no point in resizing all if not selected or mutually exclusive
				if (!isSelected || !hasSelectedFields || this.SelectedItems.Fields.Count == 1)
					return null;
			}

			FieldLayoutItemBase foundItem = lm.GetLayoutItem(field, isLabel);

			if (null == foundItem)
				return null;

			List<FieldLayoutItemBase> list = new List<FieldLayoutItemBase>();

			IGridBagConstraint gbc = lm.LayoutItems.GetConstraint(foundItem) as IGridBagConstraint;

			int targetValue = resizeInXAxis ? gbc.Column + gbc.ColumnSpan : gbc.Row + gbc.RowSpan;

			LayoutItemSize sizeType = resizeInXAxis ? LayoutItemSize.ItemWidth : LayoutItemSize.ItemHeight;

			bool isSyncItem = FieldLayoutItemBase.ShouldSynchronize(sizeType, field);

			foreach (Field f in field.Owner.Fields)
			{
				if (false == f.IsInLayout)
					continue;

				if (false == f.AllowResizeResolved)
					continue;

				if (autoSize && f.AutoSizeOptionsResolved == FieldAutoSizeOptions.None)
					continue;

				if (isSelected && hasSelectedFields)
				{
					// no need to resize unselected fields since we are resizing the multiple
					if (!f.IsSelected)
						continue;
				}

				// for each field check the element in the layout matching both the label 
				// and the content
				for (int i = 0; i < 2; i++)
				{
					bool isLabelItem = i == 0;

					FieldLayoutItemBase item = lm.GetLayoutItem(f, isLabelItem);

					if (null == item)
						continue;

					if (resizeAll)
					{
						// we already selected the exact match earlier - we may have one for the 
						// label too but we need to apply only the one for the passed in
						if (item == foundItem)
							continue;

						//if we are resizing all, we want all of the other fields 
						// only if the content or label matches however if they 
						// synced, then we want them all
						if (isLabel != isLabelItem)
							continue;
					}
					else if (item != foundItem)
					{
						// the found item itself is always included
						IGridBagConstraint gbc2 = lm.LayoutItems.GetConstraint(item) as IGridBagConstraint;

						int targetValue2 = resizeInXAxis ? gbc2.Column + gbc2.ColumnSpan : gbc2.Row + gbc2.RowSpan;

						if (isSelected && f.IsSelected)
						{
							if (!isSyncItem && isLabel != isLabelItem && targetValue2 != targetValue)
								continue;
						}
						else if (targetValue2 != targetValue)
							continue;
					}

					list.Add(item);
				}
			}

			return list;
		}
		#endregion //GetAllResizableFieldItems

		#region GetCompatibleSelectableElement

		private ISelectableElement GetCompatibleSelectableElement(ISelectableItem item, DependencyObject element)
		{
			if (element is ISelectableElement)
			{
				ISelectableItem seItem = (element as ISelectableElement).SelectableItem;

				if (!((ISelectionHost)this).IsItemSelectableWithCurrentSelection(seItem))
				{
					if (item is Record)
						return null;
				}
				else if (item is Record)
				{
					if (seItem is Record)
						return element as ISelectableElement;
				}
				else if (item is Field)
				{
					if (seItem is Field)
						return element as ISelectableElement;
				}
				else if (item is Cell)
				{
					if (seItem is Cell)
						return element as ISelectableElement;
				}
			}

			if (element == this)
				return null;

			DependencyObject parentObject = Utilities.GetParent(element);

			if (null == parentObject)
				return null;

			return GetCompatibleSelectableElement(item, parentObject);
		}
		#endregion //GetCompatibleSelectableElement		    
    
        #region GetCompatibleRecordPresenter
        
		private RecordPresenter GetCompatibleRecordPresenter(ISelectableItem item, DependencyObject element)
		{
			// verify the type isn't invalid
			if (item is Field)
				return null;

			RecordPresenter rp = element as RecordPresenter;

			if (rp == null)
				rp = Utilities.GetAncestorFromType(element as Visual, typeof(RecordPresenter), true, this) as RecordPresenter;

			if (rp != null && rp.Record != null)
			{
				if (item is Record)
				{
					if (rp.Record.IsSiblingOf(item as Record))
						return rp;
				}
				else if (item is Cell)
				{
					if (rp.Record.IsSiblingOf((item as Cell).Record))
						return rp;
				}
			}

			return null;
		}
        #endregion //GetCompatibleRecordPresenter		

		#region GetDefaultStyle

		/// <summary>
		/// Returns the Style of the specified type that represents the default defined in themes.
		/// </summary>
		/// <param name="type">Type of object for which its styles are needed.</param>
		/// <returns>Style or null</returns>
		private Style GetDefaultStyle(Type type)
		{
			return null;
		}

		#endregion //GetDefaultStyle

		#region GetFieldsForSelection
		
		private SelectedFieldCollection GetFieldsForSelection(bool select, RangeSelectionEvaluator evaluator)
		{
			SelectedFieldCollection fields = new SelectedFieldCollection(this);

			if (evaluator.IsRangeOfCells)
			{
				fields.InternalAddRange(evaluator.PivotField.Owner.Fields);
			}
			else
			{
				bool isRangeOfFields = evaluator.IsRangeOfFields;

				// We need to use the pivot field's parent field layout so we get a reference 
				// to the IEnumerable representing the actual items that are in the range. In 
				// this case we know they are fields because we know we are not range selecting 
				// cells (evaluator.IsRangeOfCells is false);
				//
				FieldCollection fc = evaluator.PivotField.Owner.Fields;

				bool isRangeOfFieldsAndDeselecting = isRangeOfFields && select == false;
				foreach (Field f in fc)
				{
					if (evaluator.IsFieldInRange(f, isRangeOfFieldsAndDeselecting))
					{
						if (evaluator.IsRangeOfCells || ((ISelectableItem)f).IsSelectable)
							fields.InternalAdd(f);
					}
				}
			}

			return fields;
		}
	    #endregion //GetFieldsForSelection	
	
		#region GetFieldLayoutForSelectableItem

		private static FieldLayout GetFieldLayoutForSelectableItem(ISelectableItem item)
		{
			if (item is Record)
				return (item as Record).FieldLayout;
			else if (item is Cell)
				return (item as Cell).Record.FieldLayout;
			else if (item is Field)
				return (item as Field).Owner;

			return null;
		}

		#endregion //GetFieldLayoutForSelectableItem

		#region GetGroupByAndDataAreaRows

		private void GetGroupByAndDataAreaRows(ref int groupByAreaRow, ref int dataAreaRow)
		{
			// when position changes, DataAreaRow and GroupByRow switch positions
			if (this.GroupByAreaLocation == GroupByAreaLocation.BelowDataArea)
			{
				groupByAreaRow = 1;
				dataAreaRow = 0;
			}
			else
			{
				groupByAreaRow = 0;
				dataAreaRow = 1;
			}
		}
		#endregion //GetGroupByAndDataAreaRows
    
		#region GetNavigationTargetCell

		private Cell GetNavigationTargetCell(Cell currentCell, PanelNavigationDirection navigationDirection, Infragistics.Windows.Selection.ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle)
		{
			if (null == currentCell)
				throw new ArgumentNullException("currentRecord");

			if (null == selectionHost)
				throw new ArgumentNullException("selectionHost");

			Infragistics.Windows.Selection.SelectionStrategyBase selectionStrategy = selectionHost.GetSelectionStrategyForItem(currentCell);

			if (null == selectionStrategy)
				throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_4"));

			FieldLayout fl = currentCell.Record.FieldLayout;
			FieldLayoutTemplateGenerator fieldLayoutStyleGenerator = fl.StyleGenerator;
			Cell targetCell = fieldLayoutStyleGenerator.GridFieldMap.GetNavigationTargetCell(currentCell, navigationDirection, this.CurrentPanel as IViewPanel, selectionHost, shiftKeyDown, ctlKeyDown, siblingNavigationStyle);

			if (null != targetCell)
			{
				if (selectionStrategy.CanItemBeNavigatedTo(targetCell, shiftKeyDown, ctlKeyDown))
					return targetCell;
			}

			return null;
		}
		#endregion //GetNavigationTargetCell

		#region GetNearestCompatibleCell

		private Cell GetNearestCompatibleCell(ISelectableItem item, Point pt)
		{
			if (null == _pivotCell)
				return null;

			if ((item is Cell) == false)
				return null;

			Record record;
			Field field;

			// see if we can find an incompatible cell where the column matches
			bool result = this.GetNearestCompatibleField(item, pt, _pivotCell.Field, _pivotCell.Record, true, null, out record, out field);

			if (record is DataRecord && field != null && (record is HeaderRecord) == false)
				return ((DataRecord)record).Cells[field];

			return null;
		}

		#endregion //GetNearestCompatibleCell

		#region GetNearestCompatibleField

		/// <summary>
		/// Attempts to find the nearest Field compatible with the specified item at the specified location
		/// </summary>
		/// <param name="item">Item that should be matched</param>
		/// <param name="pt">Location to find</param>
		/// <returns>Field to use or null if a compatible field could not be found</returns>
		private Field GetNearestCompatibleField(ISelectableItem item, Point pt, RecordPresenter rp)
		{
			if (null == _pivotField)
				return null;

			if (!(item is Field))
				return null;

			// find the field that matches the item's field layout scope
			//
			// we'll first try to find a data record (that is or is part of the record 
			// list) that matches the current column and fails to find one then we'll look for 
			// a compatible field. this ensures that the operation takes on the field
			// element instead of the field where possible but in the case of selecting
			// a few different cells where the only commonality is the field we'll use that.

			// Only if we didn't have a match that was exact do we use the second approach as
			// the field comes from layouts that are at same level but weren't necessarily the
			// same layout. (i.e. different configuration of the same child band on different
			// parent bands)
			//
			Record target;
			Field f;
			Record pivotRecord = null;
			if (!GetNearestCompatibleField(item, pt, _pivotField, pivotRecord, false, rp, out target, out f) &&
				!GetNearestCompatibleField(item, pt, _pivotField, pivotRecord, true, rp, out target, out f))
			{
				return null;
			}

			return f;		
		}

		private bool GetNearestCompatibleField(ISelectableItem item, Point pt, Field pivotField, Record pivotRecord, bool cells, RecordPresenter rp, out Record nearestRecord, out Field nearestField)
		{
			nearestField = null;
			nearestRecord = null;

			if (null == pivotField)
				return false;

			// first we need to determine the grid record owner that we are using.
			DataRecordPresenter drp = rp as DataRecordPresenter ?? this.GetNearestCompatibleRecordPresenter(item, pt) as DataRecordPresenter;

			// then we can get the cell/label panel
			VirtualizingDataRecordCellPanel vdrcp = GridUtilities.GetCellPanel(drp, !cells);
			Rect panelRect;

			// if the cell/label panel is not null then try to find the specific
			// field at the location
			if (null == vdrcp)
				return false;

			panelRect = vdrcp.GetInViewRect();

			// The InViewRect may be empty if the underlying panel is scrolled off the screen
			// to the right/left.
			//
			if (panelRect.IsEmpty)
				return false;

			Point tempPoint = this.TransformToDescendant(vdrcp).Transform(pt);

			// constrain the point to be within the panel bounds
			//
			if (tempPoint.X < panelRect.X)
				tempPoint.X = panelRect.X;
			else if (tempPoint.X >= panelRect.Right)
				tempPoint.X = panelRect.Right - 1;

			if (tempPoint.Y < panelRect.Y)
				tempPoint.Y = panelRect.Y;
			else if (tempPoint.Y >= panelRect.Bottom)
				tempPoint.Y = panelRect.Bottom - 1;

			nearestField = vdrcp.GetNearestCompatibleField(item, tempPoint, pivotField, pivotRecord);

			// if we got a record presenter but didn't find a nearest field then 
			// return to the caller since we won't find something at another level
			if (null != nearestField)
				nearestRecord = drp.Record;

			return null != nearestField;
		}

		#endregion //GetNearestCompatibleField

	}

	#endregion // DataPresenterBase Base Class
}
