/*
 * Drives the deactivation start screen, which has a collapsed product list opened by a change
 * button, and deactivation and upgrade panels whose buttons take focus on load. Opening the list
 * queues a step that moves focus onto a product button. Clicking a product passes its Tag to the
 * view model's SelectProductCommand and collapses the list again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// StartDeactivationView.xaml の相互作用ロジック
    /// </summary>
    public partial class StartDeactivationView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public StartDeactivationView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            // Only the Visibility value is checked. The deactivation panel wins when both panels
            // are Visible, and focus is left unchanged when neither is.
            if (DeactivationPanel.Visibility == Visibility.Visible)
            {
                this.btnDeactivation.Focus();
                return;
            }

            if (UpgradePanel.Visibility == Visibility.Visible)
            {
                this.btnDeactivationNw.Focus();
                return;
            }
        }

        private void ProductChangeButton_Click( object sender, RoutedEventArgs e )
        {
            this.ProductSelection_Opened.Visibility = Visibility.Visible;

            // 製品ボタンにフォーカスを設定する
            this.Dispatcher.Invoke( new Action(() =>
                {
                    // This runs at ApplicationIdle, after the higher-priority layout of the list
                    // that was just shown, so the item buttons exist when the panel is searched.
                    var panel = VisualTreeUtility.GetItemsPanel( this.ProductButtons );
                    if ( panel == null )
                    {
                        return;
                    }

                    var button = VisualTreeUtility.GetVisualChild<System.Windows.Controls.Button>( panel );
                    if ( button == null )
                    {
                        return;
                    }

                    button.Focus();
                } ),
                System.Windows.Threading.DispatcherPriority.ApplicationIdle );
        }

        private void ProductSelectButton_Click( object sender, RoutedEventArgs e )
        {
            var button = e.OriginalSource as System.Windows.Controls.Button;
            if ( button == null || button.Tag == null )
            {
                return;
            }

            var viewModel = this.DataContext as StartDeactivationViewModel;
            if ( viewModel == null )
            {
                return;
            }

            var command = viewModel.SelectProductCommand;
            if ( command.CanExecute( button.Tag ) == true )
            {
                command.Execute( button.Tag );
            }

            // This line is reached only after the button, Tag and view model checks pass, so the
            // list collapses whether or not CanExecute allowed the selection.
            this.ProductSelection_Opened.Visibility = Visibility.Collapsed;
        }
    }
}
