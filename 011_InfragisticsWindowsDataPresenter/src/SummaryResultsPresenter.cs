using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using System.Collections;
using Infragistics.Collections;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Used to present multiple result summaries.
	/// </summary>
	/// <seealso cref="XamDataGrid.SummaryRecordStyle"/>
	[DesignTimeVisible(false)]
	public class SummaryResultsPresenter : Control
	{
		#region Private Members

		private Infragistics.Collections.ObservableCollectionExtended<SummaryResultEntry> _cachedSummaryResultEntries;
		#endregion //Private Members

		#region Constructor

		static SummaryResultsPresenter()
		{
			SummaryResultsProperty = DependencyProperty.Register("SummaryResults", 
				typeof(IEnumerable<SummaryResult>), typeof(SummaryResultsPresenter), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnSummaryResultsChanged)));

			SummaryResultEntriesPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("SummaryResultEntries",
				typeof(IEnumerable<SummaryResultEntry>), typeof(SummaryResultsPresenter), null, null);

			SummaryResultEntriesProperty = SummaryResultEntriesPropertyKey.DependencyProperty;
			
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(typeof(SummaryResultsPresenter)));
			UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

			
			UIElement.ClipProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(null, new CoerceValueCallback(VirtualizingDataRecordCellPanel.CoerceCellClip)));
			UIElement.VisibilityProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(null, new CoerceValueCallback(GridUtilities.CoerceFieldElementVisibility)));
		}

		/// <summary>
		/// Initializes a new <see cref="SummaryResultsPresenter"/>
		/// </summary>
		public SummaryResultsPresenter()
		{
		}

		#endregion //Constructor	
    
		#region Base Class Overrides

		#region OnPropertyChanged

		/// <summary>
		/// Invoked when a dependency property changes.
		/// </summary>
		/// <param name="e">The event args describing the property change.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// The fixed summary results depend on both the record (DataContext) and the field, so
			// a change to either rebuilds the list.
			bool performUpdate = false;

			if (FrameworkElement.DataContextProperty == e.Property)
				performUpdate = true;

			else if (DataItemPresenter.FieldProperty == e.Property)
				performUpdate = true;

			if (performUpdate)
			{
				// Use the fixed summaries to get the summary results. This is more light-weight
				// than accessing the SummaryResults because we don't hook up the events or create
				// SummaryResult objects for result calc scopes that we will not use.
				//
				Field field = (Field)this.GetValue(DataItemPresenter.FieldProperty);

				// With no field, SummaryResults keeps its previous value instead of being cleared.
				if (field != null)
				{
					SummaryRecord summaryRecord = this.DataContext as SummaryRecord;
					IEnumerable<SummaryResult> results = summaryRecord != null ? summaryRecord.GetFixedSummaryResults(field, true) : null;
					this.SummaryResults = results;
				}
			}
		}

		#endregion //OnPropertyChanged	
    
		#endregion //Base Class Overrides

		#region Properties

		#region Public Properties

		#region SummaryResults

		/// <summary>
		/// Identifies the <see cref="SummaryResults"/> dependency property
		/// </summary>
		public static readonly DependencyProperty SummaryResultsProperty;

		private static void OnSummaryResultsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			SummaryResultsPresenter srp = (SummaryResultsPresenter)sender;

			IEnumerable<SummaryResult> newValue        = srp.SummaryResults;

			// One entry collection per presenter is created lazily and reused, so bound item
			// controls keep their containers as the results change.
			var entries = srp._cachedSummaryResultEntries;
			if (entries == null)
			{
				srp._cachedSummaryResultEntries = entries = new Infragistics.Collections.ObservableCollectionExtended<SummaryResultEntry>();

				srp.SetValue(SummaryResultsPresenter.SummaryResultEntriesPropertyKey, entries);
			}

			// BeginUpdate runs only when entries are added or removed, so reassigning results to
			// existing entries raises only per-entry changes. For example, 3 results over 5
			// entries reuse 3 and remove 2 in one batch.
			bool batched = false;

			try
			{
				int count = 0;

				// sync the number of SummaryFilterResult objects to the number of results
				if (null != newValue)
				{
					foreach (SummaryResult sr in newValue)
					{
						// Entries grow one at a time as the result count passes the current size;
						// existing entries are reused by position.
						if (count == entries.Count)
						{
							if (!batched)
							{
								entries.BeginUpdate();
								batched = true;
							}

							entries.Add(new SummaryResultEntry());
						}

						entries[count].SummaryResult = sr;

						count++;
					}
				}

				// A null or empty result set removes every entry.
				if (count < entries.Count)
				{
					if (!batched)
					{
						entries.BeginUpdate();
						batched = true;
					}

					entries.RemoveRange(count, entries.Count - count);
				}
			}
			finally
			{
				// EndUpdate is in finally so a throwing enumerator still closes the batch.
				if (batched)
					entries.EndUpdate();
			}
		}

		/// <summary>
		/// Returns or sets a collection of <see cref="SummaryResult"/> results.
		/// </summary>
		/// <seealso cref="SummaryResultsProperty"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable<SummaryResult> SummaryResults
		{
			get
			{
				return (IEnumerable<SummaryResult>)this.GetValue(SummaryResultsPresenter.SummaryResultsProperty);
			}
			set
			{
				this.SetValue(SummaryResultsPresenter.SummaryResultsProperty, value);
			}
		}

		#endregion //SummaryResults

		#region SummaryResultEntries

		/// <summary>
		/// Identifies the <see cref="SummaryResultEntries"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SummaryResultEntriesProperty;
		private static readonly DependencyPropertyKey SummaryResultEntriesPropertyKey;

		/// <summary>
		/// Returns a collection of entries with the different summary results.
		/// </summary>
		public IEnumerable<SummaryResultEntry> SummaryResultEntries
		{
			get { return _cachedSummaryResultEntries; }
		}
		#endregion //SummaryResultEntries	
	
		#endregion //Public Properties	
    
		#endregion //Properties
	}


	/// <summary>
	/// Entries that identify the different summary results that need to be presented.
	/// </summary>
	public class SummaryResultEntry : PropertyChangeNotifier
	{
		private SummaryResult _summaryResult;

		/// <summary>
		/// Returns or sets the actual summary result.
		/// </summary>
		public SummaryResult SummaryResult
		{
			get { return _summaryResult; }
			set
			{
				// Reference comparison, so assigning the same result again raises no notification.
				if (_summaryResult != value)
				{
					_summaryResult = value;
					this.RaisePropertyChangedEvent("SummaryResult");
				}
			}
		}
	}
}
