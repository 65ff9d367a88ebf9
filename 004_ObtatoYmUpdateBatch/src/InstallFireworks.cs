/*
 * Runs the prepared installers one after another on a BackgroundWorker and turns the outcome into
 * the process exit code. Fire stores the installers and starts the worker. InstallWorker_DoWork
 * installs each module and stops at the first failure; unless the run is a major version-up, it
 * then reports the installed master modules to the server. InstallWorker_RunWorkerCompleted
 * disposes the worker, closes the owner's window and calls Shutdown with an install-failure,
 * abort, major version-up or normal exit code. The Installers property is shared state that
 * IsMajorVersionUp reads from both the worker and the completion handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.Controls;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Protect;
using Obtato.YmUpdateBatch.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.Services.Update;
using Obtato.YmWorkflow.UpdateFireworks;
using System.Windows.Threading;

namespace Obtato.YmUpdateBatch
{
    /// <summary>
    /// 各アップデートモジュールのインストールを行うクラスです。
    /// </summary>
    internal class InstallFireworks
    {
        /// <summary>
        /// ログ処理の共通クラス
        /// </summary>
        protected static readonly Logger log = new Logger();

        /// <summary>
        /// 親ビューモデルを初期化します。
        /// </summary>
        /// <param name="owner">親ビューモデル。</param>
        public InstallFireworks(UpdateProgressViewModel owner)
        {
            this.Owner = owner;

            this.InstallWorker = new BackgroundWorker();
            // Progress reporting must be enabled, otherwise the ReportProgress calls in
            // InstallWorker_DoWork throw InvalidOperationException.
            this.InstallWorker.WorkerReportsProgress = true;
            this.InstallWorker.DoWork += this.InstallWorker_DoWork;
            this.InstallWorker.RunWorkerCompleted += this.InstallWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// 所属するビューモデルを取得します。
        /// </summary>
        protected UpdateProgressViewModel Owner
        {
            get;
            set;
        }

        /// <summary>
        /// インストールを実行するワーカースレッドを取得します。
        /// </summary>
        protected BackgroundWorker InstallWorker
        {
            get;
            set;
        }

        /// <summary>
        /// インストールを行うインストーラのコレクションを取得します。
        /// </summary>
        protected IEnumerable<UpdateInstaller> Installers
        {
            get;
            set;
        }

        /// <summary>
        /// インストール進捗状況の通知を受け取るイベントハンドラを追加します。
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged {
            // Handlers go straight to the worker. Its ProgressChanged delivers the module as
            // UserState, with 0 when a module starts and 100 when it installs successfully.
            add { this.InstallWorker.ProgressChanged += value; }
            remove { this.InstallWorker.ProgressChanged -= value; }
        }

        /// <summary>
        /// インストールを行います。
        /// </summary>
        /// <param name="installers">インストールを行うインストーラを格納したコレクション。</param>
        public void Fire(IEnumerable<UpdateInstaller> installers)
        {
            try {
                // Installers must be set before the worker starts, because IsMajorVersionUp reads
                // it both inside DoWork and in the completion handler.
                this.Installers = installers;

                log.Info(new MaintenanceCode(43006), "アップデートモジュールのインストールを開始します。");
                this.InstallWorker.RunWorkerAsync(installers);
            }
            catch (AbortException ex) {
                // An AbortException thrown synchronously ends the process with the code it carries
                // and shows no message. Any other exception is logged as fatal, shows the
                // install-failure message and exits with the install-failure code.
                Messenger.Default.Send(this.Owner, new CloseWindowMessage());
                System.Windows.Application.Current.Shutdown((int)ex.ExitCode);
            }
            catch (Exception exception) {
                log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", exception);

                MessagePresenter.ShowInstallFailedMessage();

                Messenger.Default.Send(this.Owner, new CloseWindowMessage());
                System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.インストール失敗);
            }
        }

        /// <summary>
        /// メジャーバージョンアップのアップデートであるか判断します。
        /// </summary>
        /// <returns>メジャーバージョンアップのアップデートならば、true。それ以外ならば、false。</returns>
        private bool IsMajorVersionUp()
        {
            // A major version-up is recognised only when there is exactly one installer and its
            // module's Segment is M. For example, two installers, even if both are M, count as a
            // normal update.
            if (this.Installers.Count() == 1) {
                var installer = this.Installers.ElementAt(0);
                return installer.Module.Segment == Obtato.IxroTo.BizLogic.OnlineUpdate.Segment.M;
            }

            return false;
        }

        /// <summary>
        /// 所有している全インストーラを使用して、アップデートモジュールのインストールを行ったのち、インストール完了通知を行います。
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト。</param>
        /// <param name="e">イベントを格納したイベントパラメータ。</param>
        private void InstallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            // The installers arrive as the worker argument, which is the same sequence stored in
            // Installers.
            var installers = e.Argument as IEnumerable<UpdateInstaller>;
            var installedModuleIDList = new List<long>();
            foreach (var installer in installers) {
                // Reports 0 with the module before installing it and 100 after a successful
                // install, so the progress view can follow each module in turn.
                worker.ReportProgress(0, installer.Module);

                // モジュール数分のインストールを行います。
                if (installer.Install()) {
                    // インストールしたモジュール情報を記憶しておく
                    installedModuleIDList.Add(installer.Module.module_id);
                    worker.ReportProgress(100, installer.Module);
                }
                else {
                    // アップデート実施を中断して、アプリケーションを即刻終了
                    e.Cancel = true;
                    // Setting Cancel and returning makes RunWorkerCompleted see Cancelled. Modules
                    // installed before the failing one stay installed, and no completion notice is
                    // sent.
                    return;
                }
            }

            //メジャーバージョンアップ時には、インストール完了通知を行わない
            if (IsMajorVersionUp()) return;

            // The notice is built from the modules that Gathering finds installed in the product's
            // gathering categories, keeping only those whose Source is non-zero.
            var gatheredList = Gathering.GetInstalledModuleList(
                    this.Owner.Context.Product.ModuleDefInfo.GatheringCategory.ToArray());
            var installedMasterModuleIDs = gatheredList.Where(m => m.Source != 0).Select(m => m.ModuleId).ToArray();
            // NotifyInstalledComplete catches its own exceptions, so a failed notice does not turn
            // a successful install into a failure.
            this.NotifyInstalledComplete(installedMasterModuleIDs);
        }

        /// <summary>
        /// インストール完了通知を行います。
        /// </summary>
        private void NotifyInstalledComplete(long[] moduleID)
        {
            // 各インストール後となるように完了時に処理
            try {
                var url = this.Owner.Context.UrlList;
                var version = this.Owner.Context.Product.GetProductFileVersion();
                var clientInfo = ClientInfo.Instance;
                var product = this.Owner.Context.Product;
                int productID = (int)product.GetCurrentGradeDefInfo().ProductID;
                int accountNo = this.Owner.Fireworks.AccountNo;

                // Any exception from collecting these arguments or from the service call is caught
                // below. Connection and server-response failures are dropped without logging; any
                // other exception is logged as a warning.
                NotifyInstalled.ExecuteService(ProtectCode.Key, url, version, clientInfo, productID, accountNo, moduleID);
            }
            catch (ServiceConnectionFailedException) {
            }
            catch (SVResponseExceptionBase) {
            }
            catch (Exception ex)
            {
                log.Warn(new MaintenanceCode(43011), "アップデート完了通知に失敗しました。", ex);
            }
        }

        /// <summary>
        /// アップデートインストール処理が完了したら通知を受け取るイベントハンドラです。
        /// </summary>
        /// <param name="sender">通知発信元。</param>
        /// <param name="e">イベントデータを格納したオブジェクト。</param>
        private void InstallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is disposed and the window is closed for every outcome, before the exit
            // code is chosen.
            var worker = sender as BackgroundWorker;
            if (worker != null)
                worker.Dispose();

            Messenger.Default.Send(this.Owner, new CloseWindowMessage());

            // Cancelled here means an installer returned false; the user sees the install-failure
            // message and the process exits with that code.
            if (e.Cancelled) {
                log.Warn(new MaintenanceCode(43009), "アップデートモジュールのインストールを中断しました。");
                MessagePresenter.ShowInstallFailedMessage();

                System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.インストール失敗);
                return;
            }

            if (e.Error != null) {
                // An AbortException thrown inside an installer ends the process with the exit code
                // it carries, with no message or log entry here.
                if (e.Error is AbortException) {
                    System.Windows.Application.Current.Shutdown((int)((AbortException)e.Error).ExitCode);
                    return;
                }

                log.Error(new MaintenanceCode(43010), "アップデートモジュールのインストールに失敗しました。", e.Error);

                MessagePresenter.ShowInstallFailedMessage();

                System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.インストール失敗);
                return;
            }

            //メジャーバージョンアップ時には、メジャーバージョンアップを示す 13 で終了する
            if (IsMajorVersionUp()) {
                // The same single-installer, segment-M check as in DoWork picks the major
                // version-up exit code instead of normal termination.
                System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.メジャーバージョンアップ);
                return;
            }

            // Reached only when every installer succeeded and the update is not a major
            // version-up.
            System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.正常終了);
        }
    }
}
