using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Licensing;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Themes;
using Infragistics.Windows.DataPresenter.Internal;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
	#region XamDataPresenter

	/// <summary>
	/// Control that can be used to display data in different Views. 
	/// </summary>
	[ContentProperty("DataItems")]
	[System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
	[Infragistics.Windows.Licensing.UltraLicenseAttribute("XamDataPresenter")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(System.Windows.Controls.Grid))]
	[System.ComponentModel.DesignTimeVisible(true)]
	public class XamDataPresenter : DataPresenterBase
	{
		#region Constructor

		static XamDataPresenter()
		{
			ViewProperty = DependencyProperty.Register("View", typeof(ViewBase), typeof(XamDataPresenter), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(OnCoerceView)));

			#region DefaultStyleKey

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataPresenter), new FrameworkPropertyMetadata(typeof(XamDataPresenter)));

			#endregion //DefaultStyleKey

			#region Load Common Commands

			DataPresenterCommands.LoadCommands();

			#endregion //Load Common Commands
		}

		#region Private Members

		private Infragistics.Windows.Licensing.UltraLicense _license = null;

		#endregion //Private Members

		/// <summary>
		/// Initializes a new instance of the <see cref="XamDataPresenter"/> class.	
		/// </summary>
		public XamDataPresenter() : base() 
		{
			try
			{
				_license = System.ComponentModel.LicenseManager.Validate(typeof(XamDataPresenter), this) as Infragistics.Windows.Licensing.UltraLicense;
			}
			catch(System.IO.FileNotFoundException)
			{
			}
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
            ViewBase view = this.View;

			bool isInDesignMode = DesignerProperties.GetIsInDesignMode( this );

            if (!isInDesignMode)
                this.SetValue(ViewProperty, view);

            base.OnInitialized(e);
		}

		#endregion //OnInitialized

		#region OnPropertyChanged

		/// <summary>
		/// Called when any property is changed on the element.
		/// </summary>
		/// <param name="e">The event object containing the property name aand old/new values.</param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );

			DependencyProperty prop = e.Property;

			if (prop == ViewProperty)
			{

                if (e.NewValue is ViewBase && 
					e.NewValue != this.CurrentViewInternal)
                    this.CurrentViewInternal = e.NewValue as ViewBase;

				// We also need to reset the cached values for the child field layouts. 
				foreach ( FieldLayout fieldLayout in this.FieldLayouts )
				    fieldLayout.ResetCachedChildRecordsDisplayOrderResolvedValue();
			}
		}

		#endregion //OnPropertyChanged

		#endregion //Base Class Overrides

		#region Private /internal members

		#region OnCoerceView

		private static object OnCoerceView(DependencyObject d, object value)
		{
			if ( value == null && DesignerProperties.GetIsInDesignMode( d ) == false)
				return new GridView();

			return value;
		}

		#endregion //OnCoerceView

		#endregion // Private /internal members

		#region Public Properties

		#region View

		/// <summary>
		/// Identifies the <see cref="View"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewProperty;

		/// <summary>
		/// Gets/sets the View to be applied to the attached <see cref="XamDataPresenter"/>
		/// </summary>
		[Bindable(true)]
		[DefaultValue((string)null)]
		public ViewBase View
        {
            get
            {
                ViewBase view = this.GetValue(ViewProperty) as ViewBase;

                if (view == null)
                {
                    if (this.CurrentViewInternal == null)
                        this.CurrentViewInternal = new GridView();

                    if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                        return null;
                }

                return this.CurrentViewInternal;
            }

            set { this.SetValue(ViewProperty, value); }
        }

		#endregion // View

		#endregion // Public Properties	
	}

	#endregion // XamDataPresenter
}
