using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Obtato.YmActivate.Wizard.View.Dialog
{
    /// <summary>
    /// SecuritySoftHelpDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class SecuritySoftHelpDialogView : UserControl
    {
        /// <summary>
        /// SecuritySoftHelpDialogViewクラスの新しいインスタンスを初期化します。
        /// </summary>
        public SecuritySoftHelpDialogView()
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
            link.Focus();
        }

        /// <summary>
        /// コントロールのデータコンテキストが変更したとき呼ばれるイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            link.Focus();
        }

        /// <summary>
        /// ユーザーコントロールの可視性が変わったとき発生するイベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)(e.NewValue))
            {
                // 表示になったとき
                // 特に何もしない
            }
            else
            {
                // 非表示(Hidden、Collapsed)になったとき
                // フォーカスをいったんNullにする(これをしないとTooltipが消えない)
                Keyboard.Focus(null);
            }
        }
    }
}
