using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View.Dialog
{
    /// <summary>
    /// ConfirmCancelDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfirmCancelDialogView : UserControl
    {
        /// <summary>
        /// ConfirmCancelDialogViewクラスの新しいインスタンスを初期化します。
        /// </summary>
        public ConfirmCancelDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// UserControlがロードされたとき呼ばれるイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnNo.Focus();
        }

        /// <summary>
        /// コントロールのデータコンテキストが変更したとき呼ばれるイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            btnNo.Focus();
        }
    }
}
