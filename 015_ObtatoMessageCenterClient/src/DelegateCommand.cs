/*
 * An ICommand that runs a given parameterless action and, when a predicate is supplied, asks it
 * whether it may run; the command parameter is ignored, and CanExecuteChanged is tied to WPF's
 * CommandManager requery.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// デリゲートで処理を渡すコマンド
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to RequerySuggested, so WPF re-asks CanExecute on its own
            // input and focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command can always run.
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute();
        }

        public void Execute()
        {
            this.execute();
        }
    }
}
