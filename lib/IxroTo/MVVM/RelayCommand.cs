/*
 * A command that runs the action it was made with; WPF asks again whether it can run whenever its
 * command manager suggests it.
 */
using System;
using System.Windows.Input;

namespace Obtato.IxroTo.MVVM
{
    /// <summary>
    /// デリゲートを実行するコマンド
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
