/*
 * Downloads one self-update module while showing its progress, and closes itself when the download
 * ends. The caller first passes the module to SetSelfUpdateModuleAndIsInstalled. When the window
 * loads, it builds a ModuleDownloader for that module and starts the download. The downloader's
 * percentage events drive the progress bar. On completion the window records OutputPath (only if
 * the download succeeded), disposes the downloader and lifts the close lock before closing. Until
 * that lock is lifted, Window_Closing cancels every close request, so the window cannot be
 * dismissed while the download is running.
 */
using System.Windows;
using System.Windows.Interop;
using System.Net;
using Obtato.YmWorkflow.Downloader;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmUtil;
using Obtato.IxroTo.Log;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// 自己アップデートモジュールダウンロード状態ダイアログを表します。
    /// </summary>
    public partial class DownloadSelfUpdateProgress : Window
    {

        /// <summary>
        /// isLodeフラグ
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// isCloseフラグ
        /// </summary>
        private bool isCloseLock = true;

        /// <summary>
        /// ダウンローダー
        /// </summary>
        private ModuleDownloader downloader;

        /// <summary>
        /// ロガー
        /// </summary>
        private static Logger log = new Logger();


        /// <summary>
        /// <see cref = "DownloadSelfUpdateProgress"/> クラスのインスタンスを初期化します。
        /// </summary>
        public DownloadSelfUpdateProgress()
        {
            this.InitializeComponent();
            this.Initialize();
        }


        /// <summary>
        /// ダウンロードする自己アップデートモジュールを取得します。
        /// </summary>
        public SelfUpdateModuleInfo Module
        {
            get;
            private set;
        }

        /// <summary>
        /// 出力ファイルパスを取得します。
        /// </summary>
        public string OutputPath
        {
            // Stays null unless the download completes without error or cancellation, so a null
            // value tells the caller there is no usable file.
            get;
            private set;
        }

        /// <summary>
        /// ダウンロードするモジュールを設定し、そのモジュールがダウンロード済みであるかどうかを取得します。
        /// </summary>
        /// <param name="module">ダウンロードするモジュール</param>
        public bool SetSelfUpdateModuleAndIsInstalled(SelfUpdateModuleInfo module)
        {
            // Module has to be set here before the window loads, because Window_Loaded hands it to
            // the downloader. The return value comes straight from ModuleDownloader.IsDownloaded
            // and starts nothing.
            this.Module = module;
            return ModuleDownloader.IsDownloaded(module);
        }

        /// <summary>
        /// 状態ダイアログのクローズを解除します。
        /// </summary>
        public void UnlockClose()
        {
            this.isCloseLock = false;
        }


        /// <summary>
        /// ダイアログを初期化します。
        /// </summary>
        private void Initialize()
        {
            this.header.PreviewMouseLeftButtonDown += (a, e) => { this.DragMove(); };
        }


        /// <summary>
        /// ウィンドウがロードされたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.isLoaded)
            {
                this.Topmost = false;
                this.Activate();

                log.Info(new MaintenanceCode(40204),"(WF)自己アップデートモジュールダウンロード開始しました。");
      
                this.downloader = new ModuleDownloader(this.Module);
                // Both handlers are attached before DownloadModuleAsync, so no progress or
                // completion event is missed.
                this.downloader.DownloadProgressChanged += this.Downloader_ProgressChanged;
                this.downloader.DownloadFileCompleted += this.Downloader_DownloadCompleted;
                this.downloader.DownloadModuleAsync();
                this.isLoaded = true;
            }
        }

        /// <summary>
        /// ダウンロードの進捗の状態が変更されたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Downloader_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100 and is copied as-is into the bar's value.
            this.progress.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// ダウンロードが完了したときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Downloader_DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            log.Info(new MaintenanceCode(40205),"(WF)自己アップデートモジュールダウンロード終了しました。");

            // A cancelled or failed download leaves OutputPath null.
            if (!e.Cancelled && e.Error == null)
            {
                this.OutputPath = this.downloader.OutputFilePath;
            }
            this.downloader.Dispose();

            // The lock must be cleared before Close; otherwise Window_Closing would cancel this
            // close as well.
            this.UnlockClose();
            this.Close();
        }

        /// <summary>
        /// ウィンドウがクローズしようとしているときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = this.isCloseLock;
        }

    }

}
