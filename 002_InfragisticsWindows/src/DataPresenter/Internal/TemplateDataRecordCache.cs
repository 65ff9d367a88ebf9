using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Collections;
using System.Windows.Documents;

namespace Infragistics.Windows.DataPresenter.Internal
{
    #region TemplateDataRecordCache class

    /// <summary>
    /// VerifyTemplateCache reaches an instance through the owning layout's TemplateDataRecordCache
    /// property. All measured state hangs off _fieldLayout, and nothing is built until a member
    /// calls VerifyCache, InitializeCachedCellArea or InitializeGridDefinitionItems.
    /// </summary>
    internal class TemplateDataRecordCache
    {
        #region Constructor

        /// <summary>
        /// Only stores the layout. The template record and all derived lists are created lazily on
        /// the first read that calls VerifyCache.
        /// </summary>
        internal TemplateDataRecordCache( FieldLayout fieldLayout )
        {
            _fieldLayout = fieldLayout;
        }
        #endregion //Constructor

        #region Properties

        #region AllFields

        /// <summary>
        /// Holds every field that has a placeholder in the template cell panel, virtualized or not,
        /// sorted by Field.Index. Only InitializeCellInfo creates this list, so it stays null when
        /// the template has no content panel named ContentItemGrid.
        /// </summary>
        internal List<Field> AllFields
        {
            get
            {
                this.VerifyCache();

                return _allFields;
            }
        }

        #endregion //AllFields	
    
        #region CacheVersion

        /// <summary>
        /// Starts at 1 and is incremented by BumpCacheVersion(false) and by ReleaseCache.
        /// VerifyCache compares it with _verifiedCacheVersion to decide whether the cached field
        /// information must be rebuilt.
        /// </summary>
        internal int CacheVersion
        {
            get { return _cacheVersion; }
        }

        #endregion //CacheVersion

        #region CellElementsInReportOrder

        /// <summary>
        /// Computed only when the data presenter is a report control, and kept until
        /// CacheCellElement stores a new cell element. For any other presenter it returns the
        /// stored value, which is null unless a report run filled it earlier.
        /// </summary>
        public List<Control> CellElementsInReportOrder
        {
            get
            {
                if ( null == _cellElementsInReportOrder && _fieldLayout.DataPresenter.IsReportControl )
                {
                    this.VerifyCache();

                    // The dictionary's value order is not defined, so the elements are copied into
                    // an array and put in grid order by the comparer below.
                    Control[] elements = new Control[ _cellElements.Count ];

                    if ( elements.Length > 0 )
                    {
                        _cellElements.Values.CopyTo( elements, 0 );

                        // The comparer orders by column when the current view's logical
                        // orientation is vertical, and by row otherwise. Sorting is skipped for a
                        // single element.
                        if ( elements.Length > 1 )
                            CoreUtilities.SortMerge( elements, new ReportElementComparer( _fieldLayout.DataPresenter.CurrentViewInternal.LogicalOrientation == Orientation.Vertical ) );
                    }

                    _cellElementsInReportOrder = new List<Control>(elements);
                }

                return _cellElementsInReportOrder;
            }
        }

        #endregion //CellElementsInReportOrder	
    
        #region GridColumnLayoutItems

        /// <summary>
        /// Built together with the row items by InitializeGridDefinitionItems. ReleaseCache resets
        /// both lists to null, so the first read after a release rebuilds them. When the layout has
        /// no style generator yet, the list is empty but not null, so the getter does not retry
        /// until the next release.
        /// </summary>
        internal IList<GridDefinitionLayoutItem> GridColumnLayoutItems
        {
            get
            {
                if (_colLayoutItems == null)
                    this.InitializeGridDefinitionItems();

                return _colLayoutItems;
            }
        }

        #endregion //GridColumnLayoutItems	
    
        #region GridRowLayoutItems

        /// <summary>
        /// Shares one initialization with GridColumnLayoutItems. Only a null list triggers it; an
        /// empty list does not.
        /// </summary>
        internal IList<GridDefinitionLayoutItem> GridRowLayoutItems
        {
            get
            {
                if (_rowLayoutItems == null)
                    this.InitializeGridDefinitionItems();

                return _rowLayoutItems;
            }
        }

        #endregion //GridRowLayoutItems	

        #region IsInitializingCache
        /// <summary>
        /// True while InitializeCachedCellArea or ReinitializeCellInfo runs.
        /// OnTemplateRecordTemplateChanged and VerifyTemplateRecordPanel return early while it is
        /// set, and GetCellPresenterMargin uses it to avoid re-entering VerifyCache.
        /// </summary>
        internal bool IsInitializingCache
        {
            get { return _isInitializingCache; }
        }
        #endregion //IsInitializingCache

        #region IsTemplateRecordPanel

        // We need to know for a panel that's in the _lastCellPanel/_lastLabelPanel whether it
        // still contains the template field placeholders.
        //
        internal static readonly DependencyProperty IsTemplateRecordPanelProperty =
            DependencyProperty.RegisterAttached("IsTemplateRecordPanel", typeof(bool), typeof(TemplateDataRecordCache),
            new FrameworkPropertyMetadata(KnownBoxes.FalseBox, OnIsTemplateRecordPanelChanged));

        private static bool GetIsTemplateRecordPanel(DependencyObject d)
        {
            return (bool)d.GetValue(IsTemplateRecordPanelProperty);
        }

        private static void SetIsTemplateRecordPanel(DependencyObject d, bool value)
        {
            d.SetValue(IsTemplateRecordPanelProperty, value);
        }

