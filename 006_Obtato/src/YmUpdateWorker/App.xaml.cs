/*
 * Starts the background download worker from the startup arguments and ends the application on
 * every failure path. Startup passes the arguments to AppFireworks, and exit disposes it so its
 * mutex is released. Unhandled dispatcher exceptions are logged and turned into a shutdown.
 */
using System;
using System.Windows;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmUpdateWorker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region フィールド

        /// <summary>
        /// ロガーです
        /// </summary>
        private static readonly Logger log = new Logger();

        /// <summary>
        /// ランチャーです
        /// </summary>
        private AppFireworks works;

        #endregion フィールド

        #region ハンドラ

        /// <summary>
        /// アプリケーションを起動した時に発生します
        /// </summary>
        /// <param name="sender">イベント要求元</param>
        /// <param name="e">イベントの発生状況</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // When Fire returns normally, nothing shuts down here; the application keeps running
            // until the download's completion handler calls Shutdown.
            try
            {
                this.works = new AppFireworks(e.Args);
                this.works.Fire();
            }
            catch (AbortException)
            {
                // AbortException marks an expected stop, and the thrower has already logged its
                // cause where one is logged, so it is not logged again.
                this.Shutdown();
            }
            catch (Exception ex)
            {
                log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", ex);
                this.Shutdown();
            }
        }

        /// <summary>
        /// アプリケーションが未処理の例外を認識した時に発生します
        /// </summary>
        /// <param name="sender">イベント要求元</param>
        /// <param name="e">イベントの発生状況</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // A failure while logging is swallowed so the handler still marks the exception
                // handled and shuts down.
                log.Fatal(new MaintenanceCode(20200, 4), "エラーが発生しました。", e.Exception);
            }
            catch
            {
            }

            e.Handled = true;
            this.Shutdown();
        }

        /// <summary>
        /// アプリケーションが終了した時に発生します
        /// </summary>
        /// <param name="sender">イベント要求元</param>
        /// <param name="e">イベントの発生状況</param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                // works stays null when the AppFireworks constructor throws, because the
                // assignment never completes.
                if (this.works != null)
                {
                    this.works.Dispose();
                }

                log.Info(new MaintenanceCode(20001), "バックグラウンドダウンロードを終了しました。");
            }
            catch
            {
            }
        }

        #endregion ハンドラ
        }
}
