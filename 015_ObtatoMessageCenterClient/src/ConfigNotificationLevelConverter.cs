/*
 * Converts between a stored notification level and the index selected on the settings screen,
 * mapping level 2 to index 0 and every other level to index 1.
 */
using System;
using System.Windows.Data;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 通知レベルの値と設定画面の選択値とを相互に変換します。
    /// </summary>
    [ValueConversion(typeof(int), typeof(int))]
    class ConfigNotificationLevelConverter : IValueConverter
    {
        /// <summary>
        /// Model -> Viewに変換する際、通知レベルが2の場合は0、それ以外は1を返します。
        /// </summary>
        /// <param name="value">通知レベルの整数値</param>
        /// <param name="targetType">バインドしているプロパティのタイプ</param>
        /// <param name="parameter">Converter に渡される使用する変換子パラメータ</param>
        /// <param name="culture">バインド内のバインドターゲットのプロパティに設定される値の文化</param>
        /// <returns>0または1</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: level 2 gives 0, while level 1, level 0 or a non-int value gives 1.
            if ((value is int) && (2 == (int)value))
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 選択値が0の場合は通知レベル2、それ以外は通知レベル0を返します。
        /// </summary>
        /// <param name="value">設定画面の選択値</param>
        /// <param name="targetType">バインドしているプロパティのタイプ</param>
        /// <param name="parameter">Converter に渡される使用する変換子パラメータ</param>
        /// <param name="culture">バインド内のバインドターゲットのプロパティに設定される値の文化</param>
        /// <returns>2または0</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: index 0 gives level 2, and index 1 or anything else gives level 0. Because
            // of this, a stored level of 1 is shown as 1 and written back as 0, so only levels 2
            // and 0 survive a round trip.
            if ((value is int) && ((int)value == 0))
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }
    }
}
