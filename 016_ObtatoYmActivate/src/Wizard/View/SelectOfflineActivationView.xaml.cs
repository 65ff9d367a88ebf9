/*
 * Shows the offline activation choice screen and, once it is loaded, puts keyboard focus on the
 * telephone activation button so Enter or Space picks it directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// SelectOfflineActivationView.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectOfflineActivationView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SelectOfflineActivationView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.btnTelAuth.Focus();
        }
    }
}
