using System;
using System.ComponentModel;
using Infragistics.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Themes;
using Infragistics.Windows.Internal;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
	#region XamDataCards

	/// <summary>
	/// Control that can be used to display data in cards. 
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
	[Infragistics.Windows.Licensing.UltraLicenseAttribute("XamDataCards")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(System.Windows.Controls.Grid))]
	[ContentProperty("DataItems")]
	[System.ComponentModel.DesignTimeVisible(true)]
	public class XamDataCards : DataPresenterBase
	{

		#region Base Class Overrides

		#region DefaultStyleKey

		static XamDataCards()
		{
			#region ViewSettingsProperty Registration

			ViewSettingsProperty = DependencyProperty.Register("ViewSettings",
				typeof(CardViewSettings),
				typeof(XamDataCards),
				new FrameworkPropertyMetadata(
					null,
					new CoerceValueCallback(OnCoerceViewSettings)));

			#endregion ViewSettingsProperty Registration

			#region DefaultStyleKey Property Overriding

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataCards), new FrameworkPropertyMetadata(typeof(XamDataCards)));

			#endregion DefaultStyleKey Property Overriding

			#region Load Common Commands

			DataPresenterCommands.LoadCommands();

			#endregion Load Common Commands
		}

		#endregion DefaultStyleKey

		private Infragistics.Windows.Licensing.UltraLicense _license = null;

		private CardViewSettings _viewSettings = new CardViewSettings();

		/// <summary>
		/// Initializes a new instance of the <see cref="XamDataCards"/> class.	
		/// </summary>
		public XamDataCards() : base() 
		{
			try
			{
				_license = System.ComponentModel.LicenseManager.Validate(typeof(XamDataCards), this) as Infragistics.Windows.Licensing.UltraLicense;
			}
			catch( System.IO.FileNotFoundException )
			{
			}

			this.CurrentViewInternal = new CardView();
		}

		/// <summary>
		/// Called when the object is initialized
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			bool isInDesignMode = DesignerProperties.GetIsInDesignMode(this);

			if (!isInDesignMode)
				this.SetValue(ViewSettingsProperty, this.ViewSettings);

			this.CurrentViewInternal.SetBinding(CardView.ViewSettingsProperty, Utilities.CreateBindingObject(ViewSettingsProperty, BindingMode.OneWay, this));
		}

		#region OnPropertyChanged

		/// <summary>
		/// Called when any property is changed on the element.
		/// </summary>
		/// <param name="e">The event object containing the property name aand old/new values.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
            base.OnPropertyChanged(e);

            if (e.Property == ViewSettingsProperty)
			{
				// Cache the strongly typed value for performance reasons
				_viewSettings = e.NewValue as CardViewSettings;
			}
		}

		#endregion // OnPropertyChanged

		#endregion // Base Class Overrides

		#region Private /internal members

		#region OnCoerceViewSettings

		private static object OnCoerceViewSettings(DependencyObject d, object value)
		{
			if (value == null && DesignerProperties.GetIsInDesignMode(d) == false)
				return new CardViewSettings();

			return value;
		}

		#endregion // OnCoerceViewSettings

		#endregion // Private /internal members

		#region Public Properties

		#region ViewSettings

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty;

		/// <summary>
		/// Gets/sets the settings to be applied to the attached <see cref="XamDataCards"/>
		/// </summary>
		[Bindable(true)]
		[TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )]
		public CardViewSettings ViewSettings
		{
			get
			{
				// If the settings aren't set here, set them here.
				if (_viewSettings == null && DesignerProperties.GetIsInDesignMode(this) == false)
					_viewSettings = new CardViewSettings();

				return _viewSettings;
			}

			set { this.SetValue(ViewSettingsProperty, value); }
		}

		/// <summary>
		/// Indicates whether the <see cref="ViewSettings"/> property should be persisted
		/// </summary>
		/// <returns>True if the property is not empty; otherwise false.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeViewSettings()
		{
			return this.ViewSettings != (CardViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		/// <summary>
		/// Resets the <see cref="ViewSettings"/> property to its default state
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetViewSettings()
		{
			this.ViewSettings = (CardViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		#endregion // ViewSettings

		#endregion // Public Properties			
	}

	#endregion // XamDataCards
}
