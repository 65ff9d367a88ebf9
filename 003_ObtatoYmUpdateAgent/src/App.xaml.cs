/*
 * Runs the whole update-notification pass inside the startup event: it logs the executable's
 * version and a start message, builds an AppFireworks, calls Fire synchronously with the
 * command-line arguments, then calls Shutdown whether Fire returned or threw. The exit handler
 * disposes that object, which releases any named mutex it holds, and logs the end. Dispatcher
 * exceptions are logged as fatal and marked handled before shutting down.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;
using System.Security.Cryptography;
using Obtato.IxroTo;

namespace Obtato.YmUpdateAgent
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// One static logger shared by the startup, exit and dispatcher-exception handlers.
        /// </summary>
        static readonly Obtato.YmUtil.Logger logger = new Obtato.YmUtil.Logger();

        /// <summary>
        /// Assigned only in Application_Startup, so it stays null if logging throws before
        /// construction; Application_Exit checks for that.
        /// </summary>
        private AppFireworks works;

        #region アプリケーションイベント

        /// <summary>
        /// アプリケーション起動時のイベント。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                //バージョン情報
                string path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                logger.InfoVersionLog(path);
                logger.Info(new IxroTo.Log.MaintenanceCode(20333), "アップデート通知を起動しました。");

                //スレッド開始
                works = new AppFireworks();
                // Blocks until every check and product loop has finished, so Shutdown runs only
                // after the pass completes.
                works.Fire(e.Args);

                //アプリケーション終了
                this.Shutdown();
                
            }
            catch (Exception err)
            {
                var msg = new IxroTo.Log.MaintenanceCode(20335);
                // Exceptions that leave Fire land here, including a WMI retry failure rethrown
                // after its sixth attempt.
                logger.Fatal(msg, "エラーが発生しました。", err);

                //アプリケーション終了
                this.Shutdown();
                return;
            }

        }
        /// <summary>
        /// アプリケーション終了時のイベント。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (works != null)
                {
                    // Releases the single-instance mutex if Fire acquired it.
                    works.Dispose();
                }
                logger.Info(new IxroTo.Log.MaintenanceCode(20334), "アップデート通知を終了しました。");

            }
            catch
            {
                //ロガーのエラーのみ
                return;
            }
            
        }
        /// <summary>
        /// UI起動の捕捉処理。致命的なエラー対応。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">発生した例外</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // A logger failure here is swallowed so that Handled and Shutdown are still reached.
            try
            {
                var msg = new IxroTo.Log.MaintenanceCode(20335);
                logger.Fatal(msg, "エラーが発生しました。", e.Exception);
            }
            catch { }
            // Marking the exception handled keeps WPF from crashing the process, and the app ends
            // through Shutdown instead.
            e.Handled = true;
            this.Shutdown();
        }

        #endregion

    }
}
