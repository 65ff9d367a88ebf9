/*
 * Code-behind for a modal OK/Cancel dialog. Each button handler sets DialogResult and then closes
 * the window, so the caller's ShowDialog returns true for OK and false for Cancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.View.OpenData.AuditPeriodDialog
{
    /// <summary>
    /// DialogAuditPeriodWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogAuditPeriodWindow : ChildBaseWindow
    {
        public DialogAuditPeriodWindow()
        {
            InitializeComponent();
        }

        // OKボタン
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when ShowDialog opened this window. Otherwise WPF
            // throws here.
            this.DialogResult = true;
            this.Close();
        }

        // キャンセルボタン
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
