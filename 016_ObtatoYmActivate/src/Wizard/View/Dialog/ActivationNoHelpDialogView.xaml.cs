/*
 * Code-behind for a dialog user control whose content comes entirely from its markup; the
 * constructor only loads that markup and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View.Dialog
{
    /// <summary>
    /// ActivationNoHelpDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ActivationNoHelpDialogView : UserControl
    {
        /// <summary>
        /// ActivationNoHelpDialogViewクラスの新しいインスタンスを初期化します。
        /// </summary>
        public ActivationNoHelpDialogView()
        {
            InitializeComponent();
        }
    }
}
