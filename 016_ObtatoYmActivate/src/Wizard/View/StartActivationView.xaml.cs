/*
 * Shows the start-activation screen and gives the start button keyboard focus when it is loaded,
 * so pressing Enter or Space starts activation right away.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// StartActivationView.xaml の相互作用ロジック
    /// </summary>
    public partial class StartActivationView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public StartActivationView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.btnStart.Focus();
        }
    }
}
