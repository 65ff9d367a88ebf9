/*
 * Runs the online update started by the user. Run takes a product mutex, builds an OnlineUpdate
 * FireworkContext and a fixed chain of five fireworks, and passes the runner's AsyncExecute, with
 * those arguments, to a GetListProgress dialog that invokes it on load. When the runner raises
 * Completed, Continue unlocks and closes that dialog. It then reports an error, installs a pending
 * self-update, stops on an expired license, or hands the context to OnlineUpdateFireworks. Each
 * stopping path throws AbortException, which FireworksRunnerCompleted turns into a shutdown; other
 * exceptions are logged and shown first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.Controls;
using Obtato.IxroTo.Log;
using Obtato.YmUpdate.Properties;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmWorkflow.Services;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// ユーザー使用アプリケーションの花火を表します。
    /// </summary>
    internal class UserExecAppFireworks : AppFireworks
    {

        /// <summary>
        /// 利用可能なモジュールリストの取得状態ダイアログを表します。
        /// </summary>
        private GetListProgress progress;


        /// <summary>
        /// <see cref = "UserExecAppFireworks"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name = "args">コマンドライン引数</param>
        internal UserExecAppFireworks(string[] args)
            : base(args)
        {
        }


        /// <summary>
        /// エントリポイントのロジックを実行します。
        /// </summary>
        protected override void Run()
        {
            this.mutex = new ProductMutex("YmUpdate", Product);
            // A false result from Lock is treated as a second running instance: it is logged, a
            // message is shown and the application shuts down.
            if (this.mutex.Lock())
            {
                var context = new FireworkContext(FireworkMode.OnlineUpdate, ClientInfo.Instance, Product);
                var runner = new AsyncFireworksRunner();
                runner.Completed += this.FireworksRunnerCompleted;
                // Wrapping AsyncExecute in a typed delegate lets GetListProgress call it later
                // through DynamicInvoke. The two arguments passed after it become that dialog's
                // parameter array, so the eventual call is AsyncExecute(context, fireworks).
                var delegateMethod = new Action<FireworkContext, FireworksBase[]>(runner.AsyncExecute);
                // Each Post step sits directly after the step it follows up, and reads that step's
                // outcome (CheckResult or the self-update result) from the shared context.
                var fireworks = new FireworksBase[]
                            {
                                new LicenseCheckFireworks(),
                                new PostLicenseCheckFireworks(),
                                new SelfUpdateFireworks(),
                                new PostSelfUpdateFireworks(),
                                new UpdateListFireworks()
                            };
                this.progress = new GetListProgress(delegateMethod, context, fireworks);
                // ShowDialog blocks Run until Continue closes the dialog; the dialog's close lock
                // prevents the user from closing it earlier.
                this.progress.ShowDialog();
            }
            else
            {
                log.Error(new MaintenanceCode(30003), "多重起動しています。");
                MessageBox.Show(Properties.Resources.M311, Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// システムをオフラインモードで実行します。
        /// </summary>
        protected override void RunForOffline()
        {
            var builder = new StringBuilder();
            builder.AppendLine("オンラインアップデートを実行できません。");
            builder.AppendLine();
            builder.AppendLine("サーバーへ接続できませんでした。");
            builder.AppendLine();
            builder.AppendLine("次の操作を試してください。");
            builder.AppendLine("・インターネットへの接続を確認してください。");
            builder.Append("・しばらく時間をおいてからオンラインアップデートを行ってください。");
            MessageBox.Show(builder.ToString(), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Error);

            // The base offline handling runs only after the user has dismissed the message above.
            base.RunForOffline();
        }

        /// <summary>
        /// エラーメッセージボックスを表示します。
        /// </summary>
        /// <param name = "owner">オーナーウィンドウ</param>
        /// <param name = "ex">発生例外</param>
        protected static void ShowErrorMessageBox(Window owner, Exception ex)
        {
            var builder = new StringBuilder();
            // The first matching type decides the message, so the order of these checks matters.
            if (ex is FileNotFoundException)
            {
                // For example, a FileName of C:\App\lib\x.dll gives C:\App\lib, which
                // string.Format inserts into M022.
                var directory = Path.GetDirectoryName(((FileNotFoundException)ex).FileName);
                var message = IxroTo.Properties.Resources.M022;
                MessageBox.Show(owner, string.Format(message, directory), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (ex is SVResInvalidSystemDateException)
            {
                builder.AppendLine("お使いのコンピューターのシステム日付が正しいか確認してください。");
                builder.AppendLine();
                builder.Append("修正後、再度同じエラーが出た場合は、カスタマーセンターにご連絡ください。");
                CCMessageBox.Show(
                    builder.ToString(),
                    Properties.Resources.AppCaption,
                    MessageBoxImage.Error,
                    owner);
            }
            else if (ex is SVResInvalidInstNumException)
            {
                builder.Append(global::Obtato.YmWorkflow.Properties.Resources.MSG_INVALID_REGISTRATION_NUMBER);
                MessageBox.Show(owner, builder.ToString(), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (ex is ServiceConnectionFailedException)
            {
                // A timeout inside the connection failure adds the hint about lengthening the
                // timeout setting; every other connection failure gets the general text.
                if (ex.InnerException is System.TimeoutException)
                {
                    builder.AppendLine("オンラインアップデートを実行できません。");
                    builder.AppendLine();
                    builder.AppendLine("サーバーへの接続中、設定されたタイムアウト時間を超過したため、処理を中止しました。");
                    builder.AppendLine();
                    builder.AppendLine("次の操作を試してください。");
                    builder.AppendLine("・インターネットへの接続を確認してください。");
                    builder.AppendLine("・しばらく時間をおいてからオンラインアップデートを行ってください。");
                    builder.Append("・オプションメニューの各種設定画面より、タイムアウト時間の設定を長くしてください。");
                }
                else
                {
                    builder.AppendLine("オンラインアップデートを実行できません。");
                    builder.AppendLine();
                    builder.AppendLine("サーバーへ接続できませんでした。");
                    builder.AppendLine();
                    builder.AppendLine("次の操作を試してください。");
                    builder.AppendLine("・インターネットへの接続を確認してください。");
                    builder.Append("・しばらく時間をおいてからオンラインアップデートを行ってください。");
                }
                MessageBox.Show(owner, builder.ToString(), Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                // Exceptions derived from SVResponseExceptionBase are not logged as fatal here;
                // every other unmatched exception is. Both kinds get the default error box.
                if (!(ex is SVResponseExceptionBase))
                {
                    AppFireworks.log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", ex);
                }
                AppFireworks.ShowDefaultErrorMessageBox(owner, ex);
            }
        }



        /// <summary>
        /// 取得状態ダイアログが閉じられたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "context">ファイアーワークコンテキスト</param>
        private void FireworksRunnerCompleted(object sender, FireworkContext context)
        {
            try
            {
                this.Continue(context);
            }
            catch (AbortException)
            {
                // Every stopping path in Continue ends with AbortException, so this is the normal
                // way the application exits after a reported problem.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including those thrown by OnlineUpdateFireworks.Fire, are
                // logged and shown without an owner window before shutting down.
                AppFireworks.log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", ex);
                AppFireworks.ShowDefaultErrorMessageBox(null, ex);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// 実行を継続します。
        /// </summary>
        /// <param name = "context">ファイアーワークコンテキスト</param>
        private void Continue(FireworkContext context)
        {
            // This must come first: otherwise GetListProgress's close lock would cancel every
            // Close call below.
            this.progress.UnlockClose();

            // Errors are checked before IsAborted, so an error is reported even when the context
            // was also aborted.
            if (context.HasError)
            {
                // The still-open progress dialog owns the error box; it is closed only after the
                // user dismisses the box.
                ShowErrorMessageBox(this.progress, context.Error);
                this.progress.Close();
                throw new AbortException();
            }

            if (context.IsAborted)
            {
                this.progress.Close();

                // This is the abort that PostSelfUpdateFireworks raises when a self-update result
                // exists. An install failure is logged and shown, and the application still shuts
                // down through the AbortException below.
                if (context.HasSelfUpdateResult())
                {
                    // インストール処理する。
                    try
                    {
                        context.SaveGetUpdateListTimestamp(false);
                        // Only the first listed module is installed; an empty list would throw
                        // here and be handled by the catch below.
                        var module = new SelfUpdateModuleInfo(context.SelfUpdateList.Modules[0]);
                        SelfUpdateInstaller.Install(module, context);
                    }
                    catch (Exception ex)
                    {
                        AppFireworks.log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", ex);
                        AppFireworks.ShowDefaultErrorMessageBox(null, ex);
                    }
                }

                throw new AbortException();
            }
            // The timestamp is saved with false on this path, which has passed both the error and
            // abort checks.
            context.SaveGetUpdateListTimestamp(false);

            this.progress.Close();

            var agreementTermInfo = context.Product.GetAgreementTermInfo();
            // Runs after the progress dialog is closed, so the expired-term message has no owner
            // window.
            if (agreementTermInfo.Status == AgreementTermStatus.Expired)
            {
                log.Error(new MaintenanceCode(20111), "ライセンス契約期間外です。");
                var message = global::Obtato.IxroTo.Properties.Resources.M014_2;
                // The M014_2 placeholder receives the name of the feature that was refused.
                MessageBox.Show(string.Format(message, "オンラインアップデート"),
                                Properties.Resources.AppCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                throw new AbortException();
            }

            // Reached only without error, abort or expired term; the same context carries the
            // chain's results into the update step.
            var fireworks = new OnlineUpdateFireworks(context);
            fireworks.Fire();
        }

        /// <summary>
        /// LicenseCheckFireworks 後に実行する花火を実装します。
        /// </summary>
        private class PostLicenseCheckFireworks : FireworksBase
        {
            /// <summary>
            /// 花火を鳴らします。
            /// </summary>
            /// <param name = "context">ファイアーワークコンテキスト</param>
            public override void Fire(FireworkContext context)
            {
                // A null CheckResult skips the license handling, but the activation status below
                // is still checked.
                if (context.CheckResult != null)
                {
                    // The license-check timestamp is saved only when the check result does not
                    // abort.
                    if (!context.CheckResult.IsAbort)
                    {
                        context.SaveCheckLicenseTimestamp();
                    }

                    if (context.CheckResult.HasMessage)
                    {
                        // A level other than the three listed keeps None, so the message box shows
                        // no icon.
                        MessageBoxImage img = MessageBoxImage.None;
                        switch (context.CheckResult.Level)
                        {
                            case MessageBoxLevel.Information:
                                img = MessageBoxImage.Asterisk;
                                break;
                            case MessageBoxLevel.Warning:
                                img = MessageBoxImage.Exclamation;
                                break;
                            case MessageBoxLevel.Error:
                                img = MessageBoxImage.Error;
                                break;
                        }

                        // Dispatcher.Invoke runs the box on the UI thread and waits until the user
                        // dismisses it, so the Abort below happens only after the message has been
                        // read.
                        Application.Current.Dispatcher.Invoke( (Action)( () =>
                        {
                            MessageBox.Show( context.CheckResult.Message ,
                                             global::Obtato.YmUpdate.Properties.Resources.LicenseCheckAppCaption ,
                                             MessageBoxButton.OK ,
                                             img );
                        } ) );
                    }

                    // 利用者へのメッセージ表示後、更新を中断する
                    if (context.CheckResult.IsAbort)
                    {
                        context.Abort();
                    }
                }

                // プロダクト状態確認
                ActivateStatus activateStatus = context.Product.GetActivateStatus();
                // Deactivation aborts regardless of the license result, so Abort can be called
                // twice when both apply.
                if (activateStatus == ActivateStatus.Deactivation)
                {
                    Application.Current.Dispatcher.Invoke( (Action)( () =>
                    {
                        MessageBox.Show( global::Obtato.IxroTo.Properties.Resources.M328 ,
                                         global::Obtato.YmUpdate.Properties.Resources.LicenseCheckAppCaption ,
                                         MessageBoxButton.OK ,
                                         MessageBoxImage.Asterisk );
                    } ) );
                    context.Abort();
                }

            }

        }

        /// <summary>
        /// SelfUpdateFireworks 後に実行する花火を実装します。
        /// </summary>
        private class PostSelfUpdateFireworks : FireworksBase
        {
            /// <summary>
            /// 花火を鳴らします。
            /// </summary>
            /// <param name = "context">ファイアーワークコンテキスト</param>
            public override void Fire(FireworkContext context)
            {
                // When a self-update result exists, the update-list timestamp is saved with true
                // and the context is aborted, which sends Continue down its install path.
                if (context.HasSelfUpdateResult())
                {
                    context.SaveGetUpdateListTimestamp(true);
                    FireworksBase.log.Info(new MaintenanceCode(20108), "自己アップデートが必要です。");
                    context.Abort();
                }
            }
        }


    }

}
