/*
 * Downloads the update modules that are not yet on disk and signals when the batch may move on to
 * installation. The constructor filters the owner's context modules and builds a MultiDownloader
 * only when at least one module is missing. Fire starts that downloader. Its Completed handler
 * then either raises this class's own Completed event, or closes the window and shuts the
 * application down with a safe-mode or download-failure exit code. Each finished module is
 * reported to the server through NotifyDownloaded, and ProgressChanged subscriptions are passed
 * straight through to the downloader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Protect;
using Obtato.YmUpdateBatch.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Downloader;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.Services.Update;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.IxroTo.BizLogic.Client;

namespace Obtato.YmUpdateBatch
{
    /// <summary>
    /// 各アップデートモジュールのダウンロードを行うクラスです。
    /// </summary>
    internal class DownloadFireworks
    {
        /// <summary>
        /// ログ処理の共通クラス
        /// </summary>
        protected static readonly Logger log = new Logger();

        /// <summary>
        /// 親ビューモデルを初期化します。
        /// </summary>
        /// <param name="owner">親ビューモデル。</param>
        public DownloadFireworks(UpdateProgressViewModel owner)
        {
            this.Owner = owner;

            // Widens the module list to IDownloadableModule so it can be filtered with
            // ModuleDownloader.IsDownloaded and handed to MultiDownloader.
            List<IDownloadableModule> updateModules =
                this.Owner.Context.UpdateModules.ConvertAll<IDownloadableModule>((m) => { return m; });

            // 未ダウンロードのモジュールをダウンロードする。
            var downloads = from m in updateModules
                            where ModuleDownloader.IsDownloaded(m) == false
                            select m;
            // When every module is already downloaded, Downloader stays null: Fire then raises
            // Completed at once, and ProgressChanged subscriptions are discarded.
            if (downloads.Count() > 0) {
                this.Downloader = new MultiDownloader(downloads);

                this.Downloader.ModuleDownloaded += this.Downloader_ModuleDownloaded;
                this.Downloader.Completed += this.Downloader_Completed;
            }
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
        /// ダウンロードを実行するダウンローダーを取得します。
        /// </summary>
        protected MultiDownloader Downloader
        {
            get;
            set;
        }
        
        /// <summary>
        /// ダウンロード進捗状況の通知を受け取るイベントハンドラを追加します。
        /// </summary>
        public event EventHandler<MultiDownloader.ProgressChangedEventArgs> ProgressChanged {
            // Handlers are attached to the downloader itself, so a handler added while Downloader
            // is null is never stored and never fires.
            add {
                if (this.Downloader != null) {
                    this.Downloader.ProgressChanged += value;
                }
            }
            remove {
                if (this.Downloader != null) {
                    this.Downloader.ProgressChanged -= value;
                }
            }
        }

        /// <summary>
        /// Backing delegate for Completed. It is raised directly by Fire when nothing needs
        /// downloading, or by Downloader_Completed after a run that neither failed nor was
        /// cancelled.
        /// </summary>
        private EventHandler completed;
        /// <summary>
        /// ダウンロード処理が完了したら通知を受け取るイベントハンドラを追加します。
        /// </summary>
        public event EventHandler Completed {
            add { this.completed += value; }
            remove { this.completed -= value; }
        }

        /// <summary>
        /// アップデートモジュールのダウンロード処理を開始します。
        /// </summary>
        public void Fire()
        {
            // Nothing to download, so completion is reported synchronously and the caller can go
            // straight on to installation.
            if (this.Downloader == null) {
                this.OnCompleted(EventArgs.Empty);
                return;
            }
            
            try {
		        log.Info(new MaintenanceCode(43005), "アップデートモジュールのダウンロードを開始します。");

                // The result arrives later through Downloader_Completed, so the catch below only
                // sees exceptions thrown by this call itself.
                this.Downloader.DownloadAsync();
            }
            catch (Exception exception) {
                log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", exception);

                MessagePresenter.ShowDownloadFailedMessage();

                // Runs on the caller's thread, unlike the completion handler, which goes through
                // the dispatcher. The owner's window is closed before Shutdown is called with the
                // download-failure code.
                Messenger.Default.Send(this.Owner, new CloseWindowMessage());
                System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.ダウンロード失敗);
            }
        }

        /// <summary>
        /// アップデートモジュールダウンロード処理を中断します。
        /// </summary>
        public void FireCancel()
        {
            if (this.Downloader != null)
                this.Downloader.CancelAsync();
        }

        /// <summary>
        /// ダウンロード処理の完了を通知します。
        /// </summary>
        /// <param name="e">イベントデータを格納しているイベントパラメータ。</param>
        protected virtual void OnCompleted(EventArgs e)
        {
            var handler = this.completed;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// モジュールのダウンロードが完了したらダウンロード完了通知サービスを実行します。
        /// </summary>
        /// <param name="sender">通知発信元。</param>
        /// <param name="e">通知イベントデータを格納するオブジェクト。</param>
        private void Downloader_ModuleDownloaded(object sender, MultiDownloader.ModuleDownloadedEventArgs e)
        {
            // Runs once per downloaded module and sends that module's id, together with the
            // account number and client info, to the server; an exception from the service is not
            // caught here.
            UrlList urlList = this.Owner.Context.UrlList;
            ClientInfo clientInfo = ClientInfo.Instance;
            int accountNo = this.Owner.Fireworks.AccountNo;
            long moduleID = e.Module.module_id;
            NotifyDownloaded.ExecuteService(ProtectCode.Key, urlList, clientInfo, accountNo, moduleID);
        }

        /// <summary>
        /// ダウンロードが完了したら通知を受け取るイベントハンドラです。
        /// </summary>
        /// <param name="sender">通知発信元。</param>
        /// <param name="e">イベントデータを格納したオブジェクト。</param>
        private void Downloader_Completed(object sender, MultiDownloader.Status e)
        {
            // Cancellation ends the application with the safe-mode exit code rather than the
            // download-failure code, and shows no message.
            if (e.Cancelled) {
                log.Warn(new MaintenanceCode(43007), "アップデートモジュールのダウンロードを中断しました。");

                // Closing the window and calling Shutdown go through the application dispatcher,
                // so they run on the UI thread whichever thread raised the event.
                System.Windows.Application.Current.Dispatcher.Invoke(() => {
                    Messenger.Default.Send(this.Owner, new CloseWindowMessage());
                    System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.安全モード終了);
                });
            }
            else if (e.Error != null) {
                // Connection failures and server-response exceptions skip the fatal log entry.
                // Every error still gets the error log, the failure message and the
                // download-failure exit code below.
                if ((e.Error is ServiceConnectionFailedException) == false && (e.Error is SVResponseExceptionBase) == false) {
                    log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", e.Error);
                }

                log.Error(new MaintenanceCode(43008), "アップデートモジュールのダウンロードに失敗しました。");

                System.Windows.Application.Current.Dispatcher.Invoke (() => {
                    MessagePresenter.ShowDownloadFailedMessage();
                    
                    Messenger.Default.Send(this.Owner, new CloseWindowMessage());
                    System.Windows.Application.Current.Shutdown((int)YmWorkflow.ProcessInterface.BatchExitCode.ダウンロード失敗);
                });
            }
            else {
                // Only a run that was neither cancelled nor failed raises Completed.
                this.OnCompleted(EventArgs.Empty);
            }
        }
    }
}
