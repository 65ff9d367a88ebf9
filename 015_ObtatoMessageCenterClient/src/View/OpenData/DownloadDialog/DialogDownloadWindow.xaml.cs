/*
 * Code-behind for a modal download dialog. The download button sets DialogResult to true and
 * Cancel sets it to false. Each handler then closes the window, so the caller learns the choice
 * from ShowDialog's return value.
 */
using System.Windows;
using System.Windows.Controls;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Windows.Threading;

using Obtato.CommonApp.CCProxy.Communication;
using Obtato.MessageCenter.Client.Model;


namespace Obtato.MessageCenter.Client.View.OpenData.DownloadDialog
{
    /// <summary>
    /// DialogDownloadWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogDownloadWindow : ChildBaseWindow
    {

        public DialogDownloadWindow()
        {
            InitializeComponent();
        }
        // OKボタン
        private void DLButton_Click(object sender, RoutedEventArgs e)
        {
            // A true result marks the download button as the confirming choice. Setting
            // DialogResult is only valid if ShowDialog opened the window.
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
