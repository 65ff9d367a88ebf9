/*
 * Shows the backup-tool button only for a two-value binding whose first value is non-null and
 * whose second is a LauncherInfo with the backup tool's code and a non-empty product path;
 * anything else collapses it. ConvertBack returns null, so the converter serves one-way bindings
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 一括バックアップツールのボタンの表示（values: 親の製品、項目。項目がパスのある一括バックアップツールのときだけ表示）
    /// </summary>
    class BackupToolButtonVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// 一括バックアップツールの製品コード
        /// </summary>
        private const int BackupToolCode = 9009;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding with another count, for example three values, collapses the button rather
            // than guessing which value is the item.
            if (values == null || 2 != values.Length)
            {
                return Visibility.Collapsed;
            }

            LauncherInfo inf = values[1] as LauncherInfo;
            if (values[0] == null || inf == null || inf.Code != BackupToolCode || string.IsNullOrEmpty(inf.ProductPath))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
