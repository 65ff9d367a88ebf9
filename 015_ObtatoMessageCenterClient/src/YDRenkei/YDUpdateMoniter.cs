/*
 * Polls the open-file records every 500 ms in a loop that Main runs on the background worker bw,
 * and uploads edited files through a single upload command. Each pass exits on cancellation or
 * logout, waits after an authentication failure until the YD login returns, makes sure the command
 * has a main window handle, and uploads only when filtered files remain that are not in
 * UploadIgnoreList. IsBusy is checked before each upload and set around it. An upload that reports
 * IsUpdate refreshes the list through the ListUpdate callback.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
using Obtato.CommonApp.CCProxy.Communication.DTYD;
using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;
using Obtato.MessageCenter.Client.OLRenkei;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// ObtatoDriveアップロード処理
    /// </summary>
    public class YDUpdateMoniter : YDRenkeiFunc
    {
        /// <summary>
        /// 一覧を更新する処理Delegate
        /// </summary>
        /// <param name="param"></param>
        public delegate void DelegateListUpdate(object param);

        /// <summary>
        /// Invoked with the base dispatcher after an upload that reports IsUpdate.
        /// </summary>
        public DelegateListUpdate ListUpdate { get; protected set; }

        /// <summary>
        /// Called to bring up the main window while upload candidates exist and the command still
        /// has no window handle.
        /// </summary>
        public DelegateShowMainWindow ShowMainWindow { get; protected set; }

        /// <summary>
        /// アップロード処理コマンド
        /// </summary>
        private Obtato.CommonApp.CCProxy.Communication.DTYD.ObtatoDriveUpload cmd;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="listUpdate">リスト更新Delegate</param>
        public YDUpdateMoniter(DelegateListUpdate listUpdate, DelegateCtrlProgress ctrlProgress, DelegateShowMainWindow showMainWindow)
            : base(null, true, null, ctrlProgress)
        {
            this.ListUpdate = listUpdate;
            this.ShowMainWindow = showMainWindow;
            ShowProgressStatus = ShowProgress.Dependent;
            this.OwnerWindow = Application.Current.MainWindow;
            // WindowInteropHelper.Handle is IntPtr.Zero while the main window has no native window
            // yet; Main fills in cmd.Parent later when it finds it zero.
            var hwnd = new WindowInteropHelper(this.OwnerWindow).Handle;

            // The command gets the dispatcher of the constructing thread. The token captured here
            // is replaced by a freshly read token on each Execute call in Main.
            this.cmd = new Obtato.CommonApp.CCProxy.Communication.DTYD.ObtatoDriveUpload(
                                hwnd,
                                AppModel.Singleton.LoginInfo.TokenInfo.AccessToken,
                                Dispatcher.CurrentDispatcher);
        }

        public System.Windows.Window OwnerWindow { get; set; }

        /// <summary>
        /// 機能コード
        /// </summary>
        protected override int FuncCode
        {
            get
            {
                return 70400;
            }
        }

        protected override bool IsStartBusy()
        {
            // Main sets and clears IsBusy itself around each upload.
            return false;
        }

        public bool IsBwBusy
        {
            get
            {
                // True while the background worker is still running, that is, while the polling
                // loop in Main has not exited.
                return this.bw.IsBusy;
            }
        }

        /// <summary>
        /// プログレス表示をONにする
        /// </summary>
        private void ProgressON()
        {
            var action = new System.Action(() =>
            {
                // プログレス表示ON /////////////////////////////////////////////////////////
                this.CreateProgressView();
            });
            // Main calls this after setting IsBusy, and ProgressOFF runs in the finally block, so
            // the view is closed after both success and failure.
            this.InvokeAction(action);
        }

        /// <summary>
        /// プログレス表示をOFFにする
        /// </summary>
        private void ProgressOFF()
        {
            var action = new System.Action(() =>
            {
                this.CloseProgressView();
            });
            this.InvokeAction(action);
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void InvokeShowMainWindow()
        {
            var action = new System.Action(() =>
            {
                this.ShowMainWindow.Invoke();
            });
            this.InvokeAction(action);
        }

        /// <summary>
        /// 本処理
        /// </summary>
        protected override void Main()
        {
            try
            {
                var stop = false;
                // The ignore list starts empty on every run, so files skipped in an earlier run
                // are considered again.
                UploadIgnoreList.Instance.Clear();

                while (true)
                {
                    // キャンセル、またはログアウトした場合終了する
                    if (this.bw.CancellationPending || !AppModel.Singleton.IsLoggedIn)
                    {
                        // Leaving the loop ends Main normally without reporting an error.
                        break;
                    }

                    if (stop)
                    {
                        // After an authentication failure stop is true, and the loop waits in 500
                        // ms steps until IsYDLogin is true again, then resumes.
                        if (AppModel.Singleton.IsYDLogin == false)
                        {
                            Thread.Sleep(500);
                            continue;
                        }
                        stop = false;
                    }

                    // 親ウインドウが得れていない場合、得る
                    if (this.cmd.Parent == IntPtr.Zero)
                    {
                        // 開いているYayoiDriveファイルが存在するかどうか
                        try
                        {
                            // This block runs only while the command has no parent handle. If any
                            // filtered open file is not in the ignore list, the main window is
                            // shown before the handle is looked up.
                            using (var info = new YDInfo())
                            {
                                info.Begin(null);
                                info.ReadFile();
                                info.End();

                                // プロセス名のリストを取得
                                var executablePathList = DTYDCommon.GetProcessList();

                                // アップロード対象ファイル一覧
                                var list = info.OpenFiles.Where(n =>
                                {
                                    // 開いているプロセスからファイルを開いた以外はアップロードをしない条件
                                    if (!(executablePathList.Contains(n.ProcessName) ? n.ImmediateUpload : true))
                                    {
                                        // A file is kept when its process is not in the running
                                        // list, or when it is and ImmediateUpload is true. For
                                        // example, a running process with ImmediateUpload false is
                                        // skipped, while a process that has exited is kept.
                                        return false;
                                    }

                                    // 起動アプリではない場合はアップロード防止
                                    if (n.OpenApp != 1)
                                    {
                                        // Only records whose OpenApp equals 1 are kept.
                                        return false;
                                    }

                                    // ObtatoDriveにログインしているユーザが登録した場所以外はアップロード防止
                                    if (!n.IsLoginUserFile())
                                    {
                                        return false;
                                    }

                                    return true;
                                }).ToList();

                                // アップロード対象が存在する場合
                                if (list.Any(n => !UploadIgnoreList.Instance.ContainsFileId(n.OpenedFileID)))
                                {
                                    // メッセージを表示し、アプリ終了待ち
                                    this.InvokeShowMainWindow();
                                    // After this pause the same pass goes on to look for the
                                    // window handle.
                                    Thread.Sleep(500);
                                }
                            }
                        }
                        catch
                        {
                            // A failure while reading the records or the process list restarts the
                            // whole pass after 500 ms.
                            Thread.Sleep(500);
                            continue;
                        }

                        var hwnd = IntPtr.Zero;

                        // メインウインドウ取得
                        if (Application.Current == null)
                        {
                            Thread.Sleep(500);
                            continue;
                        }

                        Func<bool> dgMainCheckNull = () =>
                        {
                            return Application.Current.MainWindow != null;
                        };

                        // MainWindow is checked on the application's dispatcher, and a null
                        // Application.Current or MainWindow restarts the pass after 500 ms.
                        if (!this.CurrentDispacher<bool>(dgMainCheckNull, false))
                        {
                            Thread.Sleep(500);
                            continue;
                        }

                        Func<IntPtr> dgHwnd = () =>
                        {
                            return new WindowInteropHelper(Application.Current.MainWindow).Handle;
                        };

                        // A zero handle means the main window has no native window yet. The pass
                        // is retried until a handle exists, and that handle is then stored as the
                        // command's parent.
                        hwnd = this.CurrentDispacher<IntPtr>(dgHwnd, IntPtr.Zero);

                        if (hwnd == IntPtr.Zero)
                        {
                            Thread.Sleep(500);
                            continue;
                        }
                        this.cmd.Parent = hwnd;
                    }

                    // 他の処理が実行中の場合は待機する
                    if (IsBusy)
                    {
                        // The loop waits while another operation holds IsBusy.
                        Thread.Sleep(500);
                        continue;
                    }

                    // Obtato Driveファイルが開いていない場合は終了
                    using (var info = new YDInfo())
                    {
                        // The records are read again on every pass and filtered the same way as
                        // above, so files opened or closed in the meantime are picked up.
                        info.Begin(null);
                        info.ReadFile();
                        info.End();

                        // プロセス名のリストを取得
                        var executablePathList = DTYDCommon.GetProcessList();

                        // アップロード対象ファイル一覧
                        var list = info.OpenFiles.Where(n =>
                        {
                            // 開いているプロセスからファイルを開いた以外はアップロードをしない条件
                            if (!(executablePathList.Contains(n.ProcessName) ? n.ImmediateUpload : true))
                            {
                                return false;
                            }

                            // 起動アプリではない場合はアップロード防止
                            if (n.OpenApp != 1)
                            {
                                return false;
                            }

                            // ObtatoDriveにログインしているユーザが登録した場所以外はアップロード防止
                            if (!n.IsLoginUserFile())
                            {
                                return false;
                            }

                            return true;
                        }).ToList();

                        // アップロード対象が存在しない場合
                        if (list.All(n => UploadIgnoreList.Instance.ContainsFileId(n.OpenedFileID)) || IsBusy)
                        {
                            // All returns true for an empty list, so both "no candidates" and
                            // "only ignored candidates" lead to a 500 ms wait.
                            Thread.Sleep(500);
                            continue;
                        }

                        try
                        {
                            // IsBusy is set before the progress view opens and cleared in finally,
                            // so it is reset even when the upload throws or the loop breaks.
                            IsBusy = true;

                            this.ProgressON();

                            // ObtatoDrive ファイルのアップロード
                            this.cmd.Execute(AppModel.Singleton.LoginInfo.TokenInfo.AccessToken);
                        }
                        catch (YDRenkeiException re)
                        {
                            // 認証エラーが発生した場合
                            if (re.ResultCode == 72000 || re.ResultCode == 72010)
                            {
                                // ログアウトを行う
                                stop = true;
                                // For result codes 72000 and 72010 the loop keeps running with
                                // stop set, so uploads pause until the login returns. The error is
                                // reported wrapped with code 72040.
                                this.ErrorProcess(this.FuncCode, new YDRenkeiException(72040, re));
                            }
                            else
                            {
                                // Any other command failure is reported with code 73910 and ends
                                // monitoring.
                                this.ErrorProcess(this.FuncCode, new YDRenkeiException(73910, re));
                                // 実行ループを抜け、監視を停止する
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.ErrorProcess(this.FuncCode, new YDRenkeiException(73910, ex));
                            // 実行ループを抜け、監視を停止する
                            break;
                        }
                        finally
                        {
                            // This runs before a break in the catch blocks takes effect, so the
                            // progress view closes and IsBusy is cleared first.
                            this.ProgressOFF();
                            IsBusy = false;
                        }

                        // The list is refreshed only when the command reports IsUpdate, passing
                        // the base dispatcher.
                        if (cmd.IsUpdate)
                        {
                            ListUpdate(this.dispatcher);
                        }
                    }

                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from outside the guarded upload, such as from the second records
                // read, are reported with code 73910 and end Main.
                this.ErrorProcess(this.FuncCode, new YDRenkeiException(73910, ex));
            }
        }

        private T CurrentDispacher<T>(Func<T> func, T defaultValue)
        {
            try
            {
                // func runs synchronously on the application's dispatcher and its object result is
                // cast to T; defaultValue is returned when there is no application.
                return Application.Current == null ? defaultValue : (T)Application.Current.Dispatcher.Invoke(func);
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException, for example when Application.Current becomes null
                // after the check, also yields defaultValue, while other exceptions propagate.
                return defaultValue;
            }
        }
    }
}
