/*
 * Nested helpers of DataPresenterBase that pick styles for record and header elements, defer a
 * routed command until after layout, record key presses and steer drag-selection scrolling around
 * fixed fields. Each style selector finds a FieldLayout: first from the item when it is a Record,
 * then from the container's own FieldLayout, then from a FieldLayout property read from the
 * container's ancestors. It then hands that layout, which may be null, to the base SelectStyle
 * overload. FixedAreaScrollHelper keeps the fixed locations of the current selection pivot, set
 * through OnPivotItemChanged. Its other two internal methods read that state while the mouse
 * drags.
 */
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Controls;
using System.Windows.Markup;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Events;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Threading;
using System.Security;
using System.Xml.XPath;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors.Events;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Reporting;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase

	/// <summary>
	/// Base class for <see cref="XamDataGrid"/> and <see cref="XamDataCarousel"/> controls.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region HeaderLabelAreaStyleSelector Class

		internal partial class DPHeaderLabelAreaStyleSelector : FieldLayoutSettingsStyleSelector
		{
			/// <summary>
			/// Each fallback runs only while the layout is still null: a Record item's FieldLayout
			/// first, then a HeaderLabelArea container's FieldLayout, then an ancestor lookup from
			/// any Visual container. A null layout is still passed on to the base overload.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Record record = item as Record;
				FieldLayout fl = null;
				if (record != null)
				{
					fl = record.FieldLayout;
				}
				if (fl == null && container != null)
				{
					HeaderLabelArea hla = container as HeaderLabelArea;
					if (hla != null)
					{
						fl = hla.FieldLayout;
					}
					if (fl == null && container is Visual)
					{
						// Reads HeaderLabelArea.FieldLayoutProperty from the container's
						// ancestors, with _presenter passed to the lookup.
						fl = Utilities.GetAncestorPropertyValue((Visual)container, HeaderLabelArea.FieldLayoutProperty, _presenter) as FieldLayout;
					}
				}

				return this.SelectStyle(fl, item, container);
			}
		}

		#endregion //HeaderLabelAreaStyleSelector Class

		#region HeaderPrefixAreaStyleSelector Class

		/// <summary>
		/// HeaderPrefixAreaStyleSelector selector class.
		/// </summary>
		internal class DPHeaderPrefixAreaStyleSelector : FieldLayoutSettingsStyleSelector
		{
			#region Constructor

			/// <summary>
			/// Passes null where the other selectors pass a style-selector property, so only the
			/// HeaderPrefixAreaStyle setting is supplied to the base.
			/// </summary>
			internal DPHeaderPrefixAreaStyleSelector(DataPresenterBase presenter)
				: base(presenter, FieldLayoutSettings.HeaderPrefixAreaStyleProperty, null, typeof(HeaderPrefixArea))
			{
			}

			#endregion //Constructor

			#region Base class overrides

			/// <summary>
			/// Same three-step layout search as the header label selector, with HeaderPrefixArea as
			/// the container type.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Record record = item as Record;
				FieldLayout fl = null;
				if (record != null)
				{
					fl = record.FieldLayout;
				}
				if (fl == null && container != null)
				{
					HeaderPrefixArea hpa = container as HeaderPrefixArea;
					if (hpa != null)
					{
						fl = hpa.FieldLayout;
					}
					if (fl == null && container is Visual)
					{
						// The ancestor lookup reads RecordPrefixArea.FieldLayoutProperty, not a
						// HeaderPrefixArea property.
						fl = Utilities.GetAncestorPropertyValue((Visual)container, RecordPrefixArea.FieldLayoutProperty, _presenter) as FieldLayout;
					}
				}

				return this.SelectStyle(fl, item, container);
			}

			#endregion //Base class overrides
		}

		#endregion // HeaderPrefixAreaStyleSelector Class

		#region DPRecordPresenterStyleSelector Class

		/// <summary>
		/// RecordPresenter selector class.
		/// </summary>
		internal class DPRecordPresenterStyleSelector : FieldLayoutSettingsStyleSelector
		{
			#region Private Members
			
			/// <summary>
			/// Sub-selectors for group-by and expandable-field records. Both are created once in
			/// the constructor and reused for every call.
			/// </summary>
			private GroupByRecordStyleSelector			groupBySelector;
			private ExpandableFieldRecordStyleSelector	expandableSelector;

			#endregion //Private Members
		
			#region Constructor

			/// <summary>
			/// Uses the DataRecordPresenter style and style-selector settings for ordinary records,
			/// and builds the two field-based sub-selectors that share the same presenter.
			/// </summary>
			internal DPRecordPresenterStyleSelector(DataPresenterBase presenter) 
				: base(presenter, DataPresenter.FieldLayoutSettings.DataRecordPresenterStyleProperty, DataPresenter.FieldLayoutSettings.DataRecordPresenterStyleSelectorProperty, typeof(DataRecordPresenter))
			{
				this.groupBySelector	 = new GroupByRecordStyleSelector(presenter);
				this.expandableSelector  = new ExpandableFieldRecordStyleSelector(presenter);
			}

			#endregion //Constructor

			/// <summary>
			/// Select Style based upon the item type and GroupByMode of the FieldLayout
			/// </summary>
			/// <param name="item"></param>
			/// <param name="container"></param>
			/// <returns></returns>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				// verify whether the container is even a valid container. If the container was re-purposed 
				// and is now in a panel from a differnt DataPresenter then it should be cleared of its styling. 
				_presenter.VerifyCurrentPanel(item, container);

				// Special record types are routed before any layout search, so their styles come
				// from field settings or defaults and not from DataRecordPresenterStyle. For
				// example, a GroupByRecord goes to groupBySelector, which styles it by its
				// AssociatedField.
				Record rec = item as Record;
				if (rec != null)
				{
					if (rec is GroupByRecord)
						return this.groupBySelector.SelectStyle(rec, container);
					else if (rec is ExpandableFieldRecord)
						return this.expandableSelector.SelectStyle(rec, container);
					else if (rec is SummaryRecord)
						return this.SelectSummaryPresenterStyle(rec, container);
				}					

				// Records of other types, and items that are not records, use the usual search:
				// item layout, then a RecordPresenter container's layout, then
				// RecordPresenter.FieldLayoutProperty on an ancestor.
				FieldLayout fl = null;
				if (rec != null)
				{
					fl = rec.FieldLayout;
				}
				if (fl == null && container != null)
				{
					RecordPresenter rp = container as RecordPresenter;
					if (rp != null)
					{
						fl = rp.FieldLayout;
					}
					if (fl == null && container is Visual)
					{
						fl = Utilities.GetAncestorPropertyValue((Visual)container, RecordPresenter.FieldLayoutProperty, _presenter) as FieldLayout;
					}
				}

				return this.SelectStyle(fl, item, container);
			}

			/// <summary>
			/// Returns the presenter's default style for SummaryRecordPresenter, whatever the
			/// record's layout or the container.
			/// </summary>
			private Style SelectSummaryPresenterStyle(Record record, DependencyObject container)
			{
				FieldLayout fl = record.FieldLayout;

				return _presenter.GetDefaultStyle( typeof(SummaryRecordPresenter) );
			}


			#region ExpandableFieldRecordStyleSelector Class

			/// <summary>
			/// Styles expandable-field records per Field, using the ExpandableFieldRecordPresenter
			/// style and style-selector properties of FieldSettings.
			/// </summary>
			private class ExpandableFieldRecordStyleSelector : FieldSettingsStyleSelector
			{
				#region Constructor
			
				internal ExpandableFieldRecordStyleSelector(DataPresenterBase presenter) : base(presenter, 
					DataPresenter.FieldSettings.ExpandableFieldRecordPresenterStyleProperty,
					DataPresenter.FieldSettings.ExpandableFieldRecordPresenterStyleSelectorProperty,
					typeof(ExpandableFieldRecordPresenter)
					)
				{
				}

				#endregion //Constructor

				/// <summary>
				/// Expects an ExpandableFieldRecord. The parent selector calls it only after an
				/// is-check; any other item would make rec null and throw at rec.AssociatedField.
				/// </summary>
				public override Style SelectStyle(object item, DependencyObject container)
				{
					ExpandableFieldRecord rec	= item as ExpandableFieldRecord;
					Field field				= rec.AssociatedField;

					return this.SelectStyle( field, rec.FieldLayout, item, container );
				}		
			}
			
			#endregion //ExpandableFieldRecordStyleSelector Class
		
			#region GroupByRecordSelector Class

			/// <summary>
			/// Styles group-by records per Field, using the GroupByRecordPresenter style and
			/// style-selector properties of FieldSettings.
			/// </summary>
			private class GroupByRecordStyleSelector : FieldSettingsStyleSelector
			{
				#region Constructor
			
				internal GroupByRecordStyleSelector(DataPresenterBase presenter) : base(presenter, 
					DataPresenter.FieldSettings.GroupByRecordPresenterStyleProperty,
					DataPresenter.FieldSettings.GroupByRecordPresenterStyleSelectorProperty,
					typeof(GroupByRecordPresenter)
					)
				{
				}

				#endregion //Constructor

				/// <summary>
				/// Expects a GroupByRecord. It is reached only through the parent's type check,
				/// because a different item would leave rec null before AssociatedField is read.
				/// </summary>
				public override Style SelectStyle(object item, DependencyObject container)
				{
					GroupByRecord rec	= item as GroupByRecord;
					Field field			= rec.AssociatedField;

					return this.SelectStyle(field, rec.FieldLayout, item, container);
				}		
			}
	
			#endregion //GroupByRecordSelector Class
		}

		#endregion //DPRecordPresenterStyleSelector Class

		#region DPRecordSelectorStyleSelector Class

		/// <summary>
		/// RecordPresenter selector class.
		/// </summary>
		internal class DPRecordSelectorStyleSelector : FieldLayoutSettingsStyleSelector
		{
			#region Constructor

			/// <summary>
			/// Selects RecordSelector styles from the RecordSelectorStyle and
			/// RecordSelectorStyleSelector settings of the resolved layout.
			/// </summary>
			internal DPRecordSelectorStyleSelector(DataPresenterBase presenter) 
				: base(presenter, DataPresenter.FieldLayoutSettings.RecordSelectorStyleProperty,
				DataPresenter.FieldLayoutSettings.RecordSelectorStyleSelectorProperty, typeof(RecordSelector))
			{
			}

			#endregion //Constructor

			/// <summary>
			/// Layout search as in the other selectors, with RecordSelector as the container type
			/// and as the ancestor property owner.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Record record = item as Record;
				FieldLayout fl = null;
				if (record != null)
				{
					fl = record.FieldLayout;
				}
				if (fl == null && container != null)
				{
					RecordSelector rs = container as RecordSelector;
					if (rs != null)
					{
						fl = rs.FieldLayout;
					}
					if (fl == null && container is Visual)
					{
						fl = Utilities.GetAncestorPropertyValue((Visual)container, RecordSelector.FieldLayoutProperty, _presenter) as FieldLayout;
					}
				}

				return this.SelectStyle(fl, item, container);
			}
		}

		#endregion //DPRecordSelectorStyleSelector Class

		#region DPRecordCellAreaStyleSelector SubClass

		/// <summary>
		/// <see cref="DataRecordCellArea"/> selector class.
		/// </summary>
		internal class DPRecordCellAreaStyleSelector : FieldLayoutSettingsStyleSelector
		{
			#region Constructor

			/// <summary>
			/// Feeds the DataRecordCellArea style and style-selector settings to the base selector.
			/// </summary>
			internal DPRecordCellAreaStyleSelector(DataPresenterBase presenter) 
					: base(presenter, 
					DataPresenter.FieldLayoutSettings.DataRecordCellAreaStyleProperty, 
					DataPresenter.FieldLayoutSettings.DataRecordCellAreaStyleSelectorProperty,
					typeof(DataRecordCellArea))
			{
			}

			#endregion // Constructor

			#region Overrides

			/// <summary>
			/// Layout search as in the other selectors, with DataRecordCellArea as the container
			/// type and as the ancestor property owner.
			/// </summary>
			public override Style SelectStyle(object item, DependencyObject container)
			{
				Record record = item as Record;
				FieldLayout fl = null;
				if (record != null)
				{
					fl = record.FieldLayout;
				}
				if (fl == null && container != null)
				{
					DataRecordCellArea drca = container as DataRecordCellArea;
					if (drca != null)
					{
						fl = drca.FieldLayout;
					}
					if (fl == null && container is Visual)
					{
						fl = Utilities.GetAncestorPropertyValue((Visual)container, DataRecordCellArea.FieldLayoutProperty, _presenter) as FieldLayout;
					}
				}

				return this.SelectStyle(fl, item, container);
			}

			#endregion // Overrides
		}

		#endregion // DPRecordCellAreaStyleSelector SubClass

		/// <summary>
		/// Signature for calls that show a data error message. It takes the text, title, MessageBox
		/// buttons and image, plus a flag that is passed through unchanged.
		/// </summary>
		private delegate void DataErrorMessageDelegate( string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException );

		#region AsyncPageCommand

		/// <summary>
		/// Runs a routed command once, after the presenter's next layout pass. The constructor
		/// subscribes to LayoutUpdated, and the first event unsubscribes. The event then queues
		/// ProcessCommand at Background priority, which hands this object to ApplyAsyncCommand.
		/// </summary>
		private class AsyncPageCommand
		{
			#region Member vars

			/// <summary>
			/// Presenter whose layout pass triggers the command and which receives it in
			/// ApplyAsyncCommand.
			/// </summary>
			private DataPresenterBase		_dp;
			/// <summary>
			/// Command to apply. Set it before the next LayoutUpdated, because only the value
			/// present when the queued callback runs reaches ApplyAsyncCommand.
			/// </summary>
			private RoutedCommand			_command;

			#endregion //Member vars

			#region Constructor
			/// <summary>
			/// Subscription starts right away, so the first LayoutUpdated after construction, even
			/// one already pending, sets off the command.
			/// </summary>
			internal AsyncPageCommand( DataPresenterBase dp )
			{
				_dp = dp;

				this._dp.LayoutUpdated += new EventHandler(this.OnLayoutUpdated);
			}
			#endregion //Constructor

			#region Properties
			internal RoutedCommand Command
			{
				get { return this._command; }
				set { this._command = value; }
			}
			#endregion //Properties

			#region Methods
			/// <summary>
			/// A new delegate instance removes the handler, because delegates compare equal by
			/// target and method. Calling it when already detached does nothing.
			/// </summary>
			internal void Detach( )
			{
				this._dp.LayoutUpdated -= new EventHandler(this.OnLayoutUpdated);
			}
			#endregion //Methods

			#region Event Handlers

			/// <summary>
			/// Detaching first makes this fire once, even if more layout passes occur before the
			/// queued call runs. Background priority lets the dispatcher finish higher-priority
			/// work, such as layout and input, first.
			/// </summary>
			private void OnLayoutUpdated(object sender, EventArgs e)
			{
				// Prevent this event handler being called again when the dispatcher action executes below
				this.Detach();

				this._dp.Dispatcher.BeginInvoke(DispatcherPriority.Background, new GridUtilities.MethodDelegate(this.ProcessCommand));
			}

			/// <summary>
			/// Passes this object, so ApplyAsyncCommand can read Command from it.
			/// </summary>
			private void ProcessCommand()
			{
				this._dp.ApplyAsyncCommand(this);
			} 
			#endregion //Event Handlers
		}

		#endregion //AsyncPageCommand

		#region KeyDownInfo

		/// <summary>
		/// Snapshot of one key press: the key, its modifiers and the system tick count taken when
		/// it was created.
		/// </summary>
		private class KeyDownInfo
		{
			#region Member vars

			private Key					_key;
			private ModifierKeys		_modifiers;
			private int _tickCount;

			#endregion //Member vars

			#region Constructor
			internal KeyDownInfo( Key key, ModifierKeys modifiers )
			{
				// Environment.TickCount counts milliseconds since system start. It wraps to
				// negative values after about 24.9 days, so compare two ticks by subtraction, not
				// by ordering.
				this._tickCount = System.Environment.TickCount;
				this._key = key;
				this._modifiers = modifiers;
			}
			#endregion //Constructor

			#region Properties
			internal Key Key
			{
				get { return this._key; }
				set { this._key = value; }
			}
			internal ModifierKeys Modifiers
			{
				get { return this._modifiers; }
				set { this._modifiers = value; }
			}
			/// <summary>
			/// Settable, so a stored press can be restamped without a new instance.
			/// </summary>
			internal int TickCount
			{
				get { return this._tickCount; }
				set { this._tickCount = value; }
			}
			#endregion //Properties
		}

		#endregion //KeyDownInfo

		#region ProcessSortCriteria Delegate

		/// <summary>
		/// Signature for a callback that processes sort criteria for one FieldLayout.
		/// </summary>
		private delegate void ProcessSortCriteria( FieldLayout fieldLayout );

		#endregion //ProcessSortCriteria Delegate

        #region FixedAreaScrollHelper Class
        
        /// <summary>
        /// Tracks where the current selection pivot sits in fixed or scrollable areas and uses that
        /// to adjust drag-selection auto-scrolling. Pivot state is set in OnPivotItemChanged and
        /// read by AdjustScrollInfoCallback and VerifyNearestCompatibleItem. State is kept
        /// separately for Field, Record and Cell pivots, because a cell has both a record and a
        /// field location.
        /// </summary>
        private class FixedAreaScrollHelper
        {
            #region Constructor

            /// <summary>
            /// Owner supplies the fixed-feature flags, hit testing, nearest-item lookup and the
            /// pending scroll-into-view item.
            /// </summary>
            internal FixedAreaScrollHelper( DataPresenterBase owner )
            {
                this._owner = owner;
            }            

            #endregion // Constructor

            #region Methods

            #region AdjustScrollInfoCallback

            /// <summary>
            /// Changes only a null scrollDirection and leaves timerInterval untouched. Only Field
            /// and Cell items are handled, and only when the layout's orientation differs from the
            /// scroll axis. For example, with IsHorizontal false and a horizontal scroll, fields
            /// run along the scrolled axis, so fixed field areas matter.
            /// </summary>
            internal void AdjustScrollInfoCallback( bool isHorizontal, MouseEventArgs mouseArgs, ISelectableItem item, ref ScrollDirection? scrollDirection, ref double timerInterval )
            {
                // If the scroll direction has already been adjusted then don't do anything and exit out.
                // 
                if ( scrollDirection != null )
                    return;

                FieldLayout fl = GridUtilities.GetFieldLayout( item );

                if ( null == fl )
                    return;

                if ( item is Field || item is Cell )
                {
                    // Adjusting the scroll direction to verify that the item is in the scrollable area
                    //
                    if ( fl.IsHorizontal != isHorizontal )
                        this.AdjustFieldScrollInfo( mouseArgs, item, ref scrollDirection, fl );                                                            
                }
            }

            #endregion AdjustScrollInfoCallback

            #region OnPivotItemChanged
            
            /// <summary>
            /// For a Cell pivot both record and field locations are stored. For a Record or Field
            /// pivot, only the matching one is stored. A pending flag is set whenever the pivot
            /// lies in a fixed, non-Scrollable area. Clearing to null resets only the state of the
            /// old item's kind.
            /// </summary>
            internal void OnPivotItemChanged( ISelectableItem oldValue, ISelectableItem newValue ) 
            {
                if ( oldValue is Cell && newValue == null )
                {                    
                    this._pivotFixedFieldLocationCell       = null;
                    this._pivotFixedRecordLocationCell      = null;
                    this._isInitialCellRecordScrollPending  = false;
                    this._isInitialCellFieldScrollPending   = false;
                }
                else
                {
                    if ( newValue is Cell )
                    {
                        Cell cell                               = newValue as Cell;
                        this._pivotFixedRecordLocationCell      = cell.Record.FixedLocation;
                        this._pivotFixedFieldLocationCell       = cell.Field.FixedLocation;
                        // Example: a cell whose field is FixedToNearEdge and whose record is
                        // Scrollable gets a pending field scroll but no pending record scroll.
                        this._isInitialCellRecordScrollPending  = this._pivotFixedRecordLocationCell != FixedRecordLocation.Scrollable ? true : false;
                        this._isInitialCellFieldScrollPending   = this._pivotFixedFieldLocationCell  != FixedFieldLocation.Scrollable  ? true : false;
                    }
                    else if ( oldValue is Record && newValue == null )
                    {
                        this._pivotFixedRecordLocation      = null;
                        this._isInitialRecordScrollPending  = false;
                    }
                    else if ( newValue is Record )
                    {
                        Record record                       = newValue as Record;                    
                        this._pivotFixedRecordLocation      = record.FixedLocation;
                        this._isInitialRecordScrollPending  = this._pivotFixedRecordLocation != FixedRecordLocation.Scrollable ? true : false;
                    }
                    else if ( oldValue is Field && newValue == null )
                    {
                        this._pivotFixedFieldLocation       = null;
                        this._isInitialFieldScrollPending   = false;
                    }
                    else if ( newValue is Field )
                    {
                        Field field                         = newValue as Field;
                        this._pivotFixedFieldLocation       = field.FixedLocation;
                        this._isInitialFieldScrollPending   = this._pivotFixedFieldLocation  != FixedFieldLocation.Scrollable  ? true : false;
                    }
                }

                // Rechecked on every non-null change, because fixed-field or fixed-record support
                // can be off for the owner. Then the matching pivot state is dropped, so later
                // checks treat the pivot as unset.
                if ( null != newValue )
                {
                    // Fields may be changed at any time, even after the pivot item has changed. Because of this check whether
                    // fixed fields are supported regardless of whether the pivot item is a field or not.
                    // 
                    if ( !this._owner.IsFixedFieldsSupportedResolved )
                    {
                        this._pivotFixedFieldLocation       = null;
                        this._pivotFixedFieldLocationCell   = null;
                        this._isInitialFieldScrollPending   = false;
                        this._isInitialCellFieldScrollPending = false;
                    }

                    // Same as fixed fields above.
                    // 
                    if ( !this._owner.IsFixedRecordsSupportedResolved )
                    {
                        this._pivotFixedRecordLocation      = null;
                        this._pivotFixedRecordLocationCell  = null;
                        this._isInitialCellRecordScrollPending = false;
                        this._isInitialRecordScrollPending  = false;
                    }
                }
            }
            #endregion OnPivotItemChanged

            #region VerifyNearestCompatibleItem

            /// <summary>
            /// Acts only on DataItemPresenter elements, using the field-side pivot state for a
            /// Field or Cell related item. Record pivots, or no stored field location, leave the
            /// element unchanged. The returned element may be null when
            /// VerifyCompatibleItemForField rejects it.
            /// </summary>
            internal ISelectableElement VerifyNearestCompatibleItem( ISelectableElement selectableElement, ISelectableItem relatedItem, MouseEventArgs e )
            {
                DataItemPresenter dip = selectableElement as DataItemPresenter;

                if ( dip != null )
                {
                    FixedFieldLocation? fieldLocation = null;
                    bool isInitialScrollPending = false;

                    if ( relatedItem is Field )
                    {
                        fieldLocation           = this._pivotFixedFieldLocation;
                        isInitialScrollPending  = this._isInitialFieldScrollPending;
                    }
                    else if ( relatedItem is Cell )
                    {
                        fieldLocation           = this._pivotFixedFieldLocationCell;
                        isInitialScrollPending  = this._isInitialCellFieldScrollPending;
                    }

                    if ( fieldLocation != null )
                        this.VerifyCompatibleItemForField( ref selectableElement, relatedItem, dip, fieldLocation.Value, isInitialScrollPending );
                } 
                
                return selectableElement;
            }
            #endregion VerifyNearestCompatibleItem

            #region Private Methods

            #region AdjustFieldScrollInfo

            /// <summary>
            /// Decides the auto-scroll direction from what is under the mouse. Over a near-fixed
            /// field whose pane disallows near-edge scrolling it scrolls Forward, and over a
            /// far-fixed one it scrolls Backward. Otherwise, if the mouse is over a scrollable
            /// field or none, it scrolls toward the nearest compatible fixed field or cell that is
            /// not yet selected.
            /// </summary>
            private void AdjustFieldScrollInfo( MouseEventArgs mouseArgs, ISelectableItem item, ref ScrollDirection? scrollDirection, FieldLayout fieldLayout )
            {
                if ( !this._owner.IsFixedFieldsSupportedResolved )
                    return;

                FixedFieldLayoutInfo fixedFieldInfo = fieldLayout.GetFixedFieldInfo( false );

                if ( fixedFieldInfo == null || !fixedFieldInfo.HasFixedFields )
                    return;

                // Cells use the cell-specific field location, since a cell pivot also carries
                // record state.
                FixedFieldLocation? pivotFixedFieldLocation                 = item is Cell ? this._pivotFixedFieldLocationCell : this._pivotFixedFieldLocation;

                if ( pivotFixedFieldLocation != null )
                {
                    // Hit test at the mouse position relative to the owner, then climb from the
                    // hit element to its DataItemPresenter.
                    IInputElement inputElement          = (IInputElement)this._owner.InputHitTest( mouseArgs.GetPosition( this._owner ) );

                    DataItemPresenter dip               = null;

                    if ( inputElement is DependencyObject )
                        dip                             = Utilities.GetAncestorFromType( (DependencyObject)inputElement, typeof( DataItemPresenter ), true, this._owner ) as DataItemPresenter;
                    
                    // Starts true, so the nearest-item fallback below also runs when no
                    // DataItemPresenter is under the mouse.
                    bool turnedOffFixedEdgeScrolling    = true;
                    
                    if ( dip != null )
                    {                        
                        FixedFieldLocation location     = dip.Field.FixedLocation;
                        VirtualizingDataRecordCellPanel pane   = Utilities.GetAncestorFromType( dip, typeof(VirtualizingDataRecordCellPanel), true, null, typeof( RecordPresenter ) ) as VirtualizingDataRecordCellPanel;
                        
                        if ( pane == null )
                            return;

                        bool isNearFixedEdgeScrollAllowed;
                        bool isFarFixedEdgeScrollAllowed;
                        pane.GetFixedEdgeScrollState( out isNearFixedEdgeScrollAllowed, out isFarFixedEdgeScrollAllowed );
                        
                        // Scrollable pivot over a scrollable field: normal scrolling applies, so
                        // nothing is changed.
                        if ( pivotFixedFieldLocation == location && location == FixedFieldLocation.Scrollable )
                            return;

                        turnedOffFixedEdgeScrolling     = false;

                        // A fixed field under the mouse whose edge scroll is allowed leaves the
                        // direction unset, and no fallback runs.
                        if ( location == FixedFieldLocation.FixedToNearEdge && !isNearFixedEdgeScrollAllowed )
                            scrollDirection             = ScrollDirection.Forward;
                        else if ( location == FixedFieldLocation.FixedToFarEdge && !isFarFixedEdgeScrollAllowed )
                            scrollDirection             = ScrollDirection.Backward;
                        else
                            turnedOffFixedEdgeScrolling = location == FixedFieldLocation.Scrollable ? true : false;                        
                    } 
                    
                    // Fallback: scroll toward the nearest compatible item when it is a fixed
                    // field, or a cell in one, that can still be selected.
                    if ( turnedOffFixedEdgeScrolling )
                    {                                                
                        ISelectableItem nearestItem     = ( (ISelectionHost)this._owner ).GetNearestCompatibleItem( item, mouseArgs );

                        if ( nearestItem != null && nearestItem.IsSelectable && !nearestItem.IsSelected )
                        {
                            Field field = null;

                            if ( nearestItem is Field )
                                field   = nearestItem as Field;
                            else if ( nearestItem is Cell )
                                field   = ((Cell)nearestItem).Field;

                            // Far-edge fields scroll Backward. Near-edge ones scroll Forward, the
                            // only other fixed location used here.
                            if ( field != null && field.FixedLocation != FixedFieldLocation.Scrollable )
                            {
                                if ( field.FixedLocation == FixedFieldLocation.FixedToFarEdge )
                                    scrollDirection                         = ScrollDirection.Backward;
                                else
                                    scrollDirection                         = ScrollDirection.Forward;
                            }                        
                        }
                    }                    
                }                                                
            }

            #endregion AdjustFieldScrollInfo
            
            #region VerifyCompatibleItemForField

            /// <summary>
            /// Keeps or clears selectableElement. It is kept when the field under the mouse shares
            /// the pivot's location and that location is Scrollable, its initial scroll is pending,
            /// or its edge allows scrolling. It is also kept for a different location whose edge
            /// scroll is allowed. Every other path scrolls or brings a field into view, then sets
            /// it to null.
            /// </summary>
            private void VerifyCompatibleItemForField( 
                ref ISelectableElement selectableElement, 
                ISelectableItem relatedItem,
                DataItemPresenter dip, 
                FixedFieldLocation fieldLocation, 
                bool isInitialScrollPending 
                )
            {
                if ( dip.Field == null )
                    return;

                // Without the containing cell panel there is no fixed-edge state to check, so the
                // element is kept.
                VirtualizingDataRecordCellPanel pane = Utilities.GetAncestorFromType( dip, typeof(VirtualizingDataRecordCellPanel), true, null, typeof( RecordPresenter ) ) as VirtualizingDataRecordCellPanel;
                
                if ( pane == null )
                    return;

                FixedFieldLocation location = dip.Field.FixedLocation;
                
                // Same location as the pivot: the element stays unless the pivot's fixed edge
                // currently disallows scrolling.
                if ( location == fieldLocation )
                {
                    // If the initial fixed scrolling is pending or if the field is scrollable then don't do anything.
                    //
                    if ( isInitialScrollPending || fieldLocation == FixedFieldLocation.Scrollable )
                        return;

                    bool isNearFixedEdgeScrollAllowed;
                    bool isFarFixedEdgeScrollAllowed;
                    pane.GetFixedEdgeScrollState( out isNearFixedEdgeScrollAllowed, out isFarFixedEdgeScrollAllowed );

                    if ( fieldLocation == FixedFieldLocation.FixedToNearEdge )
                    {
                        if ( isNearFixedEdgeScrollAllowed )
                            return;
                    }

                    if ( fieldLocation == FixedFieldLocation.FixedToFarEdge )
                    {
                        if ( isFarFixedEdgeScrollAllowed )
                            return;
                    }
                }
                else 
                {
                    // If the initial scroll is pending for whatever the pivot item is then scroll it into view.
                    //
                    if ( isInitialScrollPending )
                    {
                        Nullable<Point> scrollLocation = null;

                        if ( fieldLocation == FixedFieldLocation.FixedToNearEdge )
                        {
                            // Near edge: the point is the negated fixed-area offset. For example,
                            // an offset of (30, 0) gives the point (-30, 0).
                            Vector v    = pane.GetFixedAreaOffset( FixedFieldLocation.FixedToNearEdge, false );
                            scrollLocation = new Point( -v.X, -v.Y );
                        }
                        else
                        {
                            // Far edge: the panel's bottom-right corner is brought into view.
                            scrollLocation = new Point( pane.ActualWidth, pane.ActualHeight );
                        }                        

                        if ( scrollLocation != null )
                            pane.BringIntoView( new Rect( scrollLocation.Value, default( Size ) ) );

                        // Clears only the pending flag for the related item's kind, so the initial
                        // scroll happens once per pivot.
                        if ( relatedItem is Field )
                            this._isInitialFieldScrollPending = false;
                        else if ( relatedItem is Cell )
                            this._isInitialCellFieldScrollPending = false;

                        // Forces a layout pass right away, so the scroll is applied before the
                        // method returns.
                        pane.UpdateLayout( );                        
                    }
                    else
                    {
                        // Not pending: the element stays only if the edge of the field under the
                        // mouse allows scrolling. A Scrollable field there falls through and is
                        // rejected.
                        bool isNearFixedEdgeScrollAllowed;
                        bool isFarFixedEdgeScrollAllowed;
                        pane.GetFixedEdgeScrollState( out isNearFixedEdgeScrollAllowed, out isFarFixedEdgeScrollAllowed );

                        if ( location == FixedFieldLocation.FixedToNearEdge )
                        {
                            if ( isNearFixedEdgeScrollAllowed )
                                return;
                        }

                        if ( location == FixedFieldLocation.FixedToFarEdge )
                        {
                            if ( isFarFixedEdgeScrollAllowed )
                                return;
                        }

                        // Consumes the owner's pending scroll-into-view field only when both it
                        // and the related item are Fields. The pending value is cleared before
                        // BringFieldIntoView.
                        if ( relatedItem is Field && this._owner._itemPendingScrollItemIntoView is Field )
                        {                            
                            Field f = this._owner._itemPendingScrollItemIntoView as Field;
                            this._owner._itemPendingScrollItemIntoView = null;
                            this._owner.BringFieldIntoView( f );
                        }
                    }
                }

                // Reached only on rejecting paths, so the caller gets null and keeps no element
                // for this mouse position.
                selectableElement = null;
            }

            #endregion VerifyCompatibleItemForField

            #endregion Private Methods

            #endregion Methods

            #region Member Variables

            /// <summary>
            /// Fixed record location of a Record pivot. Null when the pivot is not a record or
            /// fixed records are unsupported.
            /// </summary>
            private Nullable<FixedRecordLocation>       _pivotFixedRecordLocation;
            /// <summary>
            /// Fixed field location of a Field pivot, null under the same rules for fields.
            /// </summary>
            private Nullable<FixedFieldLocation>        _pivotFixedFieldLocation;
            /// <summary>
            /// Record-side location of a Cell pivot, kept apart from the Record pivot's value.
            /// </summary>
            private Nullable<FixedRecordLocation>       _pivotFixedRecordLocationCell;
            /// <summary>
            /// Field-side location of a Cell pivot, read for Cell items in both field-scrolling
            /// methods.
            /// </summary>
            private Nullable<FixedFieldLocation>        _pivotFixedFieldLocationCell;
            private DataPresenterBase                   _owner;

            /// <summary>
            /// True while a cell pivot in a fixed field has not yet had its first scroll into view.
            /// VerifyCompatibleItemForField clears it after scrolling.
            /// </summary>
            private bool                                _isInitialCellFieldScrollPending;
            private bool                                _isInitialCellRecordScrollPending;
            private bool                                _isInitialRecordScrollPending;
            private bool                                _isInitialFieldScrollPending;
            
            #endregion //Member Variables
        }

        #endregion //FixedAreaScrollHelper Class
	}

	#endregion // DataPresenterBase
}
