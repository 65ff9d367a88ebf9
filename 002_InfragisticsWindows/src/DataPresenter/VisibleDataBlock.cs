using System;
namespace Infragistics.Windows.DataPresenter
{
	using System.Collections.Generic;
	using Infragistics.Collections;

	/// <summary>
	/// Provides information about records and fields within the viewport area.
	/// </summary>
	public class VisibleDataBlock
	{
		#region Member Variables

		private List<DataRecord> _records;
		private List<Field> _fields;

		private RecordManager _recordManager;

		private static int g_CreateCount = 0;

		#endregion //Member Variables

		#region Constructor

		private VisibleDataBlock()
		{
		}

		#endregion //Constructor	

		/// <summary>
		/// Returns the list of <see cref="Field"/> instances that are visible in specified <see cref="Records"/>.
		/// </summary>
		public List<Field> Fields
		{
			get { return _fields; }
		}

		/// <summary>
		/// Returns the <see cref="RecordManager"/> with which the <see cref="Records"/> are associated.
		/// </summary>
		public RecordManager RecordManager
		{
			get { return _recordManager; }
		}

		/// <summary>
		/// Returns the list of <see cref="DataRecord"/> instances that are within the viewport area and associated with the <see cref="RecordManager"/>.
		/// </summary>
		/// <remarks>
		/// <para class="note"><b>Note</b>: There may be an additional data record partially displayed at the end of the viewport.</para>
		/// </remarks>
		public List<DataRecord> Records
		{
			get { return _records; }
		}

		#region InternalMethods

		internal class VisibleDataBlockCache
		{
			private WeakList<DataRecord> _records;
			private WeakList<Field> _fields;

			internal VisibleDataBlockCache()
			{
				_records = new WeakList<DataRecord>();
				_fields = new WeakList<Field>();
			}

			internal void ClearLists()
			{
				_records.Clear();
				_fields.Clear();
			}

			internal void Initialize(VisibleDataBlock block)
			{
				this.ClearLists();

				_records.AddRange(block._records);
				_fields.AddRange(block._fields);
			}

			internal bool IsSame(VisibleDataBlock block)
			{
				// We don't need to order because the fields/records are always in a specific order 
				// in the local lists.
				//
				if (!GridUtilities.CompareLists(_records, block._records) || !GridUtilities.CompareLists(_fields, block._fields))
					return false;

				return true;
			}
		}

		internal static void CacheVisibleBlockInfo(DataPresenterBase dp, List<VisibleDataBlock> blocks)
		{
			List<VisibleDataBlock.VisibleDataBlockCache> cached = dp._lastVisibleDataBlocks;

			if (null == cached)
				dp._lastVisibleDataBlocks = cached = new List<VisibleDataBlockCache>();

			// iterate over the supplied blocks array and either store it in the corresponding index
			// of the cached array or create a cache instance if none exists for that index
			for (int i = 0, count = blocks.Count; i < count; i++)
			{
				if (i == cached.Count)
					cached.Add(new VisibleDataBlockCache());

				cached[i].Initialize(blocks[i]);
			}

			// the blocks count we were supplied may be smaller than we have cached. that
			// means we can't compare with those other cached instances at the end of the
			// array so clear out their lists to prevent potentially holding onto the references
			// of invalid records and fields
			for (int i = blocks.Count, count = cached.Count; i < count; i++)
			{
				cached[i].ClearLists();
			}

			cached.RemoveRange(blocks.Count, cached.Count - blocks.Count);
		}

		internal static List<VisibleDataBlock> Create(DataPresenterBase dp)
		{
			List<RecordPresenter> presenters = dp.GetRecordPresentersInView(true, false);

			return Create(presenters);
		}

		internal static List<VisibleDataBlock> Create(List<RecordPresenter> recordPresenters)
		{
			List<VisibleDataBlock> result = new List<VisibleDataBlock>();
			Dictionary<RecordManager, VisibleDataBlock> groupedRecords = new Dictionary<RecordManager, VisibleDataBlock>();

			VisibleDataBlock last = null;

			// enumerate through the visible record presenters and collect the data records and fields
			// by their RecordManager into VisibleDataBlock instances
			for (int i = 0, count = recordPresenters.Count; i < count; i++)
			{
				RecordPresenter rp = recordPresenters[i];

				if (rp is DataRecordPresenter)
				{
					DataRecord dr = rp.Record as DataRecord;

					if (null != dr && dr.IsDataRecord)
					{
						RecordManager rm = dr.RecordManager;

						if (null == last || last._recordManager != rm)
						{
							if (!groupedRecords.TryGetValue(rm, out last))
							{
								last = new VisibleDataBlock();
								last._recordManager = rm;
								result.Add(last);

								groupedRecords[rm] = last;
							}
						}

						if (null == last._records)
							last._records = new List<DataRecord>();

						last._records.Add(dr);

						if (null == last._fields)
						{
							VirtualizingDataRecordCellPanel panel = null;

							DataRecordPresenter drp = rp as DataRecordPresenter;

							if (null != drp)
								panel = drp.AssociatedVirtualizingDataRecordCellPanel;

							if (null == panel)
								panel = Utilities.GetDescendantFromType<VirtualizingDataRecordCellPanel>(rp, true, null);

							if (null != panel)
								last._fields = panel.GetFieldsInView();
						}
					}
				}
			}

			return result;
		}

		internal static void RaiseCellsInViewChanged(DataPresenterBase dp)
		{
			// create the blocks for the current viewport area
			List<VisibleDataBlock> blocks = VisibleDataBlock.Create(dp);

			List<VisibleDataBlock.VisibleDataBlockCache> cached = dp._lastVisibleDataBlocks;

			if (null != cached && cached.Count == blocks.Count)
			{
				// if the count is the same as the previous blocks we cached then we need to compare all
				// of the blocks to see if anything changed
				bool changed = false;

				for (int i = 0, count = cached.Count; i < count; i++)
				{
					if (!cached[i].IsSame(blocks[i]))
					{
						changed = true;
						break;
					}
				}

				// if the same the get out
				if (!changed)
					return;
			}

			// cache the blocks
			CacheVisibleBlockInfo(dp, blocks);

			// and now raise the event
			Infragistics.Windows.DataPresenter.Events.CellsInViewChangedEventArgs args = new Events.CellsInViewChangedEventArgs(blocks);
			dp.RaiseCellsInViewChanged(args);
		}

		#endregion //InternalMethods	
	}
}
