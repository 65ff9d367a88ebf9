/*
 * Code-behind for a dialog user control that loads its markup and, once the control has loaded,
 * moves keyboard focus to its commit button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View.Dialog
{
    /// <summary>
    /// ConfirmCommitActivationNoDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfirmCommitActivationNoDialogView : UserControl
    {
        /// <summary>
        /// ConfirmCommitActivationNoDialogViewクラスの新しいインスタンスを初期化します。
        /// </summary>
        public ConfirmCommitActivationNoDialogView()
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
            // Focus is set on Loaded rather than in the constructor because only then is the
            // button part of a displayed tree that can take keyboard focus.
            btnCommit.Focus();
        }
    }
}
