/*
 * Binding converter that turns true into a fixed label and any other value, including null or a
 * non-bool, into an empty string; converting back yields true only for that exact label.
 */
using System;
using System.Windows.Data;

namespace Obtato.YmUpdate.Controls
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class RequiredConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool) || !(bool)value)
            {
                return string.Empty;
            }

            return "必須";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is string && ((string)value) == "必須";
        }
    }
}
