/*
 * Splits a field layout's cells into pages along the report's logical orientation, using columns
 * when the orientation is vertical and rows otherwise. It then computes each field's offset and
 * extent within its page. The constructor measures each cell's preferred extent through the cell
 * layout manager and sets aside cells too large to fit a page. It packs the rest into PageInfo
 * objects, the first of which is shortened by offsetWithinPanel, and finally fixes each page's
 * field offsets and per-slot extents. GetExtent and GetOffset then turn a field's slot range into
 * a distance across the pages, counting whole page extents for the pages it crosses. PageFieldInfo
 * holds one cell's slot range, extent and one-time offset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter.Internal
{
    internal class ReportLayoutInfo
    {
        internal ReportLayoutInfo( double offsetWithinPanel, double panelExtent, FieldLayout fieldLayout )
        {
            _offsetWithinPanel = offsetWithinPanel;
            // Created before the early returns, so it exists even when no pages are built.
            _allFields = new Dictionary<Field, PageFieldInfo>( );

            var templateDataRecordCache = fieldLayout.TemplateDataRecordCache;

            var drcp = fieldLayout.DataPresenter as DataPresenterReportControl;

            // Outside a report control whose current view is a ReportViewBase, nothing is paged
            // and _pages stays null.
            if ( drcp == null )
                return;

            ReportViewBase viewBase = drcp.CurrentViewInternal as ReportViewBase;

            if ( viewBase == null )
                return;

            this._fieldsTooLargeToFit = new Dictionary<Field, PageFieldInfo>();

            CellPageSpanStrategy spanStrategy = viewBase.CellPageSpanStrategy;

            bool verticalOrientation = viewBase.LogicalOrientation == Orientation.Vertical;

            FieldGridBagLayoutManager gbagLayMan = fieldLayout.CellLayoutManager;

            // The layout must be verified and measured before GetPreferredExtent is called below.
            gbagLayMan.VerifyLayout( );
            gbagLayMan.CalculatePreferredSize( );

            IList<Control> cells = templateDataRecordCache.CellElementsInReportOrder;

            // The first page only has what remains after offsetWithinPanel, and never less than 0.
            // For example, a panel of 500 and an offset of 200 leave 300.
            double firstPageExtent = Math.Max( panelExtent - offsetWithinPanel, 0.0 );

            List<PageFieldInfo> newFieldInfos = new List<PageFieldInfo>( );

            this._pages = new List<PageInfo>( );
            this._pages.Add( new PageInfo( firstPageExtent ) );

            foreach ( Control control in cells )
            {
                Field field = GridUtilities.GetFieldFromControl( control );

                if ( field != null )
                {
                    Field.FieldGridPosition fieldGridPosition = field.GridPosition;

                    int fieldBeginSlot;
                    int span;
                    if ( verticalOrientation )
                    {
                        fieldBeginSlot = fieldGridPosition.Column;
                        span = fieldGridPosition.ColumnSpan;
                    }
                    else
                    {
                        fieldBeginSlot = fieldGridPosition.Row;
                        span = fieldGridPosition.RowSpan;
                    }

                    // Inclusive end slot: column 2 with span 3 ends at 4.
                    int fieldEndSlot = fieldBeginSlot + span - 1;

                    // Measures the cell's whole slot range, so a spanning cell covers all its
                    // slots.
                    double extent = gbagLayMan.GetPreferredExtent( fieldBeginSlot, span, verticalOrientation );

                    PageFieldInfo pageFieldInfo = new PageFieldInfo( extent, fieldBeginSlot, fieldEndSlot, field );

                    // A cell is too large when it exceeds a full page, or when it starts at slot 0
                    // and exceeds the shorter first page. With 500 and 300 as above, a slot-0 cell
                    // of 350 qualifies. Such cells are still added to newFieldInfos below.
                    if ( extent > panelExtent || ( extent > firstPageExtent && fieldBeginSlot == 0 ) )
                        this._fieldsTooLargeToFit.Add( field, pageFieldInfo );

                    newFieldInfos.Add( pageFieldInfo );
                }
            }

            if ( this._fieldsTooLargeToFit.Count > 0 )
            {
                if ( newFieldInfos.Count == 0 )
                {
                    foreach ( var fieldTooLarge in this._fieldsTooLargeToFit.Values )
                        newFieldInfos.Add( fieldTooLarge );

                    this._fieldsTooLargeToFit.Clear( );
                }
                else
                {
                    // The values are copied so the dictionary can be changed inside the loop.
                    List<PageFieldInfo> tempInfos = new List<PageFieldInfo>( this._fieldsTooLargeToFit.Values );

                    // A too-large cell stays set aside only if a cell with the same BeginSlot
                    // comes before any cell with a later BeginSlot in report order. It then leaves
                    // normal packing and is placed by InitializeFieldOffsets on each page it
                    // overlaps. Otherwise it is dropped from the too-large set and packed like any
                    // other cell.
                    foreach ( PageFieldInfo info in tempInfos )
                    {
                        bool foundIt = false;

                        for ( int i = 0, count = newFieldInfos.Count; i < count; i++ )
                        {
                            PageFieldInfo currentInfo = newFieldInfos[i];

                            if ( currentInfo != info )
                            {
                                if ( currentInfo.BeginSlot > info.BeginSlot )
                                {
                                    // no one else in our page has a slot that would make this panel first in the fixed fields, therefore it should not be in the page
                                    break;
                                }
                                else if ( currentInfo.BeginSlot == info.BeginSlot )
                                {
                                    // this panel should go in our page since its sibling is in here
                                    foundIt = true;
                                    break;
                                }
                            }
                        }

                        if ( !foundIt )
                        {
                            // no one else in our page has a slot that would make this panel first in the fixed fields, therefore it should not be in the page
                            this._fieldsTooLargeToFit.Remove( info.Field );
                        }
                        else
                        {
                            // this panel should go in our page since its sibling is in here
                            newFieldInfos.Remove( info );
                        }
                    }
                }
            }

            // initialFieldIndex marks the first cell index placed on the current page; a move to a
            // new page looks back only to it.
            int currentPageIndex = 0;
            int initialFieldIndex = 0;

            for ( int i = 0, count = newFieldInfos.Count; i < count; i++ )
            {
                PageFieldInfo currentPFI = newFieldInfos[i];
                PageInfo currentPage = this._pages[currentPageIndex];

                if ( currentPage.FieldCount < 1 )
                {
                    currentPage.AddFieldInfo( currentPFI );
                    initialFieldIndex = i;
                }
                else if ( currentPFI.BeginSlot >= currentPage.FirstSlot && currentPFI.EndSlot <= currentPage.LastSlot )
                {
                    currentPage.AddFieldInfo( currentPFI );

                    // this field doesn't affect current page
                }
                else
                {
                    // will this field fit in the page
                    double extentForCurrentFieldsOnly = 0;

                    // Measures the slots from the page's first slot up to this cell; a cell
                    // starting at or before the first slot adds nothing. Example: page extent 100,
                    // slots 0 to 2 measuring 70 and a cell at slot 3 measuring 40 give 110, which
                    // exceeds 100, so a new page starts.
                    if ( currentPFI.BeginSlot > currentPage.FirstSlot )
                        extentForCurrentFieldsOnly = gbagLayMan.GetPreferredExtent( currentPage.FirstSlot, ( currentPFI.BeginSlot - currentPage.FirstSlot ), verticalOrientation );

                    if ( extentForCurrentFieldsOnly + currentPFI.Extent > currentPage.OverallPanelExent )
                    {
                        // Actually we need to go through all of them in the history of this page and move the ones whose
                        // BeginSlot is greater or equals this field's BeginSlot.
                        //
                        int currentFieldSlot = currentPFI.BeginSlot;

                        PageInfo nextPage;

                        // currentPageIndex indexes the page read above, so this test holds and a
                        // fresh page with the full panelExtent is appended.
                        if ( currentPageIndex < this._pages.Count )
                        {
                            nextPage = new PageInfo( panelExtent );
                            this._pages.Add( nextPage );
                        }
                        else
                            nextPage = this._pages[currentPageIndex + 1];

                        bool updateFirstLastSlots = false;

                        // Earlier cells of this page that start at or after the overflowing cell's
                        // slot move with it, so cells sharing a slot stay on one page. They are
                        // added before currentPFI, which keeps report order.
                        for ( int j = initialFieldIndex; j < i; j++ )
                        {
                            PageFieldInfo candidateForNewPage = newFieldInfos[j];

                            if ( candidateForNewPage.BeginSlot >= currentFieldSlot )
                            {
                                // remove the fields that we are going to move to the next page from the first page
                                currentPage.RemoveFieldInfo( candidateForNewPage );
                                nextPage.AddFieldInfo( candidateForNewPage );

                                // remember wether we have to recalc first and last slots
                                updateFirstLastSlots = true;
                            }
                        }

                        nextPage.AddFieldInfo( currentPFI );

                        initialFieldIndex = i + 1;

                        // RemoveFieldInfo leaves the slot bounds unchanged, so they are rebuilt
                        // from the remaining cells.
                        if ( updateFirstLastSlots )
                            currentPage.RefreshFirstAndLastSlots( );

                        currentPageIndex++;
                    }
                    else
                        currentPage.AddFieldInfo( currentPFI );
                }
            }

            int pageCount = this._pages.Count;
            this._overallExtent = 0.0;

            for ( int i = 0; i < pageCount; i++ )
            {
                bool lastPage = i == pageCount - 1;
                // Only pages before the last are stretched, and only under
                // NextPageFillWithPreviousCell. Each field may sit in only one page's list,
                // because allFields.Add throws on a repeated key.
                this._pages[i].InitializeFieldOffsets( gbagLayMan, verticalOrientation, this._fieldsTooLargeToFit.Values, this._allFields, spanStrategy == CellPageSpanStrategy.NextPageFillWithPreviousCell && !lastPage );

                // Pages before the last count their full extent and the last counts only what it
                // uses. For example, pages of 300 and 500 followed by a last page using 120 give
                // 920.
                if ( lastPage )
                    this._overallExtent += this._pages[i].ExtentUsed;
                else
                    this._overallExtent += this._pages[i].OverallPanelExent;
            }
        }

        private Dictionary<Field, PageFieldInfo> _fieldsTooLargeToFit;
        private Dictionary<Field, PageFieldInfo> _allFields;
        private List<PageInfo> _pages;
        private double _overallExtent;
        private double _offsetWithinPanel;

        internal double OffsetWithinPanel
        {
            get { return this._offsetWithinPanel; }
        }

        internal double OverallExtent
        {
            get { return this._overallExtent; }
        }

        internal int PageCount
        {
            get { return this._pages.Count; }
        }

        /// <summary>
        /// Sums the extent of slots beginSlot through beginSlot + span - 1 for the field. On pages
        /// holding the field it adds that page's slot extents within the range. On later pages the
        /// range reaches but which do not hold the field, it adds the whole page extent. Pages
        /// ending before beginSlot, and pages before the field's page, add nothing.
        /// </summary>
        internal double GetExtent( Field field, int beginSlot, int span )
        {
            int endSlot = beginSlot + span - 1;
            double size = 0;

            bool foundFieldsPage = false;

            for ( int i = 0, pageCt = this._pages.Count; i < pageCt; i++ )
            {
                PageInfo page = this._pages[i];

                if ( page.LastSlot < beginSlot )
                    continue;

                bool fieldBelongsToThePage = page.GetPageFieldInfo( field ) != null;

                if ( fieldBelongsToThePage )
                    foundFieldsPage = true;

                if ( page.FirstSlot <= endSlot )
                {
                    // cell is on this page

                    if ( fieldBelongsToThePage )
                    {
                        size += page.GetExtent( beginSlot, endSlot );
                    }
                    else if ( foundFieldsPage )
                    {
                        size += page.OverallPanelExent;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Returns the distance from the start of the first page to a slot of the field. Every page
        /// that does not hold the field, or ends before the slot, adds its whole extent. The first
        /// page that holds the field and reaches the slot adds its own offset for that slot.
        /// Example: a first page of 300, then a page holding the field with first slot 4 and slot
        /// extents [30,40,50]; slot 6 gives 300 + 70 = 370.
        /// </summary>
        internal double GetOffset( Field field, int slot )
        {
            double offset = 0;

            for ( int i = 0, pageCt = this._pages.Count; i < pageCt; i++ )
            {
                PageInfo page = this._pages[i];
                bool fieldBelongsToThePage = page.GetPageFieldInfo( field ) != null;

                if ( slot > page.LastSlot || !fieldBelongsToThePage )
                {
                    offset += page.OverallPanelExent;
                    continue;
                }

                // A slot before this page's first slot gets the total of the pages before it.
                if ( slot < page.FirstSlot )
                    return offset;

                return offset + page.GetOffset( slot );
            }

            // Reached when no page both holds the field and reaches the slot.
            return 0.0;
        }


        /// <summary>
        /// One page: the cells packed into it, its slot bounds (-1 while empty) and its extent.
        /// After InitializeFieldOffsets it also has a per-slot extent table and a field lookup.
        /// </summary>
        internal class PageInfo
        {
            internal PageInfo( double overallPanelExtent )
            {
                this._overallPanelExtent = overallPanelExtent;
                this._fieldInfos = new List<PageFieldInfo>( );
                this._firstSlot = -1;
                this._lastSlot = -1;
            }

            internal void AddFieldInfo( PageFieldInfo pfi )
            {
                this._fieldInfos.Add( pfi );
                this.UpdateFirstAndLastSlots( pfi );
            }

            /// <summary>
            /// Reads the lookup built by InitializeFieldOffsets, so it can only be used after that
            /// call. Returns null when the field is not on the page.
            /// </summary>
            internal PageFieldInfo GetPageFieldInfo( Field fld )
            {
                PageFieldInfo ret;

                this._finalFieldInfos.TryGetValue( fld, out ret );

                return ret;
            }

            /// <summary>
            /// Example: first slot 4 with slot extents [30,40,50]; slots 3 to 5 become 0 to 1 and
            /// give 70.
            /// </summary>
            internal double GetExtent( int beginSlot, int endSlot )
            {
                // We need to make adjustments to the beginSlot and endSlot based on the first and last slots 
                // since the actual cell may span this page and the actual extent for this page may be
                // narrower or wider then the actual span passed to us for which extent was requested.
                //
                beginSlot = Math.Max( 0, beginSlot - this._firstSlot );
                endSlot = Math.Min( this._slotExtents.Length - 1, endSlot - this._firstSlot );

                double ret = 0.0;
                for ( int i = beginSlot; i <= endSlot; i++ )
                    ret += this._slotExtents[i];

                return ret;
            }

            /// <summary>
            /// Sums the page's slots that lie before the given slot. With first slot 4 and extents
            /// [30,40,50], slot 6 gives 70, and a slot at or before the first slot gives 0.
            /// </summary>
            internal double GetOffset( int slot )
            {
                int endSlot = Math.Min( this._slotExtents.Length - 1, slot - this._firstSlot );
                double ret = 0.0;

                for ( int i = 0; i < endSlot; i++ )
                    ret += this._slotExtents[i];

                return ret;
            }

            /// <summary>
            /// Can run only once per page. It fixes each packed cell's offset and extent, builds
            /// the per-slot extent table, places the overlapping too-large cells and tracks the
            /// furthest extent used. It then makes the cell list read-only, so later AddFieldInfo
            /// or RemoveFieldInfo calls throw.
            /// </summary>
            internal void InitializeFieldOffsets( FieldGridBagLayoutManager lm, bool isVertical, IEnumerable<PageFieldInfo> fieldsTooLargeToFit, Dictionary<Field, PageFieldInfo> allFields, bool extendEndingFieldsToFill )
            {
                if ( this._finalFieldInfos != null )
                    throw new InvalidOperationException( "PageInfo is already initialized" );

                this._finalFieldInfos = new Dictionary<Field, PageFieldInfo>( this._fieldInfos.Count );

                int currentBeginSlot = -1;
                double offset = 0.0;
                this._extentUsed = 0.0;
                foreach ( PageFieldInfo fieldInfo in this._fieldInfos )
                {
                    int beginSlot = fieldInfo.BeginSlot;

                    // The offset is measured from the page's first slot. It is recomputed only
                    // when the begin slot differs from the previous cell's, so consecutive cells
                    // on one slot share it.
                    if ( beginSlot != currentBeginSlot )
                    {
                        currentBeginSlot = beginSlot;
                        // FirstSlot can be greater then the beginSlot of the first field.
                        //
                        if ( beginSlot > this._firstSlot )
                            offset = lm.GetPreferredExtent( this._firstSlot, beginSlot - this._firstSlot, isVertical );
                        else
                            offset = 0;
                    }

                    // Cells ending on the page's last slot are stretched to the page end; for
                    // example, a page of 300 and an offset of 220 give an extent of 80. This must
                    // come before InitializeOffset, because InitializeExtent throws once an offset
                    // is set.
                    if ( extendEndingFieldsToFill && fieldInfo.EndSlot == this._lastSlot )
                        fieldInfo.InitializeExtent( this._overallPanelExtent - offset );

                    fieldInfo.InitializeOffset( offset );
                    this._extentUsed = Math.Max( this._extentUsed, offset + fieldInfo.Extent );

                    this._finalFieldInfos.Add( fieldInfo.Field, fieldInfo );
                    allFields.Add( fieldInfo.Field, fieldInfo );
                }

                // fill slot extents
                this._slotExtents = new double[this._lastSlot - this._firstSlot + 1];

                double totalSlotsExtent = 0;
                for ( int j = 0, count = this._slotExtents.Length; j < count; j++ )
                {
                    double slotExtent = lm.GetPreferredExtent( this._firstSlot + j, 1, isVertical );
                    this._slotExtents[j] = slotExtent;

                    totalSlotsExtent += slotExtent;
                }

                // When stretching, the leftover page space goes to the last slot, so GetExtent and
                // GetOffset match the stretched cells. A page already full gains nothing.
                if ( extendEndingFieldsToFill )
                    this._slotExtents[this._slotExtents.Length - 1] += Math.Max( this._overallPanelExtent - totalSlotsExtent, 0 );

                // add fields too large to fit stuff
                foreach ( PageFieldInfo fieldInfo in fieldsTooLargeToFit )
                {
                    int beginSlot = fieldInfo.BeginSlot;
                    int fieldEndSlot = fieldInfo.EndSlot;

                    // A too-large cell's offset is relative to the page's first slot. It is 0 at
                    // that slot, positive when the cell starts later on the page, and negative
                    // when it starts on an earlier page, so only its continuing part lands here.
                    // Cells starting past the page or ending before it are skipped.
                    if ( beginSlot == this._firstSlot )
                        offset = 0;
                    else if ( beginSlot > this._firstSlot )
                    {
                        // end of the page
                        if ( beginSlot > this._lastSlot )
                        {
                            // shouldn't happen
                            continue;
                        }

                        offset = lm.GetPreferredExtent( this._firstSlot, beginSlot - this._firstSlot, isVertical );
                    }
                    else
                    {
                        // beginning of the page
                        if ( fieldEndSlot < this._firstSlot )
                            continue;

                        offset = -( lm.GetPreferredExtent( beginSlot, this._firstSlot - beginSlot, isVertical ) );
                    }

                    // A fresh copy is made per page, because an offset can be set only once on a
                    // PageFieldInfo and the same cell can overlap several pages.
                    PageFieldInfo newPageFieldInfo = new PageFieldInfo( fieldInfo.Extent, fieldInfo.BeginSlot, fieldInfo.EndSlot, fieldInfo.Field );
                    newPageFieldInfo.InitializeOffset( offset );

                    this._finalFieldInfos.Add( fieldInfo.Field, newPageFieldInfo );
                    this._fieldInfos.Add( newPageFieldInfo );

                    this._extentUsed = Math.Max( this._extentUsed, offset + newPageFieldInfo.Extent );
                }

                this._fieldInfos = new System.Collections.ObjectModel.ReadOnlyCollection<PageFieldInfo>( this._fieldInfos );
            }

            internal void RemoveFieldInfo( PageFieldInfo pfi )
            {
                this._fieldInfos.Remove( pfi );
            }

            internal void RefreshFirstAndLastSlots( )
            {
                this._firstSlot = -1;
                this._lastSlot = -1;

                // Rebuilds the bounds from scratch from the remaining cells; an empty page goes
                // back to -1.
                for ( int i = this._fieldInfos.Count, j = 0; j < i; j++ )
                    this.UpdateFirstAndLastSlots( this._fieldInfos[j] );
            }

            private void UpdateFirstAndLastSlots( PageFieldInfo pfi )
            {
                // A _firstSlot below 0 means no cell has been added yet.
                if ( this._firstSlot < 0 || this._firstSlot > pfi.BeginSlot )
                    this._firstSlot = pfi.BeginSlot;

                if ( pfi.EndSlot > this._lastSlot )
                    this._lastSlot = pfi.EndSlot;
            }

            internal double ExtentUsed
            {
                get { return this._extentUsed; }
            }
            private double _extentUsed;

            internal int FieldCount
            {
                get { return this._fieldInfos.Count; }
            }

            internal int FirstSlot
            {
                get { return this._firstSlot; }
            }

            internal int LastSlot
            {
                get { return this._lastSlot; }
            }

            internal double OverallPanelExent
            {
                get { return this._overallPanelExtent; }
            }

            internal IList<PageFieldInfo> FieldInfos
            {
                get { return this._fieldInfos; }
            }

            private Dictionary<Field, PageFieldInfo> _finalFieldInfos;
            private IList<PageFieldInfo> _fieldInfos;
            private double _overallPanelExtent;
            private int _firstSlot;
            private int _lastSlot;
            private double[] _slotExtents;
        }


        /// <summary>
        /// A cell's inclusive slot range and extent, plus an offset that is NaN until
        /// InitializeOffset sets it once. InitializeExtent is accepted only while the offset is
        /// still unset.
        /// </summary>
        internal class PageFieldInfo
        {
            internal PageFieldInfo( double extent, int beginSlot, int endSlot, Field field )
            {
                this._extent = extent;
                this._beginSlot = beginSlot;
                this._endSlot = endSlot;
                this._field = field;
            }

            internal void InitializeOffset( double offset )
            {
                if ( !double.IsNaN( this._offset ) )
                    throw new InvalidOperationException( );

                this._offset = offset;
            }

            internal void InitializeExtent( double extent )
            {
                if ( !double.IsNaN( this._offset ) )
                    throw new InvalidOperationException( );

                this._extent = extent;
            }

            internal int BeginSlot
            {
                get { return this._beginSlot; }
            }

            internal int EndSlot
            {
                get { return this._endSlot; }
            }

            internal double Extent
            {
                get { return this._extent; }
            }

            internal Field Field
            {
                get { return this._field; }
            }

            internal double Offset
            {
                get { return this._offset; }
            }

            private double _extent;
            private Field _field;
            private int _beginSlot;
            private int _endSlot;
            private double _offset = double.NaN;
        }
    }
}
