/*
 * A record presenter for group-by records. It reads the default standard, grid view and card view
 * templates once from the generic theme style and caches them in statics shared by every instance.
 * Its description is the group's DescriptionWithSummaries. When the record changes, it recomputes
 * the read-only ShouldDisplaySummaryCells and creates a tracker on the group-by field's resolved
 * presenter style, so a change to that setting invalidates this element's style. When it serves as
 * the template record presenter, applying a template notifies the field layout's template record
 * cache. An IsExpanded change on a field-layout group holding exactly one scroll item invalidates
 * the flat grid view panel.
 */
using System.ComponentModel;
using System.Windows;
using System.Security.Permissions;

using System.Windows.Controls;

using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

using Infragistics;


using System.ComponentModel.Design.Serialization;
using Infragistics.Windows.Editors;

using Infragistics.Windows;
using Infragistics.Windows.Themes;


namespace Infragistics.Windows.DataPresenter
{
	#region GroupByRecordPresenter

	[DesignTimeVisible(false)]
	public class GroupByRecordPresenter : RecordPresenter
	{
		#region Private/Internal Members

		#region Static Fields

		private static volatile bool s_DefaultTemplatesCached = false;
		private static ControlTemplate s_DefaultTemplate = null;
		private static ControlTemplate s_DefaultTemplateTabluar = null;
		private static ControlTemplate 			s_DefaultTemplateCardView = null;

		#endregion Static Fields

		#region Member Variables

		/// <summary>
		/// Replaced on every record change, and set to null when the new record is not a
		/// GroupByRecord or has no GroupByField.
		/// </summary>
		private Infragistics.Windows.Internal.PropertyValueTracker _styleTracker;

		#endregion Member Variables 

		internal override System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty( DependencyProperty templateProperty )
		{
            // Double-checked locking on the volatile flag: once it is true the lock is skipped,
            // and the inner test stops a waiting thread from reading the style a second time.
            if (false == s_DefaultTemplatesCached)
            {
                lock (typeof(GroupByRecordPresenter))
                {
                    if (false == s_DefaultTemplatesCached)
                    {
                        System.Windows.Style defaultStyle = DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.GroupByRecordPresenter;

                        if (defaultStyle != null)
                        {
							s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(defaultStyle, System.Windows.Controls.Control.TemplateProperty, true, false) as ControlTemplate;

							s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(defaultStyle, RecordPresenter.TemplateGridViewProperty, true, false) as ControlTemplate;

							s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(defaultStyle, RecordPresenter.TemplateCardViewProperty, true, false) as ControlTemplate;
                        }

                        // Set even when no default style was found, so in that case the three
                        // known properties return null from then on.
                        s_DefaultTemplatesCached = true;
                    }
                }
            }

			if ( templateProperty == System.Windows.Controls.Control.TemplateProperty )
				return s_DefaultTemplate;

			if ( templateProperty == RecordPresenter.TemplateGridViewProperty )
				return s_DefaultTemplateTabluar;

			if ( templateProperty == RecordPresenter.TemplateCardViewProperty )
				return s_DefaultTemplateCardView;

			return null;
		}

        #region GetRecordDescription

		/// <summary>
		/// Returns null for any record that is not a GroupByRecord; otherwise the description
		/// includes the group's summaries.
		/// </summary>
		internal override string GetRecordDescription()
		{
			GroupByRecord groupByRecord = this.Record as GroupByRecord;

			if ( null == groupByRecord )
				return null;

			return groupByRecord.DescriptionWithSummaries;
		}
		#endregion //GetRecordDescription


		#region OnApplyTemplate

		/// <summary>
		/// Called after <seealso cref="System.Windows.FrameworkElement.ApplyTemplate()"/> to indicate that the template has been
		/// applied and its parts are now available.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Tag is typed as object, so this is a reference comparison against the marker
			// identifying the template record presenter. Only that instance reports the new
			// template to the field layout's cache, and it does so before the base template is
			// applied.
			if (RecordPresenter.TemplateRecordPresenterId == this.Tag)
			{
				if (this.FieldLayout != null)
					this.FieldLayout.TemplateDataRecordCache.OnTemplateRecordTemplateChanged(this);
			}

			base.OnApplyTemplate();
		}

