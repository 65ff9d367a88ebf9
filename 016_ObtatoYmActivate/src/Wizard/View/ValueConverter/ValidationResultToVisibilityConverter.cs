/*
 * Turns a bound ValidationResult into Visibility. An element is shown only when the result equals
 * the value named by the converter parameter, so one element can show for OK and another for NG.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.View.ValueConverter
{
    /// <summary>
    /// 検証結果を可視性に変換するコンバーターです。
    /// </summary>
    [ValueConversion(typeof(ValidationResult), typeof(Visibility))]
    public class ValidationResultToVisibilityConverter : IValueConverter
    {
        #region メソッド

        /// <summary>
        /// The parameter must be null or a boxed ValidationResult because it is cast directly. A
        /// null parameter counts as None.
        /// </summary>
        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // 値が指定されていない場合は何もしません。
            if (value == null)
            {
                // Binding.DoNothing leaves the target's current visibility unchanged instead of
                // hiding the element.
                return Binding.DoNothing;
            }

            // 変換対象の値を取得します。
            ValidationResult actual = (ValidationResult)value;

            // コンバーターの処理方式を取得します。
            ValidationResult method = (parameter != null) ? (ValidationResult)parameter : ValidationResult.None;

            // Traced: parameter NG with value NG gives Visible. Parameter NG with value OK gives
            // Collapsed, as does any value other than OK, NG or None.
            if (method == ValidationResult.OK && actual == ValidationResult.OK)
            {
                return Visibility.Visible;
            }
            else if (method == ValidationResult.NG && actual == ValidationResult.NG)
            {
                return Visibility.Visible;
            }
            else if (method == ValidationResult.None && actual == ValidationResult.None)
            {
                return Visibility.Visible;
            }
            else
            {
                // Collapsed rather than Hidden, so a non-matching element also gives up its layout
                // space.
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
