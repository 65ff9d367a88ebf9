/*
 * Converts a boolean state into one of two Canvas images supplied from XAML through dependency
 * properties: false yields LoginImageCanvas and true yields LogoutImageCanvas. Deriving from
 * DependencyObject lets those canvases be set by bindings or resources on the converter instance,
 * and a non-bool value returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    [ValueConversion(typeof(int), typeof(Canvas))]
    class LoginlogoutImageConverter : DependencyObject, IValueConverter
    {
        //ログインボタン
        public Canvas LoginImageCanvas
        {
            get { return (Canvas)GetValue(LoginImageCanvasProperty); }
            set { SetValue(LoginImageCanvasProperty, value); } 
        }

        //依存関係プロパティ
        public static readonly DependencyProperty LoginImageCanvasProperty
            = DependencyProperty.Register("LoginImageCanvas", typeof(Canvas), typeof(ProductButtonImageConverter), new PropertyMetadata(null));

        //ログアウトボタン
        public Canvas LogoutImageCanvas
        {
            get { return (Canvas)GetValue(LogoutImageCanvasProperty); }
            set { SetValue(LogoutImageCanvasProperty, value); }
        }

        //依存関係プロパティ
        public static readonly DependencyProperty LogoutImageCanvasProperty
            = DependencyProperty.Register("LogoutImageCanvas", typeof(Canvas), typeof(ProductButtonImageConverter), new PropertyMetadata(null));

        //コンバート
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than a boxed bool, including null, falls through to the final return
            // null, so no image is shown.
            if (value is bool)
            {
                //ブールで切り替えてます。
                if (!((bool)value))
                {
                    // Both canvases default to null through their PropertyMetadata, so a state
                    // whose canvas was never assigned also yields null.
                    return LoginImageCanvas;
                }
                else
                {
                    return LogoutImageCanvas;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
