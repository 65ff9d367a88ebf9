/*
 * Multi-value converter that shows a message display control while any of three boolean flags is
 * false and hides it only when all three are true. Its logic lives in the public static
 * ConvertVisibility so other code can evaluate the same rule without going through a binding.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// メッセージ表示制御画面の表示切替を行ってくれるコンバータ
    /// </summary>
    public class MessageVisibilityConverter : IMultiValueConverter
    {
        //コンバート
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertVisibility(values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// コンバート部分を静的メソッド化したやつ。
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Visibility ConvertVisibility(object[] values)
        {
            // Exactly three values are required, and any value still unset during binding,
            // DependencyProperty.UnsetValue, hides the control instead of being cast.
            if (values.Length != 3 || values.Any(d => d == DependencyProperty.UnsetValue))
            {
                return Visibility.Collapsed;
            }

            // Only the first value's type is checked; the second and third are unboxed as bool
            // below without a check.
            if (values[0].GetType() != typeof(bool))
            {
                return Visibility.Collapsed;
            }

            bool pView = (bool)values[0];
            bool sView = (bool)values[1];
            bool dView = (bool)values[2];


            // Tested one by one, but the result equals !(pView && sView && dView); e.g. true,
            // false, true gives Visible.
            if (pView == false)
            {
                return Visibility.Visible;
            }
            else if (sView == false)
            {
                return Visibility.Visible;
            }
            else if (dView == false)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }

        }
    }
}
