/*
 * Starts the settings dialog as a single instance. A global named mutex decides whether this
 * process is the first one, and a per-session mutex lets a later process tell whether the running
 * copy is in its own session. The first process runs the dialog modally from the startup handler
 * and then shuts itself down. A refused second process either raises the existing window or shows
 * a one-time error. The exit and unhandled-exception handlers both unlock and dispose whichever
 * mutexes exist and write a log entry.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Threading;

using Obtato.YmUtil;
using Obtato.IxroTo;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Util;
using Obtato.IxroTo.BizLogic;
using Obtato.YmSettingUI.Setting.View;
using Obtato.YmSettingUI.Properties;

namespace Obtato.YmSettingUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shared by every handler in this class; each log call carries its own maintenance code
        /// for the event.
        /// </summary>
        private static YmUtil.Logger logger = new YmUtil.Logger();

        /// <summary>
        /// グローバル Mutex の名前
        /// </summary>
        private const string mutexName = "YmSetting";
        /// <summary>
        /// プロセス間で名前付きミューテックスを控えておくオブジェクト
        /// システム上でユニークであることが要求される
        /// </summary>
        private NamedGlobalMutex globalMutex;
        /// <summary>
        /// セッション内で名前付きミューテックスを控えておくオブジェクト
        /// </summary>
        private NamedLocalMutex localMutex;

        /// <summary>
        /// スタートアップイベント
        /// </summary>
        /// <param name="sender">アプリケーションオブジェクト</param>
        /// <param name="e">引数イベント</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // バージョン情報のログ出力
            logger.InfoVersionLog();

            // アプリケーション開始ログ
            logger.Info(new MaintenanceCode(19301),
                "弥生 ネットワーク設定が起動しました。");

            // プロセス間でミューテックスを保持
            globalMutex = new NamedGlobalMutex(mutexName);
            // 二重起動最初の起動だったら
            if (globalMutex.Lock())
            {
                // セッション内でミューテックスを保持
                localMutex = new NamedLocalMutex(mutexName);
                // Held for the whole dialog session, so a second process in the same session fails
                // its local lock and takes the raise-window path instead of the error dialog.
                localMutex.Lock();
                // メインウィンドウを起動
                Setting.View.Setting mw = new Setting.View.Setting();
                // ShowDialog blocks until the window closes, so the Shutdown call below runs only
                // after the user has finished with the dialog.
                mw.ShowDialog();
            }
            // 多重起動だったら
            else
            {
                // A false result from the global lock is treated as another process already
                // running; this process shows no dialog of its own and then shuts down.
                OperateExistingOtherInstance();
            }

            // アプリケーションを終了
            Shutdown();

        }

        /// <summary>
        /// すでに起動している他インスタンスを表面に表示する。起動できなかった場合はエラーダイアログを表示
        /// </summary>
        private void OperateExistingOtherInstance()
        {
            logger.Error(new MaintenanceCode(19304), "弥生 ネットワーク設定の多重起動はできません。");
            logger.Debug(string.Format("起動済みMutex:{0}", mutexName));

            // 別インスタンスが表示されるまで少し待つ
            Thread.Sleep(1000);

            // セッション内のミューテックスを確認
            localMutex = new NamedLocalMutex(mutexName);
            // A failed local lock means the running copy is in this same session, so its window is
            // brought forward; a successful lock means it runs in another session, so the error
            // dialog is shown instead.
            if (!localMutex.Lock())
            {
                // 同一のウィンドウが同じセッションで先に起動していた場合、最前面に持ってくる
                WindowAPIWrapper.WakeUpExistingIdenticalAppWindows();
            }
            // 別インスタンスが他のセッションで起動している場合
            else
            {
                // 別インスタンスが起動しているときにエラーダイアログを表示するためのミューテックス
                NamedLocalMutex errorDialogMutex = new NamedLocalMutex("YmSetting_ErrorMsg");
                // 存在チェック
                if (errorDialogMutex.Lock())
                {
                    // 多重起動エラーダイアログ
                    MessageBox.Show(
                        global::Obtato.YmSettingUI.Properties.Resources.M001,
                        "弥生ネットワーク設定",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand
                        );
                }
            }
        }

        /// <summary>
        /// 終了イベント
        /// </summary>
        /// <param name="sender">アプリケーションオブジェクト</param>
        /// <param name="e">引数イベント</param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The finally block makes sure the mutexes are released and the end log is written
            // even if the splash close request throws. The request also runs for a refused second
            // instance, whose window never loads.
            try
            {
                // スプラッシュ終了要求
                SplashEventControl.RequestClose("Obtato.YmSetting.Splash");
            }
            finally
            {
                // Either mutex field is still null if startup ended before it was created.
                if (globalMutex != null)
                {
                globalMutex.Unlock();
                globalMutex.Dispose();
                }

                if (localMutex != null)
                {
                localMutex.Unlock();
                localMutex.Dispose();
                }

            // アプリケーション終了ログ
            logger.Info(new MaintenanceCode(19303),
                "弥生 ネットワーク設定が終了しました。");
            }
        }

        /// <summary>
        /// 例外検出イベント
        /// </summary>
        /// <param name="sender">アプリケーションオブジェクト</param>
        /// <param name="e">引数イベント</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {

            // Releases both mutexes as soon as an unhandled exception reaches the dispatcher, and
            // then logs the exception with its details.
            if (globalMutex != null)
            {
                globalMutex.Unlock();
                globalMutex.Dispose();
            }

            if (localMutex != null)
            {
                localMutex.Unlock();
                localMutex.Dispose();
            }

            // エラーログ
            logger.Error(new MaintenanceCode(19306),
                "弥生ネットワーク設定でエラーが発生しました。", e.Exception);
        }
    }
}
