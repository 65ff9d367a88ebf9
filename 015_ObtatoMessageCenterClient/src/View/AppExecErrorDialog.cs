/*
 * Shows a fixed, non-resizable error window saying the application could not be started. The
 * window sizes itself to its text and single OK button, and it stays out of the taskbar.
 */
namespace Obtato.MessageCenter.Client.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// アプリケーションを起動できなかったことを知らせるダイアログ
    /// </summary>
    public class AppExecErrorDialog : Window
    {
        public AppExecErrorDialog()
        {
            this.Title = "エラー";
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;

            // Both IsDefault and IsCancel are set, so Enter and Esc both activate this button, and
            // its Click handler closes the window.
            var ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(0, 16, 0, 0), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true, IsCancel = true };
            ok.Click += (s, e) => this.Close();
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = "アプリケーションを起動できませんでした。" });
            panel.Children.Add(ok);
            this.Content = panel;
        }
    }
}
