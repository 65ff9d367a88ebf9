/*
 * Adds drive-link logging and error reporting on top of OLRenkeiFunc. OutputLog prefixes each
 * message with the function name for funcCode. It writes INFO when the process code is 0, and
 * otherwise ERROR with the exception attached. StartLog and EndLog override the base hooks and use
 * a fixed monitoring-thread message for function code 300. ErrorProcess turns a YDRenkeiException
 * result code into a log entry and, for any code other than -1, a modal message box on the UI
 * thread.
 */
using System;
using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.OLRenkei;
using System.Windows;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// 弥生ドライブ連携関連クラス
    /// </summary>
    public abstract class YDRenkeiFunc : OLRenkeiFunc
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="yddvm"></param>
        /// <param name="isBackGround"></param>
        /// <param name="update"></param>
        /// <param name="ctrlProgress"></param>
        public YDRenkeiFunc(ObtatoDriveDataViewModel yddvm = null, bool isBackGround = true, EventHandler<BgUpdateEventArgs> update = null, DelegateCtrlProgress ctrlProgress = null)
            : base(yddvm, isBackGround, update, ctrlProgress)
        {}

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="funcCode">機能コード</param>
        /// <param name="procCode">処理コード</param>
        /// <param name="procMessage">処理メッセージ</param>
        /// <param name="ex">例外</param>
        public virtual void OutputLog(int funcCode, int procCode, string procMessage, Exception ex = null)
        {
            // Failures while building or writing the log line are swallowed, so a logging error
            // does not propagate to the caller.
            try
            {
                var outMessage = string.Format("{0} {1}", LogWord.GetFuncName(funcCode), procMessage);
                // Code 0 means success and is logged as INFO with a MaintenanceCode built from
                // funcCode alone. For example, funcCode 70300 with procCode 0 gives an INFO line.
                if (procCode == 0)
                {
                    Logger.Instance.Info(new MaintenanceCode(funcCode), outMessage);
                }
                else
                {
                    // Any non-zero code, including negative ones, goes to ERROR. The procCode is
                    // folded into the MaintenanceCode and ex is attached, even when it is null.
                    Logger.Instance.Error(new MaintenanceCode(funcCode, procCode), outMessage, ex);
                }
            }
            catch
            {}
        }

        /// <summary>
        /// 開始ログ
        /// 
        /// ログ出力メッセージ（開始・終了）は動的に変更する必要があるため固定値にできない
        /// </summary>
        protected override void StartLog()
        {
            // As in OutputLog, any exception here, including one from CreateStartLogParam, is
            // swallowed, and no start line is written.
            try
            {
                var procCode = 0;
                string procMessage = string.Empty;
                string startLogParam = string.Empty;

                // パラメータを作成
                startLogParam = CreateStartLogParam();

                // Function code 300 is the monitoring thread. It logs a fixed message and ignores
                // the parameter string built above.
                if (FuncCode == 300)
                {
                    // 監視スレッド開始
                    procMessage = string.Format("{0}", "監視スレッド開始");
                }
                else
                {
                    // The parameters from CreateStartLogParam follow the start word directly, with
                    // no separator.
                    procMessage = string.Format("{0}{1}", "開始", startLogParam);
                }
                OutputLog(FuncCode, procCode, procMessage);
            }
            catch
            {}

        }

        /// <summary>
        /// 終了ログ
        /// 
        /// ログ出力メッセージ（開始・終了）は動的に変更する必要があるため固定値にできない
        /// </summary>
        protected override void EndLog()
        {
            try
            {
                var procCode = 0;
                string procMessage = string.Empty;
                // procCode stays 0 in both branches, so every end line is INFO; only the text
                // differs for the monitoring thread.
                if (FuncCode == 300)
                {
                    // 監視スレッド終了　※ログレベルINFO（処理コードが0のため暫定対応）
                    procMessage = string.Format("{0}", "監視スレッド終了");
                }
                else
                {
                    // 監視スレッド以外は終了
                    procMessage = string.Format("{0}", "終了");
                }
                OutputLog(FuncCode, procCode, procMessage);
            }
            catch
            {}
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="funcCode">機能コード</param>
        /// <param name="ex">例外</param>
        protected void ErrorProcess(int funcCode, YDRenkeiException ex)
        {
            // A null exception produces neither a log entry nor a message box.
            if (ex == null)
            {
                return;
            }

            // res is the log text for the result code. The message box text is built separately in
            // the switch below from resource strings.
            var res = LogWord.GetResultMessage(ex.ResultCode);
            // Result code -1 is handled as a non-error: it is logged at INFO level with procCode
            // 0, and no dialog is shown.
            if (ex.ResultCode != -1)
            {
                string messsage = string.Empty;
                MessageBoxImage mbi = MessageBoxImage.None;
                switch (ex.ResultCode)
                {

                    case 72010:
                        // Webブラウザ起動失敗
                        messsage = string.Format(Properties.Resources.M3001, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Hand;
                        break;

                    // For 72020, ResultString[0] is appended to the log text as a second line.
                    // This case and the others that read ResultString[0] expect at least one entry
                    // in it.
                    case 72020:
                        // サーバ側で障害が発生しています。時間をおいて再度実行してください。({0})
                        res += Environment.NewLine + ex.ResultString[0];
                        messsage = string.Format(Properties.Resources.M4001, ex.ResultCode.ToString(), ex.ResultString[0]);
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 72021:
                        // ネットワークに接続できませんでした。以下を確認して下さい。
                        messsage = string.Format(Obtato.CommonApp.CCProxy.Communication.Properties.Resources.MSG1040, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73010:
                        // 印刷用PDF作成に失敗しました。({0})
                        messsage = string.Format(Properties.Resources.M4002, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73011:
                        // PDFの印刷に失敗しました。({0})
                        messsage = string.Format(Properties.Resources.M4003, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73012:
                        // 印刷用PDFが見つかりません。({0})
                        messsage = string.Format(Properties.Resources.M4004, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73020:
                        // 新規ファイルを作成できませんでした。({0}) {1}
                        messsage = string.Format(Properties.Resources.M4005, ex.ResultCode.ToString(), ex.ResultString[0]);
                        mbi = MessageBoxImage.Warning;
                        break;


                    case 73021:
                        // ファイル名に使用できない記号等が含まれています。変更を行った場合にはこの記号等を削除してください。({0}) {1}
                        messsage = string.Format(Properties.Resources.M4006, ex.ResultCode.ToString(), ex.ResultString[0]);
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73030:
                        // 書き戻し処理が重複して行われました。
                        messsage = string.Format(Properties.Resources.M4007, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73031:
                        // 書き戻しが完了されませんでした。
                        messsage = string.Format(Properties.Resources.M4008, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73032:
                        // 書き戻しが完了されませんでした。({0}) {1}
                        messsage = string.Format(Properties.Resources.M4009, ex.ResultCode.ToString(), ex.ResultString[0]);
                        mbi = MessageBoxImage.Warning;
                        break;

                    // These four codes, plus the 73900 used for wrapped general exceptions, share
                    // the generic link-failure message that the default branch also uses.
                    case 73040:
                    case 73041:
                    case 73050:
                    case 73051:
                    case 73900:
                        // 弥生ドライブとの連携に失敗しました。
                        messsage = string.Format(Properties.Resources.M4010, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 72040:
                        // すでに弥生ドライブとの連携が開始されています。
                        messsage = string.Format(Properties.Resources.M4011, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 73910:
                        // すでに弥生ドライブとの書き戻し中のファイルです
                        messsage = string.Format(Properties.Resources.M4012, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    case 72000:
                        // ドライブ連携クラスの初期化処理に失敗しました。
                        messsage = string.Format(Properties.Resources.M4013, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;

                    // Any code not listed above, other than -1, gets the generic message with a
                    // Warning icon.
                    default:
                        // 弥生ドライブとの連携に失敗しました。
                        messsage = string.Format(Properties.Resources.M4010, ex.ResultCode.ToString());
                        mbi = MessageBoxImage.Warning;
                        break;
                }


                // The log entry is written before the dialog is shown. procCode here is the result
                // code, so non-zero codes log as ERROR. A code of 0 would still show a box but log
                // at INFO.
                OutputLog(funcCode, ex.ResultCode, res, ex);
                // Dispatcher.Invoke runs the box synchronously on the UI thread with the main
                // window as owner. A background caller therefore waits until the user presses OK.
                System.Windows.Application.Current.Dispatcher.Invoke(new Func<MessageBoxResult>(
                     () =>
                     {
                         return System.Windows.MessageBox.Show(
                             System.Windows.Application.Current.MainWindow,
                             messsage,
                             "solraria マイポータル",
                             MessageBoxButton.OK,
                             mbi);
                     }));

            }
            else
            {
                OutputLog(funcCode, 0, res);
            }

        }
     }
 }
