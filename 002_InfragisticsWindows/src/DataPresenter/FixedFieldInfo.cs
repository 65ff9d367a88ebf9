using System;
using System.Windows;
using System.Windows.Media;
using Infragistics.Collections;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    // Used to expose the position and extent of the fixed area.
    //
	/// <summary>
	/// Object that provides information about the extent and position of the fixed fields within the data area.
	/// </summary>
	/// <seealso cref="FieldLayoutSettings.AllowFixedFields"/>
	/// <seealso cref="FieldLayoutSettings.AllowFieldMoving"/>
    internal class FixedFieldInfo : DependencyObject
    {
    	#region Member Variables

        FrameworkElement _fixedAreaElement;
        TranslateTransform[] _transforms;
        WeakList<VirtualizingDataRecordCellPanel> _cellPanels;

    	#endregion //Member Variables

		#region Extent

		/// <summary>
		/// Identifies the <see cref="Extent"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ExtentProperty = DependencyProperty.Register("Extent",
			typeof(double), typeof(FixedFieldInfo), new FrameworkPropertyMetadata((double)0));

		/// <summary>
		/// Returns/sets the width of the fixed surface area.
		/// </summary>
		/// <seealso cref="ExtentProperty"/>
		[System.ComponentModel.Bindable(true)]
		public double Extent
		{
			get
			{
				return (double)this.GetValue(FixedFieldInfo.ExtentProperty);
			}
			set
			{
				this.SetValue(FixedFieldInfo.ExtentProperty, value);
			}
		}

		#endregion //Extent

		#region FixedAreaElement

		/// <summary>
		/// Returns/sets the associated element whose position is being exposed.
		/// </summary>
		public FrameworkElement FixedAreaElement
		{
			get { return _fixedAreaElement; }
            set { _fixedAreaElement = value; }
        }

		#endregion //FixedAreaElement

		#region Offset

		/// <summary>
		/// Identifies the <see cref="Offset"/> dependency property
		/// </summary>
		public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset",
			typeof(double), typeof(FixedFieldInfo), new FrameworkPropertyMetadata((double)0));

		/// <summary>
		/// Returns/sets the distance of the start of the fixed area from the start of the data area.
		/// </summary>
		/// <seealso cref="OffsetProperty"/>
		[System.ComponentModel.Bindable(true)]
		public double Offset
		{
			get
			{
				return (double)this.GetValue(FixedFieldInfo.OffsetProperty);
			}
			set
			{
				this.SetValue(FixedFieldInfo.OffsetProperty, value);
			}
		}

		#endregion //Offset

		#region ViewportExtent

		/// <summary>
		/// Identifies the <see cref="ViewportExtent"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewportExtentProperty = DependencyProperty.Register("ViewportExtent",
			typeof(double), typeof(FixedFieldInfo), new FrameworkPropertyMetadata((double)0));

		/// <summary>
		/// Returns/sets the width of the area containing the fixed fields.
		/// </summary>
		/// <seealso cref="ViewportExtentProperty"/>
		[System.ComponentModel.Bindable(true)]
		public double ViewportExtent
		{
			get
			{
				return (double)this.GetValue(FixedFieldInfo.ViewportExtentProperty);
			}
			set
			{
				this.SetValue(FixedFieldInfo.ViewportExtentProperty, value);
			}
		}

		#endregion //ViewportExtent

		#region GetScrollableViewportExtent

		// Returns the viewport width available for the fixed area before clipping based on double space requirements
		//
		internal double GetScrollableViewportExtent()
		{
			double result = this.ViewportExtent;

			// if we have cell panels then check their double space requirements and 
			// do not expose fixed far space if it would cause double space being lost
			double viewportExtent = result;
			FrameworkElement fae = this.FixedAreaElement;

			if (null != _cellPanels && null != fae)
			{
				Window win = Window.GetWindow(fae);

				for (int i = _cellPanels.Count - 1; i >= 0; i--)
				{
					VirtualizingDataRecordCellPanel vdrcp = _cellPanels[i];

					if (null == vdrcp || win != Window.GetWindow(vdrcp))
					{
						_cellPanels.RemoveAt(i);
						continue;
					}

					result = Math.Min(result, vdrcp.GetScrollableViewport(viewportExtent, true));
				}
			}

			return result;
		}

		#endregion //GetScrollableViewportExtent

		#region Internal Methods

		// This method is used to access the shared transform object based on the location where the 
		// fixed area must be flowed from.
		//
		internal Transform GetTransform(FixedFieldLocation fixedLocation, bool isFixedAreaVertical)
		{
			if (null == _transforms)
				_transforms = new TranslateTransform[6];

			int index = (int)fixedLocation * 2;
			if (isFixedAreaVertical)
				index++;

			if (null == _transforms[index])
				_transforms[index] = this.CreateTransform(fixedLocation, isFixedAreaVertical);

			return _transforms[index];
		}

		// This will tell this object that one of its cell panels is in use.
		//
		internal void AddPanel(VirtualizingDataRecordCellPanel panel)
		{
			if (null == _cellPanels)
				_cellPanels = new WeakList<VirtualizingDataRecordCellPanel>();

			_cellPanels.Add(panel);
		}

		// This will represent we no longer need the cell panel
		//
		internal void RemovePanel(VirtualizingDataRecordCellPanel panel)
		{
			if (null != _cellPanels)
				_cellPanels.Remove(panel);
		}

		#endregion //Internal Methods

		// Returns the transform that can be applied to position the FirstVisible/LastVisible panels
		//
		private TranslateTransform CreateTransform(FixedFieldLocation fixedLocation, bool isVertical)
		{
			TranslateTransform result = new TranslateTransform();

			// when the FixedFieldInfo is used with the CardAreaPanel the panel is not scrolling 
			// so the fixed area has to be offset by the scrolled offset
			BindingBase binding;

			if (fixedLocation == FixedFieldLocation.FixedToFarEdge)
			{
				// the position of the fixed area is calculated from the available extent and the 
				// offset and the scrolled location since the offset returns the true position of the 
				// fixed area but we want to map it to the far side of the scrolled area
				//
				binding = new MultiBinding
				{
					Bindings =
					{
						Utilities.CreateBindingObject(FixedFieldInfo.OffsetProperty, BindingMode.OneWay, this),
						Utilities.CreateBindingObject(FixedFieldInfo.ViewportExtentProperty, BindingMode.OneWay, this),
						Utilities.CreateBindingObject(FixedFieldInfo.ExtentProperty, BindingMode.OneWay, this)
					},
					Converter = FixedFarConverter.Instance,
				};
			}
			else
			{
				Binding b = Utilities.CreateBindingObject(FixedFieldInfo.OffsetProperty, BindingMode.OneWay, this);

				if (fixedLocation == FixedFieldLocation.Scrollable)
				{
					b.Converter = NegateConverter.Instance;
				}

				binding = b;
			}

			{
				var prop = isVertical ? TranslateTransform.YProperty : TranslateTransform.XProperty;
				BindingOperations.SetBinding(result, prop, binding);
				return result;
			}
		}
    }
}
