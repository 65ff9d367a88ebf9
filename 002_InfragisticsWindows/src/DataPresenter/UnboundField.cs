/*
 * Holds a field whose value comes from either a WPF BindingBase or a BindingPath/BindingMode pair,
 * and refuses to combine a Binding with a set path or a non-default mode. A change to BindingMode
 * or BindingPath goes through a dependency-property callback. A change to Binding goes through its
 * CLR setter. Both routes validate the combination and then recompute whether the effective path
 * names a single top-level property. The static constructor registers the properties and makes
 * unbound fields default to a string data type with IsUnbound true. InitializeFrom copies these
 * settings from another unbound field.
 */
using System.Windows.Data;
using System.ComponentModel;
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A class that defines the settings for an unbound field that will be displayed by a data presenter.
	/// </summary>
	public class UnboundField : Field
	{
		#region Private Members

		/// <summary>
		/// Plain CLR field rather than a dependency property, so its changes are announced by
		/// RaisePropertyChangedEvent in the setter and not by a metadata callback.
		/// </summary>
		private BindingBase	_binding;
		/// <summary>
		/// Cached answer of InitializeIsBoundToRootProperty; it is correct only because every
		/// change to Binding, BindingPath or BindingMode recomputes it.
		/// </summary>
		private	bool		_isBoundToRootProperty	= false;

		#endregion // Private Members

		#region Static Constructor (initializing)

				/// <summary>
				/// BindingMode and BindingPath share OnBindingRelatedPropertyChanged, while
				/// BindingRetentionMode has no callback, so changing it never triggers validation
				/// or recomputes the root-property flag.
				/// </summary>
				static UnboundField()
		{
			#region BindingMode

			// The OneWay default here is also the value ValidateBindingSetting reads from
			// DefaultMetadata, so changing it changes which modes may coexist with a Binding.
			UnboundField.BindingModeProperty = DependencyProperty.Register("BindingMode",
				typeof(BindingMode), typeof(UnboundField), new FrameworkPropertyMetadata(BindingMode.OneWay,
				new PropertyChangedCallback(OnBindingRelatedPropertyChanged)));

			#endregion //BindingMode

			#region BindingPath

			UnboundField.BindingPathProperty = DependencyProperty.Register("BindingPath",
				typeof(PropertyPath), typeof(UnboundField), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnBindingRelatedPropertyChanged)));

			#endregion //BindingPath

			#region BindingRetentionMode

			UnboundField.BindingRetentionModeProperty = DependencyProperty.Register("BindingRetentionMode",
				typeof(BindingRetentionMode), typeof(UnboundField), new FrameworkPropertyMetadata(BindingRetentionMode.AutoRelease,
				FrameworkPropertyMetadataOptions.None));

			#endregion //BindingRetentionMode	

			// Unbound fields default to the string data type.
			//
			DataTypeProperty.OverrideMetadata( typeof( UnboundField ), new FrameworkPropertyMetadata( typeof( string ) ) );

			// Unbound fields set IsUnboundProperty to true.
			//
			IsUnboundPropertyKey.OverrideMetadata( typeof( UnboundField ), new FrameworkPropertyMetadata( KnownBoxes.TrueBox ) );
		}

		#endregion //Static Constructor (initializing)	

		#region Constructor

		/// <summary>
		/// Creates an instance of the <see cref="UnboundField"/> class
		/// </summary>
		public UnboundField()
		{
		}

		#endregion //Constructor

		#region InitializeFrom
		/// <summary>
		/// Precondition: source is an UnboundField, because the result of the as-cast is
		/// dereferenced without a check.
		/// </summary>
		internal override void InitializeFrom(Field source)
		{
			UnboundField uf = source as UnboundField;

			base.InitializeFrom(source);

			// Mode and path are copied before Binding, so the Binding setter validates the
			// incoming binding against the settings just copied from source.
			this.BindingMode = uf.BindingMode;
			this.BindingPath = uf.BindingPath;
			this.Binding = uf.Binding;
		}
		#endregion //InitializeFrom

		#region Base class overrides

		#region IsUnbound

		/// <summary>
		/// Returns true
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool IsUnbound { get { return true; } }

		#endregion //IsUnbound

		#endregion //Base class overrides

		#region Public Properties

		#region Binding

		/// <summary>
		/// Runs after BindingMode or BindingPath changes; if a Binding is already set, a non-null
		/// path or non-default mode makes ValidateBindingSetting throw out of the SetValue call.
		/// </summary>
		private static void OnBindingRelatedPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			UnboundField uf = target as UnboundField;
			// Reads the stored binding; the Binding setter validates the incoming value instead,
			// because _binding is not yet assigned at that point.
			BindingBase binding = uf.Binding;

			if (binding != null)
				uf.ValidateBindingSetting(binding);

			uf.InitializeIsBoundToRootProperty();
		}

		/// <summary>
		/// A null binding passes. Otherwise BindingPath is checked before BindingMode, so only the
		/// first conflict is named; for example, Binding set, path null and mode TwoWay throws
		/// naming "BindingMode".
		/// </summary>
		private void ValidateBindingSetting(BindingBase binding)
		{
			if (binding != null)
			{
				string	incompatiblePropertyName = null;

				if (this.BindingPath != null)
					incompatiblePropertyName = "BindingPath";
				else if (!object.Equals(this.BindingMode, BindingModeProperty.DefaultMetadata.DefaultValue))
					incompatiblePropertyName = "BindingMode";

				if (incompatiblePropertyName != null)
					throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_26B", incompatiblePropertyName));
			}
		}

		/// <summary>
		/// Specifies the binding that will be used to bind the field to the record's data item. It can't be combined with a set <see cref="BindingPath"/> or a non-default <see cref="BindingMode"/>.
		/// </summary>
		/// <seealso cref="BindingPath"/>
		/// <seealso cref="BindingMode"/>
		[DefaultValue(null)]
		[Bindable(false)]
		public BindingBase Binding
		{
			get
			{
				return this._binding;
			}
			set
			{
				// Reference comparison: assigning the instance already held does nothing, with no
				// validation, recomputation or change notification.
				if (value != this._binding)
				{
					// Validation happens before the assignment, so a rejected binding leaves
					// _binding and the cached flag unchanged.
					this.ValidateBindingSetting(value);

					this._binding = value;

					// Must follow the assignment because InitializeIsBoundToRootProperty reads
					// this.Binding.
					this.InitializeIsBoundToRootProperty();

					this.RaisePropertyChangedEvent("Binding");
				}
			}
		}
		#endregion //Binding

		#region BindingMode

		/// <summary>
		/// Identifies the <see cref="BindingMode"/> property
		/// </summary>
		public static readonly DependencyProperty BindingModeProperty;

		/// <summary>
		/// Gets/sets the <see cref="BindingMode"/> with which the associated data items will be bound to the field. Returns BindingMode.OneWay, if none is set via the property.
		/// </summary>
		/// <seealso cref="BindingModeProperty"/>
		/// <seealso cref="BindingPath"/>
		/// <seealso cref="Binding"/>
		[DefaultValue( BindingMode.OneWay )]
		public BindingMode BindingMode
		{
			get { return (BindingMode)this.GetValue(UnboundField.BindingModeProperty); }
			set { this.SetValue(UnboundField.BindingModeProperty, value); }
		}

		#endregion //BindingMode

		#region BindingPath

		/// <summary>
		/// Identifies the <see cref="BindingPath"/> property
		/// </summary>
		public static readonly DependencyProperty BindingPathProperty;

		/// <summary>
		/// Gets/sets the <see cref="BindingPath"/> that is used to bind to data items' property. Returns null if none is set via the property.
		/// </summary>
		/// <seealso cref="BindingPathProperty"/>
		/// <seealso cref="BindingMode"/>
		/// <seealso cref="Binding"/>
		[DefaultValue( null )]
		public System.Windows.PropertyPath BindingPath
		{
			get { return (System.Windows.PropertyPath)this.GetValue(UnboundField.BindingPathProperty); }
			set { this.SetValue(UnboundField.BindingPathProperty, value); }
		}

		#endregion //BindingPath	

		#region BindingRetentionMode

		/// <summary>
		/// Identifies the <see cref="BindingRetentionMode"/> property
		/// </summary>
		public static readonly DependencyProperty BindingRetentionModeProperty;

		/// <summary>
		/// Gets/sets a value that determines whether the data bindings are retained or auto-released.
		/// </summary>
		/// <seealso cref="BindingRetentionModeProperty"/>
		[Category("Behavior")]
		[Description("Specifies whether to auto-release binding objects or to retain them after they are created.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		public BindingRetentionMode BindingRetentionMode
		{
			get { return (BindingRetentionMode)this.GetValue(UnboundField.BindingRetentionModeProperty); }
			set { this.SetValue(UnboundField.BindingRetentionModeProperty, value); }
		}

		#endregion //BindingRetentionMode	

		#region IsBoundToRootProperty

		/// <summary>
		/// True when the effective property path has exactly one segment, meaning it names a
		/// property directly on the data item.
		/// </summary>
		internal bool IsBoundToRootProperty
		{
			get { return this._isBoundToRootProperty; }
		}

		private void InitializeIsBoundToRootProperty()
		{
			// Reset first so that a null or empty path ends with false.
			this._isBoundToRootProperty = false;

			System.Windows.PropertyPath bindingPath = this.BindingPath;

			// A set BindingPath takes precedence; only a System.Windows.Data.Binding supplies a
			// fallback path, so a MultiBinding or PriorityBinding leaves the flag false.
			if (bindingPath == null)
			{
				Binding binding = this.Binding as Binding;

				if (binding != null)
					bindingPath = binding.Path;
			}

			if (bindingPath != null)
			{
				string pathStr = bindingPath.Path;

				if (pathStr != null && pathStr.Length > 0)
				{
					const char noChar = (char)0;

					// Split on the path separators and the opening of indexers.
					//
					string[] subPaths = pathStr.Split(new char[] { '.', '[', noChar, '/' });

					this._isBoundToRootProperty = subPaths.Length == 1;
				}
			}
		}

		#endregion //IsBoundToRootProperty	

		#endregion //Public Properties
	}
}
