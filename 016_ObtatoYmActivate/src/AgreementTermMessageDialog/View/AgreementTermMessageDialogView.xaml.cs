using System;
using System.Windows;

namespace Obtato.YmActivate.AgreementTermMessageDialog.View
{
    /// <summary>
    /// 契約期間メッセージダイアログ
    /// </summary>
    public partial class AgreementTermMessageDialogView : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgreementTermMessageDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 読み込み完了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            BtnOK.Focus();
        }

        /// <summary>
        /// OKボタン押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
