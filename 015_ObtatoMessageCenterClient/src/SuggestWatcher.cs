/*
 * Waits for the marker file that a finished user registration leaves in the common application
 * data folder. Once it appears, the code either cleans it up or starts the registration program's
 * login prompt. Run polls on a BackgroundWorker and hands the outcome to
 * Worker_RunWorkerCompleted, while DoWork polls on the caller's thread and passes the outcome to
 * DoWorkCompleted. Both paths act on the result in the same way. A prior login is judged by
 * TokenInfo.Exists or MCUser.Exists, and the single instance and its worker are shared by every
 * caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Log;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// ユーザー登録の完了を監視するクラスです。
    /// </summary>
    internal class SuggestWatcher
    {
        /// <summary>
        /// Created by Instance on first use and kept for the life of the process.
        /// </summary>
        private static SuggestWatcher _instance;

        private enum WatchResult
        {
            /// <summary>
            /// None is only the starting value. A loop that ends without finding the file or being
            /// cancelled turns it into Timeout.
            /// </summary>
            None,
            /// <summary>監視処理に時間がかかりすぎてタイムアウト</summary>
            Timeout,
            /// <summary>処理中を破棄</summary>
            Canceled,
            /// <summary>ファイルを見つけた</summary>
            Found
        }

        /// <summary>
        /// ユーザー登録の完了で作られるファイルです。
        /// </summary>
        private const string TARGET_PATH = @"Obtato\MessageCenter\sugyid\yidlist.dat";

        /// <summary>
        /// ユーザー登録のファイル名です。
        /// </summary>
        private const string USER_REGIST_EXE_NAME = "YmUserRegist.exe";

        /// <summary>
        /// ユーザー登録の完了監視処理に使用するスレッド。
        /// </summary>
        private BackgroundWorker _worker;

        /// <summary>
        /// ユーザー登録にて指定するパラメータ
        /// </summary>
        private const string SUGGESTION_PARAM = "/SUGGEST";

        /// <summary>
        /// ファイル監視のタイムアウト時間(ミリ秒)です。
        /// </summary>
        private const long WATCH_TIMEOUT_MILLISECONDS = 1000 * 60 * 3;

        /// <summary>
        /// ユーザー登録を実行するインスタンスを初期化します。
        /// </summary>
        private SuggestWatcher()
        {
            // The worker and its handlers are wired once here, so Run and Cancel always reuse the
            // same BackgroundWorker.
            this.Initialize();
        }

        /// <summary>
        /// 監視処理を行うシングルトンなインスタンスを取得します。
        /// </summary>
        public static SuggestWatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SuggestWatcher();
                }
                return _instance;
            }
        }

        /// <summary>
        /// ユーザー登録の完了監視処理を開始します。
        /// </summary>
        public void Run(StartupState startupState)
        {
            // A logon start skips watching entirely. Run must not be called while the worker is
            // still busy, because BackgroundWorker throws when RunWorkerAsync is called again
            // before the work ends.
            if (StartupReason.Logon != startupState.Reason)
            {
                this._worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// ユーザー登録の完了監視処理をキャンセルします。
        /// </summary>
        public void Cancel()
        {
            // This only requests a stop. The polling loop notices the request on its next pass,
            // within about 100 ms.
            this._worker.CancelAsync();
        }

        /// <summary>
        /// 監視処理の初期化を行います。
        /// </summary>
        private void Initialize()
        {
            this._worker = new BackgroundWorker();
            // Without this flag, CancelAsync would throw instead of setting CancellationPending.
            this._worker.WorkerSupportsCancellation = true;//キャンセルができるように設定
            this._worker.DoWork += this.Worker_DoWork;
            this._worker.RunWorkerCompleted += this.Worker_RunWorkerCompleted;
        }

        /// <summary>
        /// ユーザー登録の完了の監視を行います。
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // worker is null only when the handler is raised by something other than a
            // BackgroundWorker, and then cancellation is never checked.
            BackgroundWorker worker = sender as BackgroundWorker;

            // The file is looked up in the machine-wide common application data folder, which is
            // shared by all users.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, TARGET_PATH);

            var result = WatchResult.None;

            //監視処理の開始
            var sw = new Stopwatch();
            sw.Reset();
            sw.Start();
            // Each pass checks cancellation first, then the file, then sleeps 100 ms. The
            // condition is tested after the sleep, so polling goes on until more than 180000 ms (3
            // minutes) have passed, about 1800 passes.
            do
            {
                #region 監視を取りやめる処理
                //処理がキャンセルされたら中断
                if (worker != null && worker.CancellationPending)
                {
                    result = WatchResult.Canceled;
                    // Setting e.Cancel makes the completed handler see Cancelled and return early.
                    // The Canceled value stored in result is never read on that path.
                    e.Cancel = true;
                    break;
                }
                #endregion

                //ファイルを見つけたら処理を終了
                if (File.Exists(path))
                {
                    result = WatchResult.Found;
                    break;
                }

                Thread.Sleep(100);
            }
            //一定時間以上かかるとタイムアウト
            while (sw.ElapsedMilliseconds <= WATCH_TIMEOUT_MILLISECONDS);

            // Still None means the loop ran out of time without finding the file.
            if (result == WatchResult.None)
            {
                result = WatchResult.Timeout;
            }

            e.Result = result;
        }

        /// <summary>
        /// 訴求処理の間に締切処理になった際に実行できる同期メソッド
        /// </summary>
        public void DoWork()
        {
            // Polls the same way as Worker_DoWork but never checks for cancellation, so this call
            // blocks its thread for up to about three minutes.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, TARGET_PATH);

            var result = WatchResult.None;

            //監視処理の開始
            var sw = new Stopwatch();
            sw.Reset();
            sw.Start();
            do
            {
                //ファイルを見つけたら処理を終了
                if (File.Exists(path))
                {
                    result = WatchResult.Found;
                    break;
                }

                Thread.Sleep(100);
            }
            //一定時間以上かかるとタイムアウト
            while (sw.ElapsedMilliseconds <= WATCH_TIMEOUT_MILLISECONDS);

            if (result == WatchResult.None)
            {
                result = WatchResult.Timeout;
            }

            // The result is handled in the same way as on the background path.
            this.DoWorkCompleted(result);
        }
        /// <summary>
        /// Workerが処理を完了したときに呼ばれます。
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This must be tested before e.Result is read, because reading e.Result throws when
            // the work was cancelled.
            if (e.Cancelled)
            {
                Logger.Instance.Info(new MaintenanceCode(61800, 8), string.Format("ログイン訴求がキャンセルされました。"));
                return;
            }
            else if (!(e.Result is WatchResult))
            {
                // A result that is not a WatchResult is ignored without logging.
                return;
            }

            switch (((WatchResult)e.Result))
            {
                // On timeout the result is only logged, and no login prompt is started.
                case WatchResult.Timeout:
                    {
                        //タイムアウトしても何もせずに終了する
                        Logger.Instance.Info(new MaintenanceCode(61800, 0), string.Format("ファイル監視を終了しました。"));
                    }

                    break;

                case WatchResult.Found:

                    // When a prior login exists, the marker file is deleted and no prompt is
                    // shown.
                    if (this.IsLoginOnce())
                    {
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        path = Path.Combine(path, TARGET_PATH);
                        //ファイルがすでに削除されていても正常終了とする
                        try
                        {
                            // File.Delete raises no error for a file that is already gone. Other
                            // failures are logged at Info level, and the flow goes on to the next
                            // log line.
                            File.Delete(path);
                            Logger.Instance.Info(new MaintenanceCode(61800, 4), string.Format("クリーンアップしました。"));
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Instance.Info(new MaintenanceCode(61800, 2001), string.Format("クリーンアップに失敗しました。"), ex);
                        }

                        Logger.Instance.Info(new MaintenanceCode(61800, 1), string.Format("ログイン履歴が見つかりました。"));
                    }
                    else
                    {
                        // On this branch the marker file is left in place, so a later watch finds
                        // it at once and decides again.
                        try
                        {
                            this.ExecLoginSuggestion();

                            Logger.Instance.Info(new MaintenanceCode(61800, 7), string.Format("ログイン訴求を開始します。"));
                        }
                        catch (Exception ex)
                        {
                            // A failed launch, such as a missing executable, is logged as an error
                            // and not retried.
                            Logger.Instance.Error(new MaintenanceCode(61800, 2003), string.Format("ログイン訴求を開始できませんでした。"), ex);
                        }
                    }
                    break;
                default:
                    //他の結果をもらっても何もしない。
                    break;
            }
        }

        /// <summary>
        /// ファイルの監視結果に応じた処理を行います。
        /// </summary>
        /// <param name="result"></param>
        private void DoWorkCompleted(WatchResult result)
        {
            // Does the same work as Worker_RunWorkerCompleted for the synchronous path. It has no
            // cancelled case because DoWork never stops early.
            switch (result)
            {
                case WatchResult.Timeout:
                    //タイムアウトしても何もせずに終了する
                    Logger.Instance.Info(new MaintenanceCode(61800, 0), string.Format("ファイル監視を終了しました。"));

                    break;

                case WatchResult.Found:

                    if (this.IsLoginOnce())
                    {
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        path = Path.Combine(path, TARGET_PATH);
                        //ファイルがすでに削除されていても正常終了とする
                        try
                        {
                            File.Delete(path);
                            Logger.Instance.Info(new MaintenanceCode(61800, 4), string.Format("クリーンアップしました。"));
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Instance.Info(new MaintenanceCode(61800, 2001), string.Format("クリーンアップに失敗しました。"), ex);
                        }

                        Logger.Instance.Info(new MaintenanceCode(61800, 1), string.Format("ログイン履歴が見つかりました。"));
                    }
                    else
                    {
                        try
                        {
                            this.ExecLoginSuggestion();

                            Logger.Instance.Info(new MaintenanceCode(61800, 7), string.Format("ログイン訴求を開始します。"));
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error(new MaintenanceCode(61800, 2003), string.Format("ログイン訴求を開始できませんでした。"), ex);
                        }
                    }
                    break;
                default:
                    //他の結果をもらっても何もしない。
                    break;
            }
        }

        /// <summary>
        /// ユーザー登録を実行します。
        /// </summary>
        private void ExecLoginSuggestion()
        {
            // Finds the executable beside the main module file of this assembly, whatever the
            // current directory is.
            string path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            path = Path.GetDirectoryName(path);
            path = Path.Combine(path, USER_REGIST_EXE_NAME);

            //ユーザー登録を開始
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = path;
            info.Arguments = SUGGESTION_PARAM;
            // The working directory is the executable's own folder. The Process returned by Start
            // is disposed at once without waiting, so the caller is not blocked.
            info.WorkingDirectory = Path.GetDirectoryName(path);

            //ログイン訴求はブロックさせない。
            using (Process.Start(info))
            {
            }
        }

        /// <summary>
        /// ログイン要求を一度でも行ったかどうかをトークンファイルもしくはマイカレファイルの存在から判定します。
        /// </summary>
        /// <returns></returns>
        private bool IsLoginOnce()
        {
            // Either check alone is enough to treat the user as having logged in before.
            return TokenInfo.Exists() || MCUser.Exists();
        }

    }
}
