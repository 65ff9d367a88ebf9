/*
 * Like the parameterless command, but the binding parameter is cast to T and passed to both the
 * action and the predicate; CanExecuteChanged likewise follows CommandManager's requery.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// デリゲートで処理を渡す、引数付きのコマンド
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            this.execute(Cast(parameter));
        }

        /// <summary>
        /// Typed overload for callers in code; skips the cast.
        /// </summary>
        public void Execute(T parameter)
        {
            this.execute(parameter);
        }

        /// <summary>
        /// A null parameter becomes default(T), for example 0 when T is int, so value-type commands
        /// accept a missing parameter; a value of another type throws InvalidCastException from the
        /// cast.
        /// </summary>
        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
