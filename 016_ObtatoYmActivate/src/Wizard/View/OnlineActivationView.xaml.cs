/*
 * Starts online activation as soon as the screen appears: the Loaded handler runs the view model's
 * ExecuteCommand without any user input.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// OnlineActivationView.xaml の相互作用ロジック
    /// </summary>
    public partial class OnlineActivationView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public OnlineActivationView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            var vm = this.DataContext as OnlineActivationViewModel;
            if ( vm == null )
            {
                return;
            }

            var command = vm.ExecuteCommand;
            // The command runs only if CanExecute allows it with a null parameter. Loaded can fire
            // again when the control is re-added to the tree, so the command may be asked to run
            // again.
            if ( command.CanExecute( null ) == true )
            {
                command.Execute( null );
            }
        }
    }
}
