using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;
using System.Windows.Automation.Peers;
using Infragistics.Collections;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Represents a presentation element for a <see cref="SummaryRecord"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <b>SummaryRecordPresenter</b> provides the visual elements for an associated <see cref="SummaryRecord"/>. These include the element shown before the actual presentation of the record’s data that is used to create a visual connection between a record and its associated summaries.</para>
    /// <para class="body"><seealso cref="DefaultSummaryContentPresenter"/>, <seealso cref="SummaryUIElement"/></para>
	/// </remarks>
	[DesignTimeVisible(false)]
	public class SummaryRecordPresenter : RecordPresenter
	{
		#region Member Variables

		private SummaryRecord														_cachedSummaryRecord;

		#endregion //Member Variables

		#region Private Members

		/// <summary>
		/// The three template fields below are filled together on first demand and then reused by
		/// every instance; this flag records that the style lookup has already run, even if it
		/// found nothing.
		/// </summary>
		private static volatile bool s_DefaultTemplatesCached;
		private static ControlTemplate s_DefaultTemplate;
		private static ControlTemplate s_DefaultTemplateTabluar;
		private static ControlTemplate s_DefaultTemplateCardView;

		#endregion //Private Members

		#region Constructor

		static SummaryRecordPresenter()
		{			
			s_DefaultTemplatesCached = false;
			s_DefaultTemplate = null;
			s_DefaultTemplateTabluar = null;
			s_DefaultTemplateCardView = null;
	

			// AffectsMeasure makes a margin change remeasure the presenter so the content area
			// lines up with the associated data record.
			ContentAreaMarginsProperty = DependencyProperty.Register("ContentAreaMargins",
				typeof(Thickness), typeof(SummaryRecordPresenter),
				new FrameworkPropertyMetadata(new Thickness(),
					FrameworkPropertyMetadataOptions.AffectsMeasure));

			// Just like in DataRecordPresenter, share the HeaderAreaBackground property instead
			// of exposing this as a separate property.
			//
			HeaderAreaBackgroundProperty = DataRecordPresenter.HeaderAreaBackgroundProperty.AddOwner(typeof(SummaryRecordPresenter));

			// DefaultSummaryContent needs the parent record in its deferred exit logic and we need
			// access to it so it is exposed as a readonly property.
			//
			SummaryRecordPropertyKey = DependencyProperty.RegisterReadOnly("SummaryRecord",
				typeof(SummaryRecord), typeof(SummaryRecordPresenter),
				new FrameworkPropertyMetadata((PropertyChangedCallback)null));

			// Public code sees only the read-only property; the key stays private so only this
			// class can set it.
			SummaryRecordProperty = SummaryRecordPropertyKey.DependencyProperty;

			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryRecordPresenter), new FrameworkPropertyMetadata(typeof(SummaryRecordPresenter)));

			// The layout panel uses Visibility.Hidden to hide the record area so
			// the presenter should not be focusable as well otherwise tab will
			// tab to it.
			//
			UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryRecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}		

		/// <summary>
		/// Initializes a new <see cref="SummaryRecordPresenter"/>
		/// </summary>
		public SummaryRecordPresenter() : base()
		{	
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region GetDefaultTemplateProperty

		internal override ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty)
		{
			// Double-checked so the style lookup runs only once; the flag is set after the lookup
			// even when no style is found, so a missing style leaves all three templates null
			// instead of retrying on every call.
			if ( false == s_DefaultTemplatesCached)
			{
				// using a style instead of accessing the generic in the resource lookup
				// since systems like blend may not know of the target type.                       
				lock ( typeof(SummaryRecordPresenter) )
				{
					if ( false == s_DefaultTemplatesCached )
					{
						Style style = DataPresenterResourceSet<DataPresenterGeneric.Locator>.SummaryRecordPresenter;
						if ( null != style )
						{
							s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(style, Control.TemplateProperty, true, false) as ControlTemplate;
							s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(style, TemplateGridViewProperty, true, false) as ControlTemplate;
							s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(style, TemplateCardViewProperty, true, false) as ControlTemplate;
							
						}

						s_DefaultTemplatesCached = true;
					}
				}
			}

			// Only the three template properties read from the style are answered here; any other
			// property gets null.
			if (templateProperty == Control.TemplateProperty)
				return s_DefaultTemplate;
			else if (templateProperty == TemplateGridViewProperty)
				return s_DefaultTemplateTabluar;
			else if (templateProperty == TemplateCardViewProperty)
				return s_DefaultTemplateCardView;

			return null;
		}

		#endregion //GetDefaultTemplateProperty

		#region GetRecordContentAreaTemplate
		internal override DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
		{
			return generator.GeneratedSummaryRecordContentAreaTemplate;
		}
		#endregion //GetRecordContentAreaTemplate	
    
		#region OnApplyTemplate

		/// <summary>
		/// Invoked when the Template property changes.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			
			// Rerun here as well as on record change, because the value source checked inside can
			// change once a template and style are applied.
			InitializeContentAreaMarginBinding(this, this.Record, GetType());
		}

		#endregion //OnApplyTemplate	
    
		#region OnRecordChanged

		/// <summary>
		/// Invoked when the value of the <see cref="RecordPresenter.Record"/> has changed.
		/// </summary>
		/// <param name="oldRecord">Identifies the previous associated <see cref="Record"/>.</param>
		/// <param name="newRecord">Identifies the new associated <see cref="Record"/>.</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			base.OnRecordChanged(oldRecord, newRecord);

			// We'll cache the record for performance purposes.
			//
			_cachedSummaryRecord = newRecord as SummaryRecord;

			this.SetValue(SummaryRecordPropertyKey, newRecord);

			// The margin binding depends on the record's field layout, so it is rebuilt for each
			// new record.
			InitializeContentAreaMarginBinding(this, this.Record, GetType());
		}

		#endregion //OnRecordChanged

		#region UpdateAutoFitProperties

		internal override void UpdateAutoFitProperties()
		{
			// If the element is not arranged in view then we should reset the autofit cell area props.
			//
			if (!this.IsArrangedInView)
			{
				DataRecordPresenter.ClearAutoFitCellAreaProperties(this);
				return;
			}

			base.UpdateAutoFitProperties();

			DataRecordPresenter.UpdateAutoFitPropertiesHelper(this);
		}

		#endregion //UpdateAutoFitProperties	

		#endregion //Base Class Overrides

		#region Public Properties

		#region ContentAreaMargins

		// Added so actual content area element can utilize the margins on its
		// parent presenter to match the margin of the associated data record.
		//
		/// <summary>
		/// Identifies the <see cref="ContentAreaMargins"/> dependency property 
		/// </summary>
		public static readonly DependencyProperty ContentAreaMarginsProperty;

		/// <summary>
		/// Returns or sets a value used to set the margin on the presenter used to position the underlying panel.
		/// </summary>
		/// <see cref="ContentAreaMarginsProperty"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Thickness ContentAreaMargins
		{
			get
			{
				return (Thickness)this.GetValue(SummaryRecordPresenter.ContentAreaMarginsProperty);
			}
			set
			{
				this.SetValue(SummaryRecordPresenter.ContentAreaMarginsProperty, value);
			}
		}

		#endregion //ContentAreaMargins

		#region HeaderAreaBackground

		// Just like in DataRecordPresenter, share the HeaderAreaBackground property instead
		// of exposing this as a separate property.
		//
		/// <summary>
		/// Identifies the <see cref="HeaderAreaBackground"/> dependency property
		/// </summary>
		/// <seealso cref="DataRecordPresenter.HeaderAreaBackground"/>
		/// <seealso cref="HeaderAreaBackground"/>
		public static readonly DependencyProperty HeaderAreaBackgroundProperty;

		/// <summary>
		/// Gets/sets the background of the header area.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property is used to set the background of the cell that provides the link connecting the record and its associated summaries.</p>
		/// <p class="note"><b>Note:</b> This provides the same functionality as the <see cref="DataRecordPresenter.HeaderAreaBackground"/> on a <see cref="DataRecordPresenter"/> but is provided on a <b>SummaryRecordPresenter</b> for convenient access by styles that are only applied to a specific element type.</p>
		/// </remarks>
		/// <seealso cref="HeaderAreaBackgroundProperty"/>
		/// <seealso cref="DataRecordPresenter.HeaderAreaBackground"/>
		public Brush HeaderAreaBackground
		{
			get
			{
				return (Brush)this.GetValue(SummaryRecordPresenter.HeaderAreaBackgroundProperty);
			}
			set
			{
				this.SetValue(SummaryRecordPresenter.HeaderAreaBackgroundProperty, value);
			}
		}

		#endregion //HeaderAreaBackground

		#region SummaryRecord

		// DefaultSummaryContent needs the parent record in its deferred exit logic and we need
		// access to it so it is exposed as a readonly property.
		//
		/// <summary>
		/// Identifies the <see cref="SummaryRecord"/> dependency property
		/// </summary>
		/// <seealso cref="SummaryRecord"/>
		public static readonly DependencyProperty SummaryRecordProperty;

		private static readonly DependencyPropertyKey SummaryRecordPropertyKey;

		/// <summary>
		/// Returns the associated summary record.
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SummaryRecord SummaryRecord
		{
			get
			{
				return _cachedSummaryRecord;
			}
		}

		#endregion //SummaryRecord	
    
		#endregion //Public Properties

		#region Internal Methods

		#region InitializeContentAreaMarginBinding

		internal static void InitializeContentAreaMarginBinding(Control control, Record record, Type targetType)
		{
			// No record means no field layout to bind against, so any existing value is left as it
			// is.
			if (null == record)
				return;
    
			// The binding is applied only while the value comes from below the Style level, such
			// as the default or an inherited value. A style setter or a local value, which rank
			// higher, is never overwritten.
			if ( (int)DependencyPropertyHelper.GetValueSource(control, SummaryRecordPresenter.ContentAreaMarginsProperty).BaseValueSource < (int)BaseValueSource.Style )
			{
				control.SetBinding(SummaryRecordPresenter.ContentAreaMarginsProperty, 
					GridUtilities.CreateRecordContentMarginBinding(record.FieldLayout, false, targetType));
			}
		}

		#endregion //InitializeContentAreaMarginBinding	
    
		#endregion //Internal Methods
	}
}
