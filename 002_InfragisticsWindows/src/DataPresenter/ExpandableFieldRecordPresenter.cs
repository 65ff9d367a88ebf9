/*
 * A record presenter for expandable field records. It reads three default control templates
 * (standard, grid view and card view) once from the generic theme style, caches them in static
 * fields shared by every instance, and returns the one matching a requested template property.
 * When prepared for an item, it binds its expansion indicator one-way to the record and sets its
 * read-only HeaderVisibility from the record's IsHeaderVisible. HeaderVisibility is recomputed
 * whenever the presenter's IsExpanded property changes. When the record itself reports an
 * IsExpanded change and has no visible children, the flat grid view panel is invalidated.
 */
using System.ComponentModel;
using System.Windows;
using System.Security.Permissions;

using System.Windows.Controls;

using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

using Infragistics;

using System.Windows.Data;

using System.ComponentModel.Design.Serialization;
using Infragistics.Windows.Editors;

using Infragistics.Windows;
using Infragistics.Windows.Themes;


namespace Infragistics.Windows.DataPresenter
{
	#region ExpandableFieldRecordPresenter

	[DesignTimeVisible(false)]
	public class ExpandableFieldRecordPresenter : RecordPresenter
	{
		#region Private/Internal Members

		#region Static Fields

		/// <summary>
		/// Marked volatile so a thread that sees true outside the lock also sees the three template
		/// fields written before it was set.
		/// </summary>
		private static volatile bool s_DefaultTemplatesCached = false;
		private static ControlTemplate s_DefaultTemplate = null;
		private static ControlTemplate s_DefaultTemplateTabluar = null;
		private static ControlTemplate 			s_DefaultTemplateCardView = null;

		#endregion Static Fields

