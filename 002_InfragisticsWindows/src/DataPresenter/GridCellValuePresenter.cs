/*
 * Two stateless singleton converters that position fixed areas through bindings. NegateConverter
 * flips the sign of a double. FixedFarConverter computes how far to shift a far-edge fixed area
 * from an offset, a viewport extent and an extent.
 */
using System;
namespace Infragistics.Windows.DataPresenter
{
	using System.Windows.Data;
	using System.Globalization;
	using System.Windows;
	using Infragistics.Windows.Controls;
	using System.Windows.Controls;

	internal class NegateConverter : IValueConverter
	{
		private NegateConverter() { }

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value is unboxed directly, so it must be a boxed double.
			return -(double)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion

		internal static readonly IValueConverter Instance = new NegateConverter();
	}

	internal class FixedFarConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		private FixedFarConverter() { }

		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any wrong count or non-double input yields Binding.DoNothing, which leaves the
			// target unchanged.
			if (values.Length != 3)
				return Binding.DoNothing;

			for (int i = 0; i < 3; i++)
				if (!(values[i] is double))
					return Binding.DoNothing;

			double offset = (double)values[0];
			double viewportExtent = (double)values[1];
			double extent = (double)values[2];

			// For example, extent 500, viewport 300 and offset 50 give -(500-300-50) = -150. From
			// offset 200 on, the shift clamps to 0. Content that fits the viewport also gives 0.
			if (viewportExtent < extent)
			{
				return -Math.Max(extent - viewportExtent - offset, 0.0);
			}

			return 0;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion

		internal static readonly FixedFarConverter Instance = new FixedFarConverter();
	}
}
