/*
 * Appends license-activation operation lines to a log file under the user's Personal folder.
 * Callers use the single Instance and one method per operation. Each method builds a fixed text
 * and passes it to Write.
 */
using System;
using System.IO;
using System.Text;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.Laou.OpeLog.LicenseAuth
{
    /// <summary>
    /// ライセンス認証の操作ログ(マイドキュメント\Obtato\SystemLog\OpeLog_LicenseAuth.log)です。
    /// </summary>
    public class Logger
    {
        private static readonly Logger instance = new Logger();
        /// <summary>
        /// Serializes appends from threads of this process only; other processes writing the same
        /// file are not coordinated by it.
        /// </summary>
        private readonly object sync = new object();

        private Logger()
        {
        }

        /// <summary>唯一のインスタンス</summary>
        public static Logger Instance
        {
            get { return instance; }
        }

        public void StartupStandalone() { Write("単体起動"); }
        public void StartInputNumber() { Write("番号入力開始"); }
        public void CompleteInputNumber(bool isCustomerNo) { Write(isCustomerNo ? "お客様番号入力完了" : "製品シリアル番号入力完了"); }
        public void InputActivationInfo(ProductInfo product) { Write("認証情報入力 " + (product == null ? string.Empty : product.Caption)); }
        public void RegistChecked(bool isTimeout) { Write(isTimeout ? "登録番号確認(タイムアウト)" : "登録番号確認"); }
        /// <summary>
        /// The Method value is written by its member name, so Method.Online appends "Online".
        /// </summary>
        public void CompleteActivation(Method method) { Write("認証完了 " + method); }
        public void CancelActivation() { Write("認証中止"); }

        private void Write(string operation)
        {
            // IO and access failures are swallowed so logging never interrupts the operation being
            // logged; other exceptions still propagate.
            try
            {
                // The path is rebuilt on each write, so it follows the current Personal folder.
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Obtato", "SystemLog");
                lock (sync)
                {
                    // Creates any missing folders and does nothing when they already exist.
                    Directory.CreateDirectory(dir);
                    // Each line is a local timestamp, a tab and the operation text. The '/' in the
                    // format is the current culture's date separator, because string.Format uses
                    // the current culture.
                    File.AppendAllText(Path.Combine(dir, "OpeLog_LicenseAuth.log"),
                        string.Format("{0:yyyy/MM/dd HH:mm:ss}\t{1}{2}", DateTime.Now, operation, Environment.NewLine), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