		#endregion // OnApplyTemplate

		#region OnRecordChanged
		// There is around 3ms delay when GroupByExpansionIndicator bindings are first resolved. 
		// This can be saved if the style specifies the default values with field.
		//
		/// <summary>
		/// Called after the value of the <see cref="Record"/> property has changed.
		/// </summary>
		/// <param name="oldRecord">Old value of the <see cref="Record"/> property.</param>
		/// <param name="newRecord">New value of the <see cref="Record"/> property.</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			base.OnRecordChanged(oldRecord, newRecord);

			// Runs before the GroupByRecord test below, so summary display is recomputed for every
			// new record, including non-group records.
			UpdateShouldDisplaySummaries();

			GroupByRecord group = newRecord as GroupByRecord;
			Field field = group != null ? group.GroupByField : null;

			if (field == null)
			{
				_styleTracker = null;
				return;
			}

			// The old tracker is dropped and a new one watches the field's
			// GroupByRecordPresenterStyleResolved value, calling OnStyleSettingChanged when it
			// changes.
			_styleTracker = new Infragistics.Windows.Internal.PropertyValueTracker(field, "GroupByRecordPresenterStyleResolved", this.OnStyleSettingChanged, true);
		}
		#endregion //OnRecordChanged	

		#region OnRecordPropertyChanged

		/// <summary>
		/// Called after a property changes on the associated <see cref="Record"/>
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnRecordPropertyChanged(PropertyChangedEventArgs e)
		{
			base.OnRecordPropertyChanged(e);

			switch (e.PropertyName)
			{
				case "IsExpanded":
				{
					GroupByRecord record = this.Record as GroupByRecord;

					// Only a GroupByFieldLayout record with a ScrollCountInternal of exactly 1
					// triggers the flat panel invalidation. Other group types, or counts such as 0
					// or 2, do not.
					if (null != record && record.RecordType == RecordType.GroupByFieldLayout && record.ScrollCountInternal == 1)
						this.InvalidateGridViewPanelFlat();
					break;
				}
			}
		}

		#endregion //OnRecordPropertyChanged	

		#region OnStyleSettingChanged

		private void OnStyleSettingChanged()
		{
			// Makes the presenter re-resolve its style after the field's resolved presenter style
			// has changed.
			this.InvalidateStyle();
		}
		#endregion //OnStyleSettingChanged	
        
		#region UpdateShouldDisplaySummaries

		internal void UpdateShouldDisplaySummaries()
		{
			GroupByRecord record = this.Record as GroupByRecord;

			// Passes the record even when the cast produced null, leaving that case to
			// ShouldDisplaySummaries.
			bool shouldDisplaySummaryCells = GroupByRecord.ShouldDisplaySummaries(record);
			// Written through the private key because the property is read-only to callers. It
			// defaults to false until the first record change.
			this.SetValue(ShouldDisplaySummaryCellsPropertyKey, shouldDisplaySummaryCells);
		}

		#endregion //UpdateShouldDisplaySummaries	

		#endregion //Private/Internal Members 

		#region Public Members

		#region ShouldDisplaySummaryCells
		private static readonly DependencyPropertyKey ShouldDisplaySummaryCellsPropertyKey =
			DependencyProperty.RegisterReadOnly("ShouldDisplaySummaryCells", typeof(bool), typeof(GroupByRecordPresenter),
			new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the read-only <see cref="ShouldDisplaySummaryCells"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ShouldDisplaySummaryCellsProperty = ShouldDisplaySummaryCellsPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns true if there are summaries for the row. For expandable field group these 
		/// summaries are displayed along with the group-by field value. 
		/// </summary>
		[Bindable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool ShouldDisplaySummaryCells
		{
			get
			{
				return (bool)this.GetValue(GroupByRecordPresenter.ShouldDisplaySummaryCellsProperty);
			}
		}
		#endregion

		#region Constructor

        static GroupByRecordPresenter()
        {
			// Lets the theme style keyed to this type apply instead of the base presenter's style.
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupByRecordPresenter), new FrameworkPropertyMetadata(typeof(GroupByRecordPresenter)));
        }

		#endregion //Constructor

		#endregion
	}

	#endregion // GroupByRecordPresenter
} // namespace Infragistics.Windows.DataPresenter
