/*
 * Turns an UpdateRequired value into the list label: "必須" for any value other than No, and empty
 * text for No or for input that is not an UpdateRequired.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Obtato.IxroTo.Def;

namespace Obtato.YmUpdate.Controls
{
    [ValueConversion(typeof(UpdateRequired), typeof(string))]
    public class UpdateRequiredConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is UpdateRequired) || (UpdateRequired)value == UpdateRequired.No)
            {
                return string.Empty;
            }
            return "必須";
        }

        /// <summary>
        /// Only the exact text "必須" maps back to Yes; any other value, null included, gives No.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is string && ((string)value) == "必須")
                ? UpdateRequired.Yes
                : UpdateRequired.No;
        }
    }
}
