/*
 * Code-behind for a modal save-selection dialog. OK sets DialogResult to true and Cancel sets it
 * to false, and each handler then closes the window. The caller reads the choice from ShowDialog's
 * return value.
 */
using System.Windows;
using System.Windows.Controls;

using Obtato.MessageCenter.Client.Model;


namespace Obtato.MessageCenter.Client.View.OpenData.SaveSelectDialog
{
    /// <summary>
    /// DialogSaveSelectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogSaveSelectWindow : ChildBaseWindow
    {
        public DialogSaveSelectWindow()
        {
            InitializeComponent();
        }

        // OKボタン
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog.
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
