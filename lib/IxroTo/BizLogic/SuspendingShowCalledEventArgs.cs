/*
 * Carries the content of one deferred message box from SuspendableMessageBox to its event
 * handlers. Every value is fixed by the constructor. The nullable values are null when the caller
 * had nothing to supply, as SuspendableMessageBox does for the owner, default result and options.
 */
using System;
using System.Windows;

namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// 表示を保留したメッセージボックスの内容です。
    /// </summary>
    public class SuspendingShowCalledEventArgs : EventArgs
    {
        public SuspendingShowCalledEventArgs(Window owner, string message, string caption, MessageBoxButton? button,
            MessageBoxImage? icon, MessageBoxResult? defaultResult, MessageBoxOptions? options, bool isShowContact)
        {
            Owner = owner;
            Message = message;
            Caption = caption;
            Button = button;
            Icon = icon;
            DefaultResult = defaultResult;
            Options = options;
            IsShowContact = isShowContact;
        }

        /// <summary>
        /// Null means the box would have had no owner window.
        /// </summary>
        public Window Owner { get; private set; }
        public string Message { get; private set; }
        public string Caption { get; private set; }
        public MessageBoxButton? Button { get; private set; }
        public MessageBoxImage? Icon { get; private set; }
        public MessageBoxResult? DefaultResult { get; private set; }
        public MessageBoxOptions? Options { get; private set; }
        /// <summary>問い合わせ先を案内するかどうか</summary>
        public bool IsShowContact { get; private set; }
    }
}