		/// <summary>
		/// Loads the templates lazily on first call, then maps the requested template property to
		/// its cached template; any other property yields null.
		/// </summary>
		internal override System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty( DependencyProperty templateProperty )
		{
            if (false == s_DefaultTemplatesCached)
            {
                // Double-checked locking: the first test avoids the lock once caching is done, and
                // the second test stops a thread that waited on the lock from reading the style
                // again.
                lock (typeof(ExpandableFieldRecordPresenter))
                {
                    if (false == s_DefaultTemplatesCached)
                    {
                        System.Windows.Style defaultStyle = DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.ExpandableFieldRecordPresenter;

                        // With no default style, all three templates stay null.
                        if (defaultStyle != null)
                        {
							s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(defaultStyle, System.Windows.Controls.Control.TemplateProperty, true, false) as ControlTemplate;

							s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(defaultStyle, RecordPresenter.TemplateGridViewProperty, true, false) as ControlTemplate;

							s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(defaultStyle, RecordPresenter.TemplateCardViewProperty, true, false) as ControlTemplate;
                        }

                        // Set even when the style was missing, so the style is never read again
                        // and every later call returns null for the three known properties.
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

		#region OnPropertyChanged

		/// <summary>
		/// Called when a dependency property on this element is changed.
		/// </summary>
		/// <param name="e">Event args associated with the property change</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Property changes raised while bindings are being cleared are ignored, so header
			// visibility is not recomputed from a record that is being detached.
			if (this.IsClearingBindings)
				return;

			if (e.Property == RecordPresenter.IsExpandedProperty)
				this.SetHeaderVisibility();
		}

		#endregion //OnPropertyChanged	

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
				// Matched by property name string; other record property changes only reach the
				// base handler.
				case "IsExpanded":
				{
					// When an expandable field record has no child fields, it is used to create a record header.
					// When the record is expanded, we need to refresh the panel.
					ExpandableFieldRecord record = this.Record as ExpandableFieldRecord;

					// The panel is invalidated only when the record is an ExpandableFieldRecord
					// without visible children. Records that have child fields skip this.
					if (record != null && !record.HasVisibleChildren)
						this.InvalidateGridViewPanelFlat();
					break;
				}
			}
		}

		#endregion //OnRecordPropertyChanged	

		internal override void PrepareContainerForItem(object item, bool isUsedForHeaderOnly)
		{
			base.PrepareContainerForItem(item, isUsedForHeaderOnly);
			
			// With a null item only the base preparation runs, so no binding is set up and
			// HeaderVisibility keeps its current value.
			if (null == item)
				return;

			// Need to bind the expansion indicator.
			//
			ExpandableFieldRecord record = this.Record as ExpandableFieldRecord;
			if (record != null)
			{
				System.Windows.Data.Binding expBinding = new System.Windows.Data.Binding();
				expBinding.Path = new System.Windows.PropertyPath("ExpansionIndicatorVisibility");
				expBinding.Mode = System.Windows.Data.BindingMode.OneWay;
				expBinding.Source = record;
				// One-way, so the record's ExpansionIndicatorVisibility flows to the presenter and
				// never back.
				this.SetBinding(RecordPresenter.ExpansionIndicatorVisibilityProperty, expBinding);

				// Sets the initial header visibility here, since OnPropertyChanged only recomputes
				// it when IsExpanded changes.
				SetHeaderVisibility();
			}
		}

		#endregion Private/Internal Members 

		#region Public Members

		#region HeaderVisibility

		/// <summary>
		/// Read-only property: only this class can set it, through the private key, and it defaults
		/// to Visible.
		/// </summary>
		private static readonly DependencyPropertyKey HeaderVisibilityPropertyKey =
			DependencyProperty.RegisterReadOnly("HeaderVisibility",
			typeof(Visibility), typeof(ExpandableFieldRecordPresenter),
			new FrameworkPropertyMetadata(KnownBoxes.VisibilityVisibleBox));
		/// <summary>
		/// Identifies the read-only <see cref="HeaderVisibility"/> dependency property
		/// </summary>
		public static readonly DependencyProperty HeaderVisibilityProperty = HeaderVisibilityPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns the visibility of the header
		/// </summary>
		/// <seealso cref="HeaderVisibilityProperty"/>
		[Bindable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Visibility HeaderVisibility
		{
			get
			{
				return (Visibility)this.GetValue(ExpandableFieldRecordPresenter.HeaderVisibilityProperty);
			}
		}

		/// <summary>
		/// Copies the record's IsHeaderVisible into HeaderVisibility. True maps to Visible and
		/// false to Collapsed, never Hidden, so a hidden header takes no layout space.
		/// </summary>
		private void SetHeaderVisibility()
		{
			ExpandableFieldRecord record = this.Record as ExpandableFieldRecord;

			// When the record is not an ExpandableFieldRecord, the property keeps whatever value
			// it already had.
			if (record != null)
			{
				bool isHeaderVisible = record.IsHeaderVisible;
				this.SetValue(ExpandableFieldRecordPresenter.HeaderVisibilityPropertyKey, isHeaderVisible ? KnownBoxes.VisibilityVisibleBox : KnownBoxes.VisibilityCollapsedBox );
			}
		}
		#endregion //HeaderVisibility

		#region Contructors

        static ExpandableFieldRecordPresenter()
        {
			// Points the default style key at this type, so the theme style for this presenter
			// applies rather than the base presenter's.
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter), new FrameworkPropertyMetadata(typeof(ExpandableFieldRecordPresenter)));

			// Changes only the defaults for this type: the presenter aligns left and top unless a
			// style or local value says otherwise.
			System.Windows.FrameworkElement.HorizontalAlignmentProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter), new FrameworkPropertyMetadata(System.Windows.HorizontalAlignment.Left));
			System.Windows.FrameworkElement.VerticalAlignmentProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter), new FrameworkPropertyMetadata(System.Windows.VerticalAlignment.Top));
        }

		#endregion //Contructors

		#endregion
	}

	#endregion // ExpandableFieldRecordPresenter

} // namespace Infragistics.Windows.DataPresenter
