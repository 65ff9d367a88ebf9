/*
 * Decides whether a product's launch button is shown from a LauncherInfo: online products need a
 * non-empty ProductUrl, others need a non-empty ProductPath and a generation newer than ST3. Null
 * or non-LauncherInfo input gives Collapsed, and the conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 立ち上げVisiblityConverter
    /// 立ち上げパスがちゃんとセットされていたらVisibleを、なかったらCollapsed
    /// </summary>
    [ValueConversion(typeof(LauncherInfo), typeof(Visibility))]
    class LaunchButtonVisibilityConverter : IValueConverter
    {
        //コンバート
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LauncherInfo info = value as LauncherInfo;
            if (info == null)
            {
                return Visibility.Collapsed;
            }
            // The Online branch casts to LauncherInfoOnline to read ProductUrl, so an info
            // reporting the Online generation has to be that subtype.
            if (info.Generation == ObtatoGeneration.Online)
            {
                //オンラインのときはプロダクトURLが空でなかったらVisibilityを返す。
                if (string.IsNullOrEmpty(((LauncherInfoOnline)info).ProductUrl))
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                //オンライン以外のときはパスが空でなく、かつST丸めでないときVisibilityを返す。
                if (string.IsNullOrEmpty(info.ProductPath) || info.Generation <= ObtatoGeneration.ST3)
                {
                    // ST3 itself and every earlier generation stay hidden even when a path is set,
                    // because the comparison is <=.
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
