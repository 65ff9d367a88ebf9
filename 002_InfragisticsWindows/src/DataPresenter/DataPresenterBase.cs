/*
 * Declares the state of an abstract, partial WPF control class that derives from IGControlBase and
 * implements the resize, selection, command, deferred-scroll, view-panel, auto-resize, weak-event
 * and paginator-factory host interfaces. Instance fields hold record and cell activation,
 * selection, scrolling, auto-sizing, clipboard, export and deferred dispatcher work. Static
 * readonly fields hold the routed-event, dependency-property and resource-key identifiers the
 * control exposes. Static readonly fields can only be assigned in a field initializer or the
 * static constructor, so all of these identifiers are fixed once the type is initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Scrolling;
using Infragistics.Collections;
using System.Windows.Markup;
using Infragistics.Windows.Selection;


namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An abstract class that should not be instantiated that defines the common functionality for the <see cref="XamDataGrid"/> and <see cref="XamDataCarousel"/> controls. This class provides a data-bound, hierarchical, grid-like view of provided data. Derived controls provide different views of the data based on existing data sources in your application.
	/// </summary>
	/// <remarks>
	/// <para class="body">This class cannot be instantiated directly. Instantiate a derived class instead - i.e. <see cref="XamDataGrid"/> or <see cref="XamDataCarousel"/>.</para>
	/// <para class="body">Operates on a common set of properties and events that define characteristics and behaviors for the <see cref="XamDataGrid"/> and <see cref="XamDataCarousel"/> controls.</para>
	/// </remarks>
	[DesignTimeVisibleAttribute(false)]
	[ContentProperty("DataItems")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(Grid))]
	[LicenseProviderAttribute(typeof(UltraLicenseProvider))]
	[StyleTypedProperty(Property = "GroupByAreaFieldLabelStyle", StyleTargetType = typeof(GroupByAreaFieldLabel))]
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region Member Variables

		#region Private Constants


		/// <summary>
		/// Both durations are constant integers, and expanding gets the larger one (1000) while
		/// collapsing gets 700, so the two animations run for different lengths.
		/// </summary>
		private const int ExpandRecordAnimationDuration = 1000;
		private const int CollapseRecordAnimationDuration = 700;

		#endregion Private Constants
		#region Private Members
		/// <summary>
		/// Holds a ResizeController, which is how this control acts on its IResizeHost role.
		/// </summary>
		private ResizeController _resizeController;
		/// <summary>
		/// Has the same type as _selectionSnapshot, so the control can keep two separate
		/// SelectedItemHolder instances at once.
		/// </summary>
		private SelectedItemHolder _selectedItems;

		/// <summary>
		/// These fields keep references to template elements and the items panel template; the
		/// class attribute names PART_ContentSiteGrid as a Grid template part, which matches this
		/// field's type.
		/// </summary>
		private Grid					_contentSiteGrid;
		private Grid					_dataAreaGrid;
		private FrameworkElement			_contentSiteDataAreaContent;
		private ItemsPanelTemplate		_itemsPanel;

		/// <summary>
		/// Kept as the non-generic IEnumerable, so any enumerable source fits here, not only typed
		/// lists.
		/// </summary>
		private IEnumerable _dataSourceRootList;

		/// <summary>
		/// ObservableCollection raises CollectionChanged on each add, remove or replace, so
		/// anything bound to these wrappers sees changes to the list as they happen.
		/// </summary>
		private ObservableCollection<EnumerableObjectWrapper> _dataSourceRootChildListWrappers;
		private DataSourceRootListChangeListener _dataSourceRootListChangeListener;

		#endregion Private Members

		#region Internal memebers
		/// <summary>
		/// Two separate RecordListControl references; nothing in their types stops them from naming
		/// the same instance.
		/// </summary>
		private RecordListControl _rootRecordListControl;

		private RecordListControl _currentRecordListControl;

		private RecordManager _recordManager;
		private DataItemsCollection _dataItems;
		private FieldLayoutCollection _fieldLayouts;
		private FieldLayout _defaultLayout;

		/// <summary>
		/// The active record and active cell are kept as separate fields, so one can be set while
		/// the other is null.
		/// </summary>
		private Record _activeRecord;
		private Cell _activeCell;
		/// <summary>
		/// Three pivot fields (record, field, cell) sit beside the active ones and share their
		/// types, so each can hold a different value from its active counterpart.
		/// </summary>
		private Record _pivotRecord;
		private Field _pivotField;
		private Cell _pivotCell;
		private EditModeHelper _editHelper;

		/// <summary>
		/// Nullable, so null stands for no stored point, not the origin (0,0).
		/// </summary>
		private Point? _selectionPoint;
		/// <summary>
		/// Defaults to false like every bool field here until something sets it.
		/// </summary>
		private bool _snaking;

		private SelectedItemHolder _selectionSnapshot;
		private ISelectionStrategyFilter _selectionStrategyFilter;

		#endregion Internal memebers

		#region Style Selectors

		private StyleSelector _internalCellPresenterStyleSelector;
		private StyleSelector _internalCellValuePresenterStyleSelector;
		private StyleSelector _internalEditorStyleSelector;
		private StyleSelector _internalExpandedCellStyleSelector;
		private StyleSelector _internalLabelPresenterStyleSelector;
		private StyleSelector _internalHeaderPresenterStyleSelector;
		private StyleSelector _internalHeaderPrefixAreaStyleSelector;
		private StyleSelector _internalHeaderLabelAreaStyleSelector;
		private StyleSelector _internalRecordStyleSelector;
		private StyleSelector _internalRecordCellAreaStyleSelector;
		private StyleSelector _internalRecordSelectorStyleSelector;

		#endregion //Style Selectors

		#region Other

		/// <summary>
		/// Keeping a DispatcherOperation lets code read its Status or call Abort, so it can tell
		/// whether work is already queued before queuing more.
		/// </summary>
		private DispatcherOperation _postRecordsInViewChangedOperation;
		private DispatcherOperation _bumpScrollCountOperation;
		private bool _clearingActiveCell;
		private bool _dataSourceHasBeenCleared;
		/// <summary>
		/// These ints start at zero and wrap past int.MaxValue in the default unchecked context
		/// instead of throwing.
		/// </summary>
		private int _groupbyVersion;
		private int _renderVersion;
		private int _cachedOverallScrollCount;
		private int _overallScrollPosition;
		/// <summary>
		/// This HashSet takes no type argument, so it is not
		/// System.Collections.Generic.HashSet&lt;T&gt;, which needs one; it comes from one of the
		/// other imported namespaces.
		/// </summary>
		private HashSet _layoutUpdatedCallbacks;

		#endregion // Other

		#region Beta 2

		private GroupByArea _groupByArea;
		private GroupByAreaMulti _groupByAreaMulti;

		private ViewBase _currentViewInternal;

		/// <summary>
		/// Both flags start false for a new instance.
		/// </summary>
		private bool _forceClearActiveRecord;

		private bool _isRecordManagerDataSourceInitialized;

		/// <summary>
		/// Pending posted async change operation
		/// </summary>
		private DispatcherOperation _asyncChangePending;

		/// <summary>
		/// Two bools: one marks pending work on generated styles, the other records whether any
		/// templates have been generated at all.
		/// </summary>
		private bool _invalidateGeneratedStylesPending;
		private bool _haveAnyTemplatesBeenGenerated;

		#endregion // Beta 2 Code

		#region Culture

		/// <summary>
		/// Stored as a CultureInfo reference, so null is a possible value until one is assigned.
		/// </summary>
		private CultureInfo _defaultConverterCulture;

		#endregion //Culture

		#region Cross-Band Merging

		/// <summary>
		/// A Queue hands back presenters in the order they were added, first in, first out.
		/// </summary>
		private Queue< RecordPresenter > _recordsPendingNestedContentInitialization;

		#endregion //Cross-Band Merging

		#region Customizations

		private CustomizationsManager _customizationsManager;
		private bool _isLoadingCustomizations;
		/// <summary>
		/// Its element type is RecordManager, so it can hold managers other than the one kept in
		/// _recordManager.
		/// </summary>
		private WeakList<RecordManager> _nonRootCurrencyTrackingManagers;
		private FieldDragManager _fieldDragManager;
		/// <summary>
		/// Stores the MouseButtonEventArgs object itself, so any later read sees the values it
		/// holds, not a copy.
		/// </summary>
		private MouseButtonEventArgs _previewMouseDownArgs;
		/// <summary>
		/// Internal rather than private, so other types in the same assembly can read and write it
		/// directly.
		/// </summary>
		internal Record _activeRecordWithPendingDirtyFilterState;
		private ISelectableItem _itemPendingScrollItemIntoView;
		private bool _bypassScrollIntoView;
		/// <summary>
		/// A single-record field and a List&lt;Record&gt; for the same purpose, so either one
		/// record or several can be tracked.
		/// </summary>
		private Record _initializeRecordSuspendedFor;
		private List<Record> _initializeRecordSuspendedFor_List;
		private RecordPresenter _pendingActiveRecordPresenter;
		private DataPresenterHistory _history;

		#endregion // Customizations

		#region ClipboardSupport

		/// <summary>
		/// Clipboard state; the _initialResizeIsPending flag beside it starts false.
		/// </summary>
		private ClipboardOperationInfo _clipboardOperationInfo;
		private bool _initialResizeIsPending;
		#endregion //ClipboardSupport

		#region PrintSupport

		/// <summary>
		/// Holds a ToolWindow reference beside a WeakList of FieldChooser instances.
		/// </summary>
		private ToolWindow _retainedFieldChooserWindow;

		/// <summary>
		/// Internal, so code elsewhere in the assembly can reach this list of field choosers
		/// directly.
		/// </summary>
		internal WeakList< FieldChooser > _registeredFieldChoosers;

		#endregion //PrintSupport

		#region EndEditOnScroll

		/// <summary>
		/// A count rather than a flag, so it can record more than one suspension at the same time;
		/// zero is its starting value.
		/// </summary>
		private int _endEditOnScrollSuspendCount;

		#endregion //EndEditOnScroll

		#region FieldLayoutAutoFit

		/// <summary>
		/// Auto-size state: a list of FieldLayout objects, three separate int counters, a queued
		/// DispatcherOperation and a bool flag.
		/// </summary>
		private List<FieldLayout> _fieldLayoutsAutoSizePending;
		private int _fieldLayoutAutoSizeViewableCount;
		private int _fieldLayoutAutoSizeAllRecordsCount;
		/// <summary>
		/// Like the other DispatcherOperation fields, it keeps a handle on queued work so its
		/// Status can be checked.
		/// </summary>
		private DispatcherOperation _pendingFieldAutoSize;
		private bool _processingFieldAutoSize;
		private int _fieldLayoutAutoSizeRecordsInViewCount;

		#endregion // FieldLayoutAutoFit

		#region Exporting/Printing

		/// <summary>
		/// Export state; both flags start false.
		/// </summary>
		private bool _isExporting;
		private bool _suppressExportingDataSourceException;

		#endregion // Exporting/Printing

		#region Scrolling Performance

		/// <summary>
		/// Internal scroll-performance state, open to the rest of the assembly.
		/// </summary>
		internal int _cachedScrollCountRecalcVersion;
		/// <summary>
		/// Each element is of the nested type VisibleDataBlock.VisibleDataBlockCache.
		/// </summary>
		internal List<VisibleDataBlock.VisibleDataBlockCache> _lastVisibleDataBlocks;

		/// <summary>
		/// Stores the delegate itself in a field; combining handlers with += makes a new delegate
		/// object each time.
		/// </summary>
		private EventHandler<CellsInViewChangedEventArgs> _cellsInViewChangedEventHandler;
		internal bool _pendingRaiseCellsInViewChangedAsyncHelperHandler;


		#endregion // Scrolling Performance

		#region Auto Scroll Page Commands

		/// <summary>
		/// Page-command state: the pending AsyncPageCommand and a flag.
		/// </summary>
		private AsyncPageCommand _asyncCommand;
		private bool _isInPageUpDown;

		#endregion // Auto Scroll Page Commands

		/// <summary>
		/// These instance fields sit outside any region; _lastMeasureSize is a Size struct, so
		/// until it is assigned it is 0 by 0, not null.
		/// </summary>
		private KeyDownInfo _lastKeyDownInfo;

		/// <summary>
		/// Holds the set of suppressed events as a SuppressedEventsCollection.
		/// </summary>
		private SuppressedEventsCollection _suppressedEvents;

		/// <summary>
		/// A cached bool kept next to the IsUndoEnabledProperty identifier declared further down.
		/// </summary>
		private bool _cachedIsUndoEnabled;

		private FixedAreaScrollHelper _fixedScrollHelper;

		/// <summary>
		/// Internal, so assembly code can set which record has its changes discarded.
		/// </summary>
		internal Record _recordWhoseChangesAreBeingDiscarded;

		private Size _lastMeasureSize; 
		#endregion // Member Variables

		#region Routed Events

		/// <summary>
		/// Each RoutedEvent identifier is static and shared by all instances; only some events,
		/// such as this one, also have a private per-instance EventHandler field of the matching
		/// args type.
		/// </summary>
		public static readonly RoutedEvent AssigningFieldLayoutToItemEvent;
		private EventHandler<AssigningFieldLayoutToItemEventArgs> _assigningFieldLayoutToItemHandler;
		public static readonly RoutedEvent CellActivatedEvent;
		private EventHandler<CellActivatedEventArgs> _cellActivatedHandler;
		public static readonly RoutedEvent CellActivatingEvent;
		private EventHandler<CellActivatingEventArgs> _cellActivatingHandler;
		/// <summary>
		/// CellChangedEvent has no private handler field, unlike the activation events around it.
		/// </summary>
		public static readonly RoutedEvent CellChangedEvent;
		public static readonly RoutedEvent CellDeactivatingEvent;
		private EventHandler<CellDeactivatingEventArgs> _cellDeactivatingHandler;
		public static readonly RoutedEvent CellUpdatingEvent;
		public static readonly RoutedEvent CellUpdatedEvent;
		public static readonly RoutedEvent ClipboardCopyingEvent;
		public static readonly RoutedEvent ClipboardOperationErrorEvent;
		public static readonly RoutedEvent ClipboardPastingEvent;
		public static readonly RoutedEvent CustomFilterSelectionControlOpeningEvent;
		public static readonly RoutedEvent DataErrorEvent;
		public static readonly RoutedEvent DataValueChangedEvent;
		private EventHandler<DataValueChangedEventArgs> _dataValueChangedHandler;
		public static readonly RoutedEvent EditModeEndedEvent;
		public static readonly RoutedEvent EditModeEndingEvent;
		public static readonly RoutedEvent EditModeStartedEvent;
		public static readonly RoutedEvent EditModeStartingEvent;
		public static readonly RoutedEvent EditModeValidationErrorEvent;
		public static readonly RoutedEvent ExecutingCommandEvent;
		private EventHandler<ExecutingCommandEventArgs> _executingCommandHandler;
		public static readonly RoutedEvent ExecutedCommandEvent;
		private EventHandler<ExecutedCommandEventArgs> _executedCommandHandler;
		public static readonly RoutedEvent FieldChooserOpeningEvent;
		public static readonly RoutedEvent FieldLayoutInitializingEvent;
		public static readonly RoutedEvent FieldLayoutInitializedEvent;
		public static readonly RoutedEvent FieldPositionChangedEvent;
		public static readonly RoutedEvent FieldPositionChangingEvent;
		public static readonly RoutedEvent GroupingEvent;
		public static readonly RoutedEvent GroupedEvent;
		public static readonly RoutedEvent InitializeCellValuePresenterEvent;
		private EventHandler<InitializeCellValuePresenterEventArgs> _initializeCellValuePresenterHandler;
		public static readonly RoutedEvent InitializeRecordEvent;
		private EventHandler<InitializeRecordEventArgs> _initializeRecordHandler;
		public static readonly RoutedEvent InitializeTemplateAddRecordEvent;
		public static readonly RoutedEvent RecordActivatedEvent;
		private EventHandler<RecordActivatedEventArgs> _recordActivatedHandler;
		public static readonly RoutedEvent RecordActivatingEvent;
		private EventHandler<RecordActivatingEventArgs> _recordActivatingHandler;
		public static readonly RoutedEvent RecordAddingEvent;
		public static readonly RoutedEvent RecordAddedEvent;
		public static readonly RoutedEvent RecordCollapsedEvent;
		public static readonly RoutedEvent RecordCollapsingEvent;
		public static readonly RoutedEvent RecordDeactivatingEvent;
		private EventHandler<RecordDeactivatingEventArgs> _recordDeactivatingHandler;
		public static readonly RoutedEvent RecordFilterChangedEvent;
		public static readonly RoutedEvent RecordFilterChangingEvent;
		public static readonly RoutedEvent RecordFilterDropDownOpeningEvent;
		public static readonly RoutedEvent RecordFilterDropDownPopulatingEvent;
		public static readonly RoutedEvent RecordsDeletedEvent;
		public static readonly RoutedEvent RecordsDeletingEvent;
		public static readonly RoutedEvent RecordExpandedEvent;
		public static readonly RoutedEvent RecordExpandingEvent;
		public static readonly RoutedEvent RecordFixedLocationChangedEvent;
		public static readonly RoutedEvent RecordFixedLocationChangingEvent;
		public static readonly RoutedEvent RecordsInViewChangedEvent;
		private EventHandler<RecordsInViewChangedEventArgs> _recordsInViewChangedHandler;
		public static readonly RoutedEvent RecordUpdateCancelingEvent;
		public static readonly RoutedEvent RecordUpdateCanceledEvent;
		public static readonly RoutedEvent RecordUpdatingEvent;
		public static readonly RoutedEvent RecordUpdatedEvent;
		public static readonly RoutedEvent SelectedItemsChangedEvent;
		/// <summary>
		/// Declared as a Type, so it holds a type object, and null means no type is pending.
		/// </summary>
		private Type _selectedItemsChangePending;
		public static readonly RoutedEvent SelectedItemsChangingEvent;
		public static readonly RoutedEvent SortingEvent;
		public static readonly RoutedEvent SortedEvent;
		public static readonly RoutedEvent SummaryResultChangedEvent;
		public static readonly RoutedEvent SummarySelectionControlClosedEvent;
		public static readonly RoutedEvent SummarySelectionControlOpeningEvent;

		#endregion // Routed Events

		#region Public Dependency Properties

		/// <summary>
		/// The cached fields placed among the dependency properties (_cachedAutoFit,
		/// _cachedIsNestedDataDisplayEnabled and others) hold per-instance copies next to their
		/// static property identifiers.
		/// </summary>
		public static readonly DependencyProperty ActiveDataItemProperty;
		public static readonly DependencyProperty ActiveCellProperty;
		private Cell _cachedLastActiveCell;
		public static readonly DependencyProperty ActiveRecordProperty;
		public static readonly DependencyProperty AutoFitProperty;
		/// <summary>
		/// Nullable bool, so null stands apart from both true and false.
		/// </summary>
		private bool? _cachedAutoFit;
		public static readonly DependencyProperty BindToSampleDataProperty;
		public static readonly DependencyProperty CellContainerGenerationModeProperty;
		private CellContainerGenerationMode _cachedCellContainerGenerationMode;
		public static readonly DependencyProperty ClipboardCellDelimiterProperty;
		public static readonly DependencyProperty ClipboardCellSeparatorProperty;
		public static readonly DependencyProperty ClipboardRecordSeparatorProperty;
		public static readonly DependencyProperty CurrentViewProperty;
		/// <summary>
		/// ResourceKey fields are keys for looking up resources, not dependency properties.
		/// </summary>
		public static readonly ResourceKey DataErrorContentTemplateKey;
		public static readonly ResourceKey DataErrorIconStyleKey;
		public static readonly DependencyProperty DataSourceProperty;
		public static readonly DependencyProperty DataSourceResetBehaviorProperty;
		public static readonly ResourceKey FieldChooserButtonStyleKey;
		public static readonly DependencyProperty FieldLayoutSettingsProperty;
		/// <summary>
		/// Backing fields with an _x_ prefix sit next to FieldLayoutSettingsProperty and
		/// FieldSettingsProperty.
		/// </summary>
		private FieldLayoutSettings _x_FieldLayoutSettings;
		public static readonly DependencyProperty FieldSettingsProperty;
		private FieldSettings _x_FieldSettings;
		public static readonly ResourceKey FilterCellClearButtonStyleKey;
		public static readonly ResourceKey FilterDropDownLoadingTemplateKey;
		public static readonly ResourceKey FilterRecordClearButtonStyleKey;
		public static readonly DependencyProperty GroupByAreaProperty;
		public static readonly DependencyProperty GroupByAreaFieldLabelStyleProperty;
		public static readonly DependencyProperty GroupByAreaFieldLabelStyleSelectorProperty;
		public static readonly DependencyProperty GroupByAreaLocationProperty;
		public static readonly DependencyProperty GroupByAreaModeProperty;
		public static readonly DependencyProperty GroupByAreaMultiProperty;
		/// <summary>
		/// EditorBrowsableState.Never hides this field from IntelliSense in other assemblies, but
		/// it stays public and usable.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static readonly DependencyProperty GroupByAreaStyleProperty;
		public static readonly DependencyProperty IsGroupByAreaExpandedProperty;
		public static readonly DependencyProperty IsNestedDataDisplayEnabledProperty;
		private bool _cachedIsNestedDataDisplayEnabled;
		public static readonly DependencyProperty IsSynchronizedWithCurrentItemProperty;
		public static readonly DependencyProperty IsUndoEnabledProperty;
		public static readonly DependencyProperty RecordContainerGenerationModeProperty;
		public static readonly DependencyProperty RecordLoadModeProperty;
		/// <summary>
		/// A private DependencyPropertyKey with a public DependencyProperty is the usual WPF
		/// read-only pattern: SetValue needs the key, so outside code can read Records but cannot
		/// set it.
		/// </summary>
		private static readonly DependencyPropertyKey RecordsPropertyKey;
		public static readonly DependencyProperty RecordsProperty;
		public static readonly DependencyProperty ReportViewProperty;
		public static readonly DependencyProperty ScrollBehaviorOnListChangeProperty;
		public static readonly DependencyProperty ScrollingModeProperty;
		public static readonly DependencyProperty SortRecordsByDataTypeProperty;
		public static readonly DependencyProperty ThemeProperty;
		/// <summary>
		/// A routed event declared among the dependency properties, next to ThemeProperty.
		/// </summary>
		public static readonly RoutedEvent ThemeChangedEvent;
		private ResourceDictionary _themeRegistered_DP_ResourceSet;
		public static readonly DependencyProperty UndoLimitProperty;
		public static readonly DependencyProperty UpdateModeProperty;
		/// <summary>
		/// The same read-only pattern as Records: the key is private and the public identifier only
		/// allows reads.
		/// </summary>
		private static readonly DependencyPropertyKey ViewableRecordsPropertyKey;
		public static readonly DependencyProperty ViewableRecordsProperty;
		public static readonly DependencyProperty DataPresenterProperty;

		#endregion // Public Dependency Properties

		#region Internal Dependency Properties

		/// <summary>
		/// Internal identifier paired with a private key, so the property can be set only where the
		/// key is reachable.
		/// </summary>
		private static readonly DependencyPropertyKey DataSourceInternalPropertyKey;
		internal static readonly DependencyProperty DataSourceInternalProperty;
		internal static readonly DependencyProperty GridMeasureVersionProperty;
		private static readonly DependencyProperty InternalRecordsProperty;
		private static readonly DependencyPropertyKey ItemsPanelPropertyKey;
		internal static readonly DependencyProperty ItemsPanelProperty;
		internal static readonly DependencyProperty OverallSortVersionProperty;
		private static readonly DependencyProperty PanelSettingsProperty;
		/// <summary>
		/// Both version properties follow the key pattern, so setting them needs the private keys,
		/// while assembly code can still read them through the internal identifiers.
		/// </summary>
		private static readonly DependencyPropertyKey RecordsInViewVersionPropertyKey;
		internal static readonly DependencyProperty RecordsInViewVersionProperty;
		private static readonly DependencyPropertyKey RenderVersionPropertyKey;
		internal static readonly DependencyProperty RenderVersionProperty;
		internal static readonly DependencyProperty ScrollableRecordCountVersionProperty;
		internal static readonly DependencyProperty ScrollCountRecalcVersionProperty;
		internal static readonly DependencyProperty ScrollVersionProperty;

		#endregion // Internal Dependency Properties

		#region HorizontalScrollBarVisibility

		/// <summary>
		/// The key and the property are both private, so this read-only property cannot be reached
		/// by identifier from outside the class.
		/// </summary>
		private static readonly DependencyPropertyKey HorizontalScrollBarVisibilityPropertyKey;
		private static readonly DependencyProperty HorizontalScrollBarVisibilityProperty;

		#endregion //HorizontalScrollBarVisibility

		#region VerticalScrollBarVisibility

		/// <summary>
		/// Same fully private read-only pattern as the horizontal scroll bar visibility property.
		/// </summary>
		private static readonly DependencyPropertyKey VerticalScrollBarVisibilityPropertyKey;
		private static readonly DependencyProperty VerticalScrollBarVisibilityProperty;

		#endregion //VerticalScrollBarVisibility
	}
}
