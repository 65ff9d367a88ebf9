/*
 * Shows the update batch's user-facing messages from one place. Download and install failures
 * share a single template that differs only in the task name, and a separate informational prompt
 * asks the user to restart Windows. Each method uses the owner window when one is given and
 * otherwise shows a box with no owner.
 */
using System.Linq;
using System.Text;
using System.Windows;
using Obtato.IxroTo.Controls;

namespace Obtato.YmUpdateBatch
{
    /// <summary>
    /// メッセージを表示するための静的クラスです。
    /// 共通メッセージであり、場所によって若干文言が違うメッセージを統一的に提供することを目的とします。
    /// </summary>
    static class MessagePresenter
    {
        /// <summary>
        /// ダウンロードに失敗した際のメッセージを表示します。
        /// </summary>
        /// <param name="owner">親となるウインドウ。</param>
        public static void ShowDownloadFailedMessage(Window owner = null)
        {
            // Puts the task name into the shared failure text, so the first line reads
            // ダウンロードを中止します。
            ShowFailedMessage(owner, "ダウンロード");

        }

        /// <summary>
        /// インストールに失敗した際のメッセージを表示します。
        /// </summary>
        public static void ShowInstallFailedMessage(Window owner = null)
        {
            ShowFailedMessage(owner, "インストール");
        }

        /// <summary>
        /// 再起動を要求するメッセージを表示します。
        /// </summary>
        public static void ShowRequiredRebootForMSKBMessage(Window owner = null)
        {
            // Uses the standard WPF MessageBox with an information icon, unlike the failure
            // messages, which go through CCMessageBox with an error icon.
            var temp = new StringBuilder();
            temp.AppendLine("Microsoft 社が提供する更新プログラムを反映するために、開いているプログラムを閉じて、今すぐ Windows を再起動してください。");
            temp.AppendLine();
            temp.Append("複数の更新プログラムを指定された場合は、Windows の再起動後に弥生製品を起動して［弥生オンラインアップデート］をやり直してください。");

            if (owner != null)
                System.Windows.MessageBox.Show(owner, temp.ToString(), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                System.Windows.MessageBox.Show(temp.ToString(), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 指定した処理名が設定された処理失敗メッセージを表示します。
        /// 各表示処理より呼び出されます。
        /// </summary>
        /// <param name="owner">親となるウインドウ。</param>
        private static void ShowFailedMessage(Window owner, string task)
        {
            var temp = new StringBuilder();
            // AppendFormat adds no line break, so AppendLine follows to put the advice on its own
            // line; the two advice sentences are joined with no break between them.
            temp.AppendFormat("{0}を中止します。", task);
            temp.AppendLine();
            temp.Append("しばらく時間をおいてからオンラインアップデートを行ってください。");
            temp.Append("再度同じエラーが出た場合は、カスタマーセンターにご連絡ください。");

            if (owner != null)
                CCMessageBox.Show(temp.ToString(), Properties.Resources.AppCaption, MessageBoxImage.Error, owner);
            else
                CCMessageBox.Show(temp.ToString(), Properties.Resources.AppCaption, MessageBoxImage.Error, null);
        }
   }
}
