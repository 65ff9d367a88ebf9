/*
 * Works like the parameterless RelayCommand and is always enabled, but passes the command
 * parameter to an Action<T> after casting it.
 */
using System;
using System.Windows.Input;

namespace Obtato.YmActivate.Mvvm
{
    /// <summary>
    /// 引数付きのデリゲートを実行するコマンドです。
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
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
            // Null becomes default(T), so a RelayCommand<int> gets 0. Any other value is cast
            // directly, so a string "5" passed to a RelayCommand<int> throws InvalidCastException.
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
