/*
 * Gates a selection change. CanExecute unboxes the parameter as the new bool state and asks
 * validation, together with the stored target; a null validation allows everything, and a null or
 * non-bool parameter throws. Execute does nothing, and CanExecuteChanged never stores handlers, so
 * no change notice is raised.
 */
using System;
using System.Windows.Input;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 選択状態を変える前に、新しい状態と対象を検証関数へ渡して変更してよいか確かめるコマンドです。
    /// </summary>
    public class CheckingCommand : ICommand
    {
        private readonly Func<bool, object, bool> validation;
        private readonly object target;

        public CheckingCommand(Func<bool, object, bool> validation, object target)
        {
            this.validation = validation;
            this.target = target;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>parameter は変更後の選択状態(bool)です。</summary>
        public bool CanExecute(object parameter)
        {
            return validation == null || validation((bool)parameter, target);
        }

        public void Execute(object parameter)
        {
        }
    }
}
