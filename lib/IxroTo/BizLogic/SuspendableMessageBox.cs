/*
 * Sends each message either to WPF's MessageBox or, while IsSuspending is set, to the
 * SuspendingShowCalled event, whose handlers receive the content to show later. IsSuspending and
 * the event are static, so they affect every caller in the process.
 */
using System;
using System.Windows;

namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// 表示を保留できるメッセージボックスです。
    /// IsSuspending の間は表示せずに SuspendingShowCalled を発生させ、呼び出し側が後でまとめて表示します。
    /// </summary>
    public static class SuspendableMessageBox
    {
        /// <summary>表示を保留中かどうか</summary>
        public static bool IsSuspending { get; set; }

        /// <summary>保留中に表示が要求されたときに発生します。</summary>
        public static event EventHandler<SuspendingShowCalledEventArgs> SuspendingShowCalled;

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (IsSuspending)
            {
                // Copied to a local so a handler removed between the check and the call cannot
                // cause a null invocation.
                var handler = SuspendingShowCalled;
                if (handler != null)
                    handler(null, new SuspendingShowCalledEventArgs(null, message, caption, button, icon, null, null, icon == MessageBoxImage.Error));
                // None tells the caller that no answer was given. With no subscriber, the message
                // is simply dropped.
                return MessageBoxResult.None;
            }
            return MessageBox.Show(message, caption, button, icon);
        }
    }
}
