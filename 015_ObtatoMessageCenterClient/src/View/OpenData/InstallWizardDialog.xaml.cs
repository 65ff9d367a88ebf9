/*
 * Modal dialog built on ChildBaseWindow whose two buttons close it, setting DialogResult to true
 * or false so that the ShowDialog caller can tell confirm from cancel.
 */
using System.Windows;

namespace Obtato.MessageCenter.Client.View.OpenData
{
    /// <summary>
    /// InstallWizardDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InstallWizardDialog : ChildBaseWindow
    {
        public InstallWizardDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
