/*
 * Wraps a parameterless Action as a WPF ICommand that is always enabled. Execute ignores its
 * argument and calls the delegate, and change notifications ride on the framework's global requery
 * event.
 */
using System;
using System.Windows.Input;

namespace Obtato.YmActivate.Mvvm
{
    /// <summary>
    /// デリゲートを実行するコマンドです。
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            // Rejecting null here means Execute never needs its own check.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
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
            _execute();
        }
    }
}
