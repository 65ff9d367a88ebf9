/*
 * Keeps, for one field layout, a dictionary from each field to an ItemLayoutInfo holding its
 * logical column, row, spans, collapsed state and fixed area, and edits those positions in place.
 * Positions start from the fields' grid positions and are then repaired: overlapping items are
 * pushed right or down, newly shown fields are dropped into unreserved cells, fields whose fixed
 * area changed are moved as a block into the near, scrollable or far band, and empty rows and
 * columns are packed away. Several layouts can hold the same ItemLayoutInfo instances, because
 * Merge and the new-field pass copy references, so moving an item in one layout moves it in the
 * other. The nested CollapsedItemsPositionManager re-derives positions of hidden fields after a
 * drag or visibility change, and the two comparers supply the orderings those passes sort by.
 */
namespace Infragistics.Windows.DataPresenter
{
	using System; 
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows;
	using Infragistics.Windows.Helpers;


    /// <summary>
    /// Represents the position of XamDataGrid's fields in the logical grid.
    /// </summary>
    /// <seealso cref="Field.FieldGridPosition"/> 
    /// <seealso cref="Field.GridPosition"/>
	internal class LayoutInfo
	{
        private FieldLayout _fieldLayout;
		/// <summary>
		/// Field to position map; iteration order here decides which item wins in first-match
		/// lookups such as GetItemAtLogicalCell.
		/// </summary>
		private Dictionary<Field, ItemLayoutInfo> _info;

		/// <summary>
		/// A field layout is required because most passes read its orientation or fields; the map
		/// starts empty and is filled through Add, the indexer or Create.
		/// </summary>
		internal LayoutInfo(FieldLayout fieldLayout)
		{
            GridUtilities.ValidateNotNull(fieldLayout);
			_fieldLayout = fieldLayout;
			_info = new Dictionary<Field, ItemLayoutInfo>();
		}

        /// <summary>
        /// For each entry determines the maximum value: arr[value] = Max(arr[value], value)
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="value"></param>
        private static void SetMaxValue(int[] arr, int startIndex, int count, int value)
        {
            // Raises each slot in the inclusive range startIndex..startIndex+count-1 to at least
            // value; a count of zero changes nothing. Example: arr [0,0,0], startIndex 1, count 2,
            // value 4 gives [0,4,4].
            for (int i = startIndex, end = startIndex + count - 1; i <= end; i++)
                arr[i] = Math.Max(arr[i], value);
        }

        /// <summary>
        /// If two fields overlap each other then the second field will be shifted to a reserved position.
        /// </summary>
        private ItemLayoutInfo CalculatePositionOfNewField(Field field)
        {
            // The extents are exclusive ends over all entries, collapsed ones included, so every
            // existing item fits inside the reserved arrays built below; with an empty map both
            // are zero and the scan is skipped.
            int columnCount, rowCount;
            GetLogicalRowAndColumnCount(out columnCount, out rowCount);

            // fill arrays
            int[] columnReserved = new int[columnCount];
            int[] rowReserved = new int[rowCount];

            // columnReserved[c] ends up as the last row used by any item crossing column c, and
            // rowReserved[r] as the last column used by any item crossing row r. Example: A at
            // column 0 row 0 spanning two columns, B at column 1? no, B at column 0 row 1:
            // columnReserved = [1,0], rowReserved = [1,0].
            foreach (ItemLayoutInfo item in _info.Values)
            {
                SetMaxValue(columnReserved, item.Column, item.ColumnSpan, item.Row + item.RowSpan - 1);
                SetMaxValue(rowReserved, item.Row, item.RowSpan, item.Column + item.ColumnSpan - 1);
            }

            // Row-major scan for the first cell lying beyond every item in its row and every item
            // in its column. Because the arrays default to zero, row 0 and column 0 never qualify.
            // With the example above, r=1 c=1 passes (1 > 0 and 1 > 0), so the new field lands at
            // column 1 row 1, the hole right of B and below A.
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    if (c > rowReserved[r] && r > columnReserved[c])
                        return new ItemLayoutInfo(c, r);
                }
            }

