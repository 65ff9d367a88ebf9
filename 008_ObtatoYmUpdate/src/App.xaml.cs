/*
 * Runs the application's lifetime. Startup creates an AppFireworks from the command-line arguments
 * and fires it. A failure there, or an unhandled dispatcher exception, is logged as fatal and
 * shuts the application down. On exit the fireworks object is disposed and the end is logged.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Obtato.IxroTo;
using Obtato.YmUpdate.Controls;
using Obtato.YmUpdate.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.IxroTo.Log;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private static readonly Obtato.YmUtil.Logger log = new Obtato.YmUtil.Logger();

        private AppFireworks works;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Kept in a field so Application_Exit can dispose it; if Create throws, the field
                // stays null and exit skips the dispose.
                works = AppFireworks.Create(e.Args);
                works.Fire();
            }
            catch (AbortException)
            {
                // AbortException is a deliberate stop, so it shuts down without the fatal log of
                // the general catch.
                this.Shutdown();
            }
            catch (Exception ex)
            {
                log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", ex);
                this.Shutdown();
            }
        }
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                log.Fatal(new MaintenanceCode(20200, 4), "エラーが発生しました。", e.Exception);
            }
            catch
            {
                //ログに失敗しても何もしない
            }
            // Marking the exception handled keeps WPF from ending the process itself; Shutdown
            // then ends it normally, so Application_Exit still runs.
            e.Handled = true;
            this.Shutdown();
        }
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (works != null)
                {
                    works.Dispose();
                }
                log.Info(new MaintenanceCode(42001), "オンラインアップデートモジュール(選択処理)が終了しました。");
            }
            catch
            {
                //終了時の例外は無視する
            }
        }
    }
}
