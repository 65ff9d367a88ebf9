/*
 * The grid control. The static constructor registers a default style for this type and loads the
 * presenter commands. Each instance validates a licence and installs a GridView as its current
 * view. View settings are kept both in a field and in a dependency property. OnPropertyChanged
 * copies each new property value into the field, and OnInitialized writes the field into the
 * property and binds the view's ViewSettings to it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Infragistics.Windows.Licensing;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// <see cref="XamDataGrid"/> is an UI element that is used for the control that displays data in a tablular format with a fixed number of columns.
	/// </summary>
	[DesignTimeVisible( true )]
	[ContentProperty( "DataItems" )]
	[UltraLicense( "XamDataGrid" )]
	[LicenseProvider( typeof( UltraLicenseProvider ) )]
	[TemplatePart( Name = "PART_ContentSiteGrid", Type = typeof( Grid ) )]
	public class XamDataGrid : DataPresenterBase
	{
		#region Member Variables

		/// <summary>
		/// Created eagerly, so ViewSettings returns an instance before the dependency property
		/// holds any value; OnPropertyChanged overwrites it whenever the property changes.
		/// </summary>
		private GridViewSettings viewSettings = new GridViewSettings( );

		/// <summary>
		/// Stays null when Validate throws FileNotFoundException or returns a licence that is not
		/// an UltraLicense.
		/// </summary>
		private UltraLicense license;

		#endregion // Member Variables

		#region ViewSettingsProperty

		/// <summary>
		/// Identifies the ViewSettings dependency property
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty =
			DependencyProperty.Register( "ViewSettings", typeof( GridViewSettings ), typeof( XamDataGrid ),
			new FrameworkPropertyMetadata( null, new CoerceValueCallback( XamDataGrid.OnCoerceViewSettings ) ) );

		#endregion // ViewSettingsProperty

		#region Constructors

		static XamDataGrid()
		{
			// Makes WPF look up a style keyed by XamDataGrid instead of the base type's style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( XamDataGrid ), new FrameworkPropertyMetadata( typeof( XamDataGrid ) ) );

			// load the commands
			DataPresenterCommands.LoadCommands( );
		}

		/// <summary>
		/// Creates an instance of the ultra grid
		/// </summary>
		public XamDataGrid( )
		{
			// If the control is used at designtime with no license,
			// an UltraLicenseException is thrown. Avoid this by checking
			// the return License object is not null.
			//
			try
			{
				// Only FileNotFoundException is caught; any other exception from Validate leaves
				// the constructor.
				this.license = LicenseManager.Validate( typeof( XamDataGrid ), this ) as UltraLicense;
			}
			catch ( System.IO.FileNotFoundException )
			{
				// No license found
			}

			// The binding made in OnInitialized targets this view, so it has to exist before
			// initialization.
			this.CurrentViewInternal = new GridView();
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Called when this element is initialized
		/// </summary>
		/// <param name="e">The event information</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			if (false == System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
			{
				// Gives the property a local value equal to the eager field instance; the change
				// notification that follows stores the same instance back into the field.
				this.SetValue( ViewSettingsProperty, this.ViewSettings );
			}

			// One way: assignments to this control's ViewSettings reach the view, but changes to
			// the view's property do not come back. This also runs in design mode, where the bound
			// value may be null.
			this.CurrentViewInternal.SetBinding( GridView.ViewSettingsProperty, Utilities.CreateBindingObject( ViewSettingsProperty, BindingMode.OneWay, this ) );
		}

		/// <summary>
		/// Invoked when the value of a dependency property reports a change.
		/// </summary>
		/// <param name="e">The event args</param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );

			if ( e.Property == ViewSettingsProperty )
			{
				// Keeps the field in step with the property, so the getter, which reads the field
				// rather than GetValue, returns the coerced value.
				this.viewSettings = e.NewValue as GridViewSettings;
			}
		}

		#endregion // Base class overrides	

		#region Properties
		#region ViewSettingsProperty

		/// <summary>
		/// Gets the view settings.
		/// </summary>
		/// <seealso cref="ViewSettingsProperty"/>
		[Bindable( true )]
		public GridViewSettings ViewSettings
		{
			get
			{
				// Recreates settings if the field has become null, except in design mode, where
				// null is returned as is.
				if ( this.viewSettings == null && false == System.ComponentModel.DesignerProperties.GetIsInDesignMode( this ) )
				{
					this.viewSettings = new GridViewSettings( );
				}

				return this.viewSettings;
			}
			set
			{
				// SetValue runs OnCoerceViewSettings and then OnPropertyChanged. For example,
				// assigning null at run time stores a fresh GridViewSettings in both the property
				// and the field.
				this.SetValue( ViewSettingsProperty, value );
			}
		}


		#endregion //ViewSettingsProperty
		#endregion //Properties

		#region Methods

		private static object OnCoerceViewSettings( DependencyObject d, object value )
		{
			if ( value == null && false == System.ComponentModel.DesignerProperties.GetIsInDesignMode( d ) )
			{
				return new GridViewSettings( );
			}

			return value;
		}

		/// <summary>
		/// Indicates whether the <see cref="ViewSettings"/> property should be persisted.
		/// </summary>
		/// <returns>Returns true if the <see cref="ViewSettings"/> property should be serialized; otherwise false.</returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeViewSettings( )
		{
			// The registered default is null and the comparison is by reference. Outside design
			// mode the getter never yields null, so this returns true there.
			return this.ViewSettings != ( GridViewSettings )ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		/// <summary>
		/// Resets the <see cref="ViewSettings"/>
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetViewSettings( )
		{
			// Assigns the null default; outside design mode coercion turns it into a new
			// GridViewSettings rather than leaving the property empty.
			this.ViewSettings = ( GridViewSettings )ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}
		#endregion //Methods
	}
}
