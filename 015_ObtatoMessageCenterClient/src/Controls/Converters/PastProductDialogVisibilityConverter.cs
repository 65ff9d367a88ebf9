/*
 * Decides whether the past-products dialog is shown from two bound values: an ObservableCollection
 * of LauncherInfo and a nullable flag. The dialog appears only when the flag is true and at least
 * one item's generation is newer than ST3; missing, mistyped or false inputs give Collapsed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 過去の製品ダイアログを表示するかどうかのコンバータ
    /// </summary>
    class PastProductDialogVisibilityConverter : IMultiValueConverter
    {
        //コンバート
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || 2 != values.Length)
            {
                return Visibility.Collapsed;
            }

            ObservableCollection<LauncherInfo> info = values[0] as ObservableCollection<LauncherInfo>;

            // as bool? accepts a boxed bool; null or any other type leaves isSP without a value,
            // which is treated like false.
            bool? isSP = values[1] as bool?;

            //情報が空のときや、商品SP再発売でないときは非表示
            if (info == null || isSP.HasValue == false || isSP.Value == false)
            {
                return Visibility.Collapsed;
            }

            //ひとつでもＳＴ３より新しいものがあったら表示
            if (info.Any(i => i.Generation > ObtatoGeneration.ST3))
            {
                return Visibility.Visible;
            }
            else
            {
                // An empty collection, or one holding only ST3 and older products, reaches this
                // branch.
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
