/*
 * Shows the deactivation choice screen; when it is loaded it gives the deactivation button
 * keyboard focus, so the user can act on it without first clicking or tabbing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// SelectDeactivatingView.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectDeactivatingView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SelectDeactivatingView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.btnDeactivation.Focus();
        }
    }
}
