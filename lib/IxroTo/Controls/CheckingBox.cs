/*
 * A CheckBox that asks a bound command before each toggle. The target state goes to
 * Checking.CanExecute, and the toggle happens only when it agrees or when no command is bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Obtato.IxroTo.Controls
{
    /// <summary>
    /// チェック状態を変える前に Checking コマンドへ新しい状態を渡して、変更してよいか確認するチェックボックスです。
    /// </summary>
    public class CheckingBox : CheckBox
    {
        public static readonly DependencyProperty CheckingProperty =
            DependencyProperty.Register("Checking", typeof(ICommand), typeof(CheckingBox));

        /// <summary>変更後のチェック状態を引数に、変更してよいか返すコマンド</summary>
        public ICommand Checking
        {
            get { return (ICommand)GetValue(CheckingProperty); }
            set { SetValue(CheckingProperty, value); }
        }

        protected override void OnToggle()
        {
            // An indeterminate (null) state counts as unchecked, so the proposed value is true.
            bool newValue = IsChecked != true;
            // Only CanExecute is consulted, and Execute is never called. A refusal skips
            // base.OnToggle, so IsChecked stays as it was and no Checked or Unchecked event fires.
            if (Checking == null || Checking.CanExecute(newValue))
            {
                base.OnToggle();
            }
        }
    }
}
