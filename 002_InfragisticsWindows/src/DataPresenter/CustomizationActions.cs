/*
 * Reapplies saved grid customizations (record filters, field and record extents, grouping, and
 * label-click sorting) as steps in an action history. Each Perform first captures the current
 * state into a new action of the same kind, then applies its own saved state, and returns that
 * capture so performing it reverts the change. A null return means nothing was applied.
 * OnCustomizationsChanged lets an action drop itself by returning null when the same field
 * layout's matching customization changes again. Sorting and grouping raise the presenter's
 * Sorting and Sorted events, where a handler can cancel a step. Sort changes run while
 * CaptureMouseHelper holds mouse capture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Helpers.ActionHistory;
using Infragistics.Windows.Controls;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Wraps several actions into one history step; every member gets the same context and
	/// notifications, in array order.
	/// </summary>
	internal class DataPresenterCompositeAction : DataPresenterAction
	{
		private DataPresenterAction[] _actions;

		/// <summary>
		/// actions[0] supplies the presenter, so at least one action is required; an empty array
		/// throws when indexed.
		/// </summary>
		internal DataPresenterCompositeAction(params DataPresenterAction[] actions)
			: base(actions[0].DataPresenter)
		{
			_actions = actions;
		}

		protected internal override void AddUndeleteDescendantInfo(DescendantRecordInfo descendantInfo)
		{
			foreach (DataPresenterAction action in _actions)
				action.AddUndeleteDescendantInfo(descendantInfo);
		}

		/// <summary>
		/// True as soon as any member can perform, e.g. with three members where only the second's
		/// CanPerformInternal is true, the composite is still performable.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			foreach (DataPresenterAction action in _actions)
			{
				if (action.CanPerformInternal(context) == true)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Builds a new member list lazily, only once some member returns something other than
		/// itself. The earlier, unchanged members are then copied in, and null results are dropped.
		/// Example: members A, B, C where B returns null gives [A, C]. If every member returns
		/// null, the list is empty and null is returned. If none change, this same instance is
		/// returned and nothing is allocated.
		/// </summary>
		internal override DataPresenterAction OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizationType)
		{
			List<DataPresenterAction> list = null;
			for (int i = 0; i < _actions.Length; i++)
			{
				DataPresenterAction action = _actions[i];
				DataPresenterAction newAction = action.OnCustomizationsChanged(fieldLayout, customizationType);
				// Once the list exists, every later member must be appended even if it returned
				// itself, which is why list != null also enters this block.
				if (newAction != action || list != null)
				{
					if (list == null)
					{
						list = new List<DataPresenterAction>();
						for (int j = 0; j < i; j++)
							list.Add(_actions[j]);
					}

					if (newAction != null)
						list.Add(newAction);
				}
			}

			if (list != null)
			{
				if (list.Count == 0)
					return null;
				else
					return new DataPresenterCompositeAction(list.ToArray());
			}

			return this;
		}

		protected internal override void OnRecordsUndeleted(Dictionary<object, DataRecord> oldDataTimeToRecords)
		{
			foreach (DataPresenterAction action in _actions)
				action.OnRecordsUndeleted(oldDataTimeToRecords);
		}

		/// <summary>
		/// Runs every member, even after one reports NoUndoAction, and collects their reverse
		/// actions in member order. Any NoUndoAction makes the whole step return NoUndoAction, and
		/// the collected reverses are discarded. Null reverses and reverses that aren't
		/// DataPresenterAction contribute nothing. If nothing is collected, the result is null.
		/// </summary>
		protected internal override ActionBase Perform(object context)
		{
			List<DataPresenterAction> actions = new List<DataPresenterAction>();
			bool isNoUndo = false;
			foreach (DataPresenterAction action in _actions)
			{
				ActionBase undoAction = action.PerformInternal(context);
				if (undoAction == NoUndoAction)
					isNoUndo = true;
				else if (undoAction != null)
				{
					DataPresenterAction dataPresenterAction = undoAction as DataPresenterAction;
					if (dataPresenterAction != null)
						actions.Add(dataPresenterAction); 
				}
			}

			if (isNoUndo)
				return NoUndoAction;

			if (actions.Count > 0)
				return new DataPresenterCompositeAction(actions.ToArray());

			return null;
		}

		#region ToString

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine("CompositeAction:");

			foreach (DataPresenterAction action in _actions)
				sb.AppendLine("\t" + action.ToString());

			return sb.ToString();
		}

		#endregion //ToString
	}

	/// <summary>
	/// Singleton placeholder action: it can never be performed, and performing it yields no reverse
	/// step; the private constructor leaves Instance as the only object.
	/// </summary>
	internal class CompletedAction : ActionBase
	{
		private CompletedAction()
		{
		}

		protected internal override bool CanPerform(object context)
		{ return false; }

		protected internal override ActionBase Perform(object context)
		{ return null; }

		internal static readonly ActionBase Instance = new CompletedAction();
	}

	/// <summary>
	/// Restores a set of record filters, either on a record manager's own filter collection or,
	/// when the owner isn't a RecordManager, on the field layout that owns the filters' fields.
	/// </summary>
	internal class RecordFiltersAction : DataPresenterAction
	{
		private RecordFilter[] _filters;
		/// <summary>
		/// Captured at construction and handed to ProcessRecordUndeleted with the cell's data item
		/// so that, after an undelete, replacement record objects can be located and references
		/// re-pointed.
		/// </summary>
		private object _recordManagerDataItem;
		private RecordManager _recordManager;
		private FilterCell _cell;
		private object _cellDataItem;

		internal RecordFiltersAction(RecordFilter[] filters, object filtersOwner, FilterCell cell, DataPresenterBase dp)
			: base(dp)
		{
			_filters = filters;
			_recordManager = filtersOwner as RecordManager;
			_cell = cell;

			CacheParentDataItem();
		}

		/// <summary>
		/// Registers the filter cell's record for undelete tracking, and only does so when the
		/// filters aren't owned by a record manager.
		/// </summary>
		protected internal override void AddUndeleteDescendantInfo(DescendantRecordInfo descendantInfo)
		{
			if (this.RestoreWithUndelete == false)
				return;

			if (_recordManager != null)
				descendantInfo.AddRecord(_recordManager.ParentRecord as Record);

			if (_cell != null)
				descendantInfo.AddRecord(_cell.Record);
		}

		/// <summary>
		/// With no filters there is nothing to apply. Layout-level filters, or a manager without a
		/// parent record, are always performable; otherwise the parent record must still be valid.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			if (_filters.Length == 0)
				return false;

			if (_recordManager == null || _recordManager.ParentRecord == null)
				return true;

			return _recordManager.ParentRecord.IsStillValid;
		}

		/// <summary>
		/// A layout-level filter action is dropped (null) when record filters of that same layout
		/// are customized again; manager-owned actions defer to the base rule.
		/// </summary>
		internal override DataPresenterAction OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizationType)
		{
			if (_recordManager == null &&
				fieldLayout == this.GetFieldLayout() &&
				(customizationType & CustomizationType.RecordFilters) != 0)
			{
				return null;
			}

			return base.OnCustomizationsChanged(fieldLayout, customizationType);
		}

		protected internal override void OnRecordsUndeleted(Dictionary<object, DataRecord> oldDataTimeToRecords)
		{
			if (this.RestoreWithUndelete == false)
				return;

			if (_recordManager != null)
			{
				Record newRecord = _recordManager.ParentRecord;
				if (ProcessRecordUndeleted(oldDataTimeToRecords, ref _recordManagerDataItem, ref newRecord))
				{
					// The replacement parent is cast to ExpandableFieldRecord, and the manager is
					// re-read from its ChildRecordManager.
					ExpandableFieldRecord parentRecord = (ExpandableFieldRecord)newRecord;
					_recordManager = parentRecord.ChildRecordManager;
				}
			}

			// The cell is re-linked only when its record's data item was captured and its field is
			// still valid; the replacement FilterRecord's cell for that same field becomes the new
			// target.
			if (_cellDataItem != null &&
				IsValid(_cell.Field))
			{
				Record newRecord = _cell.Record;
				if (ProcessRecordUndeleted(oldDataTimeToRecords, ref _cellDataItem, ref newRecord))
				{
					FilterRecord filterRecord = (FilterRecord)newRecord;
					_cell = filterRecord.Cells[_cell.Field];
				}
			}
		}

		/// <summary>
		/// Finds the live filter collection, backs up each affected field's current filter, then
		/// overwrites it with the stored one. The returned action holds the backups, so performing
		/// it puts them back. Example: a stored filter for field Price, where the collection has
		/// none for Price, backs up a freshly constructed RecordFilter(Price) and initializes that
		/// new filter from the stored one. Stored filters without a field are skipped.
		/// </summary>
		protected internal override ActionBase Perform(object context)
		{
			if (this.CanPerform(context) == false)
				return null;

			RecordFilterCollection currentFilters = null;
			if (_recordManager != null)
			{
				currentFilters = _recordManager.RecordFilters;
			}
			else
			{
				FieldLayout fieldLayout = this.GetFieldLayout();
				if (fieldLayout != null)
					currentFilters = fieldLayout.RecordFilters;
			}

			if (currentFilters == null)
				return null;

			List<RecordFilter> backupFilters = new List<RecordFilter>();
			// Keyed by the stored filter; each value is the live filter (or newly created one)
			// that receives the stored conditions.
			Dictionary<RecordFilter, RecordFilter> filtersToAdd = new Dictionary<RecordFilter, RecordFilter>();

			foreach (RecordFilter filter in _filters)
			{
				Field field = filter.Field;
				if (field != null)
				{
					RecordFilter currentFilter = currentFilters[field];
					if (currentFilter == null)
						currentFilter = new RecordFilter(field);

					RecordFilter backupFilter = currentFilter.Clone(true, currentFilter.ParentCollection, true);
					backupFilters.Add(backupFilter);

					filtersToAdd[filter] = currentFilter;
				}
			}

			int actualCount = 0;
			// All backups are cloned before any filter is written, so each backup reflects the
			// state before this step.
			foreach (KeyValuePair<RecordFilter, RecordFilter> pair in filtersToAdd)
			{
				if (pair.Value.InitializeFrom(pair.Key, true, true))
					actualCount++;
			}

			// The filter cell is re-activated unless ClipboardOperationInfo reports it deleted.
			if (_cell != null &&
				ClipboardOperationInfo.IsDeleted(_cell) == false)
				_cell.IsActive = true;

			// currentFilters.Owner is passed so the reverse action targets the same manager or
			// layout collection.
			return new RecordFiltersAction(backupFilters.ToArray(), currentFilters.Owner, _cell, this.DataPresenter);
		}

		/// <summary>
		/// Only filters not owned by a record manager follow records through undelete.
		/// </summary>
		private bool RestoreWithUndelete
		{
			get { return _recordManager == null; }
		}

		private void CacheParentDataItem()
		{
			_recordManagerDataItem = GetRecordDataItem(_recordManager);
			_cellDataItem = _cell != null ? GetRecordDataItem(_cell.Record) : null;
		}

		/// <summary>
		/// Prefers the manager's layout; otherwise it uses the owner of the first filter whose
		/// field has one, and null if no filter yields a layout.
		/// </summary>
		private FieldLayout GetFieldLayout()
		{
			if (_recordManager != null)
				return _recordManager.FieldLayout;

			foreach (RecordFilter rf in _filters)
			{
				Field field = rf.Field;

				if (field != null && field.Owner != null)
				{
					FieldLayout fl = field.Owner;
					return fl;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Restores the explicit resize info of every field in one layout, plus the preferred width or
	/// height (selected by _isWidth) of its template grid rows and columns.
	/// </summary>
	internal class FieldResizeInfoAction : DataPresenterAction
	{
		private FieldLayout _fieldLayout;
		private Field.FieldResizeInfo[] _resizeInfos;
		/// <summary>
		/// Index-aligned with the layout's GridRowLayoutItems as captured by Create; _colExtents is
		/// the same for GridColumnLayoutItems.
		/// </summary>
		private double[] _rowExtents;
		private double[] _colExtents;
		private bool _isWidth;

		internal FieldResizeInfoAction(FieldLayout fl,
			Field.FieldResizeInfo[] resizeInfos, 
			double[] rowExtents, 
			double[] colExtents,
			bool isWidth)
			: base(fl.DataPresenter)
		{
			_fieldLayout = fl;
			_resizeInfos = resizeInfos;
			_rowExtents = rowExtents;
			_colExtents = colExtents;
			_isWidth = isWidth;
		}

		/// <summary>
		/// Performable while at least one saved field is still valid.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			foreach (Field.FieldResizeInfo tmp in _resizeInfos)
			{
				if (IsValid(tmp.Field))
					return true; 
			}

			return false;
		}

		internal override DataPresenterAction OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizationType)
		{
			if (fieldLayout == _fieldLayout &&
				(customizationType & CustomizationType.FieldExtent) != 0)
			{
				return null;
			}

			return base.OnCustomizationsChanged(fieldLayout, customizationType);
		}

		/// <summary>
		/// Create captures the present extents before anything is overwritten, so the returned
		/// action reverts this one.
		/// </summary>
		protected internal override ActionBase Perform(object context)
		{
			FieldResizeInfoAction action = Create(_fieldLayout, _isWidth);

			foreach (Field.FieldResizeInfo tmp in _resizeInfos)
			{
				Field.FieldResizeInfo fieldResizeInfo = tmp.Field.ExplicitResizeInfo;
				fieldResizeInfo.InitializeFrom(tmp);
			}

			TemplateDataRecordCache cache = _fieldLayout.TemplateDataRecordCache;
			if (_rowExtents != null)
				PerformImpl(_rowExtents, cache.GridRowLayoutItems, _isWidth);

			if (_colExtents != null)
				PerformImpl(_colExtents, cache.GridColumnLayoutItems, _isWidth);

			// Called after every field and grid extent has been written.
			_fieldLayout.BumpLayoutManagerVersion();

			return action;
		}

		/// <summary>
		/// Clones each field's ExplicitResizeInfo and reads each template grid row and column's
		/// preferred extent in the chosen dimension.
		/// </summary>
		internal static FieldResizeInfoAction Create(FieldLayout fieldLayout, bool isWidth)
		{
			List<Field.FieldResizeInfo> resizeInfo = new List<Field.FieldResizeInfo>();
			foreach (Field f in fieldLayout.Fields)
				resizeInfo.Add(f.ExplicitResizeInfo.Clone());

			TemplateDataRecordCache cache = fieldLayout.TemplateDataRecordCache;
			return new FieldResizeInfoAction(fieldLayout,
				resizeInfo.ToArray(),
				GetExtents(cache.GridRowLayoutItems, isWidth),
				GetExtents(cache.GridColumnLayoutItems, isWidth),
				isWidth);
		}

		private static double[] GetExtents(IList<GridDefinitionLayoutItem> layoutItems, bool isWidth)
		{
			List<double> extents = new List<double>();
			foreach (GridDefinitionLayoutItem gdli in layoutItems)
				extents.Add(isWidth ? gdli.PreferredWidth : gdli.PreferredHeight);

			return extents.ToArray();
		}

		/// <summary>
		/// Writes extents by index, stopping at the shorter of the two lists, and marks each one
		/// Explicit. Example: 4 saved extents against 3 items sets the first three and ignores the
		/// fourth; 2 saved against 3 items leaves the third item unchanged.
		/// </summary>
		private static void PerformImpl(double[] extents, IList<GridDefinitionLayoutItem> layoutItems, bool isWidth)
		{
			for (int i = 0, count = Math.Min(layoutItems.Count, extents.Length); i < count; i++)
			{
				GridDefinitionLayoutItem gdli = layoutItems[i];
				if (isWidth)
					gdli.SetPreferredWidth(extents[i], ItemSizeType.Explicit);
				else
					gdli.SetPreferredHeight(extents[i], ItemSizeType.Explicit);
			}
		}
	}

	/// <summary>
	/// Restores a data record's own explicit widths or heights on the wrapped layout items of its
	/// layout manager.
	/// </summary>
	internal class ResizeRecordAction : DataRecordAction
	{
		/// <summary>
		/// Keyed by each wrapper's inner layout item; values can be null and are written back as
		/// null.
		/// </summary>
		private Dictionary<ILayoutItem, double?> _extents;
		private bool _isWidth;

		private ResizeRecordAction(bool isWidth, DataRecord record)
			: base(record)
		{
			_extents = new Dictionary<ILayoutItem, double?>();
			_isWidth = isWidth;
		}

		/// <summary>
		/// Snapshot first, then write back only to wrappers whose inner item was captured; items
		/// without a saved entry keep their current extent.
		/// </summary>
		protected internal override ActionBase Perform(object context)
		{
			if (this.CanPerform(context) == false)
				return null;

			FieldGridBagLayoutManager fgblm = this.Record.GetLayoutManager(true);

			ResizeRecordAction action = Create(this.Record, _isWidth);

			foreach (ILayoutItem layoutItem in fgblm.LayoutItems)
			{
				IWrapperLayoutItem wrapper = layoutItem as IWrapperLayoutItem;
				double? value;
				if (wrapper != null &&
					_extents.TryGetValue(wrapper.InnerLayoutItem, out value))
				{
					if (_isWidth)
						wrapper.ExplicitWidth = value;
					else
						wrapper.ExplicitHeight = value;
				}
			}

			return action;
		}

		/// <summary>
		/// Returns null when the record isn't a DataRecord, so callers must expect null.
		/// </summary>
		internal static ResizeRecordAction Create(Record targetRecord, bool isWidth)
		{
			DataRecord record = targetRecord as DataRecord;
			if (record == null)
				return null;

			FieldGridBagLayoutManager fgblm = targetRecord.GetLayoutManager(true);
			ResizeRecordAction action = new ResizeRecordAction(isWidth, record);

			foreach (ILayoutItem layoutItem in fgblm.LayoutItems)
			{
				IWrapperLayoutItem wrapper = layoutItem as IWrapperLayoutItem;
				if (wrapper != null)
					action._extents[wrapper.InnerLayoutItem] = isWidth ? wrapper.ExplicitWidth : wrapper.ExplicitHeight;
			}

			return action;
		}
	}

	/// <summary>
	/// Restores a field's group-by state and position. For a saved description that wasn't
	/// group-by, it also re-adds the field's sort description.
	/// </summary>
	internal class GroupByAction : DataPresenterAction
	{
		private FieldSortDescription _sortDescription;
		/// <summary>
		/// Position from SortedFields.TryGetValue; when it is negative, the field had no
		/// description and _sortDescription stays null.
		/// </summary>
		private int _index;
		private Field _field;

		internal GroupByAction(Field field)
			: base(field.DataPresenter)
		{
			FieldLayout fl = field.Owner;

			FieldSortDescription sortDescription = null;

			_field = field;
			_index = fl.SortedFields.TryGetValue(field, out sortDescription);
			if (_index >= 0)
				_sortDescription = sortDescription.Clone();

		}

		protected internal override bool CanPerform(object context)
		{
			return IsValid(_field);
		}

		internal override DataPresenterAction OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizationType)
		{
			if (fieldLayout == _field.Owner &&
				(customizationType & CustomizationType.GroupingAndSorting) != 0)
			{
				return null;
			}

			return base.OnCustomizationsChanged(fieldLayout, customizationType);
		}

		protected internal override ActionBase Perform(object context)
		{
			// Built before any change, so it captures the present grouping as the reverse step.
			GroupByAction currentAction = new GroupByAction(_field);

			FieldLayout fl = _field.Owner;
			if (fl == null)
				return null;

			DataPresenterBase dp = fl.DataPresenter;
			if (dp == null)
				return null;

			GroupingHelper gh = new GroupingHelper(fl);

			FieldSortDescription currentFd;
			fl.SortedFields.TryGetValue(_field, out currentFd);

			// Saved state isn't grouped. The field is ungrouped if it is currently grouped; if it
			// is already ungrouped, or the helper refuses, nothing happens and null is returned.
			if (_sortDescription == null || _sortDescription.IsGroupBy == false)
			{
				if (currentFd == null || currentFd.IsGroupBy == false)
					return null;

				if (gh.ProcessTryUnGroup(_field) == false)
					return null;

				gh.ProcessApplyUnGroup(_field, false);
			}
			else
			{
				int index = _index;
				if (currentFd == null ||
					currentFd.IsGroupBy == false)
				{
					// Grouping clamps to [0, Groups.Count] so the field can be appended, e.g.
					// saved index 5 with 2 groups inserts at 2.
					index = Math.Max(0, Math.Min(gh.Groups.Count, index));
					if (gh.ProcessTryGrouping(_field, index) == false)
						return null;

					gh.ProcessApplyGrouping(_field, index, false);
				}
				else
				{
					// Regrouping moves the field among existing positions, so the clamp is Count -
					// 1. If the field already sits at that position, there is nothing to do.
					index = Math.Max(0, Math.Min(gh.Groups.Count - 1, index));
					if (gh.Groups[index].Field == _field)
						return null;

					if (gh.ProcessTryReGroup(_field, index) == false)
						return null;

					gh.ProcessApplyReGroup(_field, index, false);
				}
			}

			gh.RaiseGroupedEventHelper();

			// if this was in response for clicking on a group-by column, then the 
			// field wasn't sorted, and we want to add a sort description for the field.
			if (_sortDescription != null &&
				_sortDescription.IsGroupBy == false)
			{
				bool containsSortDescriptionForField = fl.SortedFields.Contains(_field);
				
				if (containsSortDescriptionForField == false)
				{
					// create a copy of it to sort the field by
					FieldSortDescription sortDescription = _sortDescription.Clone();
					sortDescription.Seal();

					// fire the sorting event
					SortingEventArgs e = new SortingEventArgs(fl, sortDescription, false);
					dp.RaiseSorting(e);

					// if the event wasn't canceled and the field isn't already one of the 
					// sorted fields(which could happen as a result of the Sorting event)
					// then add the sort description
					if (e.Cancel == false &&
						fl.SortedFields.Contains(_field) == false)
					{
						// Insertion position is clamped to the collection size, e.g. saved index 3
						// with one sorted field inserts at 1.
						int index = Math.Max(0, Math.Min(_index, fl.SortedFields.Count));
						fl.SortedFields.Insert(index, sortDescription);

						dp.RaiseSorted(new SortedEventArgs(fl, sortDescription));
					}
				}
			}

			// Called on every path that made a grouping change, with the same context.
			dp.History.FixGroupExpansionHistory(context);

			return currentAction;
		}
	}

	/// <summary>
	/// Replays a label click (public constructor) or reverses one (private constructor, carrying
	/// the sort descriptions it removed and the field's earlier direction).
	/// </summary>
	internal class SortingAction : DataPresenterAction
	{
		private Field _field;
		private ModifierKeys _modifierKeys;
		/// <summary>
		/// Null marks a forward click. Any array, even an empty one, marks a reverse step and
		/// routes Perform to ProcessUndoSortClickAction.
		/// </summary>
		private FieldSortDescription[] _sortDescriptionsRemoved;
		private ListSortDirection? _oldFieldSortDirection;

		internal SortingAction(Field field, ModifierKeys modifierKeys)
			: base(field.DataPresenter)
		{
			_field = field;
			_modifierKeys = modifierKeys;
		}

		private SortingAction(Field field, ModifierKeys modifierKeys, FieldSortDescription[] sortDescriptionsRemoved, ListSortDirection? oldFieldSortDirection)
			: this(field, modifierKeys)
		{
			_sortDescriptionsRemoved = sortDescriptionsRemoved;
			_oldFieldSortDirection = oldFieldSortDirection;
		}

		/// <summary>
		/// A reverse step that removed descriptions needs at least one of their fields to still be
		/// valid.
		/// </summary>
		protected internal override bool CanPerform(object context)
		{
			if (IsValid(_field) == false)
				return false;

			if (_sortDescriptionsRemoved != null &&
				_sortDescriptionsRemoved.Length > 0)
			{
				foreach (FieldSortDescription fsd in _sortDescriptionsRemoved)
				{
					if (IsValid(fsd.Field))
						return true;
				}

				return false;
			}

			return true;
		}

		internal override DataPresenterAction OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizationType)
		{
			if (fieldLayout == _field.Owner &&
				(customizationType & CustomizationType.GroupingAndSorting) != 0)
			{
				return null;
			}

			return base.OnCustomizationsChanged(fieldLayout, customizationType);
		}

		protected internal override ActionBase Perform(object context)
		{
			if (this.CanPerform(context) == false)
				return null;

			FieldLayout fl = _field.Owner;
			if (fl == null)
				return null;

			DataPresenterBase dp = fl.DataPresenter;
			if (dp == null)
				return null;

			IViewPanelInfo viewPanelInfo = dp as IViewPanelInfo;
			if (viewPanelInfo != null)
			{
				// The whole sort is skipped when the presenter reports it isn't OK to scroll.
				if (viewPanelInfo.IsOkToScroll() == false)
					return null;
			}

			FieldSortDescriptionCollection sortedFields = fl.SortedFields;

			if (_sortDescriptionsRemoved != null)
			{
				ActionBase action = ProcessUndoSortClickAction(fl, dp, sortedFields);
				// VerifySort runs only when the reverse step actually produced an action.
				if (action != null)
					dp.RecordManager.VerifySort();

				return action;
			}

			return ProcessSortClickAction(fl, dp, sortedFields);
		}

		/// <summary>
		/// Chooses the new direction and whether to toggle, add, replace or clear. It raises
		/// Sorting, where a cancel returns null, applies the change under mouse capture, raises
		/// Sorted, and returns the reverse action.
		/// </summary>
		private ActionBase ProcessSortClickAction(FieldLayout fl, DataPresenterBase dp, FieldSortDescriptionCollection sortedFields)
		{
			SortStatus status = _field.SortStatus;

			// cache the original direction - this is used if the current operation
			// is actually adding sort descriptions
			ListSortDirection sortDirection = ListSortDirection.Ascending;
			// Direction for a new description: Descending if the field is currently Ascending,
			// otherwise Ascending.
			if (status == SortStatus.Ascending)
				sortDirection = ListSortDirection.Descending;

			// Only the four sort modes sort; any other label click action returns null.
			switch (_field.LabelClickActionResolved)
			{
				case LabelClickAction.SortByOneFieldOnly:
				case LabelClickAction.SortByMultipleFields:
				case LabelClickAction.SortByOneFieldOnlyTriState:
				case LabelClickAction.SortByMultipleFieldsTriState:
					break;

				default:
					return null;
			}


			// cache the original sort direction
			ListSortDirection? orginalDirection = null;

			// cache the sort description for the field (if there is one)
			FieldSortDescription fsd;

			// get the index of the field within the sorted fields collection
			int index = sortedFields.TryGetValue(_field, out fsd);
			
			// determine the initial value of the IsGroupBy property
			bool isGroupBy = false;

			// determine if the current sort operation will replace any existing sort descriptions
			bool replaceExistingSortCriteria = true;

			if (index >= 0)
			{
				orginalDirection = fsd.Direction;
				isGroupBy = fsd.IsGroupBy;

				// if the field already has a sort description, toggle the sort direction 
				sortDirection = fsd.GetToggleDirection();

				// Tri-state modes on a descending, non-grouped field without Ctrl set
				// replaceExistingSortCriteria to false, meaning no new description is built and
				// all non-group-by sorts are cleared. Non-tri-state modes keep true, and the
				// direction toggles.
				if (isGroupBy == false &&
					status == SortStatus.Descending &&
					_modifierKeys != ModifierKeys.Control)
				{
					replaceExistingSortCriteria = _field.LabelClickActionResolved != LabelClickAction.SortByOneFieldOnlyTriState && 
						_field.LabelClickActionResolved != LabelClickAction.SortByMultipleFieldsTriState;
				}
			}

			// get the value of the CollapseExistingSortCriteria property which is used 
			// during event raising
			bool addToSortCriteria = (_field.LabelClickActionResolved == LabelClickAction.SortByMultipleFields ||
				_field.LabelClickActionResolved == LabelClickAction.SortByMultipleFieldsTriState) &&
				_modifierKeys == ModifierKeys.Control;

			// an event will be raised - if it is not canceled we will make changes
			FieldSortDescription fsd2 = null;
			SortingEventArgs e;
			if (replaceExistingSortCriteria)
			{
				fsd2 = new FieldSortDescription();
				fsd2.Field = _field;
				fsd2.IsGroupBy = isGroupBy;
				fsd2.Direction = sortDirection;

				// once a FieldSortDescription is added to a FieldSortDescriptionCollection it becomes sealed
				fsd2.Seal();

				// The third argument is true unless this is a Ctrl-click in a multiple-fields
				// mode.
				e = new SortingEventArgs(fl, fsd2, addToSortCriteria == false);
			}
			else
			{
				e = new SortingEventArgs(fl, _field);
			}

			// raise the sorting event
			dp.RaiseSorting(e);

			// if the event wasn't canceled, then update the sorted fields collection
			if (e.Cancel)
				return null;


			// use the CaptureMouseHelper to set the capture for the duration of the array 
			// update and event firing - this is done to prevent a second field from 
			// getting the mouse capture from another mouse listener - if that happens 
			// unintentained sorting will occur 
			SortingAction action = null;
			using (new CaptureMouseHelper(fl, dp))
			{
				// A Sorting handler may change ReplaceExistingSortCriteria, so adding versus
				// replacing is re-read from the event.
				addToSortCriteria = e.ReplaceExistingSortCriteria == false;
				if (replaceExistingSortCriteria == false)
				{
					// create an action - we will give the options we were originally given... 
					action = new SortingAction(_field, _modifierKeys, sortedFields.CloneNonGroupBy(), orginalDirection);

					// clear all non-group by field in favor of the new one
					sortedFields.ClearNonGroupByFields();
				}
				else if (addToSortCriteria)
				{
					// create the action which will be used to 
					// undo this particular sort operation
					action = new SortingAction(_field, _modifierKeys, new FieldSortDescription[0], orginalDirection);

					// if event handling didn't instruct us to replace the 
					// existing sort criteria, we are now responsible for 
					// adding a new sort description to the existing ones
					if (index >= 0)
					{
						// This branch requires replaceExistingSortCriteria to be true, so fsd2
						// exists for the Add below. An existing description is toggled in place
						// instead, and the sort version is bumped.
						sortedFields[index].ToggleDirection();
						fl.BumpSortVersion();
					}
					else
						sortedFields.Add(fsd2);
				}
				else if (isGroupBy && index >= 0)
				{
					// create the action which will be used to 
					// undo this particular sort operation
					action = new SortingAction(_field, _modifierKeys, new FieldSortDescription[0], orginalDirection);

					// A grouped field keeps its group position; only its direction flips.
					sortedFields[index].ToggleDirection();
					fl.BumpSortVersion();
				}
				else
				{
					// save the existing sort fields for undo
					action = new SortingAction(_field, _modifierKeys, sortedFields.CloneNonGroupBy(), orginalDirection);

					// EndUpdate sits in finally, so it still runs if the clear or add throws.
					sortedFields.BeginUpdate();
					try
					{
						// clear out the existing sort descriptions
						sortedFields.ClearNonGroupByFields();

						// and add the new one
						sortedFields.Add(fsd2);
					}
					finally
					{
						sortedFields.EndUpdate();
					}
				}

				// Runs inside the capture scope, before Sorted is raised.
				dp.RecordManager.VerifySort();
			}
			// fire the event to notify listeners that we have completed sorting
			SortedEventArgs se;
			// Sorted mirrors the Sorting form: field-only when sorts were cleared, the new
			// description otherwise.
			if (replaceExistingSortCriteria == false)
				se = new SortedEventArgs(fl, _field);
			else
				se = new SortedEventArgs(fl, fsd2);

			dp.RaiseSorted(se);

			return action;
		}

		/// <summary>
		/// Re-adds each removed description with its own Sorting and Sorted pair, then restores
		/// this field's own prior state. It returns a forward action with the same modifier keys,
		/// so performing it replays the click against whatever state exists then.
		/// </summary>
		private ActionBase ProcessUndoSortClickAction(FieldLayout fl, DataPresenterBase dp, FieldSortDescriptionCollection sortedFields)
		{
			CaptureMouseHelper cmh = null;
			try
			{
				SortingAction undoAction = new SortingAction(_field, _modifierKeys);

				bool removedAny = _sortDescriptionsRemoved.Length > 0;

				#region Re-add the saved sort descriptions

				for (int i = 0; i < _sortDescriptionsRemoved.Length; i++)
				{
					FieldSortDescription fsd = _sortDescriptionsRemoved[i].Clone();
					fsd.Seal();

					// Only the first re-added description asks to replace existing sorts. Example:
					// removed [A, B] leaves A replacing current non-group-by sorts, then B
					// appended.
					SortingEventArgs e = new SortingEventArgs(fl, fsd, i == 0);
					dp.RaiseSorting(e);

					// if the event was canceled on the first one, then bail - otherwise
					// continue by adding the ones that are left over
					if (e.Cancel)
					{
						// A cancel on the first description means nothing changed, so null is
						// returned; a later cancel keeps what was already restored and returns the
						// action.
						if (i == 0)
							return null;
						else
							return undoAction;
					}

					// Capture is taken lazily just before the first modification and released in
					// the finally block.
					if (cmh == null)
						cmh = new CaptureMouseHelper(fl, dp);

					if (e.ReplaceExistingSortCriteria)
					{
						sortedFields.BeginUpdate();
						sortedFields.ClearNonGroupByFields();
						sortedFields.Add(fsd);
						sortedFields.EndUpdate();
					}
					else
						sortedFields.Add(fsd);

					dp.RaiseSorted(new SortedEventArgs(fl, fsd));
				}
				#endregion //Re-add the saved sort descriptions

				FieldSortDescription fsd2;
				int index = sortedFields.TryGetValue(_field, out fsd2);

				#region Restore the original value for _field (if any)

				// Null means the field had no description before the click, so any description it
				// has now is removed.
				if (_oldFieldSortDirection == null)
				{
					// if the field didn't previously had a sort descriptions, then ensure 
					// that there isn't a sort description for this field now - if there is 
					// one, then we need to remove it
					if (index >= 0)
					{
						SortingEventArgs se = new SortingEventArgs(fl, _field);
						dp.RaiseSorting(se);

						// A cancel with nothing re-added means no change, so null is returned;
						// after re-adding, the action is still returned.
						if (se.Cancel && removedAny == false)
							return null;

						if (se.Cancel == false)
						{
							if (cmh == null)
								cmh = new CaptureMouseHelper(fl, dp);

							sortedFields.RemoveAt(index);

							dp.RaiseSorted(new SortedEventArgs(fl, _field));
						}
					}
				}
				else if (fsd2 != null && fsd2.Direction != _oldFieldSortDirection.Value)
				{
					// fsd3 describes the proposed toggled state for the Sorting event; the live
					// description is toggled only if the event isn't canceled.
					FieldSortDescription fsd3 = new FieldSortDescription();
					fsd3.Field = _field;
					fsd3.Direction = fsd2.GetToggleDirection();
					fsd3.IsGroupBy = fsd2.IsGroupBy;

					// raise the sorting event - if it is canceled and we removed any sort 
					// descriptions we should carry on returning the undo action
					SortingEventArgs se = new SortingEventArgs(fl, fsd3, false);
					dp.RaiseSorting(se);

					if (se.Cancel && removedAny == false)
						return null;

					if (se.Cancel == false)
					{
						if (cmh == null)
							cmh = new CaptureMouseHelper(fl, dp);

						fsd2.ToggleDirection();
						fl.BumpSortVersion();

						dp.RaiseSorted(new SortedEventArgs(fl, fsd2));
					}
				}
				#endregion //Restore the original value for _field (if any)

				return undoAction;
			}
			finally
			{
				if (cmh != null)
					cmh.Dispose();
			}
		}

		#region CaptureMouseHelper Class

		/// <summary>
		/// Puts mouse capture on the presenter during a sort update when nothing holds capture, or
		/// when the holder is, or lies inside, a LabelPresenter whose field belongs to this layout;
		/// otherwise capture is left alone.
		/// </summary>
		private class CaptureMouseHelper : IDisposable
		{
			private bool _captureMouse = false;
			private FrameworkElement _elementWithCapture;

			internal CaptureMouseHelper(FieldLayout fieldLayout, DataPresenterBase dp)
			{
				// try to figure out if we should acquire mouse capture
				IInputElement captured = Mouse.Captured;

				if (captured == null)
				{
					_captureMouse = true;
				}
				else if (dp != null)
				{
					FrameworkElement captureElement = captured as FrameworkElement;

					if (captureElement != null)
					{
						LabelPresenter lp = captureElement as LabelPresenter ??
							Utilities.GetAncestorFromType(captureElement, typeof(LabelPresenter), true, dp) as LabelPresenter;

						_captureMouse = lp != null && lp.Field.Owner == fieldLayout;
					}
				}

				if (_captureMouse)
				{
					_elementWithCapture = dp;
					if (_elementWithCapture == null)
						_captureMouse = false;
				}

				// acquire capture
				if (_captureMouse)
					Mouse.Capture(_elementWithCapture, CaptureMode.Element);
			}

			/// <summary>
			/// Releases capture only if the presenter still holds it. The flag is cleared first, so
			/// a second Dispose does nothing.
			/// </summary>
			public void Dispose()
			{
				// return capture
				if (_captureMouse)
				{
					_captureMouse = false;
					if (Mouse.Captured == _elementWithCapture)
						_elementWithCapture.ReleaseMouseCapture();
				}
			}
		}
		#endregion //CaptureMouseHelper Class
	}
}
