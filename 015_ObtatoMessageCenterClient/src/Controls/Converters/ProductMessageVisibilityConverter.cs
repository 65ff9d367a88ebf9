/*
 * Multi-value converter for a product's message button that shows it only when focus is set and
 * the focused item matches the last selected item. It expects four values: a focus flag, the last
 * selected code, a nullable focused code and a flag for belonging to the password window; the rule
 * sits in the static ConvertVisibility so it can be called outside a binding.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// メッセージ表示ボタンVisiblityコンバータ
    /// 四項目を判定して返す。
    /// </summary>
    public class ProductMessageVisibilityConverter : IMultiValueConverter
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

        public static Visibility ConvertVisibility(object[] values)
        {
            Visibility ret = Visibility.Collapsed;

            // Exactly four values are required, and any DependencyProperty.UnsetValue hides the
            // button.
            if (values.Length != 4 || values.Any(d => d == DependencyProperty.UnsetValue))
            {
                return ret;
            }

            if (values[0].GetType() != typeof(bool))
            {
                return ret;
            }

            if (values[1].GetType() != typeof(int))
            {
                return ret;
            }

            // values[2] is not type-checked; it is cast to int? below, which accepts null or a
            // boxed int.
            if (values[3].GetType() != typeof(bool))
            {
                return ret;
            }

            //フォーカスがあることがおおもと
            bool isFocuse = (bool)values[0];

            //LastSelectingItem
            int pCode = (int)values[1];

            //FocusedItem
            int? fCode = (int?)values[2];

            //所属ウィンドウがパスワードウィンドウ･
            bool isPassword = (bool)values[3];

            //Tabで入ってくると、PasswordWindowでもFocux=Trueになって、But FocucCode=Nullになる。
            bool ChangeCheck = false;

            //アカウント切替は無視
            if (isPassword)
            {
                // Inside the password window the button is always hidden, whatever the focus
                // state.
                ChangeCheck = false;
            }
            //タブ移動
            else if (fCode == null)
            {
                // With no focused code, as when focus arrives by Tab, visibility follows the focus
                // flag alone.
                ChangeCheck = isFocuse;
            }
            else
            {
                // Otherwise both codes must match and focus must be set; e.g. pCode 1010, fCode
                // 1010 and focus true give Visible, while fCode 2010 gives Collapsed.
                ChangeCheck = pCode == fCode.Value && isFocuse;
            }
            if (false == ChangeCheck)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }
    }
}
