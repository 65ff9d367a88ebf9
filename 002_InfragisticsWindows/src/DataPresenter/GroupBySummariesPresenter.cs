/*
 * Lays out the summary row shown under a grouped record, a toggle button that hosts a
 * calculator-selection popup, and a per-calculator checked flag. The presenter gives itself a
 * fresh SummaryRecord as DataContext whenever its GroupByRecord changes. VerifySummaries then
 * reads the record's summary results, publishes them through three read-only properties, and
 * rebuilds trackers that recalculate results or dirty the group description when results change.
 * The button drives the popup through coercion of IsChecked: opening asks the descendant selection
 * control for permission, and closing reports whether a cancel button closed it. Holders keep a
 * single choice when the selection control disallows multiple summaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Internal;

namespace Infragistics.Windows.DataPresenter
{
	#region GroupBySummariesPresenter

	/// <summary>
	/// A <see cref="Control"/> that displays summaries for a <see cref="GroupByRecord"/>.
	/// </summary>
	/// <remarks>
	/// <p class="body">
	/// <see cref="GroupByRecordPresenter"/> contains a <see cref="GroupBySummariesPresenter"/> if the associated 
	/// group-by record has any available child summaries.
	/// </p>
	/// </remarks>
	/// <seealso cref="SummaryResult"/>
	/// <seealso cref="GroupByRecordPresenter"/>
	[DesignTimeVisible( false )]
	public class GroupBySummariesPresenter : Control
	{
		#region Private Members
		
		/// <summary>
		/// Watches the SummariesVersion path from this presenter and calls VerifySummaries through
		/// it; created once in the constructor and kept for the presenter's lifetime.
		/// </summary>
		private PropertyValueTracker _summariesVersionTracker;
		/// <summary>
		/// Trackers for the current summary results; VerifySummaries replaces the whole list each
		/// time, so earlier trackers are no longer held here.
		/// </summary>
		private ArrayList _propertyChangeTrackers;
		#endregion //Private Members
		#region Constructor
		/// <summary>
		/// The presenter is not focusable and looks up its default style by its own type.
		/// </summary>
		static GroupBySummariesPresenter()
		{
			GroupBySummariesPresenter.FocusableProperty.OverrideMetadata( typeof( GroupBySummariesPresenter ), new FrameworkPropertyMetadata( KnownBoxes.FalseBox ) );
			GroupBySummariesPresenter.DefaultStyleKeyProperty.OverrideMetadata( typeof( GroupBySummariesPresenter ), new FrameworkPropertyMetadata( typeof( GroupBySummariesPresenter ) ) );
		}
 
		/// <summary>
		/// Initializes a new <see cref="GroupBySummariesPresenter"/>
		/// </summary>
		public GroupBySummariesPresenter()
		{
			// The path starts at this presenter's GroupByRecord, so changing the summary
			// definitions of the grouped children re-runs VerifySummaries.
			_summariesVersionTracker = new PropertyValueTracker( this, "GroupByRecord.ChildRecords.SummaryResults.SummaryDefinitions.SummariesVersion", VerifySummaries, true );
		}
		#endregion //Constructor

		#region Base class overrides

		#region OnApplyTemplate

		/// <summary>
		/// This method is invoked when the apply template method is invoked.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Re-run after the template is applied, with the current record, so the margin binding
			// also covers the templated parts.
			SummaryRecordPresenter.InitializeContentAreaMarginBinding( this, this.GroupByRecord, this.GetType() );
		}

		#endregion //OnApplyTemplate

		#endregion //Base class overrides

		#region Public Properties

		#region ContentAreaMargins

		/// <summary>
		/// Identifies the <see cref="ContentAreaMargins"/> dependency property
		/// </summary>
		/// <seealso cref="ContentAreaMargins"/>
		public static readonly DependencyProperty ContentAreaMarginsProperty = SummaryRecordPresenter.ContentAreaMarginsProperty.AddOwner( typeof( GroupBySummariesPresenter ) );

		/// <summary>
		/// Specifies the amount of indent for summaries stacked vertically
		/// </summary>
		/// <seealso cref="ContentAreaMarginsProperty"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Bindable( true )]
		public Thickness ContentAreaMargins
		{
			get { return (Thickness)this.GetValue( GroupBySummariesPresenter.ContentAreaMarginsProperty ); }
			set { this.SetValue( GroupBySummariesPresenter.ContentAreaMarginsProperty, value ); }
		}

		#endregion //ContentAreaMargins	
    
		#region DisplaySummariesAsCells

		private static readonly DependencyPropertyKey DisplaySummariesAsCellsPropertyKey = DependencyProperty.RegisterReadOnly( 
			"DisplaySummariesAsCells", 
			typeof( bool ), 
			typeof( GroupBySummariesPresenter ), 
			new FrameworkPropertyMetadata( KnownBoxes.FalseBox )

			);

		/// <summary>
		/// Identifies the <see cref="DisplaySummariesAsCells"/> dependency property
		/// </summary>
		/// <seealso cref="DisplaySummariesAsCells"/>
		public static readonly DependencyProperty DisplaySummariesAsCellsProperty = DisplaySummariesAsCellsPropertyKey.DependencyProperty;

		/// <summary>
		/// Specifies if summaries are displayed as cells inside the <see cref="GroupByRecordPresenter"/> or below the description like other record types.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// This value is determined by the <see cref="FieldLayout.GroupBySummaryDisplayModeResolved"/> property.  If the 
		/// <b>GroupBySummaryDisplayModeResolved</b> property is <b>GroupBySummaryDisplayMode.SummaryCellsAlwaysBelowDescription</b> 
		/// then <b>DisplaySummariesAsCells</b> is <b>True</b>; otherwise, it is <b>False</b>.
		/// </p>
		/// </remarks>
		/// <seealso cref="DisplaySummariesAsCellsProperty"/>
		[Browsable( false )]
		[ReadOnly( true )]
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool DisplaySummariesAsCells
		{
			get { return (bool)this.GetValue( GroupBySummariesPresenter.DisplaySummariesAsCellsProperty ); }
		}

		#endregion //DisplaySummariesAsCells	
    
		#region GroupByRecord

		/// <summary>
		/// Identifies the <see cref="GroupByRecord"/> dependency property
		/// </summary>
		/// <seealso cref="GroupByRecord"/>
		public static readonly DependencyProperty GroupByRecordProperty = DependencyProperty.Register( "GroupByRecord",
			typeof( GroupByRecord ), typeof( GroupBySummariesPresenter ), new FrameworkPropertyMetadata( null,
				FrameworkPropertyMetadataOptions.None,
				new PropertyChangedCallback( OnGroupByRecordChanged ) ) );

		/// <summary>
		/// Returns or sets the <see cref="GroupByRecord"/> for which summaries will be displayed.
		/// </summary>
		/// <seealso cref="GroupByRecordProperty"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Bindable( true )]
		public GroupByRecord GroupByRecord
		{
			get { return (GroupByRecord)this.GetValue( GroupBySummariesPresenter.GroupByRecordProperty ); }
			set { this.SetValue( GroupBySummariesPresenter.GroupByRecordProperty, value ); }
		}

		private static void OnGroupByRecordChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
		{
			GroupBySummariesPresenter groupBySummariesPresenter = (GroupBySummariesPresenter)dependencyObject;

			// The summaries presenter must always get references to its own SummaryRecord because the summary count is 
			// different in a summaries presenter.
			SummaryRecord summaryRecord = null;
			// Any non-GroupByRecord value, including null, leaves summaryRecord null, so the
			// DataContext is cleared.
			GroupByRecord groupByRecord = e.NewValue as GroupByRecord;

			// The record is built from the group's own field layout and child records, with the
			// group-by summaries context.
			if ( groupByRecord != null )
				summaryRecord = new SummaryRecord( groupByRecord.FieldLayout, groupByRecord.ChildRecords, SummaryDisplayAreaContext.InGroupByRecordsSummariesContext );

			// Each change replaces the DataContext with a new SummaryRecord, so bindings in the
			// template see the record built for this group.
			groupBySummariesPresenter.DataContext = summaryRecord;

			// Must be called after the change is made because it will look at the current data context, which must be the summary record.
			SummaryRecordPresenter.InitializeContentAreaMarginBinding( groupBySummariesPresenter, groupBySummariesPresenter.GroupByRecord, groupBySummariesPresenter.GetType() );

			// Make sure the DisplaySummariesAsCells and HasSummaries properties are correct
			groupBySummariesPresenter.VerifySummaries();
		}

		#endregion //GroupByRecord	
    
		#region HasSummaries

		private static readonly DependencyPropertyKey HasSummariesPropertyKey = DependencyProperty.RegisterReadOnly(
			"HasSummaries", 
			typeof( bool ),
			typeof( GroupBySummariesPresenter ), 
			new FrameworkPropertyMetadata( KnownBoxes.FalseBox )
	);

		/// <summary>
		/// Identifies the <see cref="HasSummaries"/> dependency property.
		/// </summary>
		/// <seealso cref="HasSummaries"/>
		public static readonly DependencyProperty HasSummariesProperty = HasSummariesPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns true if summaries exist.
		/// </summary>
		/// <seealso cref="HasSummariesProperty"/>
		[Browsable( false )]
		[ReadOnly( true )]
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool HasSummaries
		{
			get { return (bool)this.GetValue( GroupBySummariesPresenter.HasSummariesProperty ); }
		}

		#endregion //HasSummaries	
    
		#region SummaryResults

		private static readonly DependencyPropertyKey SummaryResultsPropertyKey = DependencyProperty.RegisterReadOnly( 
			"SummaryResults",
			typeof( IEnumerable<SummaryResult> ),
			typeof( GroupBySummariesPresenter ),
			new FrameworkPropertyMetadata( null ) 
		);


		/// <summary>
		/// Identifies the <see cref="SummaryResults"/> dependency property
		/// </summary>
		/// <seealso cref="SummaryResults"/>
		public static readonly DependencyProperty SummaryResultsProperty = SummaryResultsPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns the collection of <see cref="SummaryResult"/> objects that should be displayed as part of the presenter.
		/// </summary>
		/// <seealso cref="SummaryResultsProperty"/>
		[Browsable( false )]
		[ReadOnly( true )]
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IEnumerable<SummaryResult> SummaryResults
		{
			get { return (IEnumerable<SummaryResult>)this.GetValue( GroupBySummariesPresenter.SummaryResultsProperty ); }
		}

		#endregion //SummaryResults	
    
		#endregion //Public Properties

		#region Private/Internal Methods

		#region VerifySummaries

		/// <summary>
		/// Recomputes SummaryResults, HasSummaries and DisplaySummariesAsCells from the current
		/// GroupByRecord, and rebuilds the result trackers. It runs when the record changes and
		/// through the SummariesVersion tracker.
		/// </summary>
		private void VerifySummaries()
		{
			GroupByRecord gbr = this.GroupByRecord;
			
			// With no GroupByRecord there are no results, so the presenter ends with
			// SummaryResults null and HasSummaries false.
			IEnumerable<SummaryResult> summaryResults = gbr != null ? gbr.GetSummaryResults() : null;

			// Stays false unless a field layout exists and resolves to
			// SummaryCellsAlwaysBelowDescription; every other mode, or no layout, gives false.
			bool displaySummariesAsCells = false;

			FieldLayout fieldLayout = gbr != null ? gbr.FieldLayout : null;

			GroupBySummaryDisplayMode groupBySummaryDisplayMode;
			if ( fieldLayout != null )
			{
				groupBySummaryDisplayMode = fieldLayout.GroupBySummaryDisplayModeResolved;
				if ( groupBySummaryDisplayMode == GroupBySummaryDisplayMode.SummaryCellsAlwaysBelowDescription )
					displaySummariesAsCells = true;
			}
			
			// Recreate the property trackers
			_propertyChangeTrackers = new ArrayList( );

			// Set by the loop, so an empty but non-null result sequence still gives HasSummaries
			// false while SummaryResults holds that empty sequence.
			bool hasSummaries = false;

			if ( summaryResults != null )
			{
				foreach ( SummaryResult summaryResult in summaryResults )
				{
					hasSummaries = true;

					// A change in a result's DataVersion reaches VerifySummaryCalculations, which
					// recalculates every result and dirties the group description.
					PropertyValueTracker tracker = new PropertyValueTracker( summaryResult, "DataVersion", VerifySummaryCalculations, true );

					// Cache the tracker and throttle the time since summaries are constantly being
					// recalculated on ViewableRecords property change
					tracker.ThrottleTime = 250;
					_propertyChangeTrackers.Add( tracker );

					if ( gbr != null )
					{
						// Text and visibility changes only need the group's description redrawn,
						// so these two trackers call the record's DirtyDescriptionWithSummaries
						// directly. Each result gets three trackers, so two results give six
						// entries in the list.
						tracker = new PropertyValueTracker( summaryResult, "DisplayText", gbr.DirtyDescriptionWithSummaries, true );

						// Cache the tracker and throttle the time since summaries are constantly being
						// recalculated on ViewableRecords property change
						tracker.ThrottleTime = 250;
						_propertyChangeTrackers.Add( tracker );

						// Whether summary result is visible or not can change.
						// 
						tracker = new PropertyValueTracker( summaryResult, "PositionFieldResolved.VisibilityResolved", gbr.DirtyDescriptionWithSummaries, true );
						tracker.ThrottleTime = 250;
						_propertyChangeTrackers.Add( tracker );
					}
				}
			}

			// These values must be set before VerifySummaryCalculations, which enumerates
			// this.SummaryResults; set afterwards, it would calculate the previous results.
			this.SetValue( GroupBySummariesPresenter.SummaryResultsPropertyKey, summaryResults );
			this.SetValue( GroupBySummariesPresenter.HasSummariesPropertyKey, hasSummaries );
			this.SetValue( GroupBySummariesPresenter.DisplaySummariesAsCellsPropertyKey, displaySummariesAsCells );

			// Call this method in VerifySummaries so that calculations are done before adding them
			this.VerifySummaryCalculations( );

			// The enclosing GroupByRecordPresenter is told only after HasSummaries and
			// DisplaySummariesAsCells hold their new values, so it reads current values when it
			// decides whether to show summaries.
			GroupByRecordPresenter gbrPresenter = Utilities.GetAncestorFromType( this, typeof( GroupByRecordPresenter ), true ) as GroupByRecordPresenter;
			if ( gbrPresenter != null )
				gbrPresenter.UpdateShouldDisplaySummaries( );
		}

		#endregion //VerifySummaries

		#region VerifySummaryCalculations

		/// <summary>
		/// Makes each published result calculate, then dirties the group's description so text
		/// built from the results is rebuilt.
		/// </summary>
		private void VerifySummaryCalculations( )
		{
			GroupByRecord gbr = this.GroupByRecord;

			IEnumerable<SummaryResult> summaryResults = this.SummaryResults;
			if ( null != summaryResults )
			{
				// Walks the published property rather than asking the record again, so it covers
				// exactly the results tracked by the last VerifySummaries.
				foreach ( SummaryResult summaryResult in summaryResults )
					summaryResult.EnsureCalculated();
			}

			if ( gbr != null )
				gbr.DirtyDescriptionWithSummaries();
		}

		#endregion //VerifySummaryCalculations
    
		#endregion //Private/Internal Methods
	}

	#endregion //GroupBySummariesPresenter

	#region SummaryButton

	/// <summary>
	/// A control that displays button face and summary calculator pop up.
	/// </summary>
	[DesignTimeVisible( false )]
	public class SummaryButton : System.Windows.Controls.Primitives.ToggleButton
	{
		#region Private members

		/// <summary>
		/// True when the popup was last closed by a cancel button. It is set before IsChecked goes
		/// false so the coercion can pass it to the selection control's OnClosed, and reset
		/// whenever the popup opens.
		/// </summary>
		private bool _isCanceled;
		#endregion //Private members

		#region Constructor

		static SummaryButton()
		{
			// Focusable will be false because we don't handle its keyboard interactions.
			SummaryButton.FocusableProperty.OverrideMetadata( typeof( SummaryButton ), new FrameworkPropertyMetadata( KnownBoxes.FalseBox ) );
			SummaryButton.DefaultStyleKeyProperty.OverrideMetadata( typeof( SummaryButton ), new FrameworkPropertyMetadata( typeof( SummaryButton ) ) );
			// Opening and closing the popup goes through this coercion, so every change of
			// IsChecked, from a click or from code, passes through OnCoerceIsChecked.
			SummaryButton.IsCheckedProperty.OverrideMetadata( typeof( SummaryButton ), new FrameworkPropertyMetadata( null, new CoerceValueCallback( OnCoerceIsChecked ) ) );
		}

		/// <summary>
		/// Initializes a new <see cref="SummaryButton"/> instance.
		/// </summary>
		public SummaryButton()
		{
			// Click bubbles up from buttons inside the button's content as well as from the button
			// itself.
			this.AddHandler( SummaryButton.ClickEvent, new RoutedEventHandler( OnButtonClick ) );
			// Disables the DialogCancel command from auto-closing the popup.
			CommandManager.AddPreviewCanExecuteHandler(this, this.OnPreviewCanExecuteCommandHandler);
		}
		#endregion //Constructor

		#region Base class overrides

		#region OnMouseLeftButtonDown

		/// <summary>
		/// Called before the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> event
		/// occurs.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// Don't allow Summary button to handle the mouse left button down if it's not over the 
			// main area of the control.
			// 
			Point position = e.GetPosition( this );
			Rect bounds = new Rect( this.RenderSize );
			// A press whose position lies outside the button's own rectangle, such as x below zero
			// or beyond the render width, is marked handled and skips the toggle's base handling.
			if ( ! bounds.Contains( position ) )
			{
				e.Handled = true;
				return;
			}

			base.OnMouseLeftButtonDown( e );
		}

		#endregion // OnMouseLeftButtonDown

		#endregion //Base class overrides

		#region Public Properties

		#region Field

		/// <summary>
		/// Identifies the <see cref="Field"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FieldProperty = DependencyProperty.Register( "Field",
			typeof( Field ), typeof( SummaryButton ), new FrameworkPropertyMetadata( null, null ) );

		/// <summary>
		/// Returns the associated <see cref="Field"/>.
		/// </summary>
		/// <seealso cref="FieldProperty"/>
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Field Field
		{
			get { return (Field)this.GetValue( SummaryButton.FieldProperty ); }
			set { this.SetValue( SummaryButton.FieldProperty, value ); }
		}

		#endregion //Field

		#endregion //Public Properties

		#region Private Methods

		#region OnCoerceIsChecked
 
		/// <summary>
		/// Opens or closes the selection control on a real transition and can veto opening by
		/// coercing the value to false.
		/// </summary>
		private static object OnCoerceIsChecked( DependencyObject dependencyObject, object valueAsObject )
		{
			SummaryButton summaryButton = (SummaryButton)dependencyObject;

			// A null (indeterminate) value counts as unchecked both for the new and the current
			// value, so null to false is not a transition.
			bool isChecked = valueAsObject is bool && (bool)valueAsObject;
			bool wasChecked = summaryButton.IsChecked is bool && (bool)summaryButton.IsChecked;
			// Setting the same state twice does nothing; for example, false to true when already
			// true skips both the open and close calls.
			if ( isChecked != wasChecked )
			{
				// Without a selection control among the descendants the value is accepted as is
				// and no open or close notice is sent.
				SummaryCalculatorSelectionControl control = (SummaryCalculatorSelectionControl)GridUtilities.GetTrivialDescendantOfType( summaryButton, typeof( SummaryCalculatorSelectionControl ), true );
				if ( null != control )
				{
					if ( isChecked )
					{
						summaryButton._isCanceled = false;
						// If the control refuses to open, the coerced value is false, so the
						// button stays unchecked and the popup does not show.
						if ( ! control.OnOpenning() )
							return false;
					}
					else
					{
						// Receives the flag OnButtonClick set just before it set IsChecked to
						// false: true after a cancel button, false after an OK button or any other
						// close.
						control.OnClosed( summaryButton._isCanceled );
					}
				}
			}

			return valueAsObject;
		}

		#endregion //OnCoerceIsChecked

		#region OnButtonClick

		/// <summary>
		/// Closes the popup in response to its OK or cancel buttons. The original source is cast to
		/// Button, so a click whose source is this ToggleButton itself, which is not a Button, is
		/// ignored here.
		/// </summary>
		private void OnButtonClick( object sender, RoutedEventArgs e )
		{
			Button button = e.OriginalSource as Button;

			if ( null != button )
			{
				// Any other button click, one that is neither cancel nor default, clears the flag
				// but leaves the popup open.
				this._isCanceled = false;
				// A button counts as cancel either by its IsCancel setting or by the
				// RowSummaryCancelButton name, so template buttons work without setting IsCancel.
				if ( button.IsCancel || button.Name == "RowSummaryCancelButton" )
				{
					this._isCanceled = true;
					// The flag is set before this assignment because the assignment runs the
					// coercion, which reads it.
					this.IsChecked = false;
				}
				else if ( button.IsDefault || button.Name == "RowSummaryOkButton" )
				{
					this._isCanceled = false;
					this.IsChecked = false;
				}
			}
		}

		#endregion //OnButtonClick

		#region OnPreviewCanExecuteCommandHandler

		/// <summary>
		/// Intercepts CanExecute in the preview phase so the DialogCancel command is reported as
		/// not executable and goes no further.
		/// </summary>
		private void OnPreviewCanExecuteCommandHandler(object sender, CanExecuteRoutedEventArgs e)
		{
			// Disables the DialogCancel command from auto-closing the popup.
			RoutedCommand command = e.Command as RoutedCommand;
			if (command != null)
			{
				// The command is matched by name, so any RoutedCommand named DialogCancel is
				// blocked, whatever class declares it.
				if (string.Equals("DialogCancel", command.Name))
				{
					e.CanExecute = false;
					e.ContinueRouting = false;
					e.Handled = true;
				}
			}
		}

		#endregion //OnPreviewCanExecuteCommandHandler

		#endregion //Private Methods
	}

	#endregion //SummaryButton

	#region SummaryCalculatorHolder

	/// <summary>
	/// Represents a summary calculator and whether it has been selected.
	/// </summary>
	[DesignTimeVisible( false )]
	public class SummaryCalculatorHolder : DependencyObject
	{
		#region Private members

		/// <summary>
		/// The control that owns the list of holders; it is read when this holder becomes checked,
		/// to decide whether other holders must be unchecked.
		/// </summary>
		private SummaryCalculatorSelectionControl _selectionControl;
		private SummaryCalculator _calculator;

		#endregion Private members

		#region Constructor

		internal SummaryCalculatorHolder( SummaryCalculatorSelectionControl selectionControl, SummaryCalculator calculator, bool isChecked )
		{
			// Both references are required; the holder is only created internally and never
			// changes them afterwards.
			GridUtilities.ValidateNotNull(selectionControl);
			GridUtilities.ValidateNotNull(calculator);
			_selectionControl = selectionControl;
			_calculator = calculator;
			// Assigned after the fields are set, because a true value runs OnIsCheckedChanged,
			// which reads SelectionControl.
			this.IsChecked = isChecked;
		}

		#endregion //Constructor

		#region Public Properties

		#region Calculator

		/// <summary>
		/// Returns the associated <see cref="SummaryCalculator"/>.
		/// </summary>
		public SummaryCalculator Calculator
		{
			get { return _calculator; }
		}
		#endregion //Calculator

		#region IsChecked

		/// <summary>
		/// Identifies the <see cref="IsChecked"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register( "IsChecked", 
			typeof( bool ), typeof( SummaryCalculatorHolder ), new FrameworkPropertyMetadata( KnownBoxes.FalseBox,
			new PropertyChangedCallback( OnIsCheckedChanged ) ) );

		/// <summary>
		/// Indicates whether the associated <see cref="SummaryCalculator"/> is currently in use.
		/// </summary>
		/// <seealso cref="IsCheckedProperty"/>
		[Bindable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsChecked
		{
			get { return (bool)this.GetValue( SummaryCalculatorHolder.IsCheckedProperty ); }
			set { this.SetValue( SummaryCalculatorHolder.IsCheckedProperty, value ); }
		}

		/// <summary>
		/// Keeps a single checked calculator when the selection control disallows multiple
		/// summaries. For example, with A checked, checking B sets A to false; A's own callback
		/// then sees false and does nothing, so the loop does not recurse.
		/// </summary>
		private static void OnIsCheckedChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
		{
			SummaryCalculatorHolder holder = (SummaryCalculatorHolder)dependencyObject;
			bool isChecked = (bool)e.NewValue;

			// Unchecking never affects other holders, so clearing every holder leaves no
			// calculator selected.
			if (isChecked)
			{
				SummaryCalculatorSelectionControl control = holder.SelectionControl;
				// When AllowMultipleSummaries is true, any number of holders may be checked
				// together.
				if (null != control && false == control.AllowMultipleSummaries)
				{
					IEnumerable<SummaryCalculatorHolder> holders = control.SummaryCalculatorHolders;
					if (null != holders)
					{
						foreach (SummaryCalculatorHolder tempHolder in holders)
						{
							// The holder being checked is skipped so it keeps its new true value.
							if (tempHolder != holder)
								tempHolder.IsChecked = false;
						}
					}
				}
			}
		}

		#endregion //IsChecked

		#region SelectionControl

		/// <summary>
		/// Returns the associated <see cref="SummaryCalculatorSelectionControl"/>.
		/// </summary>
		public SummaryCalculatorSelectionControl SelectionControl
		{
			get { return _selectionControl; }
		}
		#endregion //SelectionControl

		#endregion //Public Properties
	}

	#endregion //SummaryCalculatorHolder

}
