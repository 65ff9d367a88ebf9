/*
 * Central place for message boxes, all titled with the activation caption. Error, warning and
 * information helpers show OK-only boxes. The error helper that takes a window handle uses the
 * product's own message box with the critical style. Show turns a set of optional message-box
 * settings into the matching WPF MessageBox call.
 */
using Obtato.IxroTo.BizLogic;
using Obtato.YmUtil;
using System;
using System.Diagnostics;
using System.Windows;

namespace Obtato.YmActivate.Wizard.Utility
{
  /// <summary>
  /// ダイアログサービス
  /// </summary>
  public class DialogService
  {
		/// <summary>
		/// 致命的なエラーが発生した事を伝える為のメッセージボックスを表示します。
		/// </summary>
		/// <param name="ownerHandle">ウィンドウハンドル</param>
		/// <param name="msg">メッセージ</param>
		public static MessageBoxResult ShowErrorMessageBox( System.IntPtr ownerHandle, string msg)
    {
      // A zero handle falls back to the current process's main window, so the box still has an
      // owner. That handle can itself be zero when the process has no main window.
      if (ownerHandle == IntPtr.Zero)
        ownerHandle = Process.GetCurrentProcess().MainWindowHandle;

      // メッセージを表示して、エラーが発生したことを通知します。
      return YmMessageBox.Show(
        ownerHandle,
        msg,
        Obtato.IxroTo.Properties.Resources.ActivateCaption,
        YmMessageBoxTypes.Critical);
    }

    /// <summary>
    /// 致命的なエラーが発生した事を伝える為のメッセージボックスを表示します。
    /// </summary>
    /// <param name="msg">メッセージ</param>
    public static MessageBoxResult ShowErrorMessageBox( string msg)
    {
      // メッセージを表示して、エラーが発生したことを通知します。
      return MessageBox.Show(msg, 
        Obtato.IxroTo.Properties.Resources.ActivateCaption, MessageBoxButton.OK, MessageBoxImage.Error);
    }

		/// <summary>
		/// 警告メッセージボックスを表示します。
		/// </summary>
		/// <param name="msg">メッセージ</param>
		public static MessageBoxResult ShowWarningMessageBox( string msg)
    {
      // メッセージを表示して、警告を通知します。
      return MessageBox.Show(msg,
        Obtato.IxroTo.Properties.Resources.ActivateCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

		/// <summary>
		/// 情報メッセージを表示します。
		/// </summary>
		/// <param name="msg">メッセージ</param>
		public static MessageBoxResult ShowInformationMessageBox( string msg)
    {
      // メッセージを表示して、情報を通知します。
      return MessageBox.Show(msg,
        Obtato.IxroTo.Properties.Resources.ActivateCaption, MessageBoxButton.OK, MessageBoxImage.Information);
    }
    
    /// <summary>
    /// メッセージボックスを表示します。
    /// </summary>
    public static MessageBoxResult Show(SuspendingShowCalledEventArgs e)
    {
      // Without an owner, the ownerless overloads are used; otherwise the matching owner overloads
      // below.
      if (e.Owner == null)
      {
        // Settings are used in the order Button, Icon, DefaultResult, Options, and the first
        // missing one stops the chain. For example, if Button and DefaultResult are set but Icon
        // is not, only Message, Caption and Button are used, and DefaultResult is ignored.
        if (!e.Button.HasValue)
          return MessageBox.Show(e.Message, e.Caption);

        if (!e.Icon.HasValue)
          return MessageBox.Show(e.Message, e.Caption, e.Button.Value);

        if (!e.DefaultResult.HasValue)
          return MessageBox.Show(e.Message, e.Caption, e.Button.Value, e.Icon.Value);

        if (!e.Options.HasValue)
          return MessageBox.Show(e.Message, e.Caption, e.Button.Value, e.Icon.Value, e.DefaultResult.Value);

        return MessageBox.Show(e.Message, e.Caption, e.Button.Value, e.Icon.Value, e.DefaultResult.Value, e.Options.Value);
      }

      if (!e.Button.HasValue)
        return MessageBox.Show(e.Owner, e.Message, e.Caption);
      
      if (!e.Icon.HasValue)
        return MessageBox.Show(e.Owner, e.Message, e.Caption, e.Button.Value);
      
      if (!e.DefaultResult.HasValue)
        return MessageBox.Show(e.Owner, e.Message, e.Caption, e.Button.Value, e.Icon.Value);
      
      if (!e.Options.HasValue)
        return MessageBox.Show(e.Owner, e.Message, e.Caption, e.Button.Value, e.Icon.Value, e.DefaultResult.Value);

      return MessageBox.Show(e.Owner, e.Message, e.Caption, e.Button.Value, e.Icon.Value, e.DefaultResult.Value, e.Options.Value);
    }
  }
}
