/*
 * Writes a grid of values, given by an ICellValueProvider as records by fields, into the
 * presenter's cells and returns an action that restores the earlier values. The constructor
 * snapshots each record's data item. Perform captures the current values as the undo action and
 * prepares the pending values through ClipboardOperationInfo. It then walks each record and field,
 * calling SetCellValue and, depending on the update mode, UpdateRecord; clipboard error actions
 * decide whether to continue, stop or revert. Add-record templates that become real records are
 * tracked so a revert can cancel or delete them and the undo can delete them too. On success the
 * touched cells, records or fields are selected for paste, undo and redo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;


using Infragistics.Windows.Helpers.ActionHistory;



namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An action that sets the values of multiple cells.
	/// </summary>
	internal class MultipleCellValuesAction : DataPresenterAction
	{
		#region Base Class Overrides

		#region AddUndeleteDescendantInfo

		/// <summary>
		/// Each record position of the provider is reported, in provider order.
		/// </summary>
		protected internal override void AddUndeleteDescendantInfo(DescendantRecordInfo descendantInfo)
		{
			for (int i = 0, count = _values.RecordCount; i < count; i++)
			{
				Record record = _values.GetRecord(i);
				descendantInfo.AddRecord(record);
			}
		}

		#endregion //AddUndeleteDescendantInfo

		#region CanPerform

		/// <summary>
		/// Needs at least one record not flagged deleted and at least one field that IsValid
		/// accepts; a provider with no records or no fields gives false.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			bool hasRecord = false;
			for (int i = 0, count = _values.RecordCount; i < count; i++)
			{
				DataRecord record = _values.GetRecord(i);
				if (!ClipboardOperationInfo.IsDeleted(record))
				{
					hasRecord = true;
					break;
				}
			}

			bool hasField = false;
			for (int i = 0, count = _values.FieldCount; i < count; i++)
			{
				Field field = _values.GetField(i);
				if (IsValid(field))
				{
					hasField = true;
					break;
				}
			}

			return hasRecord && hasField;
		}

		#endregion //CanPerform

		#region OnCustomizationsChanged

		internal override DataPresenterAction OnCustomizationsChanged( FieldLayout fieldLayout, CustomizationType customizationType )
		{
			// an action on a filter record whose filters apply to all records of the field layout
			// is kept when customizations change
			FilterRecord fr = _values.GetRecord(0) as FilterRecord;
			// Only the first record of the provider decides this; every other case defers to the
			// base behavior.
			if (fr != null && fr.FieldLayout == fieldLayout && fr.Filters.GetRecordFilterScopeResolved(fieldLayout) == RecordFilterScope.AllRecords)
				return null;

			return base.OnCustomizationsChanged (fieldLayout, customizationType);
		}

		#endregion //OnCustomizationsChanged

		#region OnRecordsUndeleted

		/// <summary>
		/// Slots whose snapshot item is null are skipped. When ProcessRecordUndeleted reports a
		/// replacement, the provider gets the new record and the snapshot is refreshed from it,
		/// which keeps _originalDataItems aligned index by index with GetRecord.
		/// </summary>
		protected internal override void OnRecordsUndeleted(Dictionary<object, DataRecord> oldDataTimeToRecords)
		{
			for (int i = 0, count = _originalDataItems.Count; i < count; i++)
			{
				object originalDataItem = _originalDataItems[i];
				if (null != originalDataItem)
				{
					Record record = _values.GetRecord(i);
					if (ProcessRecordUndeleted(oldDataTimeToRecords, ref originalDataItem, ref record))
					{
						_values.ReplaceRecord(i, (DataRecord)record);
						_originalDataItems[i] = GetRecordDataItem(record);
					}
				}
			}
		}
		#endregion //OnRecordsUndeleted

		#region Perform

		protected internal override ActionBase Perform(object context)
		{
			if (false == this.CanPerform(context))
				return null;

			DataPresenterBase dp = this.DataPresenter;

			if (null == dp)
				return null;

			int count = _values.RecordCount;

			if (count < 1)
				return null;
	
			bool useConverter = false;
			// The current values are read without the converter and wrapped in the future undo
			// action; its selection target is overwritten once the outcome is known.
			ICellValueProvider undoValues = _values.GetCurrentCellValues(useConverter);
			MultipleCellValuesAction undoAction = new MultipleCellValuesAction(undoValues, useConverter, _preferSelectionTarget);

			bool undoRedo = UndoManager.IsUndoRedoContext(context);

			List<CellKey> changedCells = new List<CellKey>();
			List<CellKey> createdCells = new List<CellKey>();

			int fieldCount = _values.FieldCount;

			// One flag per field. All flags stay false during undo or redo, so every field is
			// written back.
			bool[] skipFieldModification = new bool[fieldCount];

			ClipboardOperation? clipboardOperation = ClipboardOperationInfo.GetClipboardOperation(context);

			if (false == undoRedo)
			{
				// don't skip fields during undo or redo
				for (int f = 0; f < fieldCount; f++)
				{
					Field field = _values.GetField(f);

					skipFieldModification[f] = ClipboardOperationInfo.ShouldSkipFieldModification(field);
				}
			}

			RowColumnIndex populatedCell;
			bool raiseCellValueError = true;
			RecordManager rm = _values.GetRecord(0).RecordManager;

			bool mustActivateFirstCell;
			// ConvertToCellValue prepares the pending values using the snapshot items and skip
			// flags. populatedCell names a row and column at which writing stops, and a false
			// result aborts the action before any cell is written.
			bool mustSelectLastCell = ClipboardOperationInfo.ConvertToCellValue(_values, _originalDataItems, skipFieldModification, raiseCellValueError, out populatedCell, clipboardOperation, rm, out mustActivateFirstCell);
            if (false == mustSelectLastCell)
                return null;

			bool stopProcessing = false;

			ClipboardOperationInfo clipInfo = dp.ClipboardOperationInfo;
			ClipboardErrorAction? currentErrorAction = null;

			bool errorOccurred = false;
			bool updateRecordOnCellChange = false;
			bool updateRecordOnRecordChange = false;


			// The update mode decides when records are committed: after each cell, after each
			// record, or by neither path for other modes.
			UpdateMode updateMode = dp.UpdateMode;
			switch (updateMode)
			{
				case UpdateMode.OnCellChange:
				case UpdateMode.OnCellChangeOrLostFocus:
					updateRecordOnCellChange = true;
					break;

				case UpdateMode.OnRecordChange:
				case UpdateMode.OnRecordChangeOrLostFocus:
					updateRecordOnRecordChange = true;
					break;

				default:
					break;
			}

			bool needsActivateFirstCell = false;

			// For paste, undo or redo, the first cell written successfully becomes active unless
			// the active cell already sits on a non-ignored value of this grid.
			if ((clipboardOperation.HasValue && clipboardOperation.Value  == ClipboardOperation.Paste) ||
				undoRedo)
			{
				if (ShouldActivateFirstCell( _values, dp.ActiveCell ))
					needsActivateFirstCell = true;
			}

			// Keep track of any records that have transitioned out of the add
			// record template state (i.e. have become data records).
			List<DataRecord> transitioningFromAddRecordTemplates = new List<DataRecord>();

			// Filtering is suspended only for a one-record grid and is resumed in the outer
			// finally block whatever the outcome.
			DataRecord firstRecord = count == 1 ? _values.GetRecord(0) : null;

			if (null != firstRecord)
				firstRecord.SuspendFiltering();

			try
			{
				for (int r = 0; r < count; r++)
				{
					DataRecord record = _values.GetRecord(r);
					int valueCountBefore = changedCells.Count;

					// A null record slot stands for the add row. The manager's current add record
					// is used, but the row is skipped when that record is already past the
					// template state.
					if (record == null && rm != null)
					{
						record = rm.CurrentAddRecord;

						if (record != null && !record.IsAddRecordTemplate)
							continue;
					}

					bool isAddRecord = record != null && record.IsAddRecord;
					bool isAddRecordTemplate = record != null && record.IsAddRecordTemplate;

					// When this returns false, the finally block resumes InitializeRecord for the
					// record and fires it once if any value changed.
					bool fireIninitRecord = dp.SuspendInitializeRecordFor(record);

					bool valueChanged = false;
					bool sortedColumnChanged = false;

					try
					{
						for (int c = 0; c < fieldCount; c++)
						{
							// Reaching the cell flagged by ConvertToCellValue stops all further
							// writing, this cell included, and counts as an error.
							if (populatedCell != null && populatedCell.Equals(r, c))
							{
								errorOccurred = true;
								stopProcessing = true;
								break;
							}

							if (record == null)
								continue;

							CellValueHolder cell = _values.GetValue(r, c);
							if (null == cell)
								continue;

							Field field = _values.GetField(c);

							if (false != cell.Ignore)
								continue;

							bool wasAddRecordTemplate = record.IsAddRecordTemplate;

							// The offset is the number of templates already converted, plus one
							// when this row is a template and any non-template cell has already
							// changed. For example, two earlier conversions plus changed cells
							// gives 3.
							int recordOnTop = transitioningFromAddRecordTemplates.Count;
							if (isAddRecordTemplate && changedCells.Count > 0)
							{
								recordOnTop++;
							}

							bool settingSucceeded = SetCellValue(record, field, cell.Value, _useConverter, recordOnTop, clipboardOperation, clipInfo, out currentErrorAction);

							if (settingSucceeded)
							{
								// Only the write that turns the template into a record adds it, so
								// each converted record is listed once.
								if (wasAddRecordTemplate && !record.IsAddRecordTemplate)
									transitioningFromAddRecordTemplates.Add(record);
							}
							else if (currentErrorAction == ClipboardErrorAction.ClearCellAndContinue)
							{
								// For operations other than ClearContents and Delete, the cell is
								// retried with the value CoerceNullEditValue yields for null. A
								// ClearCellAndContinue that remains afterwards is downgraded to
								// Continue.
								if (clipboardOperation != ClipboardOperation.ClearContents && clipboardOperation != ClipboardOperation.Delete)
								{
									object oldValue = null;
									record.CoerceNullEditValue(field, ref oldValue);
									settingSucceeded = SetCellValue(record, field, oldValue, true, 0, clipboardOperation, clipInfo, out currentErrorAction);
								}

								if (currentErrorAction == ClipboardErrorAction.ClearCellAndContinue)
									currentErrorAction = ClipboardErrorAction.Continue;
							}

							if (currentErrorAction != null)
								errorOccurred = true;

							if (settingSucceeded)
							{
								// Touching any sorted field is passed on to FireInitializeRecord
								// later.
								sortedColumnChanged = sortedColumnChanged || field.SortStatus != SortStatus.NotSorted;
								CellKey key = new CellKey(record, field);

								// Cells on a template row go to createdCells: they are selected
								// afterwards, but a revert does not restore them and they do not
								// clear undo ignore flags.
								if (false == isAddRecordTemplate)
									changedCells.Add(key);
								else
									createdCells.Add(key);

								if (needsActivateFirstCell)
								{
									needsActivateFirstCell = false;
									record.Cells[field].IsActive = true;
								}

								// If the record is updated on cell change then update the record
								// after setting the value
								if (updateRecordOnCellChange && false == isAddRecord)
								{
									// Call a helper method to attempt to update the record
									UpdateRecord(record, clipboardOperation, clipInfo, out currentErrorAction);
								}
							}
							else if (currentErrorAction == ClipboardErrorAction.Continue)
							{
								// A failed cell that is skipped is marked Ignore in the provider.
								cell.Ignore = true;
							}

							if (currentErrorAction == ClipboardErrorAction.Stop || currentErrorAction == ClipboardErrorAction.Revert)
							{
								stopProcessing = true;
								break;
							}
						}

						// A row counts as changed only if it added entries to changedCells.
						valueChanged = changedCells.Count > valueCountBefore;

						// If the template record has become a data record then treat it
						// as changed as well
						if (false == valueChanged)
						{
							if (isAddRecordTemplate && false == record.IsAddRecordTemplate)
								valueChanged = true;
						}

						if (valueChanged)
						{
							if (updateRecordOnRecordChange || isAddRecord)
							{
								if (currentErrorAction != ClipboardErrorAction.Revert)
								{
									// don't update an active record unless multiple records are being set
									if (false == record.IsActive || count > 1)
									{
										// Call a helper method to attempt to update the record
										UpdateRecord(record, clipboardOperation, clipInfo, out currentErrorAction);

										// A failed commit ends processing just like a failed cell
										// write.
										if (currentErrorAction == ClipboardErrorAction.Stop || currentErrorAction == ClipboardErrorAction.Revert)
										{
											stopProcessing = true;
											break;
										}
									}
								}
							}
						}
					}
					finally
					{
						if ( ! fireIninitRecord )
						{
							dp.ResumeInitializeRecordFor(record);

							// if we didn't set any field values then we don't need to reset the
							// initialization
							if (valueChanged)
								record.FireInitializeRecord(true, sortedColumnChanged);
						}
	
					}
					if (stopProcessing)
					{
						break;
					}
				}

				// Nothing was written and no template was converted, so null is returned as
				// nothing was done.
				if (changedCells.Count == 0 && transitioningFromAddRecordTemplates.Count == 0)
				{
					return null;
				}

				if (currentErrorAction == ClipboardErrorAction.Revert)
				{
					// First cancel any records that transitioned to data records
					// and are still add records
					for (int i = transitioningFromAddRecordTemplates.Count - 1; i >= 0; i--)
					{
						DataRecord rec = transitioningFromAddRecordTemplates[i];

						if (rec.IsAddRecord)
						{
							rec.CancelEdit();

							transitioningFromAddRecordTemplates.RemoveAt(i);
						}
					}

					// Now delete the remaining records
					if (transitioningFromAddRecordTemplates.Count > 0)
					{
						DataRecord[] transitioningRecordsArray = transitioningFromAddRecordTemplates.ToArray();

						UndeleteRecordsAction undeleteTransitioningRecordsAction;
						int recordsAffected;

						clipInfo.DataPresenter.DeleteRecords(transitioningRecordsArray, false, false, out undeleteTransitioningRecordsAction, out recordsAffected );
					}

					foreach (CellKey key in changedCells)
					{
						CellValueHolder cell = undoValues.GetValue(key);
						// Each changed cell is written back to its captured value with the
						// converter off, and the action returns null.
						key.Record.SetCellValue(key.Field, cell.Value, useConverter, false, true, DataRecord.UndoValueMissing, false );
					}

					return null;
				}

				// Reset the flag as we're only concerned about the succeeded values.
				ClipboardOperationInfo.InitializeIgnoreState(undoValues, true);

				// Only the cells that actually changed are un-ignored in the undo values, so undo
				// writes back just those.
				int ccount = changedCells.Count;
				for (int i = 0; i < ccount; i++)
				{
					CellValueHolder undoCell = undoValues.GetValue(changedCells[i]);
					if (null != undoCell)
						undoCell.Ignore = false;
				}

				SelectionTarget selectionTarget = SelectionTarget.Cells;

				// Record or field selection is used only when no error occurred and the first cell
				// need not be activated; a converted template forces record selection.
				if ( ! errorOccurred && ! mustActivateFirstCell )
				{
					if (transitioningFromAddRecordTemplates.Count > 0)
					{
						selectionTarget = SelectionTarget.Records;
					}
					else if (_preferSelectionTarget == SelectionTarget.Records)
					{
						selectionTarget = SelectionTarget.Records;
					}
					else if (_preferSelectionTarget == SelectionTarget.Fields)
						selectionTarget = SelectionTarget.Fields;
				}

				// The undo action inherits the chosen target, so undoing selects the same shape
				// again.
				undoAction._preferSelectionTarget = selectionTarget;

				if ((clipboardOperation.HasValue && clipboardOperation.Value  == ClipboardOperation.Paste) ||
					undoRedo)
				{
					// Build one list of the changed and created cells that will be selected
					List<CellKey> selectedCells = new List<CellKey>(changedCells);
					selectedCells.AddRange(createdCells);

					if (selectionTarget == SelectionTarget.Records)
						SelectRecords(dp, selectedCells, true, true);
					else if (selectionTarget == SelectionTarget.Fields)
						SelectFields(dp, selectedCells, _values, true, true);
					else
						SelectCells(dp, selectedCells, true, changedCells.Count == 1);
				}
			}
			finally
			{
				if (null != firstRecord)
					SingleCellValueAction.ResumeRecordFiltering(firstRecord);
			}

			// if undo is not enabled, then return an action that cannot be undone
			if (!dp.IsUndoEnabled)
			{
				// With undo disabled, the work is still done but the returned action cannot be
				// undone.
				return NoUndoAction.Instance;
			}

			if (0 < transitioningFromAddRecordTemplates.Count)
			{
				// The undo pairs restoring the values with deleting the records created from
				// templates.
				return new DataPresenterCompositeAction(
					undoAction,
					new DeleteRecordsAction(dp, transitioningFromAddRecordTemplates.ToArray(), false));
			}

			return undoAction;
		}

		#endregion //Perform

		#region ToString

		public override string ToString()
		{
			return string.Format("{0} - {1}x{2}", "MultipleCellValuesAction", _values.FieldCount, _values.RecordCount);
		}

		#endregion //ToString

		#endregion //Base Class Overrides

		#region SelectionTarget enum

		internal enum SelectionTarget
		{
			Cells,
			Records,
			Fields
		}

		#endregion

		#region Methods

		#region SetCellValue

		/// <summary>
		/// Returns true when record.SetCellValue succeeds, or reports no change with no data error.
		/// For a template, a clean write also needs OnEditValueChanged to succeed, or an insert
		/// error is raised (Stop without an operation). Exceptions and data errors raise
		/// SetCellValueError defaulting to Continue for clipboard operations; otherwise the data
		/// error goes to the presenter and Stop is returned.
		/// </summary>
		private static bool SetCellValue(DataRecord record, Field field, object value, bool useConverter, int recordOnTopOffset, ClipboardOperation? operation, ClipboardOperationInfo clipInfo, out ClipboardErrorAction? errorAction)
		{
			DataErrorInfo dataError = null;
			Exception exception = null;

			errorAction = null;

			try
			{
				bool setValue = record.SetCellValue(field, value, useConverter, out dataError);

				if ( ! setValue && null == dataError )
				{
					return true;
				}

				if (null == dataError && record.IsAddRecordTemplate)
				{
					if (!record.OnEditValueChanged(false, recordOnTopOffset))
					{
						if (operation != null)
							errorAction = clipInfo.RaiseClipboardError(operation.Value, ClipboardError.InsertRecordError, ClipboardErrorAction.Stop);
						else
							errorAction = ClipboardErrorAction.Stop;
						return false;
					}
				}

				if (setValue && null == dataError)
					return true;

			}
			catch (Exception ex)
			{
				exception = ex;
			}

			if (null != dataError)
				exception = dataError.Exception;

			if (operation != null)
				errorAction = clipInfo.RaiseClipboardError(operation.Value, ClipboardError.SetCellValueError, 
					ClipboardErrorAction.Continue, true, exception, true, record, field);
			else
			{
				if (dataError != null)
					clipInfo.DataPresenter.RaiseDataError(dataError);

				errorAction = ClipboardErrorAction.Stop;
			}

			return false;
		}

		#endregion //SetCellValue

		#region ShouldActivateFirstCell

		/// <summary>
		/// Returns false only when the active cell's field and record both occur in the grid and
		/// the value there exists and is not ignored. A missing active cell, field, record or value
		/// gives true.
		/// </summary>
		private static bool ShouldActivateFirstCell(ICellValueProvider values, Cell activeCell)
		{
			if (null == activeCell)
				return true;

			int fieldCount = values.FieldCount;
			int fieldIndex = -1;

			Field activeField = activeCell.Field;
			for ( int f = 0; f < fieldCount; f++ )
			{
				if (values.GetField(f) == activeField)
				{
					fieldIndex = f;
					break;
				}
			}

			if (fieldIndex < 0)
				return true;

			int recordCount = values.RecordCount;
			int recordIndex = -1;

			DataRecord activeRecord = activeCell.Record;
			for ( int r = 0; r < recordCount; r++ )
			{
				if (values.GetRecord(r) == activeRecord)
				{
					recordIndex = r;
					break;
				}
			}

			if ( recordIndex < 0 )
				return true;

			CellValueHolder cell = values.GetValue(recordIndex, fieldIndex);
            
            if (cell == null || cell.Ignore)
				return true;

			return false;
		}

		#endregion

		#region StoreOriginalDataItems
		
		/// <summary>
		/// One entry per provider record, in order, so entry i matches GetRecord(i).
		/// </summary>
		private void StoreOriginalDataItems()
		{
			_originalDataItems = new List<object>();
			for (int i = 0, count = _values.RecordCount; i < count; i++)
			{
				DataRecord record = _values.GetRecord(i);
				object dataItem = GetRecordDataItem(record);
				_originalDataItems.Add(dataItem);
			}
		}
		#endregion //StoreOriginalDataItems

		#region UpdateRecord

		/// <summary>
		/// Returns Update's result. errorAction stays null unless an error comes back; then
		/// clipboard operations raise UpdateRecordError defaulting to Continue, and other calls
		/// raise the data error and get Stop.
		/// </summary>
		private static bool UpdateRecord(DataRecord record, ClipboardOperation? operation, ClipboardOperationInfo clipInfo, out ClipboardErrorAction? errorAction )
		{
			errorAction = null;

			DataErrorInfo error;

			bool updated = record.Update(out error);

			if ( null != error )
			{
				if (operation != null)
					errorAction = clipInfo.RaiseClipboardError(operation.Value, ClipboardError.UpdateRecordError, 
						ClipboardErrorAction.Continue, true, error.Exception, true, record, null);
				else
				{
					clipInfo.DataPresenter.RaiseDataError(error);
					errorAction = ClipboardErrorAction.Stop;
				}
			}

			return updated;
		}

		#endregion //UpdateRecord

		#endregion //Methods

		#region Private Members

		internal const bool UseConverterForUndo = false;

		private ICellValueProvider _values;
		private bool _useConverter;
		private SelectionTarget _preferSelectionTarget;
		private List<object> _originalDataItems;

		#endregion //Private Members

		#region Constructors

		/// <summary>
		/// The presenter is taken from the provider's field layout, so the provider must have one.
		/// </summary>
		internal MultipleCellValuesAction(ICellValueProvider valueProvider, bool useConverter, SelectionTarget preferSelectionTarget)
			: base(valueProvider.FieldLayout.DataPresenter)
		{
			_values = valueProvider;
			_useConverter = useConverter;
			_preferSelectionTarget = preferSelectionTarget;

			StoreOriginalDataItems();
		}

		#endregion //Constructors
	}
}
