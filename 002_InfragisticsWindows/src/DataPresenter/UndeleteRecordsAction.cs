/*
 * Restores deleted records by handing the saved RecordInfo entries to an UndeleteRecordsStrategy,
 * then finds the DataRecord instances created for the restored data items. Each item is looked for
 * first at its saved index in its record manager's list, then by searching the list, and
 * descendants are resolved recursively through ProcessDescendants. The map from old data items to
 * new records goes to the history, and the returned DeleteRecordsAction over the restored records
 * lets the operation be reversed again. OnRecordsUndeleted repoints saved child record managers
 * when a parent was itself restored.
 */
using System;
using System.Collections.Generic;
using Infragistics.Windows.Helpers;
using System.Collections.ObjectModel;
using System.Collections;
using System.Text;

using Infragistics.Windows.Helpers.ActionHistory;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An action that undeletes records that were previously deleted
	/// </summary>
	internal class UndeleteRecordsAction : DataPresenterAction
	{
		#region Overrides

		#region AddUndeleteDescendatInfo

		/// <summary>
		/// Reports the parent record of each saved record manager; entries without a manager are
		/// skipped.
		/// </summary>
		protected internal override void AddUndeleteDescendantInfo( DescendantRecordInfo descendantInfo )
		{
			foreach (UndeleteRecordsStrategy.RecordInfo info in _oldRecords)
			{
				RecordManager manager = info.RecordManager;
				if (null != manager)
					descendantInfo.AddRecord(manager.ParentRecord);
			}
		}

		#endregion // AddUndeleteDescendantInfo	
    
		#region CanPerform
		/// <summary>
		/// When overriden in a derived class, determines if the current action can be performed
		/// </summary>
		/// <param name="context">Operation specific context information</param>
		/// <returns>True if the operation can be performed; otherwise false</returns>
		protected internal sealed override bool CanPerform(object context)
		{
			// Without a strategy nothing can be restored.
			return _strategy != null && _strategy.CanUndelete(_oldRecords);
		}
		#endregion

		#region OnRecordsUndeleted

		protected internal override void OnRecordsUndeleted(Dictionary<object, DataRecord> oldDataTimeToRecords)
		{
			foreach (UndeleteRecordsStrategy.RecordInfo info in _oldRecords)
			{
				RecordManager childRecordManager = info.RecordManager;

				if ( null == childRecordManager )
					continue;

				Field childField = childRecordManager.Field;

				// Entries whose child field IsValid rejects are left pointing at their old
				// manager.
				if (!IsValid(childField))
					continue;

				DataRecord parentRecord = childRecordManager.ParentDataRecord;
				object dataItem = parentRecord.DataItem;
				DataRecord newParent;

				// The info is repointed only when the parent's item was restored and the new
				// parent's field layout owns the child field.
				if (dataItem != null && oldDataTimeToRecords.TryGetValue(dataItem, out newParent)
					&& newParent.FieldLayout == childField.Owner)
				{
					ExpandableFieldRecord childHolder = newParent.ChildRecords[childField];

					// point to the child record manager of the new parent record
					info.RecordManager = childHolder.ChildRecordManager;
				}
			}
		}
		#endregion //OnRecordsUndeleted

		#region Perform

		protected internal sealed override ActionBase Perform( object context )
		{
			if (false == CanPerform(context))
				return null;

			// The strategy maps each restored RecordInfo to a data item; a null or empty map means
			// nothing came back.
			IDictionary<UndeleteRecordsStrategy.RecordInfo, object> undeletedRecordsMap = _strategy.Undelete( _oldRecords );

			if (null == undeletedRecordsMap || 0 == undeletedRecordsMap.Count)
				return null;

			List<DataRecord> undeletedRecords = new List<DataRecord>();
			Dictionary<object, DataRecord> oldDataItemToNewRecord = new Dictionary<object, DataRecord>();

			// map of the undeleted data items to their record infos for each record manager
			//
			Dictionary<RecordManager, Dictionary<object, UndeleteRecordsStrategy.RecordInfo>> rawRecordMap = new Dictionary<RecordManager, Dictionary<object, UndeleteRecordsStrategy.RecordInfo>>();

			// Restored items are grouped by record manager, skipping managers without a list and
			// infos whose item was not restored. If two infos in one manager restore the same
			// item, the later one wins.
			foreach ( UndeleteRecordsStrategy.RecordInfo info in _oldRecords )
			{
				Dictionary<object, UndeleteRecordsStrategy.RecordInfo> localMap;

				RecordManager recordManager = info.RecordManager;

				if (null == recordManager || null == recordManager.List)
					continue;

				object oldDataItem;

				if (!undeletedRecordsMap.TryGetValue(info, out oldDataItem) || null == oldDataItem)
					continue;

				if (!rawRecordMap.TryGetValue(recordManager, out localMap))
				{
					localMap = new Dictionary<object, UndeleteRecordsStrategy.RecordInfo>();
					rawRecordMap[recordManager] = localMap;
				}

				localMap[oldDataItem] = info;
			}

			foreach (KeyValuePair<RecordManager, Dictionary<object, UndeleteRecordsStrategy.RecordInfo>> pair in rawRecordMap)
			{
				RecordManager recordManager = pair.Key;
				IList dataItems = recordManager.List;
				var remainingRecords = pair.Value;
				IList<DataRecord> unsortedRecords = recordManager.Unsorted;

				// The keys are copied to an array because matches are removed from
				// remainingRecords inside the loop.
				object[] dataItemArray = new object[pair.Value.Keys.Count];
				pair.Value.Keys.CopyTo(dataItemArray, 0);

				for (int i = 0; i < dataItemArray.Length; i++)
				{
					object dataItem = dataItemArray[i];
					UndeleteRecordsStrategy.RecordInfo info = remainingRecords[dataItem];
					int index = info.DataItemIndex;

					// This first check finds an item still at its saved index. Note that
					// oldDataItemToNewRecord is keyed by info.DataItem, the item saved at delete
					// time, not by the restored item.
					if (index >= 0 && index < dataItems.Count && ClipboardOperationInfo.IsSameDataItem(dataItem, dataItems[index]))
					{
						DataRecord record = unsortedRecords[index];
						undeletedRecords.Add(record);
						oldDataItemToNewRecord[info.DataItem] = record;

						remainingRecords.Remove(dataItem);

						if (null != info.Children)
							ProcessDescendants(_strategy, oldDataItemToNewRecord, record, info.Children);
					}
				}

				// Items that were not found at their original index are searched for in the list.
				//
				if (remainingRecords.Count > 0)
				{
					// Look through the items in reverse order.
					for (int i = dataItems.Count - 1; i >= 0; i--)
					{
						object dataItem = dataItems[i];
						UndeleteRecordsStrategy.RecordInfo info;

						// This search matches by the dictionary's key equality rather than by
						// IsSameDataItem.
						if (null != dataItem && remainingRecords.TryGetValue(dataItem, out info))
						{
							DataRecord record = unsortedRecords[i];
							undeletedRecords.Add(record);
							oldDataItemToNewRecord[info.DataItem] = record;
							remainingRecords.Remove(dataItem);

							if (null != info.Children)
								ProcessDescendants(_strategy, oldDataItemToNewRecord, record, info.Children);

							// once we've resolved all of the records, stop trying to process
							if (0 == remainingRecords.Count)
								break;
						}
					}
				}
			}

			// The strategy sees every matched top-level record, in match order.
			_strategy.ProcessUndeletedRecords( new ReadOnlyCollection<DataRecord>(undeletedRecords) );

			DataPresenterBase dp = this.DataPresenter;

			// History is fixed before the empty check, so it runs even when no record was matched.
			dp.History.FixHistoryAfterUndelete( oldDataItemToNewRecord );

            // If there are no undeleted records, then there's no need to add
            // a delete records action.
            //
            if (0 == undeletedRecords.Count)
                return null;

			DataRecord[] recordNodes = undeletedRecords.ToArray();
			// The restored records become the selection.
			SelectRecords(dp, recordNodes, true, true);

			// Deleting these records again undoes this undelete, without a prompt.
			return new DeleteRecordsAction( dp, recordNodes, false );
		}
		#endregion
    
		#region ToString
		/// <summary>
		/// Creates a <see cref="T:System.String"/> representation of this instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("UndeleteRecords:");
			foreach (UndeleteRecordsStrategy.RecordInfo info in _oldRecords)
			{
				if (null == info)
					sb.AppendLine("\t" + "{null}");
				else
					sb.AppendLine("\t" + info.ToString());
			}
			return sb.ToString();
		}

		#endregion //ToString
		#endregion //Overrides

		#region Methods

		#region ProcessDescendants
		/// <summary>
		/// For each child field owned by this record's layout, the saved child infos are pointed at
		/// the new record's child manager. The strategy then supplies the restored items, which are
		/// matched at their saved index first and then by a forward scan of the whole child list,
		/// recursing into further descendants.
		/// </summary>
		private static void ProcessDescendants(UndeleteRecordsStrategy _strategy, Dictionary<object, DataRecord> oldDataItemToNewRecord, DataRecord dataRecord, Dictionary<Field,IList<UndeleteRecordsStrategy.RecordInfo>> children)
		{
			foreach (var childFieldInfo in children)
			{
				if (dataRecord.FieldLayout == childFieldInfo.Key.Owner)
				{
					ExpandableFieldRecord child = dataRecord.ChildRecords[childFieldInfo.Key];
					RecordManager childManager = child.ChildRecordManager;

					foreach (UndeleteRecordsStrategy.RecordInfo childInfo in childFieldInfo.Value)
						childInfo.RecordManager = childManager;

					var rawRecordMap = _strategy.ProvideDescendantMapping(childFieldInfo.Value);

					if (null != rawRecordMap && rawRecordMap.Count > 0)
					{
						IList dataItems = childManager.List;
						IList<DataRecord> unsortedRecords = childManager.Unsorted;

						for (int i = 0, count = childFieldInfo.Value.Count; i < count; i++)
						{
							UndeleteRecordsStrategy.RecordInfo info = childFieldInfo.Value[i];
							object dataItem;

							if (!rawRecordMap.TryGetValue(info, out dataItem))
								continue;

							int index = info.DataItemIndex;

							if (index >= 0 && index < dataItems.Count && ClipboardOperationInfo.IsSameDataItem(dataItem, dataItems[index]))
							{
								DataRecord record = unsortedRecords[index];
								oldDataItemToNewRecord[info.DataItem] = record;

								// remove it from the map so we can track how many more we need to map
								rawRecordMap.Remove(info);

								if (null != info.Children)
									ProcessDescendants(_strategy, oldDataItemToNewRecord, record, info.Children);
							}
						}

						// if there are any remaining data items, search for them in the list
						if (rawRecordMap.Count > 0)
						{
							// key the remaining record infos by their data items
							Dictionary<object, UndeleteRecordsStrategy.RecordInfo> keyedRecordInfos = new Dictionary<object, UndeleteRecordsStrategy.RecordInfo>();

							foreach (var kvp in rawRecordMap)
							{
								// Key and value are swapped so a list item can be looked up
								// directly; infos with a null item get no entry.
								if (null != kvp.Value)
									keyedRecordInfos[kvp.Value] = kvp.Key;
							}

							IList items = childManager.List;

							UndeleteRecordsStrategy.RecordInfo matchedRecord;

							for (int i = 0, count = items.Count; i < count; i++)
							{
								object item = items[i];

								if (null != item && keyedRecordInfos.TryGetValue(item, out matchedRecord))
								{
									DataRecord matchedDataRecord = unsortedRecords[i];
									oldDataItemToNewRecord[matchedRecord.DataItem] = matchedDataRecord;

									if (null != matchedRecord.Children)
										ProcessDescendants(_strategy, oldDataItemToNewRecord, matchedDataRecord, matchedRecord.Children);
								}
							}
						}
					}
				}
			}
		}

		#endregion //ProcessDescendants

		#endregion //Methods

		#region Private Members

		private UndeleteRecordsStrategy _strategy;
		private IList<UndeleteRecordsStrategy.RecordInfo> _oldRecords;

		#endregion //Private Members

		#region Constructors

		/// <summary>
		/// oldRecords must not be null and is kept behind a read-only view. A null strategy is
		/// accepted but makes CanPerform return false.
		/// </summary>
		internal UndeleteRecordsAction(DataPresenterBase dp, 
			IList<UndeleteRecordsStrategy.RecordInfo> oldRecords, 
			UndeleteRecordsStrategy strategy)
			: base(dp)
		{
			GridUtilities.ValidateNotNull(oldRecords);

			_oldRecords = new ReadOnlyCollection<UndeleteRecordsStrategy.RecordInfo>(oldRecords);
			_strategy = strategy;
		}

		#endregion //Constructors
	}
}
