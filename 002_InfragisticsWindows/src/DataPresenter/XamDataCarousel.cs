using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Themes;
using Infragistics.Windows.DataPresenter.Internal;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
	#region XamDataCarousel

	/// <summary>
	/// Control that can be used to display data in a carouseling fashion. 
	/// </summary>
	[ContentProperty("DataItems")]
	[System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
	[Infragistics.Windows.Licensing.UltraLicenseAttribute("XamDataCarousel")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(System.Windows.Controls.Grid))]
	[System.ComponentModel.DesignTimeVisible(true)]
	public class XamDataCarousel : DataPresenterBase
	{
		#region Constructor

		static XamDataCarousel()
		{
			#region ViewSettingsProperty Registration

			FrameworkPropertyMetadata viewSettingsPropMetadata = new FrameworkPropertyMetadata( null, new CoerceValueCallback( OnCoerceViewSettings ) );

			ViewSettingsProperty = DependencyProperty.Register( "ViewSettings",
				typeof( CarouselViewSettings ),
				typeof( XamDataCarousel ),
				viewSettingsPropMetadata
			);

			#endregion //ViewSettingsProperty Registration

			#region DefaultStyleKey

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataCarousel), new FrameworkPropertyMetadata(typeof(XamDataCarousel)));

			#endregion //DefaultStyleKey

			#region Load Common Commands

			DataPresenterCommands.LoadCommands();

			#endregion //Load Common Commands
		}

		#region Private Members

		private Infragistics.Windows.Licensing.UltraLicense _license = null;

		#region Fields

		private CarouselViewSettings _viewSettings = null;

		#endregion // Fields

		#endregion //Private Members

		/// <summary>
		/// Initializes a new instance of the <see cref="XamDataCarousel"/> class.	
		/// </summary>
		public XamDataCarousel() : base() 
		{
			try
			{
				_license = System.ComponentModel.LicenseManager.Validate(typeof(XamDataCarousel), this) as Infragistics.Windows.Licensing.UltraLicense;
			}
			catch(System.IO.FileNotFoundException)
			{
			}

			this.CurrentViewInternal = new CarouselView();
		}

		#endregion // Constructor

		#region Base Class Overrides

		#region OnInitialized

		/// <summary>
		/// Called when the object is initialized
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			bool isInDesignMode = DesignerProperties.GetIsInDesignMode( this );

            if (!isInDesignMode)
				this.SetValue(ViewSettingsProperty, this.ViewSettings);            

            this.CurrentViewInternal.SetBinding(CarouselView.ViewSettingsProperty, Utilities.CreateBindingObject(ViewSettingsProperty, BindingMode.OneWay, this));
        }

		#endregion //OnInitialized

		#region OnPropertyChanged

		/// <summary>
		/// Called when any property is changed on the element.
		/// </summary>
		/// <param name="e">The event object containing the property name aand old/new values.</param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{

            if (e.Property == ViewSettingsProperty)
            {
                this._viewSettings = e.NewValue as CarouselViewSettings;
			}

            base.OnPropertyChanged(e);
        }

		#endregion //OnPropertyChanged


		#endregion //Base Class Overrides

		#region Private /internal members

		#region OnCoerceViewSettings

		private static object OnCoerceViewSettings(DependencyObject d, object value)
		{
			if (value == null && DesignerProperties.GetIsInDesignMode(d) == false)
				return new CarouselViewSettings();

			return value;
		}

		#endregion //OnCoerceViewSettings

		#endregion // Private /internal members


		#region Public Properties

		#region ViewSettings

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty;

		/// <summary>
		/// Gets/sets the settings to be applied to the attached <see cref="XamDataCarousel"/>
		/// </summary>
		[Bindable(true)]
		public CarouselViewSettings ViewSettings
		{
			get
			{
                //if value is null and we are not in design mode
                if (this._viewSettings == null &&
					DesignerProperties.GetIsInDesignMode( this ) == false)
                    this._viewSettings = new CarouselViewSettings();

                return this._viewSettings;
			}

			set { this.SetValue(ViewSettingsProperty, value); }
		}

		/// <summary>
		/// Indicates whether the <see cref="ViewSettings"/> property should be persisted
		/// </summary>
		/// <returns>True if the property is not empty; otherwise false.</returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeViewSettings()
		{
            return this.ViewSettings != (CarouselViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
        }

		/// <summary>
		/// Resets the <see cref="ViewSettings"/> property to its default state
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetViewSettings()
		{
            this.ViewSettings = (CarouselViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		#endregion // ViewSettings

		#endregion // Public Properties	
	}

	#endregion // XamDataCarousel
}