            // No interior cell qualified, so the new field opens a fresh column just past the
            // right edge, in row 0; for an empty map that is column 0.
            return new ItemLayoutInfo(columnCount, 0);
        }

        internal LayoutInfo Clone()
        {
            return this.Clone(false);
        }

        /// <summary>
        /// Builds a new map for the same field layout with cloned ItemLayoutInfo values, so moving
        /// items in the copy leaves this layout untouched; the Field keys themselves are shared.
        /// </summary>
        internal LayoutInfo Clone(bool excludeCollapsedEntries)
        {
            LayoutInfo layoutInfo = new LayoutInfo(_fieldLayout);

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                // With excludeCollapsedEntries set, hidden entries are dropped and the copy holds
                // only the fields currently laid out.
                if (excludeCollapsedEntries == false || kvp.Value.IsCollapsed == false)
                    layoutInfo._info.Add(kvp.Key, kvp.Value.Clone());
            }

            return layoutInfo;
        }


        /// <summary>
        /// Builds a fresh layout straight from each field's GridPosition, taking only fields shown
        /// in the cell area; no overlap repair happens here, so callers run the Ensure passes
        /// afterwards.
        /// </summary>
        internal static LayoutInfo Create(FieldLayout fieldLayout) 
        { 
            LayoutInfo layoutInfo = new LayoutInfo(fieldLayout); 

            foreach (Field f in fieldLayout.Fields) 
            {
                // only include visible cells
                if (f.IsVisibleInCellArea == false)
                    continue;

                Field.FieldGridPosition pri = f.GridPosition; 
                // Column, row and both spans are copied verbatim from the field's grid position.
                ItemLayoutInfo ili = new ItemLayoutInfo(pri.Column, pri.Row, pri.ColumnSpan, pri.RowSpan);

                // The field's current fixed area is recorded on the item so later passes can
                // detect when the field's FixedLocation no longer matches where its item sits.
                ili._fixedLocation = f.FixedLocation;
                
                // Add uses Dictionary.Add, so the same field appearing twice in the collection
                // would throw ArgumentException.
                layoutInfo.Add(f, ili); 
            } 
            
            return layoutInfo;
        }

        /// <summary>
        /// Marked Conditional("DEBUG"), so calls to it are compiled away in non-debug builds and
        /// nothing here may carry behaviour the release layout relies on.
        /// </summary>
        [Conditional("DEBUG")]
        internal void DebugFixedLocations()
        {
            int rowCount, colCount;

            this.GetLogicalRowAndColumnCount(out colCount, out rowCount);

            // Occupancy grid indexed [column, row]; each uncollapsed item writes itself into every
            // cell it spans, later items overwriting earlier ones on shared cells.
            ItemLayoutInfo[,] grid = new ItemLayoutInfo[colCount, rowCount];

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo item = kvp.Value;

                if (item.IsCollapsed)
                    continue;

                for (int icol = item.Column, colEnd = icol + item.ColumnSpan; icol < colEnd; icol++)
                {
                    for (int irow = item.Row, rowEnd = irow + item.RowSpan; irow < rowEnd; irow++)
                    {
                        grid[icol, irow] = item;
                    }
                }
            }

            // For a horizontal layout the walk goes across columns within each row; otherwise it
            // goes across rows within each column, matching the axis along which fixed areas are
            // laid out.
            bool byRow = _fieldLayout.IsHorizontal;
            int rows = grid.GetLength(byRow ? 1 : 0);
            int cols = grid.GetLength(byRow ? 0 : 1);

            for (int irow = 0; irow < rows; irow++)
            {
                ItemLayoutInfo first = null;

                for (int icol = 0; icol < cols; icol++)
                {
                    ItemLayoutInfo next = byRow ? grid[icol, irow] : grid[irow, icol];

                    if (next != first)
                    {
                        if (null == first)
                        {
                            first = next;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the given item against every entry in this layout, collapsed ones included,
        /// skipping the item itself and ignoreItem.
        /// </summary>
        internal bool DoesItemOverlap(ItemLayoutInfo item, ItemLayoutInfo ignoreItem)
        {
            return DoesItemOverlap(item, _info.Values, ignoreItem);
        }

        private static bool DoesItemOverlap(ItemLayoutInfo item, IEnumerable<ItemLayoutInfo> items, ItemLayoutInfo ignoreItem)
        {
            foreach (ItemLayoutInfo test in items)
            {
                // Comparisons are by reference, so a clone with identical coordinates is still
                // tested against the item.
                if (test != item && test != ignoreItem && DoItemsOverlap(test, item))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool DoItemsOverlap(ItemLayoutInfo xx, ItemLayoutInfo yy)
        {
            // Two items overlap only when their column ranges and their row ranges both intersect;
            // a null on either side counts as no overlap.
            return xx != null && yy != null &&
                LayoutInfo.Intersects(xx.Column, xx.ColumnSpan, yy.Column, yy.ColumnSpan) &&
                LayoutInfo.Intersects(xx.Row, xx.RowSpan, yy.Row, yy.RowSpan);
        }

        /// <summary>
        /// Walks all items in fixed-area order and pushes each later fixed group forward along the
        /// layout axis by however far it starts inside the previous groups, so the near, scrollable
        /// and far bands end up disjoint. Collapsed items are shifted too. Example: items of one
        /// area end at column 2 (start becomes 2); the first item of the next area sits at column
        /// 1, so deltaOrigin becomes 1 and it and every item after it move one column right.
        /// </summary>
        internal void EnsureFixedLocationsDontOverlap()
        {
            bool byRow = _fieldLayout.IsHorizontal;
            List<ItemLayoutInfo> items = new List<ItemLayoutInfo>(_info.Values);


            // Sorting groups items by fixed location first and, within a group, by origin then
            // span, which is what makes the single forward pass below sufficient.
            items.Sort(new FixedLocationComparer(byRow));



            // deltaOrigin accumulates across group changes so every later item receives the total
            // of all earlier pushes; start is the exclusive end of everything placed so far;
            // fixedLocation is the group currently being walked.
            int deltaOrigin = 0;
            int start = -1;
            FixedFieldLocation fixedLocation = FixedFieldLocation.FixedToNearEdge;

            int origin;
            foreach (ItemLayoutInfo item in items)
            {
                origin = byRow ? item.Row : item.Column;

                // An overlap is only measured at the first item of a new group; items inside a
                // group keep their relative layout and simply inherit the running shift.
                if (fixedLocation != item._fixedLocation)
                {
                    fixedLocation = item._fixedLocation;

                    if (origin < start)
                    {
                        fixedLocation = item._fixedLocation;
                        // there's an implied overlap

                        // subsequent items will be shifted by the amount of the overlap
                        deltaOrigin += start - origin;
                    }
                }

                // Horizontal layouts stack fixed areas by row, vertical ones by column, so only
                // that coordinate moves.
                if (byRow)
                    item.Row += deltaOrigin;
                else
                    item.Column += deltaOrigin;

                // start uses the shifted position, so the next group's comparison is against where
                // this item now sits.
                start = Math.Max(start, byRow ? item.Row + item.RowSpan : item.Column + item.ColumnSpan);
            }
        }

        /// <summary>
        /// Finds fields whose FixedLocation property no longer matches the fixed area recorded on
        /// their item, and moves them with UpdateFixedLocation, one batch per distinct (old area,
        /// new area) pair.
        /// </summary>
        internal void EnsureFixedLocationsInSync()
        {
            List<Field> fields = new List<Field>();

            // A field's current FixedLocation is compared with the area stored on its item when
            // the layout was built or last synchronised.
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                if (kvp.Key.FixedLocation != kvp.Value._fixedLocation)
                    fields.Add(kvp.Key);
            }

            Array values;
            List<Field> fieldsToUpdate;

            if (fields.Count > 0)
            {
                // Enum.GetValues returns the values in ascending order of their underlying
                // numbers, so batches are processed in a fixed order of source area, then target
                // area.
                values = Enum.GetValues(typeof(FixedFieldLocation));
                fieldsToUpdate = new List<Field>();

                // process the fields whose positions moved across fixed area boundaries first.
                for (int i = 0; i < values.Length; i++)
                {
                    for (int j = 0; j < values.Length; j++)
                    {
                        if (j != i)
                        {
                            FixedFieldLocation source = (FixedFieldLocation)values.GetValue(i);
                            FixedFieldLocation target = (FixedFieldLocation)values.GetValue(j);

                            fieldsToUpdate.Clear();

                            // Walking backwards lets RemoveAt drop handled fields without skipping
                            // the next one, and removal ensures each field joins exactly one
                            // batch.
                            for (int fi = fields.Count - 1; fi >= 0; fi--)
                            {
                                Field f = fields[fi];

                                if (f.FixedLocation == target && _info[f]._fixedLocation == source)
                                {
                                    fields.RemoveAt(fi);
                                    fieldsToUpdate.Add(f);
                                }
                            }

                            if (fieldsToUpdate.Count > 0)
                            {
                                // UpdateFixedLocation removes any field it cannot find from the
                                // list it is given; the list is cleared before the next pair
                                // anyway.
                                this.UpdateFixedLocation(source, target, fieldsToUpdate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repairs overlaps around one field by shifting others right, then below; the indexer
        /// returns null for a field with no entry.
        /// </summary>
        internal void EnsureItemDoesntOverlap(Field field)
        {
            this.EnsureItemDoesntOverlap(this[field], true, true, false);
        }

        internal void EnsureItemDoesntOverlap(ItemLayoutInfo item, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
        {
            // The fixed-area pass runs after every shift because pushing items right or down can
            // move them across a fixed band boundary.
            this.EnsureItemDoesntOverlapImpl(item, shiftRight, shiftBelow, shiftBelowFirst);
            this.EnsureFixedLocationsDontOverlap();
        }

        private void EnsureItemDoesntOverlapImpl(ItemLayoutInfo item, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
        {
            // When both directions are requested with below first, the work is split into two full
            // calls, a downward pass then a rightward pass, each followed by its own fixed-area
            // repair.
            if (shiftRight && shiftBelow && shiftBelowFirst)
            {
                this.EnsureItemDoesntOverlap(item, false, true, false);
                this.EnsureItemDoesntOverlap(item, true, false, false);
                return;
            }

            // A snapshot of the values is sorted per direction; the ItemLayoutInfo objects in it
            // are the live ones, so shifting them updates the map.
            List<ItemLayoutInfo> items = new List<ItemLayoutInfo>(_info.Values);
            ItemLayoutInfo next;

            #region Shift Right

            if (shiftRight)
            {
                // sort the items ascending first from left to right, and top to bottom

                items.Sort(new OriginComparer(false, item));
                // start and span describe the band of rows already pushed; it starts as the item's
                // own rows and widens as further items are shifted, so items stacked against
                // shifted ones in neighbouring rows move with them.
                int start = item.Row;
                int span = item.RowSpan;

                int deltaOrigin = 0;
                // OriginComparer is built with this item as the drag item, so among items sharing
                // its column it sorts first and every tied item falls after it; only items after
                // this index are candidates to move.
                int index = items.IndexOf(item);

                // Finds the largest rightward push needed by any later item that overlaps this
                // one: the distance from the later item's column to this item's right end.
                // Example: item at column 0 spanning 2, later item at column 1 overlapping it,
                // push = 0 + 2 - 1 = 1.
                for (int i = 1 + index; i < items.Count; i++)
                {
                    next = items[i];

                    // skip this item if there's no overlap
                    if (!LayoutInfo.DoItemsOverlap(item, next))
                        continue;

                    // the shift needed between the current item and this item
                    deltaOrigin = Math.Max(deltaOrigin, item.Column + item.ColumnSpan - next.Column);
                }

                // The push is capped at the item's own width, since moving an item one full width
                // right always clears it.
                deltaOrigin = Math.Min(deltaOrigin, item.ColumnSpan);

                // if there's no shift then the item is in a group of non-overlapping items
                if (deltaOrigin > 0)
                {
                    // Items in another fixed area are skipped even if they overlap; those
                    // conflicts are left to EnsureFixedLocationsDontOverlap.
                    for (int i = 1 + index; i < items.Count; i++)
                    {
                        next = items[i];

                        // skip items in a different fixed area
                        if (item._fixedLocation != next._fixedLocation)
                            continue;

                        // A later item moves only if it overlaps some other item in the snapshot
                        // and its rows touch the growing band; items that are clear, or sit in
                        // unrelated rows, stay where they are.
                        if (LayoutInfo.DoesItemOverlap(next, items, null) && LayoutInfo.Intersects(start, span, next.Row, next.RowSpan))
                        {
                            // The band becomes the union of itself and the moved item's rows.
                            // Example: band rows 0..0 plus an item on rows 0..1 gives start 0,
                            // span 2.
                            int tempStart = Math.Min(start, next.Row);
                            span = Math.Max(start + span, next.Row + next.RowSpan) - tempStart;
                            start = tempStart;
                            next.Column += deltaOrigin;
                        }
                    }
                }
            }

            #endregion

            #region Shift Below

            if (shiftBelow)
            {
                // sort the items ascending first from top to bottom, and left to right
                items.Sort(new OriginComparer(true, item));
                // Mirror of the rightward pass with rows and columns exchanged: the band now
                // tracks columns and items are pushed down.
                int start = item.Column;
                int span = item.ColumnSpan;

                int deltaOrigin = 0;
                int index = items.IndexOf(item);

                for (int i = 1 + index; i < items.Count; i++)
                {
                    next = items[i];

                    // skip this item if there's no overlap
                    if (!LayoutInfo.DoItemsOverlap(item, next))
                        continue;

                    // the shift needed between the current item and this item
                    deltaOrigin = Math.Max(deltaOrigin, item.Row + item.RowSpan - next.Row);
                }

                // Capped at the item's height for the same reason the rightward push is capped at
                // its width.
                deltaOrigin = Math.Min(deltaOrigin, item.RowSpan);

                // if there's no shift then the item is in a group of non-overlapping items
                if (deltaOrigin > 0)
                {
                    for (int i = 1 + index; i < items.Count; i++)
                    {
                        next = items[i];

                        // skip items in a different fixed area
                        if (item._fixedLocation != next._fixedLocation)
                            continue;

                        // Same membership rule as the rightward pass: same fixed area, overlapping
                        // something, and touching the widened column band.
                        if (LayoutInfo.DoesItemOverlap(next, items, null) && LayoutInfo.Intersects(start, span, next.Column, next.ColumnSpan))
                        {
                            int tempStart = Math.Min(start, next.Column);
                            span = Math.Max(start + span, next.Column + next.ColumnSpan) - tempStart;
                            start = tempStart;
                            next.Row += deltaOrigin;
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Repairs every overlap in the layout and reports whether anything moved, by comparing
        /// against a cloned snapshot taken first.
        /// </summary>
        internal bool EnsureItemsDontOverlap()
        {
            // Values are cloned because the repair mutates the live items; an uncloned snapshot
            // would always compare equal.
            Dictionary<Field, ItemLayoutInfo> infoClone = new Dictionary<Field, ItemLayoutInfo>();

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                infoClone[kvp.Key] = kvp.Value.Clone();
            }

            // sort the array based by the timestamp so we make sure it stays the same
            ItemLayoutInfo[] items = GridUtilities.ToArray<ItemLayoutInfo>(_info.Values);
            // Descending by explicit-set timestamp, so the most recently positioned fields enter
            // the origin sort in the overload first.
            Array.Sort(items,
                delegate(ItemLayoutInfo x, ItemLayoutInfo y)
                {
                    return -x._explicitSetPositionTimeStamp.CompareTo(y._explicitSetPositionTimeStamp);
                });

            // Both directions are repaired, rightward pass handled before downward within each
            // item's call.
            this.EnsureItemsDontOverlap(items, true, true, false);

            // The passes here add and remove no entries, so in practice only the per-item
            // comparison below can report a change.
            if (infoClone.Count != _info.Count)
                return true;

            ItemLayoutInfo oldInfo;

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                // A field missing from the snapshot or an item that differs from its clone means
                // the layout changed.
                if (false == infoClone.TryGetValue(kvp.Key, out oldInfo) || false == ItemLayoutInfo.AreEqual(oldInfo, kvp.Value))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Repairs the given items one by one in origin order; each call can shift any item in this
        /// layout, not just those listed. The items must be values of this layout, since the
        /// per-item pass looks each one up in the full value list.
        /// </summary>
        internal void EnsureItemsDontOverlap(IEnumerable<ItemLayoutInfo> items, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
        {
            // as we moving across the logical grid we need to see whether a particular
            // field overlaps an area occupied by another field. if so then we need to 
            // shift the overlapping and affected fields to the right or below depending
            // on the options specified by the caller

            ItemLayoutInfo[] fieldInfo = GridUtilities.ToArray<ItemLayoutInfo>(items);

            // Two orderings: by column then column span, and by row then row span; neither has a
            // drag item, so no item is forced ahead of its ties.
            IComparer<ItemLayoutInfo>[] comparers = new IComparer<ItemLayoutInfo>[2] 
            { 
                new OriginComparer(false, null), new OriginComparer(true, null) 
            };

            // Swapping makes row order primary, so items are visited top to bottom before left to
            // right.
            if (shiftBelowFirst)
                GridUtilities.Swap(comparers, 0, 1);

            // The aggregate comparer combines the two orderings; the result decides which item
            // claims a contested cell and which one gets pushed.
            CoreUtilities.SortMergeGeneric<ItemLayoutInfo>(fieldInfo, new GridUtilities.AggregateComparer<ItemLayoutInfo>(comparers));

            for (int i = 0; i < fieldInfo.Length; i++)
            {
                ItemLayoutInfo item = fieldInfo[i];

                // Items are handled in order because earlier calls may already have moved later
                // ones.
                this.EnsureItemDoesntOverlap(item, shiftRight, shiftBelow, shiftBelowFirst);
            }
        }

        /// <summary>
        /// Places fields that became visible since the layout was built: fields that are new get a
        /// computed free cell, fields that were hidden reuse their old position, and then only
        /// those items are de-overlapped on a working layout that is copied back.
        /// </summary>
        internal void EnsureNewItemsDontOverlapHelper()
        {
            // Entries for fields no longer in the layout's field list are dropped first so they
            // cannot reserve cells.
            this.RemoveDeletedFields();

            HashSet collapsedExistingItems = new HashSet();
            HashSet newItems = new HashSet();

            // Fields which were explicitly positioned, then collapsed, then positioned
            // again were getting lost because the autogeneration of positions didn't
            // consider fields that weren't collapsed. Also see GridUtilities.GetFields.
            //
            if (_fieldLayout._autoGeneratedPositions != null)
            {
                foreach (var kv in _fieldLayout._autoGeneratedPositions._info)
                {
                    if (!_info.ContainsKey(kv.Key))
                    {
                        var info = kv.Value.Clone();
                        info.IsCollapsed = true;
                        _info[kv.Key] = info;
                    }
                }

                _fieldLayout._autoGeneratedPositions = null;
            }

            // Visible fields are split into two groups: fields without an entry become newItems,
            // fields whose entry is collapsed become collapsedExistingItems.
            FieldCollection fields = GridUtilities.GetFields(_fieldLayout);
            for (int i = 0, count = fields.Count; i < count; i++)
            {
                var field = fields[i];
                ItemLayoutInfo info;

                // The lookup runs before the visibility check but its result is only used for
                // fields shown in the cell area.
                this._info.TryGetValue(field, out info);

                if (field.IsVisibleInCellArea == false)
                    continue;

                if (info == null)
                {
                    newItems.Add(field);
                }
                else if (info.IsCollapsed)
                {
                    collapsedExistingItems.Add(info);
                }
            }

            // With nothing new and nothing to re-show, the layout is left exactly as it is.
            if (collapsedExistingItems.Count > 0 || newItems.Count > 0)
            {
                // The working layout holds the same ItemLayoutInfo instances as this map, so
                // shifts made in it move this map's items too.
                LayoutInfo tempNewLayoutInfo = new LayoutInfo(_fieldLayout);

                // Hidden entries not being re-shown stay out of the working layout so they neither
                // reserve cells nor get pushed.
                foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
                {
                    var field = kvp.Key;
                    var item = kvp.Value;

                    // only add items that are not collapsed or that are newly added 
                    if (item.IsCollapsed == false || collapsedExistingItems.Exists(item))
                        tempNewLayoutInfo[field] = item;
                }

                foreach (Field f in newItems)
                {
                    // New fields are positioned one at a time against the working layout, so each
                    // later field sees the cells taken by earlier ones.
                    ItemLayoutInfo newItem = tempNewLayoutInfo.CalculatePositionOfNewField(f);
                    newItem._fixedLocation = f.FixedLocation;
                    tempNewLayoutInfo[f] = newItem;
                    // New items join the re-shown set so that both are repaired together in the
                    // next pass.
                    collapsedExistingItems.Add(newItem);
                }

                // Only re-shown and new items drive the repair, but it can push any item already
                // in the working layout out of their way.
                tempNewLayoutInfo.EnsureItemsDontOverlap(collapsedExistingItems.ToArray<ItemLayoutInfo>(), true, true, false);

                // Copies results back, uncollapsing what was laid out and collapsing every entry
                // left out.
                this.EnsureNewItemsDontOverlapHelper_CopyFromNewLayout(tempNewLayoutInfo);
            }
        }

        /// <summary>
        /// Makes this map match a layout computed elsewhere: every entry there is stored here and
        /// marked visible, and every entry here that is absent there is marked collapsed.
        /// </summary>
        internal void EnsureNewItemsDontOverlapHelper_CopyFromNewLayout(LayoutInfo newLayoutInfo)
        {
            // copy back collapsed existing items
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in newLayoutInfo._info)
            {
                // The instance itself is stored, not a clone, so both layouts keep sharing it.
                _info[kvp.Key] = kvp.Value;
                kvp.Value.IsCollapsed = false;
            }

            // mark all uncollapsed items not in the tempNewLayoutInfo as collapsed
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                // Entries are collapsed rather than removed so their positions survive for a later
                // re-show.
                if (newLayoutInfo.ContainsKey(kvp.Key) == false)
                    kvp.Value.IsCollapsed = true;
            }
        }

        /// <summary>
        /// Returns the first field in map order whose item covers the cell, collapsed items
        /// included, or null when no item covers it.
        /// </summary>
        private Field GetItemAtLogicalCell(int column, int row)
        {
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo layoutInfo = kvp.Value;

                if (layoutInfo.Contains(column, row))
                    return kvp.Key;
            }

            return null;
        }

        internal int GetLogicalColumnCount() 
        {
            int columnCount, rowCount;
            GetLogicalRowAndColumnCount(out columnCount, out rowCount); 
            return columnCount; 
        }

        /// <summary>
        /// Counts are exclusive extents, not occupied totals: an item at column 2 spanning 3 gives
        /// a column count of 5 even when columns 0 and 1 are empty. Collapsed items count too, and
        /// an empty map yields 0 and 0.
        /// </summary>
        internal void GetLogicalRowAndColumnCount(out int columnCount, out int rowCount)
        {
            int maxColumnIndex = 0, maxRowIndex = 0;

            foreach (ItemLayoutInfo layoutInfo in _info.Values)
            {
                maxColumnIndex = Math.Max(maxColumnIndex, layoutInfo.Column + layoutInfo.ColumnSpan);
                maxRowIndex = Math.Max(maxRowIndex, layoutInfo.Row + layoutInfo.RowSpan);
            }

            columnCount = maxColumnIndex;
            rowCount = maxRowIndex;
        }

        internal int GetLogicalRowCount() 
        {
            int columnCount, rowCount;
            GetLogicalRowAndColumnCount(out columnCount, out rowCount); return rowCount; 
        }

        /// <summary>
        /// True when any entry, collapsed or not, covers the cell.
        /// </summary>
        private bool HasItemAtLogicalCell(int column, int row)
        {
            return null != GetItemAtLogicalCell(column, row);
        }

        /// <summary>
        /// Tests a candidate rectangle against visible items, skipping itemToIgnore; when location
        /// is given, only items in that fixed area are considered.
        /// </summary>
        internal bool HasOverlappingItem(int column, int row, int columnSpan, int rowSpan, ItemLayoutInfo itemToIgnore, FixedFieldLocation? location)
        {
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo layoutInfo = kvp.Value;

                if (layoutInfo.IsCollapsed || layoutInfo == itemToIgnore)
                    continue;

                // A null location means every fixed area is checked.
                if (location != null && location.Value != layoutInfo._fixedLocation)
                    continue;

                // Uses the same half-open span test as the rest of the layout, so rectangles that
                // merely touch do not overlap.
                if (Intersects(layoutInfo.Column, layoutInfo.ColumnSpan, column, columnSpan) &&
                    Intersects(layoutInfo.Row, layoutInfo.RowSpan, row, rowSpan))
                    return true;
            }

            return false;
        }

        internal bool HasLogicalColumnOrRowChanged(LayoutInfo newInfo) 
        { 
            bool columnChanged, rowChanged; 
            this.HasLogicalColumnOrRowChanged(newInfo, out columnChanged, out rowChanged); 
            return columnChanged || rowChanged;
        }

        /// <summary>
        /// Compares each field's row and column here against newInfo; fields missing from newInfo
        /// are ignored, fields only in newInfo are never seen, and span changes alone do not count.
        /// </summary>
        internal void HasLogicalColumnOrRowChanged(LayoutInfo newInfo, out bool logicalColumnChanged, out bool logicalRowChanged)
        {
            logicalColumnChanged = logicalRowChanged = false;

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo oldInfo = kvp.Value;
                ItemLayoutInfo newItemInfo;
                newInfo.TryGetValue(kvp.Key, out newItemInfo);

                if (newItemInfo == null)
                    continue;

                if (oldInfo.Row != newItemInfo.Row)
                    logicalRowChanged = true;

                if (oldInfo.Column != newItemInfo.Column)
                    logicalColumnChanged = true;

                // Once both flags are set nothing further can change, so the scan stops early.
                if (logicalRowChanged && logicalColumnChanged)
                    break;
            }
        }

        // check if any of the three fixed areas overlap
        private bool HasOverlappingFixedAreas()
        {
            // One slot per fixed area, indexed by the FixedFieldLocation value cast to int; each
            // slot holds the lowest start and highest end along the layout axis of the visible
            // items in that area.
            int[][] ranges = new int[3][];
            bool byRow = _fieldLayout.IsHorizontal;

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo item = kvp.Value;

                if (item.IsCollapsed)
                    continue;

                // The field's current FixedLocation is used rather than the area stored on the
                // item, so this tests whether the fields' present areas form separate bands at the
                // stored positions.
                int location = (int)kvp.Key.FixedLocation;
                int[] range = ranges[location];

                // Start and end come from the item's first and last cell along the axis fixed
                // areas are stacked on: rows for horizontal layouts, columns otherwise.
                int start = byRow ? item.Row : item.Column;
                int end = byRow ? item.RowBottom : item.ColumnRight;

                // The first item in an area seeds its range; later ones widen it.
                if (null == range)
                    range = ranges[location] = new int[] { start, end };
                else
                {
                    range[0] = Math.Min(range[0], start);
                    range[1] = Math.Max(range[1], end);
                }
            }

            // now check for overlaps
            for (int i = 0; i < ranges.Length - 1; i++)
            {
                int[] range = ranges[i];

                if (null == range)
                    continue;

                for (int j = i + 1; j < ranges.Length; j++)
                {
                    int[] temp = ranges[j];

                    // Closed-interval test on the recorded ends: two areas conflict when either
                    // range reaches into the other, including a shared end cell.
                    if (null != temp && temp[1] >= range[0] && temp[0] <= range[1])
                        return true;
                }
            }

            return false;
        }

        // checks whether any two uncollapsed items occupy the same logical cell
        private bool HasOverlappingItems()
        {
            // First pass finds the bounding box of the visible items so the occupancy grid can be
            // offset by minCol and minRow and sized to just that box.
            int minCol = int.MaxValue, minRow = int.MaxValue;
            int maxCol = int.MinValue, maxRow = int.MinValue;

            foreach (var item in this.Values)
            {
                if (item.IsCollapsed)
                    continue;

                minCol = Math.Min(minCol, item.Column);
                maxCol = Math.Max(maxCol, item.ColumnRight);
                minRow = Math.Min(minRow, item.Row);
                maxRow = Math.Max(maxRow, item.RowBottom);
            }

            // Sized one past the difference because the loops below treat ColumnRight and
            // RowBottom as the last cell covered, inclusive.
            bool[,] grid = new bool[1 + maxCol - minCol, 1 + maxRow - minRow];

            foreach (var item in this.Values)
            {
                if (item.IsCollapsed)
                    continue;

                for (int col = item.Column - minCol, colMax = item.ColumnRight - minCol; col <= colMax; col++)
                {
                    for (int row = item.Row - minRow, rowMax = item.RowBottom - minRow; row <= rowMax; row++)
                    {
                        // The first cell claimed twice means two visible items overlap, and the
                        // scan stops.
                        if (grid[col, row])
                            return true;

                        grid[col, row] = true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when any visible item's position differs from its field's GridPosition; collapsed
        /// entries are not compared.
        /// </summary>
        private bool HasPositionsChanged()
        {
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo item = kvp.Value;

                if (item.IsCollapsed)
                    continue;

                if (item.HasSamePosition(kvp.Key.GridPosition) == false)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// For positive widths this is a half-open span test: [x1, x1+w1) and [x2, x2+w2) share at
        /// least one cell. Example: (0,2) against (2,1) only touch, so false; (0,2) against (1,1)
        /// gives true because x2 lies strictly inside the first span. The last clause covers spans
        /// that coincide exactly, which none of the strict comparisons catch.
        /// </summary>
        internal static bool Intersects(int x1, int w1, int x2, int w2) 
        {
            // Check for when the items are related on their left points
            // Check for when the items are related on their right points
            // Check when the comparing item is completely inside of the selected field
            // Check when the comparing item completely encompases the selected field
            // Check when both the items entirely are on top of eachother
            if( ( ( ( x1 > x2 ) && ( x1 < ( x2 + w2 ) ) ) || 
                ( ( ( x1 + w1 ) > x2 ) && ( ( x1 + w1 ) < ( x2 + w2 ) ) ) ) ||
                ( ( ( x2 > x1 ) && ( x2 < ( x1 + w1 ) ) ) ||
                ( ( ( x2 + w2 ) > x1 ) && ( ( x2 + w2 ) < ( x1 + w1 ) ) ) ) ||
                ( ( x1 == x2 ) && ( w1 == w2 ) ) )
            {
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Equal when both maps hold the same fields and ItemLayoutInfo.AreEqual accepts every
        /// pair.
        /// </summary>
        internal bool IsSame(LayoutInfo layoutInfo)
        {
            return AreSame(_info, layoutInfo._info);
        }

        private static bool AreSame(Dictionary<Field, ItemLayoutInfo> xxInfo, Dictionary<Field, ItemLayoutInfo> yyInfo)
        {
            // Equal counts plus every key of one found in the other means the key sets match, so
            // one direction of the loop is enough.
            if (xxInfo.Count != yyInfo.Count)
                return false;

            foreach (Field field in xxInfo.Keys)
            {
                if (false == yyInfo.ContainsKey(field) || false == ItemLayoutInfo.AreEqual(xxInfo[field], yyInfo[field]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Copies source's item references into this map, overwriting existing entries; with
        /// markCollapsedFieldsNotInSource set, any field here that source lacks is hidden but kept.
        /// </summary>
        internal void Merge(LayoutInfo source, bool markCollapsedFieldsNotInSource)
        {
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in source._info)
            {
                // References are shared, not cloned, so later edits through either layout affect
                // both.
                _info[kvp.Key] = kvp.Value;
            }

            if (markCollapsedFieldsNotInSource)
            {
                foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
                {
                    if (source._info.ContainsKey(kvp.Key) == false)
                        kvp.Value.IsCollapsed = true;
                }
            }
        }

        internal void PackLayout()
        {
            PackLayout(true, true);
        }

        /// <summary>
        /// Removes empty rows and columns along the requested axes by sliding every item back over
        /// the gaps before it; spans are unchanged.
        /// </summary>
        internal void PackLayout(bool packColumns, bool packRows)
        {
            int rowCount = 0;
            int columnCount = 0;

            // Exclusive extents over all entries, collapsed ones included.
            foreach (ItemLayoutInfo info in _info.Values)
            {
                rowCount = Math.Max(rowCount, info.Row + info.RowSpan);
                columnCount = Math.Max(columnCount, info.Column + info.ColumnSpan);
            }

            // An empty map, or only zero-span items, leaves nothing to pack.
            if (rowCount == 0 || columnCount == 0)
                return;

            // create arrays to track row and column usage
            bool[] rowUsed = new bool[rowCount];
            bool[] columnUsed = new bool[columnCount];
            // Every row and column touched by any item is marked used, so a gap inside an item's
            // span is never removed.
            foreach (ItemLayoutInfo info in _info.Values)
            {
                GridUtilities.SetValue(rowUsed, info.Row, info.RowSpan, true);
                GridUtilities.SetValue(columnUsed, info.Column, info.ColumnSpan, true);
            }

            // create arrays to capture null spaces
            int[] rowOffsets = new int[rowUsed.Length];
            int[] columnOffsets = new int[columnUsed.Length];

            if (packRows)
            {
                // rowOffsets[i] counts the unused rows at or before i. Example: used [T,F,F,T]
                // gives offsets [0,1,2,2], so an item at row 3 moves to row 1.
                for (int i = 0, delta = 0; i < rowUsed.Length; i++)
                {
                    if (false == rowUsed[i]) 
                        delta++;
                    rowOffsets[i] = delta;
                }
            }

            // An axis that is not packed keeps all-zero offsets, so no item moves along it.
            if (packColumns)
            {
                for (int i = 0, delta = 0; i < columnUsed.Length; i++)
                {
                    if (false == columnUsed[i]) 
                        delta++;
                    columnOffsets[i] = delta;
                }
            }

            // An item's own origin is always marked used, so the offset read there counts only the
            // gaps before the item.
            foreach (ItemLayoutInfo info in _info.Values)
            {
                info.Column -= columnOffsets[info.Column];
                info.Row -= rowOffsets[info.Row];
            }
        }

        /// <summary>
        /// Drops entries whose field is no longer returned by GridUtilities.GetFields for this
        /// layout.
        /// </summary>
        private void RemoveDeletedFields()
        {
            HashSet potentialDeletedFields = new HashSet();

            potentialDeletedFields.AddItems(GridUtilities.GetFields(_fieldLayout));

            List<Field> deletedFields = new List<Field>();

            // Deletions are collected first because removing from a Dictionary while enumerating
            // it throws.
            foreach (Field f in Keys)
            {
                if (potentialDeletedFields.Exists(f) == false)
                    deletedFields.Add(f);
            }

            foreach (Field f in deletedFields)
                _info.Remove(f);
        }

        /// <summary>
        /// Inserts (positive delta) or removes (negative delta) whole columns or rows: every item
        /// whose origin is at or past startingOrigin moves by delta, spans untouched and no lower
        /// bound applied.
        /// </summary>
        internal void ShiftItems(bool insertColumns, int startingOrigin, int delta)
        {
            if (delta == 0)
                    return;

            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                ItemLayoutInfo item = kvp.Value;

                // Only the origin is compared, so an item that starts before startingOrigin but
                // spans across it stays put.
                if (insertColumns && item.Column >= startingOrigin) 
                    item.Column += delta; 
                else if (false == insertColumns && item.Row >= startingOrigin) 
                    item.Row += delta;
            }            
        }

        /// <summary>
        /// Pushes visibility from the layout onto the fields: wherever a field's cell-area
        /// visibility differs from its item's Visibility, the field's Visibility is set to the
        /// item's.
        /// </summary>
        internal void SynchronizeFieldVisibility()
        {
            foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
            {
                Visibility fieldVisibility = kvp.Key.VisibilityInCellArea;
                Visibility itemVisibility = kvp.Value.Visibility;

                if (fieldVisibility != itemVisibility)
                    kvp.Key.Visibility = itemVisibility;
            }
        }

        /// <summary>
        /// Moves the given fields as one block from oldLocation's band to newLocation's band along
        /// the layout axis. The fields' items are lifted out, empty slices inside the block are
        /// squeezed out, the rest of the layout is packed, and the block is re-inserted next to the
        /// destination, first trying to reuse free space and otherwise opening room with
        /// ShiftItems. Fields without an entry are removed from the list passed in.
        /// </summary>
        internal void UpdateFixedLocation(FixedFieldLocation oldLocation, FixedFieldLocation newLocation, IList<Field> fields)
        {
            if (fields.Count == 0)
                return;

            // Horizontal layouts stack fixed bands by row, so origins below are rows and each
            // slice runs across columns; vertical layouts use the opposite axes.
            bool byRow = _fieldLayout.IsHorizontal;
            FixedLocationComparer comparer = new FixedLocationComparer(byRow);
            // thickness is the cross-axis count and becomes the length of each slice array, so
            // every cell a moving item covers falls inside a slice.
            int thickness = byRow ? this.GetLogicalColumnCount() : this.GetLogicalRowCount(); // oppsite of byRow == horizontal or vertical

            List<ItemLayoutInfo> items = new List<ItemLayoutInfo>();
            Dictionary<ItemLayoutInfo, Field> mapFields = new Dictionary<ItemLayoutInfo, Field>();

            int minOriginOld = 0;
            int maxEndOld = 0;

            ItemLayoutInfo item;
            Field field;

            // remove the fields from the set so that we don't consider them
            // when we analyze if a new position will be free
            int lastIndex = fields.Count - 1;
            // Each moving item is taken out of the map so the free-space checks below only see the
            // items that stay.
            for (int i = lastIndex; i >= 0; i--)
            {
                field = fields[i];

                item = this[field];

                // A field with no entry cannot be moved; dropping it from the list keeps the list
                // matching the items gathered.
                if (item == null)
                {
                    fields.RemoveAt(i);
                    continue;
                }

                items.Add(item);
                mapFields[item] = field;
                _info.Remove(field);

                int origin = byRow ? item.Row : item.Column;
                int endOrigin = origin + (byRow ? item.RowSpan : item.ColumnSpan);

                // The block's lowest origin and exclusive highest end are seeded from the last
                // list entry and widened by the rest.
                if (i == lastIndex)
                {
                    minOriginOld = origin;
                    maxEndOld = endOrigin;
                }
                else
                {
                    minOriginOld = Math.Min(minOriginOld, origin);
                    maxEndOld = Math.Max(maxEndOld, endOrigin);
                }
            }

            if (items.Count == 0)
                return;

            // Sorting by fixed area, then origin, then span gives the block a stable order, though
            // each item's new spot is computed from its own origin.
            items.Sort(comparer);

            List<bool[]> positions = new List<bool[]>();
            int maxThickness = thickness;

            // go right-to-left and determine the position where we find a
            // spot that isn't used by an item in the specified fields list

            for (int i = maxEndOld - minOriginOld - 1; i >= 0; i--)
            {
                // One slice per origin in the block, built from the far end towards the near end:
                // slice[j] is true where a moving item covers cross position j, and free is set
                // once any cell of the slice is covered.
                bool[] slice = new bool[maxThickness];
                bool free = false;

                for (int j = 0; j < maxThickness; j++)
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        ItemLayoutInfo item1 = items[k];

                        int row = byRow ? minOriginOld + i : j;
                        int column = byRow ? j : minOriginOld + i;

                        if (item1.Contains(column, row))
                        {
                            slice[j] = true;
                            free = true;
                            break;
                        }
                    }
                }

                // add this as a row that is occupied and will need to be part
                // of the new area in which these fields will reside
                if (free)
                {
                    // Covered slices are inserted at the front, so positions ends up ordered near
                    // to far and holds only occupied slices.
                    positions.Insert(0, slice);
                }
                else
                {
                    // otherwise decrease the positions of the fields on further to the right
                    for (int j = 0; j < items.Count; j++)
                    {
                        // An empty slice inside the block is squeezed out: every moving item
                        // beyond it steps one origin closer, keeping the block contiguous.
                        item = items[j];

                        if (byRow == false && item.Column > minOriginOld + i)
                            item.Column -= 1;

                        if (byRow && item.Row > minOriginOld + i)
                            item.Row -= 1;
                    }
                }
            }

            // After squeezing, the block spans exactly positions.Count slices from minOriginOld;
            // deltaOld is that depth, the number of slices that must be placed.
            maxEndOld = positions.Count + minOriginOld;
            int deltaOld = maxEndOld - minOriginOld;

            // now determine the position for each field
            this.PackLayout(byRow == false, byRow);


            // now find the right spot that we can make the new items fit
            List<ItemLayoutInfo> itemsNew = new List<ItemLayoutInfo>(this.Values);

            // The remaining items were just packed along the layout axis only, closing the hole
            // the block left; they are sorted again here so bands are read in fixed-area order.
            itemsNew.Sort(comparer);

            // do a first pass of the other items to determine where we have to place the
            // fields that are moving to the new fixed area
            int nearOrigin = 0;
            // nearOrigin is pushed up to the furthest end of any near-fixed item and can be pulled
            // down to the start of a scrollable item; farOrigin is the furthest end of scrollable
            // and near items, where a far band would begin. Far-fixed items and collapsed items do
            // not contribute.
            int farOrigin = 0;
            int maxEnd = 0;
            for (int testIndex = 0, testCount = itemsNew.Count; testIndex < testCount; testIndex++)
            {
                item = itemsNew[testIndex];

                if (item.IsCollapsed == false)
                {
                    int itemOrigin = byRow ? item.Row : item.Column;
                    int itemEnd = itemOrigin + (byRow ? item.RowSpan : item.ColumnSpan);

                    maxEnd = Math.Max(itemEnd, maxEnd);

                    // Only scrollable and near-fixed items affect the two origins.
                    switch (item._fixedLocation)
                    {
                        case FixedFieldLocation.Scrollable:
                            nearOrigin = Math.Min(nearOrigin, itemOrigin);
                            farOrigin = Math.Max(farOrigin, itemEnd);
                            break;
                        case FixedFieldLocation.FixedToNearEdge:
                            nearOrigin = Math.Max(nearOrigin, itemEnd);
                            farOrigin = Math.Max(farOrigin, itemEnd);
                            break;
                    }
                }
            }

            int destinationOrigin = 0;
            bool placeBeforeDestination;

            // Moving to the near edge places the block so it ends at the near boundary; moving to
            // the far edge places it starting at the far boundary. Moving into the scrollable area
            // enters from the side the block came from: ending at farOrigin when leaving the far
            // band, otherwise starting at nearOrigin.
            switch (newLocation)
            {
                case FixedFieldLocation.FixedToNearEdge:
                    destinationOrigin = nearOrigin;
                    placeBeforeDestination = true;
                    break;
                case FixedFieldLocation.FixedToFarEdge:
                    destinationOrigin = farOrigin;
                    placeBeforeDestination = false;
                    break;
                default:
                    if (oldLocation == FixedFieldLocation.FixedToFarEdge)
                    {
                        destinationOrigin = farOrigin;
                        placeBeforeDestination = true;
                    }
                    else
                    {
                        destinationOrigin = nearOrigin;
                        placeBeforeDestination = false;
                    }
                    break;
            }

            // go through each origin, trying to find our spot
            for (int i = deltaOld; i >= 0; i--)
            {
                // i is the number of slices that may sit in existing free space before the
                // destination, or in free space after it when not placing before. Trying i =
                // deltaOld first reuses as much space as possible; i = 0 checks no cells and
                // always fits, so the loop always ends with a move.
                bool fits = true;

                // go through each row/column ... 
                for (int j = 0; j < positions.Count; j++)
                {
                    bool[] slice = positions[j];

                    // When placing before, slices j < i land just ahead of the destination;
                    // otherwise slices from deltaOld - i onward land past the room that will be
                    // inserted. Slices not checked go into the room ShiftItems opens.
                    if (placeBeforeDestination && j < i ||
                        placeBeforeDestination == false && j >= deltaOld - i)
                    {
                        for (int k = 0; k < slice.Length; k++)
                        {
                            if (slice[k])
                            {
                                int row, column;
                                // offset is the slice's target origin in current coordinates.
                                // Example: placing before with destination 0, j 0 and i 1 gives
                                // -1, which is rejected below as out of range.
                                int offset = destinationOrigin;

                                if (placeBeforeDestination)
                                    offset += j - i;
                                else
                                    offset += (j - (deltaOld - i));

                                row = k;
                                column = offset;

                                // Slice coordinates are built as (cross position, origin) for the
                                // vertical case and swapped for horizontal layouts.
                                if (byRow)
                                    GridUtilities.SwapValues(ref row, ref column);

                                // check to ensure that this falls within the specified area
                                if (column < 0 || row < 0)
                                {
                                    // A negative coordinate would put the block before the start
                                    // of the grid.
                                    fits = false;
                                    break;
                                }

                                // make sure the position isn't used by another item
                                foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
                                {
                                    // Only visible remaining items block a cell; moving items are
                                    // already out of the map.
                                    ItemLayoutInfo item1 = kvp.Value;

                                    if (item1.IsCollapsed)
                                        continue;

                                    if (item1.Contains(column, row))
                                    {
                                        fits = false;
                                        break;
                                    }
                                }

                                if (!fits)
                                    break;
                            }
                        }

                        if (!fits)
                            break;
                    }
                }

                if (fits)
                {
                    // now actually perform the move
                    int delta = deltaOld - i;
                    // delta is how many slices did not fit into existing space; ShiftItems pushes
                    // every remaining item at or past the destination by that many to make room
                    // for them. Example: vertical layout with an empty near band and everything
                    // starting at column 0, one column moved to the near edge: i=1 fails at column
                    // -1, i=0 fits, the others shift right by one and the field lands at column 0.
                    int origin = destinationOrigin;
                    this.ShiftItems(byRow == false, origin, delta);

                    for (int i1 = 0; i1 < items.Count; i1++)
                    {
                        item = items[i1];
                        int column;
                        int row;

                        // The item's new origin is the destination plus its offset inside the
                        // squeezed block, less i when part of the block sits before the
                        // destination; its cross coordinate is kept.
                        column = destinationOrigin;
                        if (placeBeforeDestination)
                            column += -i + ((byRow == false ? item.Column : item.Row) - minOriginOld);
                        else if (placeBeforeDestination == false)
                            column += ((byRow == false ? item.Column : item.Row) - minOriginOld);

                        // row holds the cross coordinate here; for horizontal layouts the two are
                        // swapped, so column becomes the cross value and row the origin.
                        row = byRow == false ? item.Row : item.Column;

                        if (byRow)
                            GridUtilities.SwapValues(ref column, ref row);

                        item.Column = column;
                        item.Row = row;
                        item._fixedLocation = newLocation;
                        // The item goes back into the map under its own field, now tagged with the
                        // new fixed area.
                        _info[mapFields[item]] = item;
                    }

                    break;
                }
            }

            // The insertion can still leave bands touching or interleaved, so fixed groups are
            // separated again and empty rows and columns packed.
            this.EnsureFixedLocationsDontOverlap();
            this.PackLayout();
        }

#pragma warning disable 219

        /// <summary>
        /// Reconciles the layout with the fields after template generation. If any visible position
        /// differs from its field's GridPosition while no items overlap and no fixed bands overlap,
        /// only the stored fixed areas are refreshed from the fields, leaving positions alone.
        /// Otherwise bands are separated and fields whose fixed area changed are moved.
        /// </summary>
        internal void VerifyTemplateGeneratorLayout()
        {
            if (this.HasPositionsChanged())
            {
                // Check for overlaps before updating the fixed location
                if (this.HasOverlappingItems() == false && this.HasOverlappingFixedAreas() == false)
                {
                    // first update the fixedlocation without changing the position. At this point we don't want to
                    // do anything that would be perceived by the end user as a position change because of the way
                    // we determine whether an explicit position has been set for a field.
                    foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in _info)
                    {
                        // Only the recorded area changes here; no item moves.
                        kvp.Value._fixedLocation = kvp.Key.FixedLocation;
                    }

                    return;
                }
            }

            // Reached when positions match the fields or the layout overlaps; bands are separated
            // first so the moves below start from disjoint areas.
            this.EnsureFixedLocationsDontOverlap();

            // the resulting fixed locations need to be in sync with the fields
            this.EnsureFixedLocationsInSync();
        }

#pragma warning restore 219


        #region Indexer and Dictionary methods

        /// <summary>
        /// Adds an enty to the internal dictionary
        /// </summary>
        /// <param name="field">The field to add to the _dictionary</param>
        /// <param name="itemLayoutInfo">The layout information for the field</param>
        public void Add(Field field, ItemLayoutInfo itemLayoutInfo)
        {
            // Throws ArgumentException if the field already has an entry; use the indexer to
            // replace.
            _info.Add(field, itemLayoutInfo);
        }

        /// <summary>
        /// Determines if the _dictionary contains an entry for the Field
        /// </summary>
        /// <param name="field">The name of the Field being queried for</param>
        /// <returns>true if it exists</returns>
        public bool ContainsKey(Field field)
        {
            return _info.ContainsKey(field);
        }

        /// <summary>
        /// Gets an indexer for the _dictionary based on the fieldName
        /// </summary>
        /// <param name="field">the field name used to lookup its layou info</param>
        /// <returns></returns>
        public ItemLayoutInfo this[Field field]
        {
            get
            {
                ItemLayoutInfo value;

                // Returns null rather than throwing for a field with no entry; several callers
                // rely on that null.
                if ( _info.TryGetValue( field, out value ) )
                    return value;
                else
                    return null;
                
            }
            set
            {
                // Adds the entry or replaces an existing one.
                _info[field] = value;
            }
        }

        public bool TryGetValue(Field key, out ItemLayoutInfo value)
        {
            return _info.TryGetValue(key, out value);
        }

        public int Count
        {
            get { return _info.Count; }
        }

        public IEnumerable<Field> Keys
        {
            get { return _info.Keys; }
        }

        public IEnumerable<ItemLayoutInfo> Values
        {
            get { return _info.Values; }
        }

        #endregion

		#region CollapsedItemsPositionManager

		/// <summary>
        /// Class that handles the offsetting of collapsed items 
        /// whose position is derived.
        /// </summary>
        internal class CollapsedItemsPositionManager
        {
            #region Private Variables

            /// <summary>
            /// The entry for the dragged or toggled field; OffsetCollapsedItems does nothing while
            /// it is null.
            /// </summary>
            private ItemInfo _dragItemInfo = null;
            /// <summary>
            /// When set, hidden fields are re-placed relative to the dragged field and their
            /// visible neighbours; when clear, OffsetCollapsedItems changes no positions.
            /// </summary>
            private bool _onlyVisibilityChanged = false;
            /// <summary>
            /// Layout being edited; its ItemLayoutInfo objects are the ones OffsetCollapsedItems
            /// writes new positions into.
            /// </summary>
            private LayoutInfo _newLayoutInfo = null;
            /// <summary>
            /// True when cells auto-arrange top to bottom; a "line" of neighbouring items is then a
            /// column, otherwise a row.
            /// </summary>
            private bool _verticalLayout;

            #endregion //Private Variables

            #region Consctructor

            /// <summary>
            /// Pairs each field's position in the layout's current field layout info with its
            /// position in newLayoutInfo and remembers the dragged field's pair. A null layout, or
            /// no current info, leaves the manager empty.
            /// </summary>
            internal CollapsedItemsPositionManager(LayoutInfo newLayoutInfo,  Field dragField, bool onlyVisibilityChanged) 
            { 
                FieldLayout fieldLayout = newLayoutInfo != null ? newLayoutInfo._fieldLayout : null;
                // The original positions come from the field layout itself, so deltas below
                // measure how far each item moved between the two.
                LayoutInfo origLayoutInfo = fieldLayout != null
                    ? fieldLayout.GetFieldLayoutInfo(true, false) : null;

                _onlyVisibilityChanged = onlyVisibilityChanged;
                _newLayoutInfo = newLayoutInfo;
                _verticalLayout = newLayoutInfo != null && AutoArrangeCells.TopToBottom == newLayoutInfo._fieldLayout.AutoArrangeCellsResolved;

                if (newLayoutInfo != null && origLayoutInfo != null)
                {
                    // First put all the fields into our "ItemInfo" collection
                    foreach (KeyValuePair<Field, ItemLayoutInfo> kvp in origLayoutInfo._info)
                    {
                        Field field = kvp.Key;
                        ItemLayoutInfo origItemInfo = kvp.Value;
                        ItemLayoutInfo newItemInfo = newLayoutInfo[field];

                        // A field missing from the new layout gets a collapsed clone of its
                        // original position, added to newLayoutInfo so a position computed for it
                        // is kept there.
                        if (newItemInfo == null)
                        {
                            newItemInfo = origItemInfo.Clone();
                            newItemInfo.IsCollapsed = true;
                            newLayoutInfo[field] = newItemInfo;
                        }

                        ItemInfo info = new ItemInfo(origItemInfo, newItemInfo, field);
                        _items.Add(info);

                        // Keys are compared by reference, so dragField must be the same Field
                        // instance held in the layout.
                        if (field == dragField)
                        {
                            _dragItemInfo = info;
                        }
                    }
                }
            }

            #endregion //Consctructor

            #region Private Methods

            /// <summary>
            /// Returns the index of the nearest item in the given direction that is on the same
            /// line and was visible originally, skipping the drag item; -1 when the line ends or
            /// the list runs out first. The list must be sorted so that each line's items are
            /// contiguous.
            /// </summary>
            private int GetItemPrevNext(List<ItemInfo> list, int index, bool prev)
            {
                int count = list.Count;

                ItemInfo thisInfo = list[index];

                int incr = prev ? -1 : 1;
                index += incr;

                while (index >= 0 && index < count)
                {
                    ItemInfo otherInfo = list[index];

                    // next, or previous item, should be in the same row or column as we are about to return.
                    if (_verticalLayout)
                    {
                        // A different column (vertical) or row (horizontal) in the original layout
                        // means the line has ended.
                        if (otherInfo._origItemInfo.Column != thisInfo._origItemInfo.Column)
                            break;
                    }
                    else if (otherInfo._origItemInfo.Row != thisInfo._origItemInfo.Row)
                        break;

                    if (otherInfo._origItemInfo.IsCollapsed == false &&
                        // we can ignore items we're about to drag and move...
                        otherInfo != _dragItemInfo)
                    {
                        return index;
                    }

                    index += incr;
                }

                return -1;
            }           

            #endregion //Private Methods

            #region Public Methods

            /// <summary>
            /// Gives each hidden field a new position after the drag field moved or changed
            /// visibility: a hidden field sharing the drag field's cell follows it, and other
            /// hidden fields copy the shift of a visible neighbour on the same line. Each computed
            /// position is clamped to zero or more.
            /// </summary>
            internal void OffsetCollapsedItems()
            {
                if (_dragItemInfo != null)
                {
                    // Put them into a sorted collection
                    List<ItemInfo> ThisList = _items;

                    // Sorted in place by line, then by position along the line, then by field
                    // Index, so each line is contiguous for GetItemPrevNext.
                    CoreUtilities.SortMergeGeneric<ItemInfo>(ThisList,CoreUtilities.CreateComparer<ItemInfo>(delegate(ItemInfo x, ItemInfo y)
					{
						int returnValue;

						if (_verticalLayout)
						{
							returnValue = x._origItemInfo.Column.CompareTo(y._origItemInfo.Column);

							if (returnValue == 0)
								returnValue = x._origItemInfo.Row.CompareTo(y._origItemInfo.Row);
						}
						else
						{
							returnValue = x._origItemInfo.Row.CompareTo(y._origItemInfo.Row);

							if (returnValue == 0)
								returnValue = x._origItemInfo.Column.CompareTo(y._origItemInfo.Column);
						}

						// Since we're not going to return an item for an item in a different
						// row or column, then we need the rows or columns to be contiguous
						// so we need to include the rows/columns.
						//
						if (returnValue == 0)
							returnValue = x._field.Index.CompareTo(y._field.Index);

						return returnValue;
					}));
    
                    // The drag item's index, used below to tell whether a hidden item sorts before
                    // or after it.
                    int cIndex = ThisList.IndexOf(_dragItemInfo);

                    int count = ThisList.Count;

                    for (int i = 0; i < count; ++i)
                    {
                        ItemInfo curInfo = ThisList[i];

                        if (curInfo == _dragItemInfo)
                            continue;

                        // Only fields hidden in the original layout are moved; visible ones keep
                        // their positions.
                        if (curInfo._origItemInfo.IsCollapsed == false)
                            continue;

                        // If the layouts differ we're going to wait until they
                        // do not differ (i.e. eventually there should be an 
                        // EndFieldLayoutInitialization that occurs which we will
                        // do the proper checking).
                        if (ItemLayoutInfo.AreEqual(curInfo._origItemInfo, curInfo._newItemInfo) == false)
                            continue;

                        bool placed = false;

                        // Nearest originally visible, non-drag neighbours on the same line, or
                        // null when there are none.
                        int prevIndex = GetItemPrevNext(ThisList, i, true);
                        int nextIndex = GetItemPrevNext(ThisList, i, false);

                        ItemInfo prev = prevIndex >= 0 ? ThisList[prevIndex] : null;
                        ItemInfo next = nextIndex >= 0 ? ThisList[nextIndex] : null;

                        if (_onlyVisibilityChanged)
                        {
                            // A hidden item sharing the drag item's original cell, with the drag
                            // item lying between its visible neighbours, is treated as attached to
                            // it.
                            if (ItemLayoutInfo.HasSamePosition(_dragItemInfo._origItemInfo, curInfo._origItemInfo) &&
                                (prevIndex < 0 || cIndex >= prevIndex) &&
                                (nextIndex < 0 || cIndex <= nextIndex))
                            {
                                // items are hidden directly above or left of a hidden field. when the
                                // field is shown or hidden those fields should move with it
                                if (_verticalLayout)
                                {
                                    // Items sorting after the drag item go right after its new
                                    // end, one past RowBottom; items sorting before take its new
                                    // start.
                                    int row = i > cIndex ? _dragItemInfo._newItemInfo.RowBottom + 1 : _dragItemInfo._newItemInfo.Row;
                                    curInfo._newItemInfo.Row = Math.Max(0, row);
                                }
                                else
                                {
                                    int column = i > cIndex ? _dragItemInfo._newItemInfo.ColumnRight + 1 : _dragItemInfo._newItemInfo.Column;
                                    curInfo._newItemInfo.Column = Math.Max(0, column);
                                }

                                placed = true;
                            }

                            // since we are showing/hiding a field - we should
                            // maintain the prior position of the next/prev items if they were
                            // also hidden.
                            if (placed == false)
                            {
                                // Otherwise the hidden item copies the shift (original minus new)
                                // of one of its visible neighbours.
                                int deltaColumn = 0;
                                int deltaRow = 0;
                                bool useSharedDelta = false;

                                // A neighbour sharing this item's original cell is the closest
                                // match, so its shift is taken whole; prev is checked before next.
                                if (prev != null &&
                                    ItemLayoutInfo.HasSamePosition(curInfo._origItemInfo, prev._origItemInfo))
                                {
                                    deltaColumn = prev.DeltaColumn;
                                    deltaRow = prev.DeltaRow;
                                }
                                else
                                if (next != null &&
                                         ItemLayoutInfo.HasSamePosition(curInfo._origItemInfo, next._origItemInfo))
                                {
                                    deltaColumn = next.DeltaColumn;
                                    deltaRow = next.DeltaRow;
                                }
                                else
                                {
                                    // Both neighbours moved by the same amount and their original
                                    // gap was no wider than their new gap, so the hidden item
                                    // between them moves by that shared amount.
                                    if (next != null && prev != null &&
                                        next.DeltaRow == prev.DeltaRow &&
                                        next.DeltaColumn == prev.DeltaColumn)
                                    {
                                        // prefer the one who's original position was closest
                                        if (_verticalLayout ?
                                            (Math.Abs(prev._origItemInfo.Row - next._origItemInfo.Row) <= Math.Abs(prev._newItemInfo.Row - next._newItemInfo.Row)) :
                                            (Math.Abs(prev._origItemInfo.Column - next._origItemInfo.Column) <= Math.Abs(prev._newItemInfo.Column - next._newItemInfo.Column)))
                                        {
                                            deltaColumn = prev.DeltaColumn;
                                            deltaRow = prev.DeltaRow;
                                            useSharedDelta = true;
                                        }

                                    }

                                    if (useSharedDelta == false)
                                    {
                                        // next is used by default; prev is chosen only when the
                                        // hidden item was strictly closer to it originally.
                                        ItemInfo other = next != null ? next : prev;

                                        //  prefer the next item
                                        if (next != null && prev != null)
                                        {
                                            // prefer the previous one if it was closer orginally
                                            if (_verticalLayout ?
                                                (Math.Abs(curInfo._origItemInfo.Row - prev._origItemInfo.Row) < Math.Abs(next._origItemInfo.Row - curInfo._origItemInfo.Row)) :
                                                (Math.Abs(curInfo._origItemInfo.Column - prev._origItemInfo.Column) < Math.Abs(next._origItemInfo.Column - curInfo._origItemInfo.Column)))
                                                other = prev;
                                        }

                                        // Only the shift along the line is copied, and only when
                                        // the chosen neighbour's shift across the line matches
                                        // this item's own.
                                        if (_verticalLayout)
                                        {
                                            if (other != null && other.DeltaColumn == curInfo.DeltaColumn)
                                                deltaRow = other.DeltaRow;
                                        }
                                        else
                                        {
                                            if (other != null && other.DeltaRow == curInfo.DeltaRow)
                                                deltaColumn = other.DeltaColumn;
                                        }
                                    }

                                }

                                // New position = original minus delta, clamped at zero. Example:
                                // prev moved from column 3 to 5, so DeltaColumn is -2; a hidden
                                // item at column 4 goes to column 6.
                                curInfo._newItemInfo.Column = Math.Max(0, curInfo._origItemInfo.Column - deltaColumn);
                                curInfo._newItemInfo.Row = Math.Max(0, curInfo._origItemInfo.Row - deltaRow);
                            }

                        }
                        
                    }
                }
            }

            #endregion //Public Methods

            /// <summary>
            /// Field initializers run before the constructor body, so this list exists when the
            /// constructor adds to it even though it is declared below.
            /// </summary>
            private List<ItemInfo> _items = new List<ItemInfo>();

            #region ItemInfo


            /// <summary>
            /// One field's position before and after the edit; the two ItemLayoutInfo objects are
            /// live entries, and writing to _newItemInfo updates the new layout.
            /// </summary>
            private class ItemInfo
            {
                internal ItemLayoutInfo _origItemInfo = null;
                internal ItemLayoutInfo _newItemInfo = null;
                internal Field _field = null;

                #region Consctructor
                internal ItemInfo(ItemLayoutInfo origItemInfo, ItemLayoutInfo newItemInfo, Field field)
                {
                    _origItemInfo = origItemInfo;
                    _newItemInfo = newItemInfo;
                    _field = field;
                }
                #endregion //Consctructor

                #region Internal Properties

                internal bool HasPositionChanged
                {
                    get
                    {
                        return ItemLayoutInfo.HasSamePosition(_origItemInfo, _newItemInfo) == false;
                    }
                }
                /// <summary>
                /// Positive when the item moved towards column 0; OffsetCollapsedItems subtracts
                /// this from an original column to apply the same move.
                /// </summary>
                internal int DeltaColumn
                {
                    get
                    {
                        return _origItemInfo.Column - _newItemInfo.Column;
                    }
                }

                /// <summary>
                /// Row counterpart of DeltaColumn: original row minus new row.
                /// </summary>
                internal int DeltaRow
                {
                    get
                    {
                        return _origItemInfo.Row - _newItemInfo.Row;
                    }
                }
                #endregion //Internal Properties
            }

			#endregion //ItemInfo
        }

		#endregion //CollapsedItemsPositionManager

		#region OriginComparer

		/// <summary>
		/// Orders items by origin on one axis: by column unless rowWise, by row when rowWise, with
		/// ties broken by span, except that a designated drag item sorts ahead of any item sharing
		/// its origin.
		/// </summary>
		internal class OriginComparer : IComparer<ItemLayoutInfo>, IComparer
		{
			private bool _rowWise;
			private ItemLayoutInfo _dragItem;

			public OriginComparer(bool rowWise, ItemLayoutInfo dragItem)
			{
				_rowWise = rowWise;
				_dragItem = dragItem;
			}

			#region IComparer Members

			public int Compare(object x, object y)
			{
				return this.Compare((ItemLayoutInfo)x, (ItemLayoutInfo)y);
			}

			/// <summary>
			/// Spans and the other axis are ignored unless origins tie, so two items equal on
			/// origin and span compare as 0 and their order is left to the sort.
			/// </summary>
			public int Compare(ItemLayoutInfo x, ItemLayoutInfo y)
			{
				int result;

				result = !_rowWise ? x.Column.CompareTo(y.Column) : x.Row.CompareTo(y.Row);

				// The x != y check keeps an item equal to itself, so the drag rule never makes an
				// item less than itself.
				if (result == 0 && x != y)
				{
					if (x == _dragItem)
						result = -1;
					else if (y == _dragItem)
						result = 1;
					else
						result = !_rowWise ? x.ColumnSpan.CompareTo(y.ColumnSpan) : x.RowSpan.CompareTo(y.RowSpan);
				}

				return result;
			}

			#endregion //IComparer Members
		}

		#endregion //OriginComparer

		#region FixedLocationComparer

		/// <summary>
		/// Orders items by fixed area first, then by origin along the layout axis (row when byRow,
		/// otherwise column), then by span, so each fixed group is contiguous and walked near to
		/// far.
		/// </summary>
		private class FixedLocationComparer : IComparer<ItemLayoutInfo>
		{
			private bool _byRow;
			internal FixedLocationComparer(bool byRow)
			{
				_byRow = byRow;
			}

			#region IComparer<ItemLayoutInfo> Members

			int IComparer<ItemLayoutInfo>.Compare(ItemLayoutInfo x, ItemLayoutInfo y)
			{
				// The ordering between fixed areas comes from GridUtilities.Compare on the enum
				// values; the passes that use this comparer rely only on each area's items forming
				// one run.
				int result = GridUtilities.Compare(x._fixedLocation, y._fixedLocation);

				if (result == 0)
				{
					result = !_byRow ? x.Column.CompareTo(y.Column) : x.Row.CompareTo(y.Row);

					if (result == 0)
						result = !_byRow ? x.ColumnSpan.CompareTo(y.ColumnSpan) : x.RowSpan.CompareTo(y.RowSpan);
				}

				return result;
			}

			#endregion
		}

		#endregion //FixedLocationComparer
	}
}
