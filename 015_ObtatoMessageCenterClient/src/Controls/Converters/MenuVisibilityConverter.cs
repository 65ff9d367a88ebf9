/*
 * Decides whether a product's right-click menu appears by running three button converters on the
 * same item and showing the menu if any of them would show its button. It expects two values, a
 * parent LauncherInfo and the item's own LauncherInfo; the launch and manual converters get only
 * the item, while the backup-tool converter gets both as a pair.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 右クリックメニュー表示コンバータ
    /// </summary>
    class MenuVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Shared static instances are reused for every call; each is invoked directly rather than
        /// through a binding.
        /// </summary>
        private static LaunchButtonVisibilityConverter lbvconv = new LaunchButtonVisibilityConverter();
        private static ManualButtonVisibilityConverter mbvconv = new ManualButtonVisibilityConverter();
        private static BackupToolButtonVisibilityConverter btbvconv = new BackupToolButtonVisibilityConverter();

        //立ち上げボタンVisibility
        //マニュアルボタンVisibility
        //バックアップツールVisibility
        //上の３つを比較して、すべてがCollapsedならCollapsedを、ひとつでもVisibleならVisibleを返す。
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || 2 != values.Length)
            {
                return Visibility.Collapsed;
            }

            // parent may be null here; it is passed on as is to the backup-tool converter.
            LauncherInfo parent = values[0] as LauncherInfo;

            LauncherInfo inf = values[1] as LauncherInfo;
            if (inf == null)
            {
                return Visibility.Collapsed;
            }

            Visibility[] buttons = new Visibility[3]{
                (Visibility)lbvconv.Convert(inf,typeof(Visibility),null,culture),
                (Visibility)mbvconv.Convert(inf,typeof(Visibility),null,culture),
                (Visibility)btbvconv.Convert(new object[]{parent,inf},typeof(Visibility),null,culture)
            };

            // Collapsed only when all three converters returned Collapsed; e.g. hidden launch and
            // manual buttons with a visible backup button still show the menu.
            if (Visibility.Collapsed == buttons[0]
             && Visibility.Collapsed == buttons[1]
             && Visibility.Collapsed == buttons[2] )
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
