/*
 * Sets up, once and for the whole type, the WPF metadata the grid control depends on. It first
 * registers the bubbling notifications raised before and after editing, activation, clipboard,
 * filtering, grouping, sorting, record and summary actions. It then registers the dependency
 * properties that hold the control's settings and defaults: public settings through Register,
 * internal state through RegisterReadOnly keys that only this class can write, and attached
 * properties that other elements can carry. Finally it shares theme identity with ThemeManager,
 * registers resource groupings, turns off built-in keyboard navigation inside the control, and
 * hooks class handlers for scroll changes and bring-into-view requests. Everything assigned here
 * lives in static fields, so every presenter instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Collections;
using System.Windows.Threading;
using System.Security.Permissions;

using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter {
    /// <summary>
    /// The main base class for the XamDataPresenter
    /// </summary>
    public abstract partial class DataPresenterBase : IGControlBase,
        IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
    {
        #region Constructors

        /// <summary>
        /// Runs once per application domain, before the first instance is created or any static
        /// member is read, so every registration below is complete before any presenter exists. An
        /// exception anywhere in here surfaces as a TypeInitializationException and leaves the type
        /// unusable for the rest of the process, so each Register call must succeed.
        /// </summary>
        static DataPresenterBase()
        {
            #region AssigningFieldLayoutToItem

            // A routed event name may be registered only once per owner type; registering
            // "AssigningFieldLayoutToItem" on DataPresenterBase a second time would throw
            // ArgumentException. Bubble routing starts the event at the element that raises it and
            // carries it up through its ancestors, so a handler on an enclosing window or panel
            // also receives it.
            AssigningFieldLayoutToItemEvent = EventManager.RegisterRoutedEvent("AssigningFieldLayoutToItem", RoutingStrategy.Bubble, typeof(EventHandler<AssigningFieldLayoutToItemEventArgs>), typeof(DataPresenterBase));

            #endregion //AssigningFieldLayoutToItem
            
            #region CellActivated

            // The handler type given at registration is the delegate shape AddHandler checks
            // against; attaching a handler built for a different args type throws
            // ArgumentException rather than failing silently.
            CellActivatedEvent = EventManager.RegisterRoutedEvent("CellActivated", RoutingStrategy.Bubble, typeof(EventHandler<CellActivatedEventArgs>), typeof(DataPresenterBase));

            #endregion //CellActivated

            #region CellActivating

            // Forms a pair with CellActivated above: one event is raised while the action is
            // pending, the other after it. Each has its own args type, so handlers for the two are
            // not interchangeable.
            CellActivatingEvent = EventManager.RegisterRoutedEvent("CellActivating", RoutingStrategy.Bubble, typeof(EventHandler<CellActivatingEventArgs>), typeof(DataPresenterBase));

            #endregion //CellActivating

            #region CellChanged

            // Registration order among these events has no effect on when they are raised; it only
            // has to finish before any instance exists, and the static constructor guarantees
            // that.
            CellChangedEvent = EventManager.RegisterRoutedEvent("CellChanged", RoutingStrategy.Bubble, typeof(EventHandler<CellChangedEventArgs>), typeof(DataPresenterBase));

            #endregion //CellChanged

            #region CellDeactivating

            CellDeactivatingEvent = EventManager.RegisterRoutedEvent("CellDeactivating", RoutingStrategy.Bubble, typeof(EventHandler<CellDeactivatingEventArgs>), typeof(DataPresenterBase));

            #endregion //CellDeactivating

            #region CellUpdating/CellUpdated

            // CellUpdating and CellUpdated are registered back to back because they bracket the
            // same action, but they remain two separate event identities.
            CellUpdatingEvent = EventManager.RegisterRoutedEvent("CellUpdating", RoutingStrategy.Bubble, typeof(EventHandler<CellUpdatingEventArgs>), typeof(DataPresenterBase));

            CellUpdatedEvent = EventManager.RegisterRoutedEvent("CellUpdated", RoutingStrategy.Bubble, typeof(EventHandler<CellUpdatedEventArgs>), typeof(DataPresenterBase));

            #endregion //CellUpdating/CellUpdated

            #region ClipboardCopying

            // The string passed to RegisterRoutedEvent is the name XAML and EventManager lookups
            // use. Renaming the ClipboardCopyingEvent field leaves that name unchanged, while
            // editing the string changes what markup must reference.
            ClipboardCopyingEvent = EventManager.RegisterRoutedEvent("ClipboardCopying", RoutingStrategy.Bubble, typeof(EventHandler<ClipboardCopyingEventArgs>), typeof(DataPresenterBase));

            #endregion //ClipboardCopying

            #region ClipboardOperationError

            // Like every event in this block it bubbles, so one handler placed high in the tree
            // can observe errors from every presenter beneath it.
            ClipboardOperationErrorEvent = EventManager.RegisterRoutedEvent("ClipboardOperationError", RoutingStrategy.Bubble, typeof(EventHandler<ClipboardOperationErrorEventArgs>), typeof(DataPresenterBase));

            #endregion //ClipboardOperationError

            #region ClipboardPasting

            // Shares the clipboard settings registered further down (cell delimiter, cell
            // separator, record separator) with the copying event above.
            ClipboardPastingEvent = EventManager.RegisterRoutedEvent("ClipboardPasting", RoutingStrategy.Bubble, typeof(EventHandler<ClipboardPastingEventArgs>), typeof(DataPresenterBase));

            #endregion //ClipboardPasting

            #region CustomFilterSelectionControlOpening

            CustomFilterSelectionControlOpeningEvent = EventManager.RegisterRoutedEvent("CustomFilterSelectionControlOpening", RoutingStrategy.Bubble, typeof(EventHandler<CustomFilterSelectionControlOpeningEventArgs>), typeof(DataPresenterBase));

            #endregion //CustomFilterSelectionControlOpening	

            #region DataError

            // Registered with its own args type, DataErrorEventArgs, so handlers for it are
            // separate from the edit-mode validation handlers registered below.
            DataErrorEvent = EventManager.RegisterRoutedEvent("DataError", RoutingStrategy.Bubble, typeof(EventHandler<DataErrorEventArgs>), typeof(DataPresenterBase));

            #endregion //DataError
            
            #region DataValueChanged

            DataValueChangedEvent = EventManager.RegisterRoutedEvent("DataValueChanged", RoutingStrategy.Bubble, typeof(EventHandler<DataValueChangedEventArgs>), typeof(DataPresenterBase));

            #endregion //DataValueChanged

            #region EditModeEnded

            // The four EditMode events form two before/after pairs around entering and leaving
            // edit mode; each name must stay unique for this owner.
            EditModeEndedEvent = EventManager.RegisterRoutedEvent("EditModeEnded", RoutingStrategy.Bubble, typeof(EventHandler<EditModeEndedEventArgs>), typeof(DataPresenterBase));

            #endregion //EditModeEnded

            #region EditModeEnding

            EditModeEndingEvent = EventManager.RegisterRoutedEvent("EditModeEnding", RoutingStrategy.Bubble, typeof(EventHandler<EditModeEndingEventArgs>), typeof(DataPresenterBase));

            #endregion //EditModeEnding

            #region EditModeStarted

            EditModeStartedEvent = EventManager.RegisterRoutedEvent("EditModeStarted", RoutingStrategy.Bubble, typeof(EventHandler<EditModeStartedEventArgs>), typeof(DataPresenterBase));

            #endregion //EditModeStarted

            #region EditModeStarting

            EditModeStartingEvent = EventManager.RegisterRoutedEvent("EditModeStarting", RoutingStrategy.Bubble, typeof(EventHandler<EditModeStartingEventArgs>), typeof(DataPresenterBase));

            #endregion //EditModeStarting

            #region EditModeValidationError

            // EditModeValidationError is a distinct registration, separate from DataError above,
            // so a handler must be attached to each event it needs to observe.
            EditModeValidationErrorEvent = EventManager.RegisterRoutedEvent("EditModeValidationError", RoutingStrategy.Bubble, typeof(EventHandler<EditModeValidationErrorEventArgs>), typeof(DataPresenterBase));

            #endregion //EditModeValidationError

            #region ExecutingCommand/ExecutedCommand

            // ExecutingCommand and ExecutedCommand bracket command execution and carry different
            // args types, so one handler method cannot serve both unless its parameter type fits
            // both.
            ExecutingCommandEvent = EventManager.RegisterRoutedEvent("ExecutingCommand", RoutingStrategy.Bubble, typeof(EventHandler<ExecutingCommandEventArgs>), typeof(DataPresenterBase));

            ExecutedCommandEvent = EventManager.RegisterRoutedEvent("ExecutedCommand", RoutingStrategy.Bubble, typeof(EventHandler<ExecutedCommandEventArgs>), typeof(DataPresenterBase));
			    
            #endregion //ExecutingCommand/ExecutedCommand		

            #region FieldChooserOpening

            // Bubbles like the rest, so listeners outside the presenter can observe the field
            // chooser opening without holding a reference to the presenter.
            FieldChooserOpeningEvent = EventManager.RegisterRoutedEvent("FieldChooserOpening", RoutingStrategy.Bubble, typeof(EventHandler<FieldChooserOpeningEventArgs>), typeof(DataPresenterBase));

            #endregion //FieldChooserOpening			
                
            #region FieldLayoutInitializing

            // FieldLayoutInitializing and FieldLayoutInitialized below form a before/after pair
            // for one field layout.
            FieldLayoutInitializingEvent = EventManager.RegisterRoutedEvent("FieldLayoutInitializing", RoutingStrategy.Bubble, typeof(EventHandler<FieldLayoutInitializingEventArgs>), typeof(DataPresenterBase));

            #endregion //FieldLayoutInitializing

            #region FieldLayoutInitialized

            FieldLayoutInitializedEvent = EventManager.RegisterRoutedEvent("FieldLayoutInitialized", RoutingStrategy.Bubble, typeof(EventHandler<FieldLayoutInitializedEventArgs>), typeof(DataPresenterBase));

            #endregion //FieldLayoutInitialized

            #region FieldPositionChanged/FieldPositionChanging

            // Registered before its Changing counterpart in source order, which has no effect on
            // which is raised first at run time.
            FieldPositionChangedEvent = EventManager.RegisterRoutedEvent("FieldPositionChanged", RoutingStrategy.Bubble, typeof(EventHandler<FieldPositionChangedEventArgs>), typeof(DataPresenterBase));

            FieldPositionChangingEvent = EventManager.RegisterRoutedEvent("FieldPositionChanging", RoutingStrategy.Bubble, typeof(EventHandler<FieldPositionChangingEventArgs>), typeof(DataPresenterBase));
            
            #endregion //FieldPositionChanged/FieldPositionChanging

            #region GroupingEvent

            // The field is named GroupingEvent while the registered name is "Grouping"; the
            // registered string is the one that counts for XAML and for duplicate detection.
            GroupingEvent = EventManager.RegisterRoutedEvent("Grouping", RoutingStrategy.Bubble, typeof(EventHandler<GroupingEventArgs>), typeof(DataPresenterBase));

            #endregion //GroupingEvent	
			
            #region GroupedEvent

            GroupedEvent = EventManager.RegisterRoutedEvent("Grouped", RoutingStrategy.Bubble, typeof(EventHandler<GroupedEventArgs>), typeof(DataPresenterBase));

            #endregion //GroupedEvent				   
			
            #region InitializeCellValuePresenter

            // The region end marker spells the name differently, but the registered name is
            // "InitializeCellValuePresenter".
            InitializeCellValuePresenterEvent = EventManager.RegisterRoutedEvent("InitializeCellValuePresenter", RoutingStrategy.Bubble, typeof(EventHandler<InitializeCellValuePresenterEventArgs>), typeof(DataPresenterBase));

            #endregion //InitializeCellValuePresenterEvent

            #region InitializeRecord

            // Bubbles from the presenter, so handlers on any ancestor element see it as well as
            // handlers on the presenter itself.
            InitializeRecordEvent = EventManager.RegisterRoutedEvent("InitializeRecord", RoutingStrategy.Bubble, typeof(EventHandler<InitializeRecordEventArgs>), typeof(DataPresenterBase));

            #endregion //InitializeRecord

            #region InitializeTemplateAddRecord

            InitializeTemplateAddRecordEvent = EventManager.RegisterRoutedEvent("InitializeTemplateAddRecord", RoutingStrategy.Bubble, typeof(EventHandler<InitializeTemplateAddRecordEventArgs>), typeof(DataPresenterBase));

            #endregion //InitializeTemplateAddRecord	

            #region RecordActivated

            RecordActivatedEvent = EventManager.RegisterRoutedEvent("RecordActivated", RoutingStrategy.Bubble, typeof(EventHandler<RecordActivatedEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordActivated

            #region RecordActivating

            RecordActivatingEvent = EventManager.RegisterRoutedEvent("RecordActivating", RoutingStrategy.Bubble, typeof(EventHandler<RecordActivatingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordActivating

            #region RecordAdding/RecordAdded

            // RecordAdding and RecordAdded bracket adding a record, each with its own args type.
            RecordAddingEvent = EventManager.RegisterRoutedEvent("RecordAdding", RoutingStrategy.Bubble, typeof(EventHandler<RecordAddingEventArgs>), typeof(DataPresenterBase));

            RecordAddedEvent = EventManager.RegisterRoutedEvent("RecordAdded", RoutingStrategy.Bubble, typeof(EventHandler<RecordAddedEventArgs>), typeof(DataPresenterBase));
			
            #endregion //RecordAdding/RecordAdded

            #region RecordCollapsed/RecordCollapsing

            // The Collapsed/Collapsing and Expanded/Expanding pairs below are separate
            // registrations, so handling collapse does not also handle expand.
            RecordCollapsedEvent = EventManager.RegisterRoutedEvent("RecordCollapsed", RoutingStrategy.Bubble, typeof(EventHandler<RecordCollapsedEventArgs>), typeof(DataPresenterBase));

            RecordCollapsingEvent = EventManager.RegisterRoutedEvent("RecordCollapsing", RoutingStrategy.Bubble, typeof(EventHandler<RecordCollapsingEventArgs>), typeof(DataPresenterBase));
			
            #endregion //RecordCollapsed/RecordCollapsing

            #region RecordDeactivating

            RecordDeactivatingEvent = EventManager.RegisterRoutedEvent("RecordDeactivating", RoutingStrategy.Bubble, typeof(EventHandler<RecordDeactivatingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordDeactivating		

            #region RecordFilterChanged

            // Changed is registered before Changing here; as with the other pairs, source order
            // has no effect on the order the events are raised in.
            RecordFilterChangedEvent = EventManager.RegisterRoutedEvent("RecordFilterChanged", RoutingStrategy.Bubble, typeof(EventHandler<RecordFilterChangedEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordFilterChanged

            #region RecordFilterChanging

            RecordFilterChangingEvent = EventManager.RegisterRoutedEvent("RecordFilterChanging", RoutingStrategy.Bubble, typeof(EventHandler<RecordFilterChangingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordFilterChanging	

            #region RecordFilterDropDownOpening

            RecordFilterDropDownOpeningEvent = EventManager.RegisterRoutedEvent("RecordFilterDropDownOpening", RoutingStrategy.Bubble, typeof(EventHandler<RecordFilterDropDownOpeningEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordFilterDropDownOpening		

            #region RecordFilterDropDownPopulating

            // Separate from RecordFilterDropDownOpening above, so a handler for one does not see
            // the other.
            RecordFilterDropDownPopulatingEvent = EventManager.RegisterRoutedEvent("RecordFilterDropDownPopulating", RoutingStrategy.Bubble, typeof(EventHandler<RecordFilterDropDownPopulatingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordFilterDropDownPopulating		

            #region RecordsDeleted

            // The delete events use the plural names RecordsDeleting and RecordsDeleted; markup
            // must use these exact names.
            RecordsDeletedEvent = EventManager.RegisterRoutedEvent("RecordsDeleted", RoutingStrategy.Bubble, typeof(EventHandler<RecordsDeletedEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordsDeleted

            #region RecordsDeleting

            RecordsDeletingEvent = EventManager.RegisterRoutedEvent("RecordsDeleting", RoutingStrategy.Bubble, typeof(EventHandler<RecordsDeletingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordsDeleting			
            
            #region RecordExpanded/RecordExpanding

            RecordExpandedEvent = EventManager.RegisterRoutedEvent("RecordExpanded", RoutingStrategy.Bubble, typeof(EventHandler<RecordExpandedEventArgs>), typeof(DataPresenterBase));

            RecordExpandingEvent = EventManager.RegisterRoutedEvent("RecordExpanding", RoutingStrategy.Bubble, typeof(EventHandler<RecordExpandingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordExpanded/RecordExpanding
            
            #region RecordFixedLocationChanged/RecordFixedLocationChanging

            RecordFixedLocationChangedEvent = EventManager.RegisterRoutedEvent("RecordFixedLocationChanged", RoutingStrategy.Bubble, typeof(EventHandler<RecordFixedLocationChangedEventArgs>), typeof(DataPresenterBase));

            RecordFixedLocationChangingEvent = EventManager.RegisterRoutedEvent("RecordFixedLocationChanging", RoutingStrategy.Bubble, typeof(EventHandler<RecordFixedLocationChangingEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordFixedLocationChanged/RecordFixedLocationChanging

            #region RecordsInViewChanged

            // Uses the RecordsInViewChangedEventArgs type registered here, distinct from the
            // RecordsInViewVersion property registered further down.
            RecordsInViewChangedEvent = EventManager.RegisterRoutedEvent("RecordsInViewChanged", RoutingStrategy.Bubble, typeof(EventHandler<RecordsInViewChangedEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordsInViewChanged	
		
            #region RecordUpdateCanceling/RecordUpdateCanceled

            RecordUpdateCancelingEvent = EventManager.RegisterRoutedEvent("RecordUpdateCanceling", RoutingStrategy.Bubble, typeof(EventHandler<RecordUpdateCancelingEventArgs>), typeof(DataPresenterBase));

            RecordUpdateCanceledEvent = EventManager.RegisterRoutedEvent("RecordUpdateCanceled", RoutingStrategy.Bubble, typeof(EventHandler<RecordUpdateCanceledEventArgs>), typeof(DataPresenterBase));
			
            #endregion //RecordUpdateCanceling/RecordUpdateCanceled

            #region RecordUpdating/RecordUpdated

            // RecordUpdating and RecordUpdated are distinct from the RecordUpdateCanceling and
            // RecordUpdateCanceled pair above, so a handler for an update does not also receive
            // the cancel events.
            RecordUpdatingEvent = EventManager.RegisterRoutedEvent("RecordUpdating", RoutingStrategy.Bubble, typeof(EventHandler<RecordUpdatingEventArgs>), typeof(DataPresenterBase));

            RecordUpdatedEvent = EventManager.RegisterRoutedEvent("RecordUpdated", RoutingStrategy.Bubble, typeof(EventHandler<RecordUpdatedEventArgs>), typeof(DataPresenterBase));

            #endregion //RecordUpdating/RecordUpdated

            #region SelectedItemsChanged/SelectedItemsChanging

            // Changed is registered before Changing, following the same pattern as the other pairs
            // in this block.
            SelectedItemsChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemsChanged", RoutingStrategy.Bubble, typeof(EventHandler<SelectedItemsChangedEventArgs>), typeof(DataPresenterBase));

            SelectedItemsChangingEvent = EventManager.RegisterRoutedEvent("SelectedItemsChanging", RoutingStrategy.Bubble, typeof(EventHandler<SelectedItemsChangingEventArgs>), typeof(DataPresenterBase));
			
            #endregion //SelectedItemsChanged/SelectedItemsChanging

            #region SortingEvent

            SortingEvent = EventManager.RegisterRoutedEvent("Sorting", RoutingStrategy.Bubble, typeof(EventHandler<SortingEventArgs>), typeof(DataPresenterBase));

            #endregion //SortingEvent

            #region SortedEvent

            // The field is SortedEvent and the registered name is "Sorted"; like Grouping, the
            // string is the identity that matters.
            SortedEvent = EventManager.RegisterRoutedEvent("Sorted", RoutingStrategy.Bubble, typeof(EventHandler<SortedEventArgs>), typeof(DataPresenterBase));
            #endregion //SortedEvent

            #region SummaryResultChanged

            // Raised with SummaryResultChangedEventArgs; bubbles like every other event registered
            // in this constructor.
            SummaryResultChangedEvent = EventManager.RegisterRoutedEvent("SummaryResultChanged", RoutingStrategy.Bubble, typeof(EventHandler<SummaryResultChangedEventArgs>), typeof(DataPresenterBase));

            #endregion //SummaryResultChanged

            #region SummarySelectionControlClosed

            SummarySelectionControlClosedEvent = EventManager.RegisterRoutedEvent("SummarySelectionControlClosed", RoutingStrategy.Bubble, typeof(EventHandler<SummarySelectionControlClosedEventArgs>), typeof(DataPresenterBase));

            #endregion //SummarySelectionControlClosed	

            #region SummarySelectionControlOpening

            // With Closed above, brackets the lifetime of the summary selection control; these are
            // the last routed events registered here.
            SummarySelectionControlOpeningEvent = EventManager.RegisterRoutedEvent("SummarySelectionControlOpening", RoutingStrategy.Bubble, typeof(EventHandler<SummarySelectionControlOpeningEventArgs>), typeof(DataPresenterBase));

            #endregion //SummarySelectionControlOpening

            #region ActiveDataItemProperty
            
            // BindsTwoWayByDefault makes a binding that omits Mode write back to its source, so a
            // bound view-model property follows this value without extra markup. WPF runs the
            // coercion callback before storing the value and raises the changed callback only when
            // the coerced value differs from the old one; for example, if CoerceActiveDataItem
            // returns the current item, no change is reported.
            ActiveDataItemProperty = DependencyProperty.Register("ActiveDataItem", typeof(object), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((object)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnActiveDataItemChanged, CoerceActiveDataItem));
            #endregion //ActiveDataItemProperty

            #region ActiveCell

            // The ActiveCell and ActiveRecord properties can be set from anywhere in case external code needs to change the current active record or cell.
            ActiveCellProperty = DependencyProperty.Register("ActiveCell", typeof(Cell), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((Cell)null, OnActiveCellChangedCallback, OnCoerceActiveCell));
            #endregion //ActiveCell
            
            #region ActiveRecord

            // The ActiveCell and ActiveRecord properties can be set from anywhere in case external code needs to change the current active record or cell.
            ActiveRecordProperty = DependencyProperty.Register("ActiveRecord", typeof(Record), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((Record)null, OnActiveRecordChangedCallback, OnCoerceActiveRecord));

            #endregion //ActiveRecord	
			
            #region AutoFit
            // Typed as a nullable bool with a null default, so the unset state stays distinct from
            // an explicit false. OnAutoFitChanged runs only when the effective value actually
            // changes: null to false fires it once, and setting false again fires nothing.
            AutoFitProperty = DependencyProperty.Register("AutoFit", typeof(bool?), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null, OnAutoFitChanged));

            #endregion //AutoFit

            #region BindToSampleData

            // Defaults to false; OnBindToSampleDataChanged runs after each real change and can
            // read the old and new values from its args.
            BindToSampleDataProperty = DependencyProperty.Register("BindToSampleData", typeof(bool), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.FalseBox, OnBindToSampleDataChanged));

            #endregion //BindToSampleData

            #region CellContainerGenerationMode

            // A default value must match the registered property type exactly or Register throws
            // ArgumentException, so any replacement for Recycle must be a
            // CellContainerGenerationMode member.
            CellContainerGenerationModeProperty = DependencyProperty.Register("CellContainerGenerationMode",
                typeof(CellContainerGenerationMode), typeof(DataPresenterBase), new FrameworkPropertyMetadata(CellContainerGenerationMode.Recycle, OnCellContainerGenerationModeChanged));
            #endregion //CellContainerGenerationMode

            #region ClipboardCellDelimiter

            // A default value is one object shared by every instance. Strings cannot be mutated,
            // so no presenter can alter another presenter's default through it.
            ClipboardCellDelimiterProperty = DependencyProperty.Register("ClipboardCellDelimiter", typeof(string), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(string.Empty));

            #endregion //ClipboardCellDelimiter	
			
            #region ClipboardCellSeparator

            // The default cell separator is a tab character.
            ClipboardCellSeparatorProperty = DependencyProperty.Register("ClipboardCellSeparator", typeof(string), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata("\t"));

            #endregion //ClipboardCellSeparator

            #region ClipboardRecordSeparator

            // Environment.NewLine is read once, when this static constructor runs, and yields a
            // carriage return plus line feed on Windows.
            ClipboardRecordSeparatorProperty = DependencyProperty.Register("ClipboardRecordSeparator", typeof(string), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(System.Environment.NewLine));

            #endregion //ClipboardRecordSeparator

            #region CurrentView

            // Attached, so it can be set on and read from any DependencyObject, not only a
            // presenter. No Inherits option is given, so the value does not flow down the element
            // tree; each element holds only what was set on it directly.
            CurrentViewProperty = DependencyProperty.RegisterAttached("CurrentView", typeof(ViewBase), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((ViewBase)null));

            #endregion //CurrentView

            #region DataErrorContentTemplateKey

            // Each key is built once and kept in a static field, so every lookup and every theme
            // dictionary refers to the same key object.
            DataErrorContentTemplateKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "DataErrorContentTemplateKey");

            #endregion //DataErrorContentTemplateKey

            #region DataErrorIconStyleKey

            DataErrorIconStyleKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "DataErrorIconStyleKey");

            #endregion //DataErrorIconStyleKey
            
            #region DataSource

            // Typed IEnumerable, so arrays, lists and query results can all be assigned; assigning
            // an object that is not enumerable throws ArgumentException at SetValue. The empty
            // metadata makes null the default and attaches no callback.
            DataSourceProperty = DependencyProperty.Register( "DataSource",
                                                              typeof( IEnumerable ), 
                                                              typeof( DataPresenterBase ),
                                                              new FrameworkPropertyMetadata() );

            #endregion //DataSource

            #region DataSourceResetBehavior

            // FrameworkPropertyMetadataOptions.None is the same as giving no options; the default
            // is ReuseRecordsViaEnumerator.
            DataSourceResetBehaviorProperty = DependencyProperty.Register("DataSourceResetBehavior", typeof(DataSourceResetBehavior), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(DataSourceResetBehavior.ReuseRecordsViaEnumerator, FrameworkPropertyMetadataOptions.None));

            #endregion //DataSourceResetBehavior

            #region FieldChooserButtonStyleKey

            FieldChooserButtonStyleKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "FieldChooserButtonStyleKey");

            #endregion //FieldChooserButtonStyleKey

            #region FieldLayoutSettings

            // Defaults to null; CoerceFieldLayoutSettings is the only callback attached.
            FieldLayoutSettingsProperty = DependencyProperty.Register("FieldLayoutSettings", typeof(FieldLayoutSettings), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null, CoerceFieldLayoutSettings));

            #endregion //FieldLayoutSettings

            #region FieldSettings

            // Follows the same pattern as FieldLayoutSettings above: a null default with
            // CoerceFieldSettings as the only callback.
            FieldSettingsProperty = DependencyProperty.Register("FieldSettings", typeof(FieldSettings), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null, CoerceFieldSettings));

            #endregion //FieldSettings

            #region FilterCellClearButtonStyleKey

            // Like the other StaticPropertyResourceKey fields here, this key pairs the owner type
            // with a name so a style can be found by key.
            FilterCellClearButtonStyleKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "FilterCellClearButtonStyleKey");

            #endregion //FilterCellClearButtonStyleKey

            #region FilterDropDownLoadingTemplateKey

            FilterDropDownLoadingTemplateKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "FilterDropDownLoadingTemplateKey");

            #endregion //FilterDropDownLoadingTemplateKey

            #region FilterRecordClearButtonStyleKey

            FilterRecordClearButtonStyleKey = new StaticPropertyResourceKey(typeof(DataPresenterBase), "FilterRecordClearButtonStyleKey");

            #endregion //FilterRecordClearButtonStyleKey

			#region GroupByAreaSettings
            
			#region GroupByArea

            // Defaults to null. OnGroupByAreaChanged receives both OldValue and NewValue in its
            // args, so it can handle a replacement element as well as a first assignment.
            GroupByAreaProperty = DependencyProperty.Register("GroupByArea", typeof(GroupByArea), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((GroupByArea)null, OnGroupByAreaChanged));

            #endregion //GroupByArea

            #region GroupByAreaFieldLabelStyle

            // Defaults to null and has no callback; setting it only stores the style.
            GroupByAreaFieldLabelStyleProperty = DependencyProperty.Register("GroupByAreaFieldLabelStyle", typeof(Style), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((Style)null));

            #endregion //GroupByAreaFieldLabelStyle

            #region GroupByAreaFieldLabelStyleSelector

            // A style selector registered alongside the fixed style above, also with a null
            // default and no callback.
            GroupByAreaFieldLabelStyleSelectorProperty = DependencyProperty.Register("GroupByAreaFieldLabelStyleSelector", typeof(StyleSelector), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((StyleSelector)null));

            #endregion //GroupByAreaFieldLabelStyleSelector

            #region GroupByAreaLocation

            // Defaults to AboveDataArea and has no changed callback, so setting it only stores the
            // value; anything that reacts must bind to it or read it.
            GroupByAreaLocationProperty = DependencyProperty.Register("GroupByAreaLocation", typeof(GroupByAreaLocation), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(GroupByAreaLocation.AboveDataArea));


            #endregion //GroupByAreaLocation

            #region GroupByAreaMode

            // Defaults to MultipleFieldLayoutsFull; OnGroupByAreaModeChanged runs after each real
            // change.
            GroupByAreaModeProperty = DependencyProperty.Register("GroupByAreaMode", typeof(GroupByAreaMode), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(GroupByAreaMode.MultipleFieldLayoutsFull, OnGroupByAreaModeChanged));

            #endregion //GroupByAreaMode

            #region GroupByAreaMulti

            // Holds a GroupByAreaMulti element, null by default, and has its own change callback
            // separate from the one on GroupByArea.
            GroupByAreaMultiProperty = DependencyProperty.Register("GroupByAreaMulti", typeof(GroupByAreaMulti), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((GroupByAreaMulti)null, OnGroupByAreaMultiChanged));

            #endregion //GroupByAreaMulti

            #region GroupByAreaStyle

            // Defaults to null and has no callback.
            GroupByAreaStyleProperty = DependencyProperty.Register("GroupByAreaStyle", typeof(Style), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((Style)null));

            #endregion //GroupByAreaStyle

			#endregion //GroupByAreaSettings

            #region IsGroupByAreaExpanded

            // Defaults to false and has no callback.
            IsGroupByAreaExpandedProperty = DependencyProperty.Register("IsGroupByAreaExpanded", typeof(bool), typeof(DataPresenterBase), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

            #endregion //IsGroupByAreaExpanded

            #region IsNestedDataDisplayEnabled

            // The only boolean setting in this block that defaults to true;
            // OnIsNestedDataDisplayEnabledChanged runs when it flips.
            IsNestedDataDisplayEnabledProperty = DependencyProperty.Register("IsNestedDataDisplayEnabled", typeof(bool), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.TrueBox, OnIsNestedDataDisplayEnabledChanged));

            #endregion //IsNestedDataDisplayEnabled

            #region IsSynchronizedWithCurrentItem
            
            // Defaults to false; OnIsSynchronizedWithCurrentItemChanged runs only when the value
            // actually changes.
            IsSynchronizedWithCurrentItemProperty = DependencyProperty.Register("IsSynchronizedWithCurrentItem", typeof(bool), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.FalseBox, OnIsSynchronizedWithCurrentItemChanged));

            #endregion //IsSynchronizedWithCurrentItem

            #region IsUndoEnabled

            // Defaults to false. It is registered separately from UndoLimit below, and each
            // property has its own change callback.
            IsUndoEnabledProperty = DependencyProperty.Register("IsUndoEnabled", typeof(bool), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.FalseBox, OnIsUndoEnabledChanged));

            #endregion //IsUndoEnabled

            #region RecordContainerGenerationMode

            // Typed with the fully qualified
            // Infragistics.Windows.Controls.ItemContainerGenerationMode, which the Recycle default
            // has to match exactly.
            RecordContainerGenerationModeProperty = DependencyProperty.Register("RecordContainerGenerationMode",
                typeof(Infragistics.Windows.Controls.ItemContainerGenerationMode), typeof(DataPresenterBase), new FrameworkPropertyMetadata(ItemContainerGenerationMode.Recycle));
            #endregion //RecordContainerGenerationMode

            #region RecordLoadMode

            // Defaults to LoadOnDemand and has no callback.
            RecordLoadModeProperty = DependencyProperty.Register("RecordLoadMode", typeof(RecordLoadMode), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(RecordLoadMode.LoadOnDemand));

            #endregion //RecordLoadMode

            #region Records
            
            // RegisterReadOnly returns a key. Only code holding the key can set the value, and
            // setting it through the public identifier throws InvalidOperationException.
            RecordsPropertyKey = DependencyProperty.RegisterReadOnly("Records", typeof(RecordCollectionBase), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata());

            // Must come after the key is assigned, because the public identifier is read from the
            // key; swapping these two statements would dereference a null field.
            RecordsProperty = RecordsPropertyKey.DependencyProperty;

            #endregion //Records

            #region ReportView

            // Typed ReportViewBase and null by default.
            ReportViewProperty = DependencyProperty.Register("ReportView", typeof(ReportViewBase), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null));

            #endregion //ReportView

            #region ScrollBehaviorOnListChange

            // Defaults to the Default member of ScrollBehaviorOnListChange and has no callback.
            ScrollBehaviorOnListChangeProperty = DependencyProperty.Register("ScrollBehaviorOnListChange", typeof(ScrollBehaviorOnListChange), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(ScrollBehaviorOnListChange.Default));
            #endregion //ScrollBehaviorOnListChange

            #region ScrollingMode

            // The validation callback is the third argument to Register, not part of the metadata.
            // WPF calls it with only the value, never the instance, on every assignment and also
            // on the default at registration, and throws ArgumentException when it returns false;
            // so DeferredWithScrollTips must itself pass OnValidateScrollingMode.
            ScrollingModeProperty = DependencyProperty.Register("ScrollingMode", typeof(ScrollingMode), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(ScrollingMode.DeferredWithScrollTips), OnValidateScrollingMode);
            #endregion //ScrollingMode

            #region SortRecordsByDataType

            // Defaults to false and has no callback.
            SortRecordsByDataTypeProperty = DependencyProperty.Register("SortRecordsByDataType", typeof(bool), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
            #endregion //SortRecordsByDataType	
            
            #region ThemeProperty
            
            // AddOwner reuses ThemeManager's property identity instead of creating a new one, so a
            // value set through either field lands in the same slot. The metadata passed here adds
            // OnThemeChanged for this type and its subclasses.
            ThemeProperty = ThemeManager.ThemeProperty.AddOwner(typeof(DataPresenterBase), new FrameworkPropertyMetadata(OnThemeChanged));
            #endregion //ThemeProperty

            #region ThemeChangedEvent
            
            // Shares ThemeManager's routed event identity, so handlers attached through either
            // field receive the same event.
            ThemeChangedEvent = ThemeManager.ThemeChangedEvent.AddOwner(typeof(DataPresenterBase));
            
            #endregion //ThemeChangedEvent
			
            #region UndoLimit

            // The 0 default must be an int; 0L would make Register throw. ValidateNonNegativeInt
            // is a validation callback: a value it rejects makes SetValue throw ArgumentException
            // before OnUndoLimitChanged could run, and the 0 default must pass it at registration.
            UndoLimitProperty = DependencyProperty.Register("UndoLimit", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0, OnUndoLimitChanged), GridUtilities.ValidateNonNegativeInt);

            #endregion //UndoLimit

            #region UpdateModeProperty

            // Defaults to OnRecordChangeOrLostFocus and has no callback.
            UpdateModeProperty = DependencyProperty.Register("UpdateMode", typeof(UpdateMode), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(UpdateMode.OnRecordChangeOrLostFocus));
            #endregion //UpdateModeProperty

            #region ViewableRecordsProperty
            
            // Read-only, yet it carries OnViewableRecordsChanged, which fires when the key holder
            // stores a different collection.
            ViewableRecordsPropertyKey = DependencyProperty.RegisterReadOnly("ViewableRecords", typeof(ViewableRecordCollection), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata((object)null, OnViewableRecordsChanged));

            // Derived from the key just assigned, so it must stay below that statement.
            ViewableRecordsProperty = ViewableRecordsPropertyKey.DependencyProperty;
            #endregion //ViewableRecordsProperty

            #region DataPresenterProperty

            // Registered under the name "DataPresenterBase", which is the name XAML uses to look
            // for GetDataPresenterBase and SetDataPresenterBase accessors. The callback is wrapped
            // explicitly in a PropertyChangedCallback, and with no Inherits option the value
            // reaches only the element it is set on.
            DataPresenterProperty = DependencyProperty.RegisterAttached("DataPresenterBase", typeof(DataPresenterBase), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDataPresenterChanged)));
            #endregion //DataPresenterProperty

            #region DataSourceInternalProperty
            // A read-only counterpart to DataSource, with a null default and
            // CoerceDataSourceInternal as its only callback; only this class, which holds the key,
            // can set it.
            DataSourceInternalPropertyKey = DependencyProperty.RegisterReadOnly("DataSourceInternal", typeof(object), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null, CoerceDataSourceInternal));

            // Must follow the key assignment above.
            DataSourceInternalProperty = DataSourceInternalPropertyKey.DependencyProperty;
            #endregion //DataSourceInternalProperty

            #region GridMeasureVersionProperty

            // Registered writable, so any code can set it. A change notification goes out only
            // when the new int differs from the old one, so storing the same number again notifies
            // nobody.
            GridMeasureVersionProperty = DependencyProperty.Register("GridMeasureVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));
            #endregion //GridMeasureVersionProperty

            #region InternalRecordsProperty

            // Writable and typed IList<Record>; with empty metadata the default is null and no
            // callback is attached.
            InternalRecordsProperty = DependencyProperty.Register("InternalRecords", typeof(IList<Record>), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata());
            #endregion //InternalRecordsProperty

            #region ItemsPanelProperty

            // Read-only; only the key holder can supply the items panel template.
            ItemsPanelPropertyKey = DependencyProperty.RegisterReadOnly("ItemsPanel", typeof(System.Windows.Controls.ItemsPanelTemplate), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata());

            ItemsPanelProperty = ItemsPanelPropertyKey.DependencyProperty;
            #endregion //ItemsPanelProperty

            #region OverallSortVersionProperty

            // A writable int starting at 0 with no callback; bindings re-evaluate only when the
            // number actually changes.
            OverallSortVersionProperty = DependencyProperty.Register("OverallSortVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));
            #endregion //OverallSortVersionProperty

            #region PanelSettingsProperty

            // Attached, so any DependencyObject can carry a ListBoxPanelSettings value; the
            // default is null and nothing is inherited.
            PanelSettingsProperty = DependencyProperty.RegisterAttached("PanelSettings", typeof(ListBoxPanelSettings), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata());
            #endregion //PanelSettingsProperty

            #region RecordsInViewVersionProperty
            
            // Read-only and starts at 0; only the key holder can move it, and each distinct value
            // notifies any binding on it.
            RecordsInViewVersionPropertyKey = DependencyProperty.RegisterReadOnly("RecordsInViewVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));

            RecordsInViewVersionProperty = RecordsInViewVersionPropertyKey.DependencyProperty;
            #endregion //RecordsInViewVersionProperty

            #region RenderVersionProperty

            // Starts at 0, like RecordsInViewVersion, and can only be written through its key.
            RenderVersionPropertyKey = DependencyProperty.RegisterReadOnly("RenderVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));

            RenderVersionProperty = RenderVersionPropertyKey.DependencyProperty;
            #endregion //RenderVersionProperty

            #region ScrollableRecordCountVersionProperty

            // Writable and starts at 0, with no callback.
            ScrollableRecordCountVersionProperty = DependencyProperty.Register("ScrollableRecordCountVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));
            #endregion //ScrollableRecordCountVersionProperty

            #region ScrollCountRecalcVersionProperty

            // Unlike the other version counters, it has a change callback,
            // OnScrollCountRecalcVersionChanged, which runs whenever the number changes.
            ScrollCountRecalcVersionProperty = DependencyProperty.Register("ScrollCountRecalcVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0, OnScrollCountRecalcVersionChanged));
            #endregion //ScrollCountRecalcVersionProperty

            #region ScrollVersionProperty

            // Writable and starts at 0, with no callback.
            ScrollVersionProperty = DependencyProperty.Register("ScrollVersion", typeof(int), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(0));
            #endregion //ScrollVersionProperty

            #region HorizontalScrollBarVisibilityProperty

            // Stays Auto until the key holder stores another value; consumers can bind to it but
            // cannot set it.
            HorizontalScrollBarVisibilityPropertyKey =
                DependencyProperty.RegisterReadOnly("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(DataPresenterBase),
                    new FrameworkPropertyMetadata(KnownBoxes.FromValue(ScrollBarVisibility.Auto)));

            HorizontalScrollBarVisibilityProperty = HorizontalScrollBarVisibilityPropertyKey.DependencyProperty;
            #endregion //HorizontalScrollBarVisibilityProperty

            #region VerticalScrollBarVisibility

            // Mirrors the horizontal property above: read-only with an Auto default.
            VerticalScrollBarVisibilityPropertyKey = 
                DependencyProperty.RegisterReadOnly("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(DataPresenterBase),
                    new FrameworkPropertyMetadata(KnownBoxes.FromValue(ScrollBarVisibility.Auto)));

            // Must follow the key assignment above.
            VerticalScrollBarVisibilityProperty = VerticalScrollBarVisibilityPropertyKey.DependencyProperty;
            #endregion //VerticalScrollBarVisibility

            #region ResourceDictionaryLocator
            
            // Registers the primitives, editors and data presenter resource groupings for this
            // type in a single call, which happens once because it sits in the static constructor.
            ThemeManager.RegisterGroupings(typeof(DataPresenterBase),
                PrimitivesResourceSet<PrimitivesGeneric.Locator>.Location.Grouping,
                EditorsResourceSet<EditorsGeneric.Locator>.Location.Grouping,
                DataPresenterResourceSet<DataPresenterGeneric.Locator>.Location.Grouping);
            #endregion // ResourceDictionaryLocator

            #region KeyboardNavigation.ControlTabNavigation

            // KeyboardNavigationMode.None turns off WPF's built-in Ctrl+Tab movement inside the
            // control. OverrideMetadata applies to this type and its subclasses and must run
            // before the property is read on this type, which the static constructor ensures.
            KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
            #endregion //KeyboardNavigation.ControlTabNavigation

            #region KeyboardNavigation.DirectionalNavigation

            // Applies the same None setting to arrow-key navigation.
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
            #endregion //KeyboardNavigation.DirectionalNavigation

            #region KeyboardNavigation.TabNavigation

            // Applies the same None setting to Tab-key navigation, so all three built-in
            // navigation modes are off inside the control.
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
            #endregion //KeyboardNavigation.TabNavigation

            #region Deferred Scrolling

            // Registers the type, not an instance, as a host with DeferredScrollService, so every
            // presenter and subclass is covered by this single call.
            Infragistics.Windows.Scrolling.DeferredScrollService.RegisterDeferredScrollHost(typeof(DataPresenterBase));
            #endregion //Deferred Scrolling

            // A class handler runs for every instance before instance handlers do, and, registered
            // without handledEventsToo, it skips events already marked handled. ScrollChanged
            // bubbles, so scroll changes from ScrollViewers inside the presenter reach
            // OnScrollViewerScrollChanged.
            EventManager.RegisterClassHandler(typeof(DataPresenterBase), ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollViewerScrollChanged));

            // Registered with FocusWithinManager once per type here rather than once per instance.
            FocusWithinManager.RegisterType(typeof(DataPresenterBase));

            // RequestBringIntoView bubbles up from descendants that call BringIntoView, so
            // OnRequestBringIntoView sees those requests for every presenter before any instance
            // handler does.
            EventManager.RegisterClassHandler(typeof(DataPresenterBase), FrameworkElement.RequestBringIntoViewEvent,
                    new RequestBringIntoViewEventHandler(OnRequestBringIntoView));
        }
        #endregion //Constructors	
    }
}
