/*
 * Deletes a fixed set of records through the data presenter and returns the action that reverses
 * the deletion. The constructor pairs each list position with the data item of the DataRecord
 * found there. CanPerform and Perform accept a position only while that record still holds the
 * same item, is not deleted and is not the add-record template. When an undelete creates new
 * record instances, OnRecordsUndeleted swaps them into the same positions by matching the
 * remembered data items, so a later redo targets the live rows.
 */
using System;
using System.Collections.Generic;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls.ActionQueue;

using Infragistics.Windows.Helpers.ActionHistory;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An action that deletes records from the control
	/// </summary>
	internal class DeleteRecordsAction : DataPresenterAction
	{
		#region Base Class Overrides

		#region AddUndeleteDescendatInfo

		/// <summary>
		/// Every stored record is reported, whether or not it is a DataRecord.
		/// </summary>
		protected internal override void AddUndeleteDescendantInfo( DescendantRecordInfo descendantInfo )
		{
			foreach (Record record in _records)
				descendantInfo.AddRecord(record);
		}

		#endregion // AddUndeleteDescendantInfo	
    
		#region CanPerform
		
		/// <summary>
		/// True as soon as any one position passes CanDelete; an empty list gives false.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			for (int i = 0; i < _records.Count; i++)
			{
				if (this.CanDelete(i))
					return true;
			}

			return false;
		}

		#endregion // CanPerform

		#region OnRecordsUndeleted

		protected internal override void OnRecordsUndeleted(Dictionary<object, DataRecord> oldDataTimeToRecords)
		{
			foreach (KeyValuePair<object, int> pair in _dataItemToIndexMap)
			{
				DataRecord newRecord;
				// Keys are the data items captured at construction. A match puts the new record in
				// the old record's slot and remembers its data item, so CanDelete compares against
				// the new record from then on.
				if (oldDataTimeToRecords.TryGetValue(pair.Key, out newRecord))
				{
					_records[pair.Value] = newRecord;
					_indexToDataItemMap[pair.Value] = newRecord.DataItem;
				}
			}
		}
		#endregion //OnRecordsUndeleted

		#region Perform

		/// <summary>
		/// Deletes the records that can still be deleted
		/// </summary>
		/// <param name="context">Operation specific context information</param>
		protected internal override ActionBase Perform( object context )
		{
			int recordsAffected = 0;
			List<Record> recordsToDelete = new List<Record>();
			DataPresenterBase dp = this.DataPresenter;

			for (int i = 0, count = _records.Count; i < count; i++)
			{
				if (this.CanDelete(i))
				{
					// CanDelete has already confirmed a DataRecord here, so the cast yields a
					// record.
					DataRecord dr = _records[i] as DataRecord;
					recordsToDelete.Add(dr);
				}
			}

			Dictionary<Record, object> oldDataItems = new Dictionary<Record, object>();
			foreach (DataRecord record in recordsToDelete)
			{
				oldDataItems[record] = record.DataItem;
			}

			UndeleteRecordsAction undeleteAction;

			// recordsAffected reports how many records were removed; a refused delete or zero
			// removals makes Perform return null, meaning nothing was done.
			bool deleted = dp.DeleteRecords(recordsToDelete, _displayPrompt, true, out undeleteAction, out recordsAffected );

    		if (!deleted || recordsAffected == 0)
				return null;

			// If the presenter gives back no undelete action, CompletedAction.Instance still
			// reports success.
			return undeleteAction ?? CompletedAction.Instance;
		}

		#endregion //Perform

		#region ToString

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine("DeleteRecords:");
			foreach (Record record in _records)
				sb.AppendLine("\t" + record.ToString());
			return sb.ToString();
		}

		#endregion ToString

		#endregion //Base Class Overrides

		#region Methods

		#region CanDelete

		/// <summary>
		/// A position is deletable only when it is in range and holds a DataRecord that is not
		/// deleted, is not the add-record template and has a non-null data item matching the item
		/// mapped to that position.
		/// </summary>
		private bool CanDelete(int index)
		{
			if (index < 0 || index >= _records.Count)
				return false;

			DataRecord record = _records[index] as DataRecord;
			if (record == null || ClipboardOperationInfo.IsDeleted(record))
				return false;

			if (record.IsAddRecordTemplate)
				return false;

			object dataItem = record.DataItem;
			if (dataItem == null)
				return false;

			// This comparison rejects a record that has been rebound to a different data item
			// since it was captured.
			object dataItemToCompare = _indexToDataItemMap[index];
			if (!ClipboardOperationInfo.IsSameDataItem(dataItem, dataItemToCompare))
				return false;

			return true;
		}

		#endregion CanDelete

		#endregion Methods

		#region Private Members

		private IList<Record> _records;
		private bool _displayPrompt;
		private Dictionary<object, int> _dataItemToIndexMap;
		private Dictionary<int, object> _indexToDataItemMap;

		#endregion Private Members

		#region Constructors

		/// <summary>
		/// records must not be null and is stored as given, not copied. Only DataRecords with a
		/// non-null data item get map entries. If one item appears at two positions,
		/// _dataItemToIndexMap keeps the later position, while _indexToDataItemMap holds both.
		/// </summary>
		internal DeleteRecordsAction( DataPresenterBase dp, IList<Record> records, bool displayPromptMessage )
			: base( dp )
		{
			GridUtilities.ValidateNotNull(records, "records");

			_dataItemToIndexMap = new Dictionary<object, int>();
			_indexToDataItemMap = new Dictionary<int, object>();
			for (int i = 0; i < records.Count; i++ )
			{
				DataRecord dr = records[i] as DataRecord;
				if (dr != null)
				{
					object dataItem = dr.DataItem;
					if (dataItem != null)
					{
						_dataItemToIndexMap[dataItem] = i;
						_indexToDataItemMap[i] = dataItem;
					}
				}
			}

			_records = records;
			_displayPrompt = displayPromptMessage;
		}

		#endregion Constructors
	}
}
