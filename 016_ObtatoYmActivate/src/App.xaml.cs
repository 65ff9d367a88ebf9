/*
 * Runs the tool's whole lifetime inside the Startup handler: it writes the version and start logs
 * and the standalone startup operation log, runs the activation startup process, reports any
 * failure with an error dialog and a fatal log, then calls Shutdown.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmActivate
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
       
    {
        /// <summary>
        /// logger クラスの実体です。
        /// </summary>
        private static YmUtil.Logger logger = new YmUtil.Logger();

        /// <summary>
        /// アプリケーション起動時に処理を行います。
        /// </summary>
        /// <param name="sender">コールバック関数を呼び出したオブジェクト</param>
        /// <param name="e">コールバック関数に渡されるイベント引数の属性</param>
        void Application_Startup(object sender, StartupEventArgs e)
        {
            // ログ出力
            logger.InfoVersionLog();
            logger.Info(new MaintenanceCode(10000), "青葉 ライセンス認証管理が起動しました。");

            // 操作ログ出力
            IxroTo.Laou.OpeLog.LicenseAuth.Logger.Instance.StartupStandalone();
            
            // アプリケーション初期化
            try
            {
                // Any exception from creating or running the startup process is caught below
                // rather than escaping the handler, so Shutdown is reached on both paths.
                Obtato.YmActivate.Wizard.Model.UIStartupProcess proc = new Wizard.Model.UIStartupProcess();
                proc.Run();
            }
            catch (Exception ex)
            {
                // The dialog is modal, so the fatal log entry is written only after the user
                // dismisses it.
                MessageBox.Show(IxroTo.Properties.Resources.M021, IxroTo.Properties.Resources.ActivateCaption
                    , MessageBoxButton.OK, MessageBoxImage.Error);
                logger.Fatal(new MaintenanceCode(10050), "青葉 ライセンス認証管理が不正終了しました", ex);
            }

            // シャットダウン
            Shutdown();
        }

        /// <summary>
        /// アプリケーション終了時に処理を行います。
        /// </summary>
        /// <param name="sender">コールバック関数を呼び出したオブジェクト</param>
        /// <param name="e">コールバック関数に渡されるイベント引数の属性</param>
        void Application_Exit(object sender, ExitEventArgs e)
        {
            // Shutdown in Application_Startup raises Exit, so this close request for the splash is
            // sent after both successful and failed runs.
            IxroTo.BizLogic.SplashEventControl.RequestClose("Obtato.YmStartup.Splash");
            logger.Info(new MaintenanceCode(10020), "青葉 ライセンス認証管理が終了しました。");
        }

        /// <summary>
        /// ハンドルされていない(正常に処理が終了していない)例外の処理。
        /// </summary>
        /// <param name="sender">例外を投げたオブジェクト</param>
        /// <param name="e">例外の引数</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // This handler only logs; e.Handled is left unchanged, so WPF's default handling of
            // the exception still follows.
            logger.Error(new MaintenanceCode(10060), "青葉 ライセンス認証管理内でエラーが発生しました。", e.Exception);
        }
    }
}
