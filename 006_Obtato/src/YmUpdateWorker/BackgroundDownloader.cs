/*
 * Runs the module download asynchronously for AppFireworks. AsyncExecute first checks that no
 * other holder has the update-working mutex, then takes the download mutex. It then starts a
 * MultiDownloader, a named pipe cancel service that forwards cancel requests, and a per-module
 * notification to the distribution server. On completion it logs the outcome, stops the cancel
 * service and raises Completed; Dispose releases the download mutex.
 */
using System;
using System.Linq;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Downloader;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.Properties;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.Services.Update;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.IxroTo.Protect;

namespace Obtato.YmUpdateWorker
{
    /// <summary>
    /// バックグラウンドダウンロードを行います
    /// </summary>
    /// <seealso cref="Obtato.YmWorkflow.Downloader.MultiDownloader"/>
    internal sealed class BackgroundDownloader : IDisposable
    {
        #region フィールド

        /// <summary>
        /// ロガーです
        /// </summary>
        private static readonly Logger log = new Logger();

        /// <summary>
        /// ダウンロード用の多重起動チェックに使用するミューテックスです
        /// </summary>
        private NamedGlobalMutex downloadMutex;

        /// <summary>
        /// キャンセルサービスです
        /// </summary>
        private CancelService cancelService;

        #endregion フィールド

        #region イベント

        /// <summary>
        /// ダウンロード完了時に発生します
        /// </summary>
        /// <seealso cref="MultiDownloader.Completed"/>
        public event EventHandler<MultiDownloader.Status> Completed;

        #endregion イベント

        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します
        /// </summary>
        public BackgroundDownloader()
        {
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// 実行中スレッドのリソースを解放します
        /// </summary>
        public void Dispose()
        {
            // Releases only the download mutex, because the cancel service is stopped in
            // Downloader_Completed.
            Dispose(true);
        }

        /// <summary>
        /// 非同期でダウンロードを行います
        /// </summary>
        /// <param name="context">ダウンロードコンテキスト</param>
        /// <param name="collection">製品モジュールコレクション</param>
        public void AsyncExecute(FireworkContext context, ProductModuleCollection collection)
        {
            // Initialize throws before any download starts if either mutex check fails;
            // InvalidOperationException is not an AbortException, so App logs it as fatal.
            this.Initialize(context.Product);

            MultiDownloader downloader = new MultiDownloader(collection.UpdateModules.ToArray());
            downloader.Completed += new EventHandler<MultiDownloader.Status>(Downloader_Completed);
            // The account number is read once here and reused for every module notification.
            int accountNo = context.GetAccountNo();

            // The service must stay alive until Downloader_Completed disposes it, because a cancel
            // request can arrive at any point during the download.
            this.cancelService = new CancelService(); //中途保持するのでusingを付与してはいけません
            this.cancelService.CancelRequested += delegate(object sender, EventArgs e)
            {
                downloader.CancelAsync();
            };
            this.cancelService.Start();
            log.Debug(new MaintenanceCode(0), "キャンセル用サービスを開始しました。");

            //ダウンロード済みモジュールを配信サーバーに通知する
            downloader.ModuleDownloaded += delegate(object sender, MultiDownloader.ModuleDownloadedEventArgs e)
            {
                // The URL list is fetched again for each downloaded module, unlike the account
                // number.
                var urlList = context.GetUrlList();
                NotifyDownloaded.ExecuteService(ProtectCode.Key, urlList, context.Client, accountNo, e.Module.module_id);
            };
            // The handlers are attached before this call so that no Completed or ModuleDownloaded
            // event is missed.
            downloader.DownloadAsync();
        }

        /// <summary>
        /// YmUpdateWorkingミューテックスがロックされているかどうかを確認します
        /// </summary>
        private static void CheckUpdateWorkingMutex()
        {
            using (NamedGlobalMutex mutex = new NamedGlobalMutex("YmUpdateWorking"))
            {
                // The mutex is locked and released at once only to test that no other holder
                // exists; it is not kept.
                if (!mutex.Lock())
                {
                    log.Error(new MaintenanceCode(40506), "他のダウンロードが動いています。");
                    throw new AbortException();
                }
                mutex.Unlock();
            }
        }

        /// <summary>
        /// 実行中スレッドのリソースを解放します
        /// </summary>
        /// <param name="disposing">ユーザーが Dispose メソッドを呼び出した場合、true</param>
        private void Dispose(bool disposing)
        {
            if (this.downloadMutex != null)
            {
                this.downloadMutex.Dispose();
                // Setting the field to null makes a repeated Dispose do nothing.
                this.downloadMutex = null;
            }
        }

        /// <summary>
        /// ダウンロードに先立っての初期化を行います
        /// </summary>
        /// <param name="product">プロダクト情報</param>
        private void Initialize(ProductInfo product)
        {
            CheckUpdateWorkingMutex();

            // This mutex stays held for the whole download and is released by Dispose, which the
            // Completed handler in AppFireworks calls.
            this.downloadMutex = new NamedGlobalMutex("YmDownloadWorking");
            if (!this.downloadMutex.Lock())
            {
                throw new InvalidOperationException("他のプロセスでダウンロードを実行中です。");
            }
        }

        /// <summary>
        /// ダウンロードが完了した時に発生します
        /// </summary>
        /// <param name="sender">イベント要求元</param>
        /// <param name="e">イベントの発生状況</param>
        private void Downloader_Completed(object sender, MultiDownloader.Status e)
        {
            // A cancelled download is logged as info. Otherwise, connection and server response
            // errors are left unlogged, and any other error is logged as fatal with the code App
            // uses for startup failures.
            if (e.Cancelled)
            {
                log.Info(new MaintenanceCode(20110), "ダウンロードが要求により中断されました。");
            }
            else if (e.Error != null && !(e.Error is ServiceConnectionFailedException) && !(e.Error is SVResponseExceptionBase))
            {
                // ServiceConnectionFailedException,SVResponseExceptionBaseは対象外
                log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", e.Error);
            }

            // The cancel service is stopped before Completed is raised, because the AppFireworks
            // handler disposes this object and shuts the application down.
            this.cancelService.Dispose(); //完了時にサービスを停止する
            this.OnCompleted(e);
        }

        /// <summary>
        ///  <see cref="Completed"/> イベントを発生させます
        /// </summary>
        /// <param name="e">イベントの発生状況</param>
        private void OnCompleted(MultiDownloader.Status e)
        {
            // With no subscribers the event is skipped, and nothing shuts the application down
            // from here.
            if (this.Completed != null)
            {
                this.Completed(this, e);
            }
        }

        #endregion メソッド
    }
}
