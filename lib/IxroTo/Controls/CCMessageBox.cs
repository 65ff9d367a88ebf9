/*
 * Shows an OK-only WPF message box, owned by the given window when one is passed and unowned
 * otherwise.
 */
using System.Windows;

namespace Obtato.IxroTo.Controls
{
    /// <summary>
    /// カスタマーセンターへの連絡を案内するメッセージを OK ボタンだけで表示します。
    /// </summary>
    public static class CCMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxImage icon, Window owner = null)
        {
            if (owner != null)
            {
                // This overload makes the passed window the box's owner.
                return MessageBox.Show(owner, messageBoxText, caption, MessageBoxButton.OK, icon);
            }
            return MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, icon);
        }
    }
}