        /// <summary>
        /// Only a change to true schedules work. The check is queued through BeginInvoke at Send
        /// priority, so it runs after the current property change completes and ahead of
        /// lower-priority queued work, with the panel passed as the callback argument.
        /// </summary>
        private static void OnIsTemplateRecordPanelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (true.Equals(e.NewValue))
            {
                d.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DispatcherOperationCallback(VerifyTemplateCache), d);
            }
        }

        /// <summary>
        /// Walks up from the panel to the nearest RecordPresenter, takes that presenter's
        /// FieldLayout, and lets that layout's cache decide whether the panel replaced one of its
        /// cached panels. A non-panel argument, a missing presenter or a missing layout ends the
        /// check with no effect. The null return only satisfies the DispatcherOperationCallback
        /// signature.
        /// </summary>
        private static object VerifyTemplateCache(object param)
        {
            Panel panel = param as Panel;

            if (panel != null)
            {
                object target = Utilities.GetAncestorFromType(panel, typeof(RecordPresenter), true);
                RecordPresenter rp = target as RecordPresenter;

                FieldLayout fl = rp != null ? rp.FieldLayout : null;

                if (fl != null)
                    fl.TemplateDataRecordCache.VerifyTemplateRecordPanel(panel, rp);
            }

            return null;
        }

        #endregion // IsTemplateRecordPanel

        #region NonVirtualizedCellFields

        /// <summary>
        /// Fields whose cells are always generated: every field in preload mode, fields that
        /// disallow cell virtualization, and, with cell presenters, fields that disallow label
        /// virtualization.
        /// </summary>
        internal List<Field> NonVirtualizedCellFields
        {
            get
            {
                this.VerifyCache();

                return _unVirtualizedCellFields;
            }
        }

        #endregion //NonVirtualizedCellFields	
    
        #region NonVirtualizedFilterCellFields

        /// <summary>
        /// Holds the non-virtualized cell fields plus the first virtualized field for each filter
        /// cell element key, minus any field whose FilterOperandUITypeResolved is None.
        /// </summary>
        internal List<Field> NonVirtualizedFilterCellFields
        {
            get
            {
                this.VerifyCache();

                return _unVirtualizedFilterCellFields;
            }
        }

        #endregion //NonVirtualizedFilterCellFields

        #region NonVirtualizedLabelFields

        /// <summary>
        /// Fields whose labels are always generated. With cell presenters this follows the cell
        /// decision; otherwise it depends on preload mode and the field's own label virtualization
        /// setting.
        /// </summary>
        internal List<Field> NonVirtualizedLabelFields
        {
            get
            {
                this.VerifyCache();

                return _unVirtualizedLabelFields;
            }
        }

        #endregion //NonVirtualizedLabelFields

        #region NaNSize

        /// <summary>
        /// Marks the template grid size as unknown. It is the initial value of _templateGridSize,
        /// and ReleaseCache restores it.
        /// </summary>
        internal static readonly Size NaNSize = new Size(double.NaN, double.NaN);

        #endregion //NaNSize

        #region TemplateGridSize

        /// <summary>
        /// Uses a null row item list as its trigger to initialize, because
        /// InitializeGridDefinitionItems sets both the lists and this size. The size is the
        /// template grid's Width and Height, which WPF reports as NaN when they are not set
        /// explicitly.
        /// </summary>
        internal Size TemplateGridSize
        {
            get
            {
                if (_rowLayoutItems == null)
                    this.InitializeGridDefinitionItems();

                return _templateGridSize;
            }
        }

        #endregion //TemplateGridSize	
    
        #region VirtualizedCellFields

        /// <summary>
        /// Fields whose cells may be virtualized, in Field.Index order.
        /// </summary>
        internal List<Field> VirtualizedCellFields
        {
            get
            {
                this.VerifyCache();

                return _virtualizedCellFields;
            }
        }

        #endregion //VirtualizedCellFields	
    
        #region VirtualizedFilterCellFields

        /// <summary>
        /// Virtualized fields that share a filter cell element key with an earlier virtualized
        /// field; their filter cells are measured through that earlier field (see
        /// GetFilterFieldToMeasure).
        /// </summary>
        internal List<Field> VirtualizedFilterCellFields
        {
            get
            {
                this.VerifyCache();

                return _virtualizedFilterCellFields;
            }
        }

        #endregion //VirtualizedFilterCellFields

        #region VirtualizedLabelFields

        /// <summary>
        /// Fields whose labels may be virtualized, in Field.Index order.
        /// </summary>
        internal List<Field> VirtualizedLabelFields
        {
            get
            {
                this.VerifyCache();

                return _virtualizedLabelFields;
            }
        }

        #endregion //VirtualizedLabelFields

        #endregion //Properties

        #region Methods

        #region AddPlaceholder

        /// <summary>
        /// The placeholder hosts cell presenters only when the layout is in CardView presentation
        /// and UseCellPresenters is set. IsLabel and Field are both set between BeginInit and
        /// EndInit, and the placeholder is added to the panel before EndInit, so it completes
        /// initialization already parented and bound to its field.
        /// </summary>
        private CellPlaceholder AddPlaceholder(Panel placeholderPanel, Field field, bool isLabel)
        {
            bool useCellPresenters = _fieldLayout.CellPresentation == CellPresentation.CardView && _fieldLayout.UseCellPresenters;
            CellPlaceholder placeholder = new CellPlaceholder(useCellPresenters);

            placeholder.BeginInit();

            placeholder.SetValue(CellPlaceholder.IsLabelProperty, isLabel);
            placeholder.SetValue(CellPlaceholder.FieldProperty, field);

            placeholderPanel.Children.Add(placeholder);

            placeholder.EndInit();

            return placeholder;
        }

        #endregion //AddPlaceholder

        #region BumpCacheVersion

        /// <summary>
        /// A release drops the template entirely, and it bumps the version only when a template
        /// exists. Without a release, only the version moves, so the next VerifyCache keeps the
        /// template record and re-verifies the panels through ReinitializeCellInfo.
        /// </summary>
        internal void BumpCacheVersion(bool releaseCache)
        {
            if (releaseCache)
                this.ReleaseCache();
            else
                _cacheVersion++;
        }

        #endregion //BumpCacheVersion

        #region CacheCellElement

        /// <summary>
        /// Entries are keyed by the field's element key, so a later call with the same key replaces
        /// the earlier control. Storing a cell element clears the report-order list so its next
        /// read re-sorts; label elements have no effect on that list.
        /// </summary>
        internal void CacheCellElement(Field field, Control control, bool label)
        {
            if (label)
            {
                if (_labelElements == null)
                    _labelElements = new Dictionary<LabelElementKey, Control>();

                _labelElements[field.LabelElementKey] = control;
            }
            else
            {
                if (_cellElements == null)
                    _cellElements = new Dictionary<CellElementKey, Control>();

                _cellElements[field.CellElementKey] = control;

                _cellElementsInReportOrder = null;
            }
        }

        #endregion //CacheCellElement

        #region EditorAllowsVirtualization

        /// <summary>
        /// Returns true when no cell element is cached for the field. It returns false when the
        /// element yields no CellValuePresenter, or that presenter has no editor after its template
        /// is applied. Otherwise virtualization is allowed only when the editor's extent does not
        /// depend on its value in the given orientation. A null orientation falls back to the
        /// layout's, so a horizontal layout checks Orientation.Horizontal.
        /// </summary>
        internal bool EditorAllowsVirtualization( Field field, Orientation? orientation )
        {
            this.VerifyCache();
            Control element = this.GetCellElement(field);

            if (element != null)
            {
                // A card-view CellPresenter wraps its CellValuePresenter, so both shapes of cached
                // element are handled.
                CellValuePresenter cmel = element as CellValuePresenter;
                if (cmel == null && element is CellPresenter)
                    cmel = ((CellPresenter)element).CellValuePresenter;

                if (cmel != null)
                {
                    cmel.ApplyTemplate();
                }

                if (cmel != null && cmel.Editor != null)
                {
                    orientation = orientation ?? (_fieldLayout.IsHorizontal ? Orientation.Horizontal : Orientation.Vertical);

                    return !cmel.Editor.IsExtentBasedOnValue(orientation.Value);
                }

                return false;
            }

            return true;
        }

        #endregion //EditorAllowsVirtualization

        #region GetCachedAutoFitSize

        /// <summary>
        /// Entries are keyed by NestingDepth, so all records at the same depth share one value. A
        /// missing dictionary, a missing entry or a stored NaN all return null, which means storing
        /// NaN through SetCachedAutoFitHeight acts as clearing that depth. Example: after setting
        /// 150 for a depth-2 record, any depth-2 record gets 150.
        /// </summary>
        internal double? GetCachedAutoFitHeight( Record rcd )
        {
            double height = double.NaN;

            if ( null != _autoFitCellAreaHeightCache 
                && _autoFitCellAreaHeightCache.TryGetValue( rcd.NestingDepth, out height ) 
                && double.IsNaN( height ) == false )
            {
                return height;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as the height cache but over widths; NaN entries read as null.
        /// </summary>
        internal double? GetCachedAutoFitWidth( Record rcd )
        {
            double width = double.NaN;

            if ( null != _autoFitCellAreaWidthCache 
                && _autoFitCellAreaWidthCache.TryGetValue( rcd.NestingDepth, out width ) 
                && double.IsNaN( width ) == false )
            {
                return width;
            }

            return null;
        }

        #endregion //GetCachedAutoFitSize

        #region GetCellCount

        /// <summary>
        /// Verifies first so the count reflects the current template. Returns 0 when cell info was
        /// never built, for example when the template had no content panel.
        /// </summary>
        internal int GetCellCount()
        {
            this.VerifyCache();

            if (_cellPlaceHolders == null)
                return 0;

            return _cellPlaceHolders.Count;
        }

        #endregion //GetCellCount

        #region GetCellElement

        /// <summary>
        /// Looks up only the cell dictionary, never labels.
        /// </summary>
        internal Control GetCellElement(Field field)
        {
            return this.GetCellElement(field, false);
        }

        /// <summary>
        /// Does not call VerifyCache, so it returns only what earlier verification or placeholder
        /// content registered. It returns null when the matching dictionary has not been created or
        /// the key is absent. Fields with equal element keys resolve to the same control.
        /// </summary>
        internal Control GetCellElement(Field field, bool label)
        {
            if ((label == false && null == _cellElements) || (label && null == _labelElements))
                return null;

            Control el;

            if ( label )
                _labelElements.TryGetValue( field.LabelElementKey, out el );
            else
                _cellElements.TryGetValue( field.CellElementKey, out el );

            return el;
        }

        #endregion //GetCellElement

        #region GetCellPlaceHolder

        /// <summary>
        /// The index is a template cell index, that is, a position in the placeholder list sorted
        /// by Field.Index. An index outside the list throws from the List indexer.
        /// </summary>
        internal CellPlaceholder GetCellPlaceHolder(int index)
        {
            this.VerifyCache();

            return _cellPlaceHolders[index];
        }

        #endregion //GetCellPlaceHolder

        #region GetCellValuePresenter

        internal CellValuePresenter GetCellValuePresenter(Field field)
        {
            return this.GetCellValuePresenter(field, false);
        }

        /// <summary>
        /// Uses createIfNull to build a single missing element on demand. When no element is
        /// cached, a cell panel exists and the field has a valid index, it appends a new
        /// placeholder to the template cell panel and measures it at infinite size, then looks the
        /// field up again. The second lookup passes createIfNull false, so it cannot loop, and it
        /// finds a presenter only if measuring registered an element for the field.
        /// </summary>
        internal CellValuePresenter GetCellValuePresenter(Field field, bool createIfNull)
        {
            this.VerifyCache();

            FrameworkElement fe = this.GetCellElement(field);

            // If the generation mode is prepopulate then we will always have the cell elements. 
            // Otherwise a single cell element can be generated from a new CellPlaceholder.
            // 
            if (createIfNull && fe == null && _lastCellPanel != null && field != null && field.Index >= 0)
            {
                CellPlaceholder ph = this.AddPlaceholder(_lastCellPanel, field, false);
                ph.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return this.GetCellValuePresenter(field);
            }

            // A cached element is either a CellPresenter wrapping a value presenter or a
            // CellValuePresenter itself; any other control yields null.
            return fe is CellPresenter ? ((CellPresenter)fe).CellValuePresenter : fe as CellValuePresenter;
        }

        /// <summary>
        /// Prefers an element from the label dictionary. Otherwise it falls back to the
        /// LabelPresenter inside a cached CellPresenter, since with cell presenters one element
        /// carries both label and value.
        /// </summary>
        private LabelPresenter GetLabelPresenter(Field field)
        {
            this.VerifyCache();

            LabelPresenter lp = this.GetCellElement(field, true) as LabelPresenter;

            if (lp != null)
                return lp;

            FrameworkElement fe = this.GetCellElement(field);

            return fe is CellPresenter ? ((CellPresenter)fe).LabelPresenter : fe as LabelPresenter;
        }

        #endregion //GetCellValuePresenter

        #region GetCellPresenterMargin

        internal Thickness GetCellPresenterMargin(Field field)
        {
            // If we are in the process of initializing the cache we could be asking for the value presenter margins in
            // the initializecacheinfo (like in a nested recursive call to this method).
            //
            if (_cellPresenterMargins == null && !_isInitializingCache)
                this.VerifyCache();

            Thickness margin;

            // Margins are recorded only when cell presenters are used, so every other case yields
            // a zero Thickness.
            if (_cellPresenterMargins == null || _cellPresenterMargins.TryGetValue(field.CellElementKey, out margin) == false )
                margin = new Thickness();

            return margin;
        }

        #endregion //GetCellPresenterMargin

        #region GetCellValuePresenterHeight

        /// <summary>
        /// Returns NaN when no value presenter is cached for the field.
        /// </summary>
        internal double GetCellValuePresenterHeight(Field field)
        {
            Size size;

            if (this.GetCellValuePresenterDesiredSize(field, out size))
            {
                return size.Height;
            }

            return double.NaN;
        }

        #endregion //GetCellValuePresenterHeight
        
        #region GetCellValuePresenterDesiredSize

        /// <summary>
        /// Reads DesiredSize as last measured; unlike the label path, the presenter is not
        /// re-measured here. On failure the out value is Size.Empty.
        /// </summary>
        internal bool GetCellValuePresenterDesiredSize( Field field, out Size size )
        {
            CellValuePresenter presenter = this.GetCellValuePresenter(field);

            if ( null != presenter )
            {
                size = presenter.DesiredSize;

                return true;
            }

            size = Size.Empty;

            return false;
        }
        #endregion //GetCellValuePresenterDesiredSize

        #region GetDefaultCellWidth

        /// <summary>
        /// Returns the absolute width of the field's single template column when one is known, and
        /// the caller's extent otherwise. Example: a field in a column with absolute Width 120 and
        /// span 1 returns 120. A star-sized or multi-column field has a NaN width stored or no
        /// entry at all, so the passed extent comes back unchanged.
        /// </summary>
        internal double GetDefaultCellWidth(Field field, double extent)
        {
            if (_gridDefinitionSizes == null)
                this.InitializeGridDefinitionItems();

            Size size;

            if (_gridDefinitionSizes.TryGetValue(field, out size) && !double.IsNaN(size.Width))
                extent = size.Width;

            return extent;
        }

        #endregion //GetDefaultCellWidth

        #region GetField

        /// <summary>
        /// Resolves a template cell index to its field through the placeholder list, so it verifies
        /// the cache as GetCellPlaceHolder does.
        /// </summary>
        internal Field GetField(int index)
        {
            return this.GetCellPlaceHolder(index).Field;
        }

        #endregion //GetField

        #region GetFieldIndex

        /// <summary>
        /// Verifying first makes TemplateCellIndex match the current placeholder order. Fields that
        /// are not in the layout carry -1.
        /// </summary>
        internal int GetFieldIndex(Field field)
        {
            this.VerifyCache();

            return field.TemplateCellIndex;
        }

        #endregion //GetFieldIndex

        #region GetFilterFieldToMeasure

        /// <summary>
        /// Returns the field that owns the non-virtualized filter cell for this field's filter cell
        /// element key. When the key is not in the map, TryGetValue writes null into field, so the
        /// method returns null rather than its argument.
        /// </summary>
        internal Field GetFilterFieldToMeasure(Field field)
        {
            this.VerifyCache();

            _filterCellFieldMap.TryGetValue(field.FilterCellElementKey, out field);

            return field;
        }

        #endregion //GetFilterFieldToMeasure

        #region GetLabelHeight

        /// <summary>
        /// Returns NaN when no label presenter can be found for the field.
        /// </summary>
        internal double GetLabelPresenterHeight(Field field)
        {
            Size size;

            if(this.GetLabelPresenterDesiredSize(field, out size) )
            {
                return size.Height;
            }

            return double.NaN;
        }

        /// <summary>
        /// Measures at infinite size only when the measure is invalid, so a size from an earlier
        /// measure under other constraints is returned as is.
        /// </summary>
        private bool GetLabelPresenterDesiredSize( Field field, out Size size )
        {
            LabelPresenter presenter = this.GetLabelPresenter(field);

            if ( null != presenter )
            {
                if ( !presenter.IsMeasureValid )
                    presenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                size = presenter.DesiredSize;

                return true;
            }

            size = Size.Empty;

            return false;
        }

        #endregion //GetLabelHeight
        
        #region GetLabelPresenterWidth

        /// <summary>
        /// Asks for a placeholder whose child element belongs to this field, so a shared child is
        /// replaced by the placeholder's own control before it is measured. Returns NaN when there
        /// is no placeholder, no child element, or no LabelPresenter inside the child.
        /// </summary>
        internal double GetLabelPresenterWidth(Field field)
        {
            CellPlaceholder p = this.GetPlaceHolder(field, true, true);

            if(p != null)
            {
                Control element = p.ChildCellElement;

                // Verify that the placeholder's child cell isn't restricting the desired width. The cell
                // presenters will have their size restricted to the placeholder. To workaround this
                // we'll measure with double.PositiveInfinity.
                //
                if (element != null)
                {
                    if ( !element.IsMeasureValid )
                    {
                        VirtualizingDataRecordCellPanel.ApplyTemplateRecursively(element);
                        element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }

                    LabelPresenter presenter = AutoSizeFieldHelper.GetCellElement( element, true ) as LabelPresenter;

                    if ( null != presenter )
                        return presenter.DesiredSize.Width;
                }
            }

            return double.NaN;
        }

        #endregion //GetLabelPresenterWidth

        #region GetNestedContentChrome

        /// <summary>
        /// Returns the distance between a record's nested content site and the ItemsPresenter of
        /// its nested list, cached per record type for each edge. Record types other than data,
        /// group-by and expandable field return 0. A cached non-NaN value is returned directly. The
        /// value is measured only when both elements are arranged; otherwise 0 is returned without
        /// caching, so a later call measures again.
        /// </summary>
        internal double GetNestedContentChrome(Record record, bool near)
        {
            double chrome;

            if (record is DataRecord)
                chrome = near ? _nearOffsetDataRecordChrome : _farOffsetDataRecordChrome;
            else if (record is GroupByRecord)
                chrome = near ? _nearOffsetGroupByChrome : _farOffsetGroupByChrome;
            else if (record is ExpandableFieldRecord)
                chrome = near ? _nearOffsetExpandableFieldChrome : _farOffsetExpandableFieldChrome;
            else
                return 0;

            if (!double.IsNaN(chrome))
                return chrome;

            RecordPresenter rp = record.AssociatedRecordPresenter;

            if (rp == null || rp.NestedContent == null)
                return 0;

            FrameworkElement nestedContentSite = rp.GetNestedContentSite();

            double nearOffset = 0, farOffset = 0;

            if (nestedContentSite != null)
            {
                RecordListControl nested = rp.NestedContent as RecordListControl;
                ItemsPresenter ip = nested != null ? Utilities.GetDescendantFromType(nested, typeof(ItemsPresenter), true) as ItemsPresenter : null;

                if (null != ip && ip.IsArrangeValid && nestedContentSite.IsArrangeValid)
                {
                    Size size = ip.DesiredSize;
                    Size size2 = nestedContentSite.DesiredSize;
                    // Both corners of the items presenter are mapped into the site's coordinates,
                    // and the site's own render transform is applied when it is not the identity.
                    // Example: in a vertical layout, an ItemsPresenter at X=12 with width 300
                    // inside a 320-wide site gives near 12 and far 320-312=8.
                    Point origin = ip.TranslatePoint(new Point(), nestedContentSite);
                    Point p2 = ip.TranslatePoint(new Point(size.Width, size.Height), nestedContentSite);
                    GeneralTransform trans = nestedContentSite.RenderTransform;

                    if (trans != Transform.Identity && trans != null)
                    {
                        origin = trans.Transform(origin);
                        p2 = trans.Transform(p2);
                    }

                    // A horizontal layout stacks along Y, so the offsets are taken from heights; a
                    // vertical layout uses widths.
                    if (_fieldLayout.IsHorizontal)
                    {
                        nearOffset = origin.Y;
                        farOffset = size2.Height - p2.Y;
                    }
                    else
                    {
                        nearOffset = origin.X;
                        farOffset = size2.Width - p2.X;
                    }

                    //Rounding issues
                    if (GridUtilities.AreClose(0, nearOffset))
                        nearOffset = 0;
                    if (GridUtilities.AreClose(0, farOffset))
                        farOffset = 0;

                    // The result is stored for the record's type. Any type that reaches here and
                    // is not data or group-by is an expandable field record, because other types
                    // returned earlier.
                    if (record is DataRecord)
                    {
                        _nearOffsetDataRecordChrome = nearOffset;
                        _farOffsetDataRecordChrome = farOffset;
                    }
                    else if (record is GroupByRecord)
                    {
                        _nearOffsetGroupByChrome = nearOffset;
                        _farOffsetGroupByChrome = farOffset;
                    }
                    else
                    {
                        _nearOffsetExpandableFieldChrome = nearOffset;
                        _farOffsetExpandableFieldChrome = farOffset;
                    }

                    // New chrome values change record indentation, so the layout's indent version
                    // is bumped for code that compares it.
                    _fieldLayout.BumpRecordIndentVersion();
                }
            }

            return near ? nearOffset : farOffset;
        }

        #endregion //GetNestedContentChrome

        #region GetPlaceHolder

        /// <summary>
        /// Only checks that a template exists, not whether its version is current. For labels it
        /// searches the label panel by field; otherwise, or when that search finds nothing, it uses
        /// the cell placeholder at the field's template index. A field with index -1 that is
        /// missing from the label panel yields null.
        /// </summary>
        internal CellPlaceholder GetPlaceHolder(Field f, bool label, bool requireMatchingField)
        {
            if (_lastCellArea == null)
                this.InitializeCachedCellArea();

            CellPlaceholder placeholder = null;

            if (label && _lastLabelPanel != null)
            {
                placeholder = GetPlacedholder(_lastLabelPanel, f);
            }

            if (placeholder == null && f.TemplateCellIndex >= 0)
            {
                placeholder = _cellPlaceHolders[f.TemplateCellIndex];
            }

            // The placeholder's child element may have been generated for a different field. When 
            // a matching field is required, have the placeholder create its own control. We don't 
            // always require it because we don't want to disrupt previously parented content.
            // 
            if (placeholder != null && placeholder.ChildCellElement != null)
            {
                if (requireMatchingField && f != GridUtilities.GetFieldFromControl(placeholder.ChildCellElement))
                    placeholder.EnsureHasOwnControl();
            }

            return placeholder;
        }

        /// <summary>
        /// Linear scan of the panel's visual children; returns the first placeholder bound to the
        /// field.
        /// </summary>
        private static CellPlaceholder GetPlacedholder(Panel parent, Field field)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                CellPlaceholder placeholder = VisualTreeHelper.GetChild(parent, i) as CellPlaceholder;

                if (placeholder != null && placeholder.Field == field)
                    return placeholder;
            }

            return null;
        }

        #endregion //GetPlaceHolder

        #region GetVirtPanelOffset

        /// <summary>
        /// Adds the requested edges of the gap between the record content site and its
        /// ContentItemGrid, as measured on the template. Example: near 4 and far 6 with both flags
        /// set give 10, and no flags give 0.
        /// </summary>
        internal double GetVirtPanelOffset(bool near, bool far)
        {
            this.VerifyCache();

            double offset = 0;

            if (near)
                offset += _nearOffsetVirtualizingPanel;

            if (far)
                offset += _farOffsetVirtualizingPanel;

            return offset;
        }

        #endregion //GetVirtPanelOffset
        
        #region GetRecordOffset

        /// <summary>
        /// Returns 0 for a null record. Data records, summary records and any other type use the
        /// template data record's offsets. Group-by and expandable field records use their cached
        /// offsets once measured (not NaN); otherwise they are measured from their own presenter.
        /// </summary>
        internal double GetRecordOffset( Record record, bool near )
        {
            if ( null == record )
                return 0;

            this.VerifyCache();

            double useOffset;

            if ( near )
                useOffset = _nearOffsetDataRecord;
            else
                useOffset = _farOffsetDataRecord;

            // there are only different for groupby/expandable field records
            if ( record is DataRecord || record is SummaryRecord )
                return useOffset;
            else if ( record is GroupByRecord )
            {
                if ( !double.IsNaN( _nearOffsetGroupByRecord ) )
                {
                    if ( near )
                        return _nearOffsetGroupByRecord;
                    else
                        return _farOffsetGroupByRecord;
                }
            }
            else if ( record is ExpandableFieldRecord )
            {
                if ( !double.IsNaN( _nearOffsetExpandableFieldRecord ) )
                {
                    if ( near )
                        return _nearOffsetExpandableFieldRecord;
                    else
                        return _farOffsetExpandableFieldRecord;
                }
            }
            else
                return useOffset;

            // We need to anticipate that the associated presenter may not be arranged. This
            // can occur if the description panel uses an element that can have multiple lines
            // such as a textblock or autowraplabel. In those cases the cached layout info will
            // consider the size determined at the width we want but the initial arrange
            // will arrange them at the equivalent of their desired size.
            //
            // The presenter may also not be initialized yet (e.g. when a FieldLayout is recreated
            // and a record presenter is reparented without a measure/arrange) so we need to
            // check that before attempting to use it to get its layout information.
            //
            RecordPresenter rp = record.AssociatedRecordPresenter;
            // The presenter has to be initialized and arranged for its geometry to be read;
            // otherwise the data record offsets serve as the estimate.
            if (null == rp || rp.IsInitialized == false || rp.IsArrangeValid == false)
                return useOffset;

            // From here on, the result comes only from the measured presenter. A failed or
            // all-zero measurement therefore returns 0 rather than the data record offset.
            useOffset = 0;
            double nearOffset, farOffset;

            // ok, for a groupby/expandablefieldrecord
            if (GetRecordOffset(rp, out nearOffset, out farOffset))
            {
                // Only non-zero results are cached and bump the indent version, so a zero result
                // is measured again on the next call.
                if (nearOffset != 0 || 0 != farOffset)
                {
                    if ( record is GroupByRecord )
                    {
                        _nearOffsetGroupByRecord = nearOffset;
                        _farOffsetGroupByRecord = farOffset;
                    }
                    else
                    {
                        _nearOffsetExpandableFieldRecord = nearOffset;
                        _farOffsetExpandableFieldRecord = farOffset;
                    }

                    _fieldLayout.BumpRecordIndentVersion();

                    useOffset += near ? nearOffset : farOffset;
                }
            }

            return useOffset;
        }

        /// <summary>
        /// Returns false, with both outputs NaN, only when there is no record content site or no
        /// field layout. The far corner uses the larger of the record site and nested site sizes,
        /// so nested content wider or taller than the record widens the span. Example (vertical):
        /// site at X=20, site width 200, nested width 250 and presenter desired width 280 give
        /// max.X=270, near 20 and far 10.
        /// </summary>
        private static bool GetRecordOffset( RecordPresenter rp, out double nearOffset, out double farOffset )
        {
            nearOffset = double.NaN;
            farOffset = double.NaN;

            FrameworkElement recordSite = rp == null ? null : rp.GetRecordContentSite();
            if ( recordSite == null )
                return false;

            FieldLayout parentFL = rp.FieldLayout;

            if (parentFL == null)
                return false;

            Size recordSiteSize = recordSite.DesiredSize;

            FrameworkElement nestedContentSite = rp.GetNestedContentSite();

            // We should be including the nested content desired size in our calculations.
            //
            Size nestedSiteSize;
            if (nestedContentSite != null)
                nestedSiteSize = nestedContentSite.DesiredSize;
            else
                nestedSiteSize = Size.Empty;

            // The VisualTreeHelper.GetOffset is relative to the parent not the presenter.
            // We need to determine the offset relative to the presenter. We should use
            // the TranslatePoint method.
            //
            Point originPt = recordSite.TranslatePoint(new Point(), rp);
            Point max = recordSite.TranslatePoint(new Point(Math.Max(recordSiteSize.Width, nestedSiteSize.Width), Math.Max(recordSiteSize.Height, nestedSiteSize.Height)), rp);

            if (parentFL.IsHorizontal)
            {
                // In a horizontal layout the near offset also includes the record site's own
                // height, and the presenter's top and bottom margins are added when either offset
                // is non-zero.
                nearOffset = originPt.Y + recordSiteSize.Height;

                farOffset = rp.DesiredSize.Height - max.Y;
                if (GridUtilities.AreClose(farOffset, 0))
                    farOffset = 0;

                if (nearOffset != 0 || 0 != farOffset)
                {
                    Thickness margin = rp.Margin;
                    nearOffset += margin.Top + margin.Bottom;
                }
            }
            else
            {
                nearOffset = originPt.X;
                farOffset = rp.DesiredSize.Width - max.X;
                if (GridUtilities.AreClose(farOffset, 0))
                    farOffset = 0;
            }

            return true;
        }

        #endregion //GetRecordOffset

        #region GetReportLayoutInfoForRecord

        /// <summary>
        /// Returns null, and drops both caches, unless all of these hold: a report control, a
        /// report view, a section and a current panel are present, the layout is not autofit, and
        /// pagination neither scales nor continues cells across pages. Infos are keyed by effective
        /// offset. Both caches are cleared whenever the panel extent, the orientation or the cell
        /// page span strategy differs from the last call.
        /// </summary>
        internal ReportLayoutInfo GetReportLayoutInfoForRecord(Record record, double? recordOffset)
        {
            DataPresenterReportControl dp = _fieldLayout.DataPresenter as DataPresenterReportControl;
            ReportViewBase rv = null;
            ReportSection section = null;
            double extent;
            double indentation;
            double effectiveOffset;

            if (dp != null)
            {
                rv = dp.CurrentViewInternal as ReportViewBase;
                section = dp.Section;
            }

            if (dp == null || rv == null || section == null || dp.CurrentPanel == null || _fieldLayout.IsAutoFit || section.Report.ReportSettings.HorizontalPaginationMode == HorizontalPaginationMode.Scale || rv.CellPageSpanStrategy == CellPageSpanStrategy.Continue)
            {
                _reportLayoutInfos = null;
                _reportLayoutNestingDepthOffsetCache = null;
                return null;
            }

            CellPageSpanStrategy cellPageSpanStrategy = rv.CellPageSpanStrategy;

            bool isHorizontal = _fieldLayout.IsHorizontal;

            if (isHorizontal)
                extent = dp.CurrentPanel.ActualHeight;
            else
                extent = dp.CurrentPanel.ActualWidth;

            if (extent != _lastPanelExtent || isHorizontal != _lastIsHorizontal || cellPageSpanStrategy != _lastCellPageSpanStrategy)
            {
                _lastPanelExtent = extent;
                _lastIsHorizontal = isHorizontal;
                _lastCellPageSpanStrategy = cellPageSpanStrategy;

                _reportLayoutInfos = null;
                _reportLayoutNestingDepthOffsetCache = null;
            }

            int nestingDepth = record != null ? record.NestingDepth : 0;

            // The offset is chosen in this order: an explicit offset wins, and at depth 0 it also
            // becomes the thread-wide base; next comes the offset already recorded for this depth;
            // last comes depth times indentation plus the base. Example: depth 2, indentation 10
            // and base 20 give 40. Depth 0 without an offset always yields the base.
            if (recordOffset != null)
            {
                effectiveOffset = recordOffset.Value;

                if (nestingDepth == 0)
                    s_lastZeroIndentOffset = effectiveOffset;
            }
            else if (nestingDepth > 0 && _reportLayoutNestingDepthOffsetCache != null && _reportLayoutNestingDepthOffsetCache.ContainsKey(nestingDepth))
            {
                effectiveOffset = _reportLayoutNestingDepthOffsetCache[nestingDepth];
            }
            else
            {
                // Only TabularReportView supplies a level indentation; every other report view
                // uses a fixed 10.
                if (rv is TabularReportView)
                    indentation = ((TabularReportView)rv).LevelIndentation;
                else
                    indentation = 10;

                effectiveOffset = (nestingDepth * indentation) + s_lastZeroIndentOffset;
            }

            ReportLayoutInfo reportLayoutInfo = null;

            // The lookup uses exact double equality, so offsets that differ slightly produce
            // separate infos.
            if (_reportLayoutInfos == null)
                _reportLayoutInfos = new Dictionary<double, ReportLayoutInfo>();
            else
                _reportLayoutInfos.TryGetValue(effectiveOffset, out reportLayoutInfo);

            if (reportLayoutInfo == null)
            {
                reportLayoutInfo = new ReportLayoutInfo(effectiveOffset, extent, _fieldLayout);
                _reportLayoutInfos[effectiveOffset] = reportLayoutInfo;
            }

            if (_reportLayoutNestingDepthOffsetCache == null)
                _reportLayoutNestingDepthOffsetCache = new Dictionary<int, double>();

            // Every call records the offset for its depth, so a later call for that depth without
            // an explicit offset reuses it.
            _reportLayoutNestingDepthOffsetCache[nestingDepth] = effectiveOffset;
        
            return reportLayoutInfo;
        }

        #endregion //GetReportLayoutInfoForRecord	
        
        #region IsTemplateRecordPresenter

        /// <summary>
        /// Identifies the hidden template data record presenter by reference; null never matches.
        /// </summary>
        internal bool IsTemplateRecordPresenter(DataRecordPresenter rp)
        {
            return null != rp && rp == _lastRecordPresenter;
        }

        #endregion //IsTemplateRecordPresenter	
    
        #region OnFieldLayoutRemoved

		/// <summary>
		/// Called when the FieldLayout is removed (or when the grid is discarded)
		/// </summary>
        internal void OnFieldLayoutRemoved()
        {
            // Only detaches the two template presenters from the data presenter's logical tree.
            // The references and the cached data are kept.
            DataPresenterBase dp = _fieldLayout.DataPresenter;

            if (dp != null)
            {
                if (_lastRecordPresenter != null)
                    dp.InternalRemoveLogicalChild(_lastRecordPresenter);

                if (_lastGroupByPresenter != null)
                    dp.InternalRemoveLogicalChild(_lastGroupByPresenter);
            }
        }

        #endregion //OnFieldLayoutRemoved

		#region OnTemplateRecordTemplateChanged

		/// <summary>
		/// Ignored while the cache is being built, since building applies templates itself. Only a
		/// template change on the cached group-by presenter releases the cache and bumps the layout
		/// item version; any other element, including the template data record presenter, is
		/// ignored.
		/// </summary>
		internal void OnTemplateRecordTemplateChanged( FrameworkElement fe )
		{
			if ( this.IsInitializingCache )
				return;

			bool requiresCacheRelease = false;
			if ( fe == _lastGroupByPresenter )
			{
				requiresCacheRelease = true;
			}

			if ( requiresCacheRelease )
			{
                this.ReleaseCache();
				_fieldLayout.BumpLayoutItemVersion( );
			}
		}
		#endregion //OnTemplateRecordTemplateChanged	
    
        #region ReleaseCache

        /// <summary>
        /// Does nothing, and does not bump the version, when no template data record presenter
        /// exists. Otherwise it bumps the version, detaches both template presenters, drops every
        /// derived list and element map, and resets the lazily measured group-by, expandable-field
        /// and chrome offsets to NaN. Every field's TemplateCellIndex is set to -1. The data record
        /// and panel offsets, the autofit caches and the report caches are left as they are.
        /// </summary>
        internal void ReleaseCache()
        {
            if ( null != _lastRecordPresenter )
            {
                _cacheVersion++;

                DataPresenterBase dp = _fieldLayout.DataPresenter;

                if (dp != null)
                {
                    dp.InternalRemoveLogicalChild(_lastRecordPresenter);
                    dp.InternalRemoveLogicalChild(_lastGroupByPresenter);
                }

                _lastRecordPresenter = null;
                _lastCellArea = null;
                _cellPlaceHolders = null;
                _lastGroupByPresenter = null;
                _cellElements = null;
                _labelElements = null;
                _virtualizedCellFields = null;
                _unVirtualizedCellFields = null;
                _virtualizedFilterCellFields = null;
                _unVirtualizedFilterCellFields = null;
                _filterCellFieldMap = null;
                _rowLayoutItems = null;
                _colLayoutItems = null;
                _gridDefinitionSizes = null;
                _templateGridSize = NaNSize;
                _virtualizedLabelFields = null;
                _unVirtualizedLabelFields = null;
                _allFields = null;
                _cellPresenterMargins = null;

                _lastCellPanel = null;
                _lastLabelPanel = null;

                _nearOffsetGroupByRecord = double.NaN;
                _nearOffsetExpandableFieldRecord = double.NaN;
                _farOffsetGroupByRecord = double.NaN;
                _farOffsetExpandableFieldRecord = double.NaN;

                _nearOffsetGroupByChrome = double.NaN;
                _nearOffsetExpandableFieldChrome = double.NaN;
                _nearOffsetDataRecordChrome = double.NaN;
                _farOffsetDataRecordChrome = double.NaN;
                _farOffsetGroupByChrome = double.NaN;
                _farOffsetExpandableFieldChrome = double.NaN;

                FieldCollection fields = _fieldLayout.Fields;

                for (int i = 0, count = fields.Count; i < count; i++)
                    fields[i].TemplateCellIndex = -1;
            }
        }
        #endregion //ReleaseCache	
    
        #region SetCachedAutoFitSize

        /// <summary>
        /// Stores by NestingDepth and replaces any earlier value for that depth.
        /// </summary>
        internal void SetCachedAutoFitHeight( Record rcd, double height )
        {
            if ( null == _autoFitCellAreaHeightCache )
                _autoFitCellAreaHeightCache = new Dictionary<int, double>();

            _autoFitCellAreaHeightCache[ rcd.NestingDepth ] = height;
        }

        /// <summary>
        /// Same per-depth storage as heights.
        /// </summary>
        internal void SetCachedAutoFitWidth( Record rcd, double width )
        {
            if ( null == _autoFitCellAreaWidthCache )
                _autoFitCellAreaWidthCache = new Dictionary<int, double>();

            _autoFitCellAreaWidthCache[ rcd.NestingDepth ] = width;
        }

        #endregion //SetCachedAutoFitSize

        #region Verify

        /// <summary>
        /// Gives other classes a way to force the lazy build and verification without reading a
        /// property.
        /// </summary>
        internal void Verify()
        {
            this.VerifyCache();
        }

        #endregion //Verify

        #region GetCellPanel

        /// <summary>
        /// Verifies first, then returns the template's content panel, which is null when the
        /// template has none.
        /// </summary>
        internal Panel GetCellPanel()
        {
            this.VerifyCache();

            return _lastCellPanel;
        }
        #endregion //GetCellPanel

        #region InitializeCachedCellArea

        /// <summary>
        /// Builds the hidden template record: a presenter is created for the layout's template
        /// record and its templates are applied. Placeholders fill the label and cell panels, and
        /// the whole record is measured and arranged at infinite size. Cell info and the record
        /// offsets are then read, and the group-by template follows. It runs only when no cell area
        /// is cached. Without a data presenter or a style generator nothing is built, _lastCellArea
        /// stays null, and each later VerifyCache tries again.
        /// </summary>
        private void InitializeCachedCellArea()
        {
            if (_lastCellArea == null)
            {
				// Mark the cache version as verified to prevent invoking this again before we 
				// get the first BeginInvoke callback.
				//
				_verifiedCacheVersion = _cacheVersion;

				// The previous flag is saved so a nested call restores it instead of clearing it
				// for an outer build.
				bool wasInCache = _isInitializingCache;

                try
                {
					_isInitializingCache = true;

                    DataPresenterBase dp = _fieldLayout.DataPresenter;

                    if (dp != null)
                    {
						// The cached datarecord should use the associated fieldlayout's
						// datarecordpresenter style otherwise a field could be included
						// in the template if multiple fieldlayouts are using the same 
						// fields.
						//
						FieldLayoutTemplateGenerator template = _fieldLayout.StyleGenerator;
						// A template record is built only when the layout's style generator
						// exists.
						if (template != null)
						{
							DataRecordPresenter rp = new DataRecordPresenter();
							_lastRecordPresenter = rp;

							// We need to prevent commands from leaking out during key processing (both special case and regular).
							CanExecuteRoutedEventHandler canExecuteHandler =
								new CanExecuteRoutedEventHandler(delegate(object sender, CanExecuteRoutedEventArgs e)
							{
								// Prevent the the user from interacting with this.
								e.CanExecute = false;
								// Marking the event handled stops the CanExecute query from
								// routing further up the tree.
								e.Handled = true;
							});

							// Keep commands from escaping during the initialization since that could
							// cause re-entrant calls back to this method.
							//
							CommandManager.AddCanExecuteHandler(rp, canExecuteHandler);

                            // Mark that this is the template record presenter.
                            //
                            rp.Tag = RecordPresenter.TemplateRecordPresenterId;
							// The presenter gets the template record as data and joins the data
							// presenter's logical tree before it is prepared as a container, so
							// lookups that walk the logical tree reach the data presenter.
							DataRecord newTemplate = _fieldLayout.TemplateDataRecord;
							rp.DataContext = newTemplate;
                            dp.InternalAddLogicalChild(rp);
							rp.PrepareContainerForItem(newTemplate);
							rp.InitializeHeaderContent(true);

                            // The HeaderLabelArea, DataRecordCellArea, ExpansionIndicator and
                            // named panels below exist only after the templates are applied, so
                            // this has to run before any of those searches.
                            VirtualizingDataRecordCellPanel.ApplyTemplateRecursively(rp);

                            // We need to determine the maximum expansion indicator size from the generated templates instead
                            // of from a fixed resource key that cannot reflect changes to the template after it has been generated.
                            //
                            ExpansionIndicator expandIndicator = GridUtilities.GetExpansionIndicator(this._lastRecordPresenter);
                            // The indicator is forced visible and measured at infinite size so a
                            // hidden one still reports its full size. An empty size leaves the
                            // layout's ExpansionIndicatorSize unchanged.
                            if ( null != expandIndicator )
                            {
                                Size expSize;

                                // Have to force it to be visible.
                                //
                                expandIndicator.Visibility = Visibility.Visible;

                                expandIndicator.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                expandIndicator.Arrange(new Rect(expandIndicator.DesiredSize));
                                expSize = expandIndicator.DesiredSize;

                                if (false == expSize.IsEmpty)
                                    this._fieldLayout.ExpansionIndicatorSize = expSize;
                            }

                            // The label placeholders go into the panel named HeaderItemGrid inside
                            // the header area, and the cell placeholders into ContentItemGrid
                            // inside the cell area. When a name is missing or not a Panel, the
                            // stored panel is null and InitializeCellPanel returns without adding
                            // anything.
                            HeaderLabelArea area = Utilities.GetDescendantFromType<HeaderLabelArea>( rp, true );
                            if (null != area)
                            {
                                _lastLabelPanel = Utilities.GetDescendantFromName(area, "HeaderItemGrid") as Panel;
                                this.InitializeCellPanel(_lastLabelPanel, true);
                            }

                            _lastCellArea = Utilities.GetDescendantFromType<DataRecordCellArea>( rp, true );

                            if (_lastCellArea != null)
                            {
                                _lastCellPanel = Utilities.GetDescendantFromName(_lastCellArea, "ContentItemGrid") as Panel;
                                this.InitializeCellPanel(_lastCellPanel, false);
                            }

                            // The record is measured and arranged only after the placeholders are
                            // in place, so the placeholders generate their content and RenderSize
                            // and TranslatePoint have values. InitializeCellInfo and the offset
                            // code below both rely on this.
                            _lastRecordPresenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            _lastRecordPresenter.Arrange(new Rect(rp.DesiredSize));

                            // Without a content panel, the field lists stay null.
                            if (_lastCellPanel != null)
                                this.InitializeCellInfo();

                            // Determine the offset of the near/far edges of the panel. This can be different
                            // due to the animation(s) associated with the record (or nested content)
                            //
                            FrameworkElement fe = rp.GetRecordContentSite();
                            // The near offset is where the content site starts inside the
                            // presenter, and the far offset is what remains beyond the larger of
                            // the content site and the header area. Example (vertical): site
                            // origin X=30, union width 400 and presenter width 440 give near 30
                            // and far 10. If the site is missing, the previous offsets are kept.
                            if (fe != null)
                            {
                                bool isHorizontal = _fieldLayout.IsHorizontal;

                                FrameworkElement headerArea = area;

                                Size size = fe.RenderSize;
                                Size headerSize = headerArea != null ? headerArea.RenderSize : new Size();
                                Point originPt = fe.TranslatePoint(new Point(), rp);
                                Point max = fe.TranslatePoint(new Point(System.Math.Max(size.Width, headerSize.Width), System.Math.Max(size.Height, headerSize.Height)), rp);

                                // The second pair of offsets is the gap between the content site
                                // and its ContentItemGrid; GetVirtPanelOffset returns these.
                                FrameworkElement cp = Utilities.GetDescendantFromName(fe, "ContentItemGrid");
                                if (cp != null)
                                {
                                    Size cpSize = cp.RenderSize;
                                    Size feSize = fe.RenderSize;

                                    Point origin = cp.TranslatePoint(new Point(), fe);
                                    Point p2 = cp.TranslatePoint(new Point(cpSize.Width, cpSize.Height), fe);

                                    _nearOffsetVirtualizingPanel = isHorizontal ? origin.Y : origin.X;

                                    if (isHorizontal)
                                    {
                                        _nearOffsetVirtualizingPanel = origin.Y;
                                        _farOffsetVirtualizingPanel = feSize.Height - p2.Y;
                                    }
                                    else
                                    {
                                        _nearOffsetVirtualizingPanel = origin.X;
                                        _farOffsetVirtualizingPanel = feSize.Width - p2.X;
                                    }
                                }

                                if (isHorizontal)
                                {
                                    _nearOffsetDataRecord = originPt.Y;
                                    _farOffsetDataRecord = _lastRecordPresenter.RenderSize.Height - max.Y;
                                }
                                else
                                {
                                    _nearOffsetDataRecord = originPt.X;
                                    _farOffsetDataRecord = _lastRecordPresenter.RenderSize.Width - max.X;
                                }
                            }

							// The group-by template is built after the data record template.
							this.InitializeGroupByRecordCache();

							// Once setup is complete the handler is removed, so CanExecute queries
							// on the template presenter route normally again.
							CommandManager.RemoveCanExecuteHandler(rp, canExecuteHandler);
                        }
                    }
                }
                finally
                {
                    // Runs whether or not the build throws: the outer flag is restored and the
                    // layout item version is bumped, even when nothing was built.
                    _isInitializingCache = wasInCache;

                    _fieldLayout.BumpLayoutItemVersion();
                }
            }
        }
        #endregion //InitializeCachedCellArea

        #region InitializeCellInfo

        /// <summary>
        /// Rebuilds every field list, the filter map and the margins from the placeholders
        /// currently in the template cell panel; it is called after the first build and on every
        /// reinitialization.
        /// </summary>
        private void InitializeCellInfo()
        {
            // Re-entering VerifyCache here is harmless: the caller has already set
            // _verifiedCacheVersion and a cell area, so VerifyCache returns without rebuilding.
            Panel cellPanel = this.GetCellPanel();

            List<CellPlaceholder> placeholders = new List<CellPlaceholder>();
            _virtualizedCellFields = new List<Field>();
            _unVirtualizedCellFields = new List<Field>();
            _virtualizedFilterCellFields = new List<Field>();
            _unVirtualizedFilterCellFields = new List<Field>();
            _filterCellFieldMap = new Dictionary<FilterCellElementKey, Field>();
            _virtualizedLabelFields = new List<Field>();
            _unVirtualizedLabelFields = new List<Field>();
            _allFields = new List<Field>();
            _cellPresenterMargins = new Dictionary<CellElementKey, Thickness>();

			// Without a data presenter the mode counts as not preloading.
			bool isPreLoad = _fieldLayout.DataPresenter != null ? _fieldLayout.DataPresenter.CellContainerGenerationMode == CellContainerGenerationMode.PreLoad : false;

            // If we are not using cell presenters then we cannot virtualize.
            bool useCellPresenters = _fieldLayout.UseCellPresenters;


            // Gather all the children of interest in the order they were created.
            //
            for (int i = 0, count = cellPanel.Children.Count; i < count; i++)
            {
                CellPlaceholder placeholder = cellPanel.Children[i] as CellPlaceholder;

                if (placeholder != null)
                    placeholders.Add(placeholder);
            }

            // This should use the index of the field (and not the position in the tree).
            //
            Comparison<CellPlaceholder> comparer = delegate(CellPlaceholder c1, CellPlaceholder c2)
            {
                Field f1 = c1.Field;
                Field f2 = c2.Field;
                int i1 = f1 != null ? f1.Index : -1;
                int i2 = f2 != null ? f2.Index : -1;

                // should never be -1's but...
                return i1.CompareTo(i2);
            };

            // Placeholders are sorted by Field.Index, so a field's TemplateCellIndex is its
            // position in that order. Example: placeholders for fields with Index 5, 2 and 7 get
            // template indexes 1, 0 and 2.
            placeholders.Sort(CoreUtilities.CreateComparer(comparer));

            int templateCellIndex = 0;

            for (int i = 0, count = placeholders.Count; i < count; i++)
            {
                CellPlaceholder placeholder = placeholders[i];

                if (placeholder != null)
                {
                    Field field = placeholder.Field;
                    
                    // Remember the index of the field in the sorted list of fields.
                    //
                    field.TemplateCellIndex = templateCellIndex;
                    templateCellIndex++;

					// Always prebuild (both cell and label) if in preload mode.
					bool virtualize = false == isPreLoad && field.AllowCellVirtualizationResolved && (useCellPresenters == false || field.AllowLabelVirtualizationResolved);
					field.IsCellVirtualized = virtualize;

                    if (virtualize)
                    {
                        _virtualizedCellFields.Add(field);
                    }
                    else
                    {
                        // Every non-virtualized cell field starts with a non-virtualized filter
                        // cell; fields without a filter editor are pruned from that list further
                        // below.
                        _unVirtualizedFilterCellFields.Add(field);
                        field.IsFilterCellVirtualized = false;

                        _unVirtualizedCellFields.Add(field);
                    }

                    // We can virtualize more in cardview mode using cell presenters.
                    bool virtualizeLabel = useCellPresenters ? virtualize : (false == isPreLoad && field.AllowLabelVirtualizationResolved);
                    field.IsLabelVirtualized = virtualizeLabel;

                    if (virtualizeLabel)
                    {
                        _virtualizedLabelFields.Add(field);
                    }
                    else
                    {
                        _unVirtualizedLabelFields.Add(field);
                    }
                }
            }

            bool isHorizontal = _fieldLayout.IsHorizontal;

            // Among virtualized cells, the first field in index order for each filter cell element
            // key keeps a real filter cell, and later fields with the same key are virtualized
            // behind it. Example: fields A (Index 1) and B (Index 3) with one key give A a
            // non-virtualized filter cell and B a virtualized one, and GetFilterFieldToMeasure(B)
            // returns A.
            foreach (Field field in _virtualizedCellFields)
            {
                if (field.FilterOperandUITypeResolved == FilterOperandUIType.None)
                {
                    // If this should not show any filter editor (e.g. no filter
                    // operand ui type) then we should stop it from virtualizing.
                    //
                    field.IsFilterCellVirtualized = false;
                    continue;
                }

                Field existingField;
                _filterCellFieldMap.TryGetValue(field.FilterCellElementKey, out existingField);

                if (existingField == null)
                {
                    _filterCellFieldMap[field.FilterCellElementKey] = field;
                    
                    // The first field for a given filter cell element is not virtualized.
                    //
                    field.IsFilterCellVirtualized = false;
                    _unVirtualizedFilterCellFields.Add(field);
                }
                else
                {
                    field.IsFilterCellVirtualized = true;
                    _virtualizedFilterCellFields.Add(field);
                }
            }

            // Fields that don't show a filter editor don't need a non-virtualized filter cell.
            if (_unVirtualizedFilterCellFields.Count > 0)
            {
                // The list is walked backwards so RemoveAt never shifts an entry that has not been
                // visited yet.
                for (int i = _unVirtualizedFilterCellFields.Count - 1; i >= 0; i--)
                {
                    Field field = _unVirtualizedFilterCellFields[i];

                    if (field.FilterOperandUITypeResolved == FilterOperandUIType.None)
                    {
                        _unVirtualizedFilterCellFields.RemoveAt(i);
                    }
                }
            }
			

            // AllFields is the union of both cell lists. The virtualized and non-virtualized lists
            // are disjoint, so there are no duplicates.
            _allFields.AddRange(_unVirtualizedCellFields);
            _allFields.AddRange(_virtualizedCellFields);

            Comparison<Field> fieldComparer = delegate(Field f1, Field f2) { return f1.Index.CompareTo(f2.Index); };

            IComparer<Field> fieldSorter = CoreUtilities.CreateComparer(fieldComparer);

            // Every list is re-sorted by Field.Index, because the filter lists gained entries from
            // two passes and AllFields was joined from two lists.
            _allFields.Sort(fieldSorter);
            _virtualizedCellFields.Sort(fieldSorter);
            _virtualizedFilterCellFields.Sort(fieldSorter);
            _virtualizedLabelFields.Sort(fieldSorter);
            _unVirtualizedCellFields.Sort(fieldSorter);
            _unVirtualizedFilterCellFields.Sort(fieldSorter);
            _unVirtualizedLabelFields.Sort(fieldSorter);

            // The list is published only after every TemplateCellIndex has been assigned.
            _cellPlaceHolders = placeholders;

			// At this point we have the datarecord measured and the cells
			// arranged so we can get the offset of the cells as well as
			// their sizes.
			//
			int placeHolderCount = _cellPlaceHolders.Count;
			for (int i = 0; i < placeHolderCount; i++)
			{
				CellPlaceholder ph = _cellPlaceHolders[i];
				if ( ph != null )
				{
					Field field = ph.Field;

					// With cell presenters, a margin is measured once per CellElementKey, from the
					// first placeholder that has one. It is the distance from each presenter edge
					// to its layout element. Example: an element at (4,2) sized 100x20 in a 110x26
					// presenter gives Thickness(4,2,6,4).
					if ( useCellPresenters && _cellPresenterMargins.ContainsKey( field.CellElementKey ) == false)
					{
						// When the placeholders have rowspans and colspans the element can get
						// arranged to include the width/height of other columns and rows.
						//
						if ( VisualTreeHelper.GetChildrenCount( ph ) > 0 )
						{
							CellPresenter presenter = VisualTreeHelper.GetChild( ph, 0 ) as CellPresenter;

							if ( null != presenter )
							{
								presenter.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
								presenter.Arrange( new Rect( presenter.DesiredSize ) );

								CellPresenterLayoutElementBase cpleBase = Utilities.GetDescendantFromType( presenter, typeof( CellPresenterLayoutElementBase ), true ) as CellPresenterLayoutElementBase;

								if ( null != cpleBase )
								{
									Size size = cpleBase.RenderSize;
									Point origin = cpleBase.TranslatePoint( new Point(), presenter );
									Point max = cpleBase.TranslatePoint( new Point( size.Width, size.Height ), presenter );
									Thickness margin = new Thickness( origin.X, origin.Y, presenter.ActualWidth - max.X, presenter.ActualHeight - max.Y );
									_cellPresenterMargins[field.CellElementKey] = margin;

									// InvalidateMeasure is not enough to get the AreaCellPanePlate to remeasure. It
									// relies on the LayoutElementManager.ArrangeItemElement to be invoked to call
									// the ApplyElementWidth/Height.
									//
									presenter.InvalidateLayoutElement();

									presenter.InvalidateMeasure();
								}
							}
						}
					}
				}
			}
        }

        #endregion //InitializeCellInfo

        #region InitializeCellPanel

        /// <summary>
        /// Adds one placeholder per field in the layout, in the order of the Fields collection;
        /// fields outside the layout are skipped.
        /// </summary>
        private void InitializeCellPanel(Panel placeholderPanel, bool isLabelPanel)
        {
            if (placeholderPanel == null)
                return;

            foreach (Field field in _fieldLayout.Fields)
            {
                // Do not add a placeholder for fields that are no longer in the layout.
                //
                if (field.IsInLayout)
                    this.AddPlaceholder(placeholderPanel, field, isLabelPanel);
            }
        }
        #endregion //InitializeCellPanel

        #region InitializeGridDefinitionItems

        /// <summary>
        /// Creates the collections first, so a missing style generator leaves them empty rather
        /// than null.
        /// </summary>
        private void InitializeGridDefinitionItems()
        {
            _colLayoutItems = new List<GridDefinitionLayoutItem>();
            _rowLayoutItems = new List<GridDefinitionLayoutItem>();
            _gridDefinitionSizes = new Dictionary<Field, Size>();

            FieldLayoutTemplateGenerator fl = _fieldLayout.StyleGenerator;

            // If we don't yet have the style generator we should not cache the content as if
            // nothing was generated.
            // 
            if (fl == null)
                return;

            // Templates are generated unless generation is already in progress.
            if (!fl.IsGeneratingTemplates)
                fl.GenerateTemplates();

            ColumnDefinition colDefinition = fl.DefaultColumnDefinition;
            RowDefinition rowDefinition = fl.DefaultRowDefinition;
            Grid grid = fl.TemplateGrid;
            bool useCellPresenters = _fieldLayout.UseCellPresenters;

            if (grid != null)
            {
                _templateGridSize = new Size(grid.Width, grid.Height);
            }

			List<ColumnDefinition> colDefinitions = new List<ColumnDefinition>();
            // The list has one entry per generated column: the template grid's own definition when
            // it has one at that index, else the generator's default. Example: 4 generated columns
            // and a grid with 2 definitions give columns 2 and 3 the default. The row list below
            // follows the same rule.
            for ( int columnIndex = 0, count = _fieldLayout.TotalColumnsGenerated; columnIndex < count; columnIndex++ )
            {
                ColumnDefinition colDefinition2 = grid == null || columnIndex >= grid.ColumnDefinitions.Count 
                    ? colDefinition 
                    : grid.ColumnDefinitions[columnIndex];
                
                colDefinitions.Add(colDefinition2);
            }

            List<RowDefinition> rowDefinitions = new List<RowDefinition>();
            for ( int rowIndex = 0, count = _fieldLayout.TotalRowsGenerated; rowIndex < count; rowIndex++ )
            {
                RowDefinition rowDefinition2 = grid == null || rowIndex >= grid.RowDefinitions.Count 
                    ? rowDefinition 
                    : grid.RowDefinitions[rowIndex];

                rowDefinitions.Add(rowDefinition2);
            }

            // When autofit applies to a dimension, its layout items are built only if some
            // definition is not a 1* star; if all are 1*, the list stays empty. Without autofit
            // they are always built. Example: columns 1*, 1*, 2* set colsUseStars because of the
            // 2*.
            bool trackCol = _fieldLayout.IsAutoFitWidth;
            bool trackRow = _fieldLayout.IsAutoFitHeight;

			bool colsUseStars = false;
			bool rowsUseStars = false;

			if (trackCol)
			{
				for (int i = 0, count = colDefinitions.Count; i < count; i++)
				{
					if (colDefinitions[i].Width.IsStar && GridUtilities.AreClose(1, colDefinitions[i].Width.Value))
						continue;

					colsUseStars = true;
					break;
				}
			}
			else
				colsUseStars = true;

			if (trackRow)
			{
				for (int i = 0, count = rowDefinitions.Count; i < count; i++)
				{
					if (rowDefinitions[i].Height.IsStar && GridUtilities.AreClose(1, rowDefinitions[i].Height.Value))
						continue;

					rowsUseStars = true;
					break;
				}
			}
			else
				rowsUseStars = true;

			if (colsUseStars)
			{
				for (int colDefIndex = 0, count = colDefinitions.Count; colDefIndex < count; colDefIndex++)
				{
					ColumnDefinition colDef = colDefinitions[colDefIndex];

                    // Only add the column if it is used.
                    //
                    if (GridDefinitionLayoutItem.IsItemNeeded(colDef))
					    _colLayoutItems.Add(new GridDefinitionLayoutItem(colDef, colDefIndex, useCellPresenters));
				}
			}

			if (rowsUseStars)
			{
				for (int rowDefIndex = 0, count = rowDefinitions.Count; rowDefIndex < count; rowDefIndex++)
				{
					RowDefinition rowDef = rowDefinitions[rowDefIndex];

                    // Only add the row if it is used.
                    //
                    if (GridDefinitionLayoutItem.IsItemNeeded(rowDef))
						_rowLayoutItems.Add(new GridDefinitionLayoutItem(rowDef, rowDefIndex, useCellPresenters));
				}
			}

            // Sizes are recorded only for fields in the layout and only from absolute definitions
            // of single-span positions, with NaN for any unknown dimension. Example: column 2 with
            // span 1 and absolute Width 80, plus a row span of 2, stores (80, NaN).
            for (int fi = 0, count = _fieldLayout.Fields.Count; fi < count; fi++)
            {
                Field field = _fieldLayout.Fields[fi];

                if (field.IsInLayout)
                {
                    Field.FieldGridPosition position = field.GridPosition;
                    
                    // Use double.NaN to indicate that the size is not known by default.
                    //
                    Size size = new Size(double.NaN, double.NaN);

	                if (position.ColumnSpan == 1)
	                {
                        ColumnDefinition colDefinition2 = colDefinitions[position.Column];
                        if (colDefinition2.Width.IsAbsolute)
                            size.Width = colDefinition2.Width.Value;
	                }

	                if (position.RowSpan == 1)
	                {
                        RowDefinition rowDefinition2 = rowDefinitions[position.Row];
                        if (rowDefinition2.Height.IsAbsolute)
                            size.Height = rowDefinition2.Height.Value;
	                }

                    // Only store sizes where at least one dimension is known.
                    //
                    if (!double.IsNaN(size.Width) || !double.IsNaN(size.Height))
                        _gridDefinitionSizes.Add(field, size);
                }
            }
        }

        #endregion //InitializeGridDefinitionItems

		#region InitializeGroupByRecordCache

		/// <summary>
		/// Builds a hidden group-by presenter for the layout's template group-by record, with a
		/// bare FrameworkElement as its nested content. The gap between that element and the nested
		/// content site becomes the group-by chrome. The record offsets are read through the static
		/// GetRecordOffset, which leaves them NaN if no content site is found, so
		/// GetRecordOffset(Record, bool) measures them later.
		/// </summary>
		private void InitializeGroupByRecordCache()
		{
			GroupByRecordPresenter prevGbrp = new GroupByRecordPresenter();
			_lastGroupByPresenter = prevGbrp;
            // Mark that this is the template record presenter.
            //
            prevGbrp.Tag = RecordPresenter.TemplateRecordPresenterId;
			_fieldLayout.DataPresenter.InternalAddLogicalChild(prevGbrp);
			prevGbrp.PrepareContainerForItem(_fieldLayout.TemplateGroupByRecord);
			prevGbrp.DataContext = _fieldLayout.TemplateGroupByRecord;

			// Its content is initialized as visible, and the expansion indicator is forced visible
			// below, so both count in the measured size.
			prevGbrp.InitializeGroupByRecordContentVisibility( true );

			// Use a lightweight element as the nested content instead of generating the 
			// nested content container.
			//
			FrameworkElement innerCell = new FrameworkElement();

			prevGbrp.InitializeNestedContent( innerCell );
            VirtualizingDataRecordCellPanel.ApplyTemplateRecursively(prevGbrp);

            ExpansionIndicator expandIndicator = GridUtilities.GetExpansionIndicator(prevGbrp);
            if (null != expandIndicator)
                expandIndicator.Visibility = Visibility.Visible;

			// The presenter is measured and arranged at infinite size so DesiredSize and
			// TranslatePoint are valid for the offset reads.
			prevGbrp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			prevGbrp.Arrange(new Rect(_lastGroupByPresenter.DesiredSize));

            // Determine the offset of the near/far edges of the panel. This can be different
            // due to the animation(s) associated with the record (or nested content)
            //
            bool isHorizontal = _fieldLayout.IsHorizontal;
            FrameworkElement nestedContentSite = prevGbrp.GetNestedContentSite();

            if ( nestedContentSite != null )
            {
                Size outerSize = innerCell.DesiredSize;
                Size nestedSiteSize = nestedContentSite.DesiredSize;
                // Example (vertical): the inner element at X=8 with width 200 inside a 220-wide
                // site gives near chrome 8 and far chrome 12.
                Point origin = innerCell.TranslatePoint( new Point(), nestedContentSite );
                Point max = innerCell.TranslatePoint( new Point( outerSize.Width, outerSize.Height ), nestedContentSite );

                if ( isHorizontal )
                {
                    _nearOffsetGroupByChrome = origin.Y;
                    _farOffsetGroupByChrome = nestedSiteSize.Height - max.Y;
                }
                else
                {
                    _nearOffsetGroupByChrome = origin.X;
                    _farOffsetGroupByChrome = nestedSiteSize.Width - max.X;
                }
            }
            
            GetRecordOffset( _lastGroupByPresenter, out _nearOffsetGroupByRecord, out _farOffsetGroupByRecord );
		}

		#endregion //InitializeGroupByRecordCache

        #region ReinitializeCellInfo

        /// <summary>
        /// Re-syncs both template panels with the current fields and then rebuilds the field lists.
        /// The layout item version is bumped only when this is not nested inside another
        /// initialization, which bumps it itself.
        /// </summary>
        private void ReinitializeCellInfo()
        {
            bool wasInCache = _isInitializingCache;

            try
            {
                _isInitializingCache = true;

                this.VerifyCellPanel(_lastCellPanel, false);
                this.VerifyCellPanel(_lastLabelPanel, true);

                this.InitializeCellInfo();
                
            }
            finally
            {
                _isInitializingCache = wasInCache;

                if (_isInitializingCache == false)
                    _fieldLayout.BumpLayoutItemVersion();
            }
        }
        #endregion //ReinitializeCellInfo	
    
        #region VerifyCache

        /// <summary>
        /// Has three outcomes. With no template it builds one. With a current version it returns at
        /// once. With a stale version it checks the generator templates and either rebuilds the
        /// whole template or re-verifies the panels. Example: after BumpCacheVersion(false),
        /// _cacheVersion 2 against a verified 1 leads to ReinitializeCellInfo.
        /// </summary>
        private void VerifyCache()
        {
            // We will be regenerating the cache
            // 
            if (_lastCellArea == null)
            {
                this.InitializeCachedCellArea();
                return;
            }

            // We should bump the version number and only check the templates when we are not in a measure currently.
            // Otherwise if you look at the height of an item within a control's constructor (since it causes us
            // to create a fake parent) it can create the templates which can lead to an infinite loop.
            //
            if (_cacheVersion != _verifiedCacheVersion)
            {
                // While a placeholder is measuring, the version is left unverified, so the next
                // call outside a measure does the work.
                if (CellPlaceholder.IsInMeasure)
                    return;

                _verifiedCacheVersion = _cacheVersion;

                // We have to check whether the templates are stale before we create the 
                // initial placeholders.
                _fieldLayout.VerifyStyleGeneratorTemplates();

                // If the template check left no cell area, for example through ReleaseCache, the
                // whole template is rebuilt.
                if (_lastCellArea == null)
                {
                    this.InitializeCachedCellArea();
                    return;
                }

                // regardless of whether the initialize cache did anything, we need
                // to verify the cache contents.
                ReinitializeCellInfo();
            }
        }
        #endregion //VerifyCache	
    
        #region VerifyCellPanel

        /// <summary>
        /// Makes a template panel match the current fields. It clears that panel's element map and
        /// then walks the children backwards so RemoveAt is safe. Placeholders whose child belongs
        /// to no field, a removed field or a field outside the layout are removed. A child is
        /// re-registered only when it belongs to the placeholder's own field. A child for another
        /// field stays parented but uncached.
        /// </summary>
        private void VerifyCellPanel(Panel cellPanel, bool isLabel)
        {
            if (cellPanel == null)
                return;

            IDictionary cache;

            if (false == isLabel)
                cache = _cellElements;
            else
                cache = _labelElements;

            if (null != cache)
                cache.Clear();

            Dictionary<Field, CellPlaceholder> placeholders = new Dictionary<Field, CellPlaceholder>();

            for (int i = cellPanel.Children.Count - 1; i >= 0; i--)
            {
                CellPlaceholder placeholder = cellPanel.Children[i] as CellPlaceholder;

                if (placeholder != null)
                {
                    Field placeholderField = placeholder.Field;

                    if (placeholder.ChildCellElement != null)
                    {
                        Field f = GridUtilities.GetFieldFromControl(placeholder.ChildCellElement);

                        // If the field was removed from the layout or otherwise block from
                        // being in the layout, we need to clear the placeholder. Otherwise code
                        // which relies on walking the placeholders for fields that are not 
                        // included in the association can be impaired.
                        //
                        if (f == null || f.Index < 0 || f.IsInLayout == false)
                        {
                            cellPanel.Children.RemoveAt(i);
                            continue;
                        }
                        else if (f == placeholderField)
                        {
                            CacheCellElement(placeholderField, placeholder.ChildCellElement, isLabel);
                        }
                    }

                    // When two placeholders share a field, the backward walk leaves the one
                    // earliest in the panel in the map.
                    placeholders[placeholderField] = placeholder;
                }
            }

            // Adds placeholders for layout fields that lack one, removes placeholders whose field
            // has left the layout, and resets TemplateCellIndex to -1 for every field outside the
            // layout.
            foreach (Field field in _fieldLayout.Fields)
            {
                CellPlaceholder placeholder;

                if (placeholders.TryGetValue(field, out placeholder) == false)
                {
                    // Check to see if the field is in the layout before adding anything.
                    //
                    if (field.IsInLayout == false)
                        field.TemplateCellIndex = -1;
                    else
                        this.AddPlaceholder(cellPanel, field, isLabel);
                }
                else if (field.IsInLayout == false)
                {
                    // We need to remove the placeholder of a field that is no longer in the layout.
                    field.TemplateCellIndex = -1;
                    cellPanel.Children.Remove(placeholder);
                }
            }

            // Measuring at infinite size lets new placeholders generate and register their
            // elements before InitializeCellInfo reads them.
            cellPanel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }
        #endregion //VerifyCellPanel

        #region VerifyTemplateRecordPanel

        /// <summary>
        /// Acts only for a panel under the hidden template data record presenter, and not during
        /// initialization. The cached cell and label panels are accepted. Any other panel flagged
        /// as a template panel there causes a full release and a layout item version bump, so the
        /// next read builds from the presenter's current tree.
        /// </summary>
        internal void VerifyTemplateRecordPanel(Panel panel, RecordPresenter rp)
        {
            if (rp == _lastRecordPresenter)
            {
                if (this.IsInitializingCache)
                    return;

                if (panel == _lastCellPanel || panel == _lastLabelPanel)
                    return;

                this.ReleaseCache();
                _fieldLayout.BumpLayoutItemVersion();
            }
        }
        #endregion //VerifyTemplateRecordPanel	
        
        #endregion //Methods

        #region Private/Internal members

        private FieldLayout _fieldLayout;

		Size _templateGridSize = NaNSize;

		/// <summary>
		/// NaN means not measured yet; GetRecordOffset and GetNestedContentChrome fill these
		/// lazily, and ReleaseCache resets them.
		/// </summary>
		private double _nearOffsetGroupByRecord = double.NaN;
		private double _nearOffsetExpandableFieldRecord = double.NaN;
		private double _farOffsetGroupByRecord = double.NaN;
		private double _farOffsetExpandableFieldRecord = double.NaN;
		private double _nearOffsetGroupByChrome = double.NaN;
		private double _nearOffsetExpandableFieldChrome = double.NaN;
		private double _nearOffsetDataRecordChrome = double.NaN;
		private double _farOffsetDataRecordChrome = double.NaN;
		private double _farOffsetGroupByChrome = double.NaN;
		private double _farOffsetExpandableFieldChrome = double.NaN;

		// the near/far offsets of the record content and the cell panel within the template record
		private double _nearOffsetDataRecord;
		private double _farOffsetDataRecord;
		private double _nearOffsetVirtualizingPanel;
		private double _farOffsetVirtualizingPanel;

		// we need to allow the fieldlayout to ask us whether it should update
		// any cache versions.
		//
        private int _cacheVersion = 1;

        /// <summary>
        /// Starts below any version so the first comparison in VerifyCache sees a mismatch; the
        /// initialization methods set it to the current version.
        /// </summary>
        private int _verifiedCacheVersion = -1;

		// this is the record presenter that we will artifically generate content
		// in the desired layout and then measure the cells we want and get
		// the necessary information.
		private DataRecordPresenter _lastRecordPresenter;

		// this is the cell area to use if we are going to be precalculating the templates
		private DataRecordCellArea _lastCellArea;

		// these are the elements which contain the cellplaceholders where we use them to
		// create the content
		private Panel _lastCellPanel;
		private Panel _lastLabelPanel;

		// once we go through the measure, arrange, etc. on the template elements all of 
		// the visuals which have field values used as cellplaceholders. these are a list
		// of those placeholders.
		private List<CellPlaceholder> _cellPlaceHolders;

		// from the cellplaceholders we get the actual content for each of the cell
		// placeholders so we can look them up by field
		//
		private Dictionary<CellElementKey, Control> _cellElements;
		private Dictionary<LabelElementKey, Control> _labelElements;

		// flagged while we are initializing the cache so that re-entrant requests
		// can be detected.
		//
		private bool _isInitializingCache = false;

		// the fields split by whether their cells and filter cells are virtualized
		private List<Field> _virtualizedCellFields;
		private List<Field> _unVirtualizedCellFields;
		private List<Field> _virtualizedFilterCellFields;
		private List<Field> _unVirtualizedFilterCellFields;

		/// <summary>
		/// Maps each filter cell element key to the first virtualized field with a filter editor
		/// that uses it.
		/// </summary>
		private Dictionary<FilterCellElementKey, Field> _filterCellFieldMap;

		private List<Field> _virtualizedLabelFields;
		private List<Field> _unVirtualizedLabelFields;

		#region Moved from FieldLayoutTemplateGenerator

		// The column/row definitions of the template grid so we can ask the field for 
		// their column/row defs when calculating autofit width.
		//
		private List<GridDefinitionLayoutItem> _rowLayoutItems;
		private List<GridDefinitionLayoutItem> _colLayoutItems;

		private Dictionary<Field, Size> _gridDefinitionSizes;

		#endregion //Moved from FieldLayoutTemplateGenerator

		// All the fields of the template record, sorted by their index.
		//
		List<Field> _allFields;

        #region ReportLayoutInfo Caching

        private List<Control> _cellElementsInReportOrder;

        /// <summary>
        /// Keyed by effective record offset, with exact double equality.
        /// </summary>
        private Dictionary<double, ReportLayoutInfo> _reportLayoutInfos;
        /// <summary>
        /// Maps a nesting depth to the offset last used for it.
        /// </summary>
        private Dictionary<int, double> _reportLayoutNestingDepthOffsetCache;

        /// <summary>
        /// ThreadStatic makes the base zero-depth offset shared by every cache on one thread. The
        /// 20 initializer runs only on the thread that initializes the type; on other threads the
        /// field starts at 0.
        /// </summary>
        [ThreadStatic]
        private static double s_lastZeroIndentOffset = 20d;

        /// <summary>
        /// These three values hold the report conditions of the previous call; any change discards
        /// both report caches.
        /// </summary>
        private double _lastPanelExtent;
        private bool _lastIsHorizontal;

        // There are different kinds of cell page span strategies so we can't just
        // base this on a boolean.
        //
        private CellPageSpanStrategy _lastCellPageSpanStrategy;

        #endregion ReportLayoutInfo Caching

        // The autofit results are cached per nesting depth.
        // 
        private Dictionary<int, double> _autoFitCellAreaHeightCache;
        private Dictionary<int, double> _autoFitCellAreaWidthCache;

        // We need to track the margins for cell elements.
        private Dictionary<CellElementKey, Thickness> _cellPresenterMargins;

        /// <summary>
        /// The hidden group-by template presenter; it is created after the data record template and
        /// detached with it.
        /// </summary>
        private GroupByRecordPresenter _lastGroupByPresenter;

        #endregion //Private/Internal members

        /// <summary>
        /// Orders cell elements of a report by the grid position of their fields.
        /// </summary>
        private class ReportElementComparer : IComparer
        {
            /// <summary>
            /// True orders by columns, false by rows.
            /// </summary>
            bool _isVertical;

            internal ReportElementComparer(bool isVertical)
            {
                _isVertical = isVertical;
            }

            #region IComparer Members

            /// <summary>
            /// Null controls and controls without a field sort first, and the same control or the
            /// same field compares equal. Otherwise elements are ordered by start position along
            /// the chosen axis and then by end position (start plus span). Example (vertical): A at
            /// column 1 with span 2 ends at 3 and B at column 1 with span 1 ends at 2, so B sorts
            /// before A.
            /// </summary>
            public int Compare(object x, object y)
            {
                Control c1 = x as Control;
                Control c2 = y as Control;

                if (c1 == c2)
                    return 0;

                if (null == c2)
                    return 1;

                if (null == c1)
                    return -1;

                Field f1 = GridUtilities.GetFieldFromControl(c1);
                Field f2 = GridUtilities.GetFieldFromControl(c2);

                if (f1 == f2)
                    return 0;

                if (null == f2)
                    return 1;

                if (null == f1)
                    return -1;

                Field.FieldGridPosition g1 = f1.GridPosition;
                Field.FieldGridPosition g2 = f2.GridPosition;
                int o1, c1span, o2, c2span;

                if (_isVertical)
                {
                    o1 = g1.Column;
                    c1span = g1.ColumnSpan;
                    o2 = g2.Column;
                    c2span = g2.ColumnSpan;
                }
                else
                {
                    o1 = g1.Row;
                    c1span = g1.RowSpan;
                    o2 = g2.Row;
                    c2span = g2.RowSpan;
                }

                int max1 = o1 + c1span;
                int max2 = o2 + c2span;

                if (o1 < o2)
                    return -1;

                if (o1 > o2)
                    return 1;

                if (max1 < max2)
                    return -1;

                if (max1 > max2)
                    return 1;

                return 0;
            }

            #endregion

        }
    }
    #endregion //TemplateDataRecordCache class
}
