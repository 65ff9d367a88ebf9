/*
 * Shows the upgrade start screen and moves keyboard focus onto the execute button when it is
 * loaded, so the user can start the upgrade from the keyboard at once.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// StartUpgradeView.xaml の相互作用ロジック
    /// </summary>
    public partial class StartUpgradeView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public StartUpgradeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.btnExecute.Focus();
        }
    }
}
