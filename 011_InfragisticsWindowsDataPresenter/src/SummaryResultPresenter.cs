using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Internal;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
	/// Element used to present the summary result.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <b>SummaryResultPresenter</b> is responsible for displaying the <see cref="SummaryResult"/> value.</para>
    /// <para class="body"><seealso cref="DefaultSummaryContentPresenter"/></para>
	/// </remarks>
	[DesignTimeVisible(false)]
    public class SummaryResultPresenter : Control
    {
		#region Private Members

		/// <summary>
		/// Delay in milliseconds used to throttle recalculation when the summary data version
		/// changes.
		/// </summary>
		internal const int THROTTLE_TIME = 250;
		private Infragistics.Windows.Internal.PropertyValueTracker			_summaryDataVersionTracker;

		// when we do not recalc the result because the group-by record is deactivated
		// we'll set this flag and when the record is re-activated we'll recalc.
		private bool														_summaryRecalcBypassed_recordDeactivated;

		// when we do not recalc the result because the grid is scrolling
		// we'll set this flag and when scrolling stops we'll recalc.
		private bool														_summaryRecalcBypassed_scrolling;
		/// <summary>
		/// Watches the data presenter's IsScrolling while a scrolling bypass is pending; it is
		/// non-null only while that bypass flag is set.
		/// </summary>
		private Infragistics.Windows.Internal.PropertyValueTracker			_summaryRecalcBypassed_scrolling_pvt;

		private SummaryResult												_cachedSummaryResult;

		#endregion //Private Members	
    
		#region Constructor

		static SummaryResultPresenter()
		{			
			IsCalculationPendingPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("IsCalculationPending",
				typeof(bool), typeof(SummaryResultPresenter), KnownBoxes.FalseBox, null);

			IsCalculationPendingProperty = IsCalculationPendingPropertyKey.DependencyProperty;

			SummaryResultProperty = DependencyProperty.Register("SummaryResult",
				typeof(SummaryResult), typeof(SummaryResultPresenter),
				new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSummaryResultChanged)));
		
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryResultPresenter), new FrameworkPropertyMetadata(typeof(SummaryResultPresenter)));
			UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryResultPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}

		/// <summary>
		/// Initializes a new <see cref="SummaryResultPresenter"/>
		/// </summary>
		public SummaryResultPresenter() : base()
		{
			// Hooked in the constructor so data version changes are tracked from the start; the
			// tracker is dropped and rehooked around deferred recalcs.
			this.EnsureSummaryDataVersionTracker();
		}

		#endregion //Constructor	

		#region Base Class Overrides

		#region OnCreateAutomationPeer

		/// <summary>
		/// Returns class specific instances of <see cref="AutomationPeer"/>
		/// </summary>
		/// <returns>The <see cref="AutomationPeer"/> object for the SummaryResultPresenter; never <b>null</b> (<b>Nothing</b> in Visual Basic).</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SummaryResultPresenterAutomationPeer( this );
		}

		#endregion //OnCreateAutomationPeer 
    
		#endregion //Base Class Overrides

		#region Properties

		#region Public Properties

		#region IsCalculationPending

		private static readonly DependencyPropertyKey IsCalculationPendingPropertyKey;

		/// <summary>
		/// Identifies the <see cref="IsCalculationPending"/> dependency property.
		/// </summary>
		/// <remarks>
		/// <p class="body">During an optimized mode such as when a group-by record is deactivated or the data is being scrolled a summary may not be recalculated immediately when its cached value is out-of-date. This property will be true when a summary's data version has changed but the summary result has not been recalculated when this presenter finds out about the data version change.</p>
		/// <p class="body">When the grid is worked with in certain optimized modes a summary may not be recalculated as soon as the data driving the summary is changed. This will be indicated by this property being set to true. For example, the default (summary) level has a <see cref="SummaryRecord">SummaryRecord</see> associated with it and it displays summaries results for all of the child records. If we deactivate a <see cref="GroupByRecord">GroupByRecord</see> within that <see cref="SummaryRecord">SummaryRecord</see> then summaries associated with that <see cref="SummaryRecord">SummaryRecord</see> will not recalculate immediately to reflect the change in the underlying data. This will be true when our currently active <see cref="DataRecord">DataRecord</see> belongs to a <see cref="GroupByRecord">GroupByRecord</see> that is deactivated. This property will be set to true and these summaries will not be recalculated until that group-by record is activated. Another example where this will be true is when we are scrolling the data quickly. In this case we have built into this logic to deal with the intermediate scrolling state to avoid redundant summary calculation so we don’t calculate the summaries while the grid is in a scrolling state. Once we know scrolling has stopped we will finally go ahead and re-calculate the summaries.</p>
		/// </remarks>
		public static readonly DependencyProperty IsCalculationPendingProperty;

		/// <summary>
		/// Returns true if the calculated value known to this result presenter is out-of-date to the associated <see cref="SummaryResult">SummaryResult</see>.
		/// </summary>
		/// <seealso cref="IsCalculationPendingProperty"/>
		public bool IsCalculationPending
		{
			get { return (bool)this.GetValue(SummaryResultPresenter.IsCalculationPendingProperty); }
			internal set { this.SetValue(SummaryResultPresenter.IsCalculationPendingPropertyKey, value); }
		}

		#endregion //IsCalculationPending

		#region SummaryResult

		/// <summary>
		/// Identifies the <see cref="SummaryResult"/> dependency property
		/// </summary>
		/// <seealso cref="SummaryResult"/>
		public static readonly DependencyProperty SummaryResultProperty;

		/// <summary>
		/// A new result may already be dirty, so the pending flag is refreshed immediately instead
		/// of waiting for a data version change.
		/// </summary>
		private static void OnSummaryResultChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			SummaryResultPresenter srp = (SummaryResultPresenter)obj;

			srp._cachedSummaryResult = (SummaryResult)e.NewValue;
			srp.VerifyIsCalculationPending();
		}

		/// <summary>
		/// Gets/sets the <see cref="SummaryResult"/> to be represented by this element.
		/// </summary>
		/// <seealso cref="SummaryResultProperty"/>
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		public SummaryResult SummaryResult
		{
			get
			{
				return _cachedSummaryResult;
			}
			set
			{
				this.SetValue(SummaryResultPresenter.SummaryResultProperty, value); 
			}
		}

		#endregion //SummaryResult	
    
		#endregion //Public Properties	
    
		#endregion //Properties

		#region Methods

		#region Private Methods

		#region ClearSummaryDataVersionTracker

		/// <summary>
		/// Deactivates the tracker before dropping it so no further change notifications call
		/// RecalculateSummary while a recalc is deferred.
		/// </summary>
		private void ClearSummaryDataVersionTracker()
		{
			if (_summaryDataVersionTracker != null)
			{
				_summaryDataVersionTracker.Deactivate();
				_summaryDataVersionTracker = null;
			}
		}

		#endregion //ClearSummaryDataVersionTracker	
        
		#region EnsureSummaryDataVersionTracker

		private void EnsureSummaryDataVersionTracker()
		{
			if (_summaryDataVersionTracker == null)
			{
				Infragistics.Windows.Internal.PropertyValueTracker pvt = 
					new PropertyValueTracker(this, "SummaryResult.DataVersion", this.RecalculateSummary, true);

				pvt.ThrottleTime = THROTTLE_TIME;
				// The first notification is throttled too, so a burst of changes produces one
				// recalc after 250 ms. Input priority runs it after pending input is handled.
				pvt.ThrottleFirstInvoke = true;
				pvt.AsynchronousDispatcherPriority = System.Windows.Threading.DispatcherPriority.Input;

				_summaryDataVersionTracker = pvt;
			}
		}

		#endregion //EnsureSummaryDataVersionTracker	

		#region OnIsScrollingChanged

		/// <summary>
		/// Fires on any IsScrolling change; the flag is cleared before recalculating, so
		/// RecalculateSummary does not return early and may start a new bypass if scrolling is
		/// still on.
		/// </summary>
		private void OnIsScrollingChanged()
		{
			// once we know that scrolling has stopped go ahead and re-calc the summary
			if (_summaryRecalcBypassed_scrolling)
			{
				_summaryRecalcBypassed_scrolling = false;
				_summaryRecalcBypassed_scrolling_pvt.Deactivate();
				_summaryRecalcBypassed_scrolling_pvt = null;
				this.RecalculateSummary();
			}
		}

		#endregion //OnIsScrollingChanged	
    
		#region OnIsVisibleChangedHandler

		private void OnIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
		{
			SummaryResultPresenter srp = (SummaryResultPresenter)sender;

			// re-calc the summary if we are being made visible after the associated group-by record 
			// has been deactivated
			if (srp._summaryRecalcBypassed_recordDeactivated && (bool)e.NewValue)
			{
				srp._summaryRecalcBypassed_recordDeactivated = false;
				srp.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(OnIsVisibleChangedHandler);
				srp.RecalculateSummary();
			}
		}

		#endregion //OnIsVisibleChangedHandler	
		
		#region RecalculateSummary

		/// <summary>
		/// Called by the data version tracker and when a bypass ends. It either computes the result
		/// now or defers it, setting IsCalculationPending to match.
		/// </summary>
		private void RecalculateSummary()
		{
			// if the record was deactivated or we're scrolling then just ignore the notification. the record presenter
			// will be made visible when the record has activated again or scrolling has completed which will trigger an
			// update of these summaries
			if (_summaryRecalcBypassed_recordDeactivated || _summaryRecalcBypassed_scrolling)
				return;

			// the list interface sample indicates that the auto size element is binding to the count - hence it is not reentrant
			// (and is therefor throttled). so we need to account for the possibility that this may be invoked
			// on the auto-size element and ignore it.
			if (AutoSizeFieldHelper.GetIsAutoSizeElement(this))
				return;

			SummaryResult sr = this.SummaryResult;

			// A clean result skips the deactivation and scrolling checks, but EnsureCalculated
			// still runs.
			if (sr != null)
			{
				if (sr.IsDirty(false))
				{
					// is this an optimization related to the parent record in a nested group-by state being collapsed and 
					// we can't force a recalc
					SummaryRecord sumRecord = this.DataContext as SummaryRecord;
					SummaryRecordPresenter parentSumPresenter = sumRecord != null ? sumRecord.AssociatedRecordPresenter as SummaryRecordPresenter : null;

					// Subscribing to IsVisibleChanged here is balanced by the unsubscribe in
					// OnIsVisibleChangedHandler once the element becomes visible.
					if (parentSumPresenter != null && parentSumPresenter.IsDeactivated)
					{
						_summaryRecalcBypassed_recordDeactivated = true;
						this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(OnIsVisibleChangedHandler);
					}

					// or is the data presenter scrolling or on an intermediate state while scrolling stops or starts
					DataPresenterBase dp = GridUtilities.GetDataPresenter(sr.FieldLayout);
					// Both bypasses can start in the same call, and each needs its own exit before
					// the recalc proceeds.
					if (dp != null && dp.IsScrolling)
					{
						_summaryRecalcBypassed_scrolling = true;
						_summaryRecalcBypassed_scrolling_pvt = new PropertyValueTracker(dp, DataPresenterBase.IsScrollingProperty, OnIsScrollingChanged);
					}
					
					if (_summaryRecalcBypassed_recordDeactivated || _summaryRecalcBypassed_scrolling)
					{
						// we are in the middle of a data modification and we don't know what
						// the final state will be so go ahead and ignore this notification
						// until we know what the final value likely is.
						this.ClearSummaryDataVersionTracker();

						this.IsCalculationPending = true;
						return;
					}
				}

				// go ahead and recalc the summary and update the presentation
				sr.EnsureCalculated();

				// The summary would be awaiting recalc if the record was deactivated. Now that we
				// have recalculated it is no longer pending.
				//
				this.IsCalculationPending = false;
			}

			// wait until we know what changes we should make to the underlying data before rehooking
			this.EnsureSummaryDataVersionTracker();
		}
		#endregion //RecalculateSummary	
    
		#region VerifyIsCalculationPending

		/// <summary>
		/// Marks pending only when the result is already dirty; otherwise the value is cleared back
		/// to its default of false rather than set locally.
		/// </summary>
		private void VerifyIsCalculationPending()
		{
			SummaryResult sr = this.SummaryResult;

			if (sr != null && sr.IsDirty(false))
				this.IsCalculationPending = true;
			else
				this.ClearValue(IsCalculationPendingPropertyKey);
		}

		#endregion //VerifyIsCalculationPending	
    
		#endregion //Private Methods

		#endregion //Methods
	}
}
