/*
 * Code-behind for a confirmation dialog with the same OK/Cancel pattern. OK makes ShowDialog
 * return true, and Cancel makes it return false. Each handler closes the window after setting the
 * result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Obtato.MessageCenter.Client.View.OpenData.AuditPeriodDialog
{
    /// <summary>
    /// DialogConfirmWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogConfirmWindow : ChildBaseWindow
    {
        public DialogConfirmWindow()
        {
            InitializeComponent();
        }

        // OKボタン
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }


        // キャンセルボタン
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel gives an explicit false, which the caller can tell apart from a null result.
            this.DialogResult = false;
            this.Close();
        }
    }
}
