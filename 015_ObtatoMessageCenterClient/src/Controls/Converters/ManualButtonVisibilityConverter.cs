/*
 * Shows the manual button only when the bound value is a LauncherInfo with a non-empty manual
 * path; any other value, null included, collapses it, and converting back gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// マニュアルボタンの表示（マニュアルのパスがあるときだけ表示）
    /// </summary>
    [ValueConversion(typeof(LauncherInfo), typeof(Visibility))]
    class ManualButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as cast yields null for any other type, so a wrong binding source collapses the
            // button instead of throwing.
            LauncherInfo info = value as LauncherInfo;
            if (info == null || string.IsNullOrEmpty(info.ManualPath))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
