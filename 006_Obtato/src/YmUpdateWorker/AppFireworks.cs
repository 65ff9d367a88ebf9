/*
 * Drives one background update run for a single product. The constructor logs the version,
 * requires exactly one argument naming an existing file and builds ProductInfo from it. Fire then
 * checks that the client is online. Run takes a mutex and runs four stages in order on one
 * FireworkContext: license check, self update check, update list retrieval and background
 * download. Any stage ends the run by throwing AbortException, and server exceptions are wrapped
 * into it. The mutex stays held until Dispose, which App calls on exit.
 */
using System;
using System.Net.NetworkInformation;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Downloader;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;
using System.Windows;
using Obtato.IxroTo.Properties;

namespace Obtato.YmUpdateWorker
{
    /// <summary>
    /// 起動処理を担います
    /// </summary>
    internal class AppFireworks : IDisposable
    {
        #region フィールド

        /// <summary>
        /// ロガーです
        /// </summary>
        private static readonly Logger log = new Logger();

        /// <summary>
        /// 二重起動を防止するミューテックスです
        /// </summary>
        private ProductMutex mutex;

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 製品情報を取得します
        /// </summary>
        public ProductInfo Product { get; private set; }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します
        /// </summary>
        /// <param name="args">起動パラメータ</param>
        public AppFireworks(string[] args)
        {
            // ビルド時のバージョン情報を吐く
            string fileFullPath = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            log.InfoVersionLog(fileFullPath);

            log.Info(new MaintenanceCode(20000), "バックグラウンドダウンロードを起動しました。");

            try
            {
                ValidateArgs(args);
            }
            catch (Exception e)
            {
                log.Fatal(new MaintenanceCode(30002), "引数が不正です。");
                // Wrapping the error in AbortException makes App shut down without a second fatal
                // log, and the original error is kept as the inner exception.
                throw new AbortException(e);
            }

            // 製品情報の初期化
            Obtato.IxroTo.BizLogic.Client.ClientInfo.Instance.Initialize();

            // パスから製品情報を取得する
            // ダウンロード要求親プロセスから渡された引数に増加した場合はここに渡してください
            this.Product = new ProductInfo(args[0]);
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// 密閉します
        /// </summary>
        public void Dispose()
        {
            // mutex is null when Run was never reached, for example when the client is offline.
            if (this.mutex != null)
            {
                // Unlock is called only when this process holds the lock; a mutex that failed to
                // lock in Run is only disposed.
                if (this.mutex.IsLocked)
                {
                    this.mutex.Unlock();
                }

                this.mutex.Dispose();
            }
        }

        public void Fire()
        {
            // Initialize runs before Run so the WCF client timeout flag is set before any stage
            // starts.
            Initialize();
            if (!IsOnline())
            {
                // Going offline is an expected stop, and IsOnline has already logged it.
                throw new AbortException();
            }
            this.Run();
        }

        /// <summary>
        /// 引数を検証します
        /// </summary>
        /// <param name="args">起動パラメータ</param>
        /// <exception cref="ArgumentException">指定された引数が不正な場合</exception>
        private static void ValidateArgs(string[] args)
        {
            // The constructor turns any exception from these checks into AbortException.
            if (args == null)
            {
                throw new ArgumentException("パラメータが無効です。");
            }

            // Exactly one argument is accepted; for example, two arguments fail here even if both
            // are existing files.
            if (args.Length != 1)
            {
                throw new ArgumentException("パラメータ数が誤っています。");
            }

            if (!System.IO.File.Exists(args[0]))
            {
                throw new ArgumentException("ファイルを参照できませんでした。");
            }
        }

        /// <summary>
        /// アプリケーションに先立って初期化を行います
        /// </summary>
        private static void Initialize()
        {
            // WCFクライアントタイムアウト値設定を有効化する
            WCFClientFactory.IsUseNetworkSettingTimeout = true;
        }

        /// <summary>
        /// オンライン判定を行います
        /// </summary>
        /// <returns>オンラインの場合、true、それ以外、false</returns>
        private static bool IsOnline()
        {
            // Only an explicit false counts as offline: with an available network, a null or true
            // setting passes, while false, or no available network at all, returns false.
            Nullable<bool> isonline = ClientInfo.Instance.NetworkSettings.IsOnline;

            // ネットワークに接続されていないか、オフラインだったら確認しない
            if (!(NetworkInterface.GetIsNetworkAvailable() && isonline != false))
            {
                log.Info(new MaintenanceCode(20100), "オフライン状態のため通信を行いません。");
                return false;
            }

            return true;
        }

        #region ランチャーの仕事

        /// <summary>
        /// ライセンスチェック処理を実行します
        /// </summary>
        /// <param name="context">ダウンロードコンテキスト</param>
        private static void FireLicenseCheckFireworks(FireworkContext context)
        {
            // Stages communicate through context; this one sets IsAborted and CheckResult, which
            // the checks below read.
            new LicenseCheckFireworks().Fire(context);

            if (context.IsAborted)
            {
                // 外部要因による処理中断のため、ログ出力は行わない
                throw new AbortException();
            }

            // A null CheckResult lets the run continue without saving the timestamp or showing a
            // message.
            if (context.CheckResult != null)
            {
                if (context.CheckResult.IsAbort)
                {
                    throw new AbortException();
                }
                else
                {
                    // The timestamp is saved only when the check produced a result that does not
                    // abort.
                    context.SaveCheckLicenseTimestamp();
                    if (context.CheckResult.HasMessage)
                    {
                        // Any level other than the three below leaves the dialog without an icon.
                        MessageBoxImage icon = MessageBoxImage.None;
                        switch (context.CheckResult.Level)
                        {
                            case MessageBoxLevel.Info:
                                icon = MessageBoxImage.Asterisk;
                                break;

                            case MessageBoxLevel.Warning:
                                icon = MessageBoxImage.Exclamation;
                                break;

                            case MessageBoxLevel.Error:
                                icon = MessageBoxImage.Hand;
                                break;
                        }

                        // The dialog is modal, so the following stages wait until the user closes
                        // it.
                        MessageBox.Show(context.CheckResult.Message, Resources.ActivateCaption, MessageBoxButton.OK, icon);
                    }
                }
            }
        }

        /// <summary>
        /// 自己アップデート実行処理を実行します
        /// </summary>
        /// <param name="context">ダウンロードコンテキスト</param>
        private static void FireSelfUpdateFireworks(FireworkContext context)
        {
            // A deactivated product stops before any self update work, and nothing is logged.
            if (context.Product.GetActivateStatus() == ActivateStatus.Deactivate)
            {
                throw new AbortException();
            }

            new SelfUpdateFireworks().Fire(context);

            if (context.IsAborted)
            {
                // 外部要因による処理中断のため、ログ出力は行わない
                throw new AbortException();
            }

            // When a self update is needed, the timestamp is saved with true and the run stops, so
            // no modules are downloaded.
            if (context.HasSelfUpdateResult())
            {
                context.SaveGetUpdateListTimestamp(true);
                log.Info(new MaintenanceCode(20108), "自己アップデートが必要です。");
                throw new AbortException();
            }
        }

        /// <summary>
        /// 更新モジュールリスト取得処理を実行します
        /// </summary>
        /// <param name="context">ダウンロードコンテキスト</param>
        private static void FireUpdateListFireworks(FireworkContext context)
        {
            new UpdateListFireworks().Fire(context);

            if (context.IsAborted)
            {
                // 外部要因による処理中断のため、ログ出力は行わない
                throw new AbortException();
            }

            // The collection is built from the update list that UpdateListFireworks stored in
            // context.
            ProductModuleCollection collection = new ProductModuleCollection(context.Product, context.UserSegment);
            collection.AddUpdateModules(context.UpdateList.Modules);
            ProductModuleCollection uninstall = collection.ToUninstallModules();
            // The timestamp flag reports whether any module is to be uninstalled; for example, one
            // uninstall module gives true and none gives false.
            context.SaveGetUpdateListTimestamp(uninstall.UpdateModules.Count > 0);

            ProductModuleCollection downloadable = collection.ToBackgroundDownloadableModules();
            // The timestamp has already been saved when the run stops here or at the term check
            // below.
            if (downloadable.UpdateModules.Count == 0)
            {
                log.Info(new MaintenanceCode(20109), "ダウンロード対象モジュールはありません。");
                throw new AbortException();
            }

            AgreementTermInfo term = context.Product.GetAgreementTermInfo();
            if (term.Status == AgreementTermStatus.OutOfTerms)
            {
                // ライセンス契約期間外
                log.Error(new MaintenanceCode(20111), "ライセンス契約期間外です。");
                throw new AbortException();
            }
        }

        /// <summary>
        /// バックグラウンドダウンロード処理を実行します
        /// </summary>
        /// <param name="context">ダウンロードコンテキスト</param>
        private static void FireBackgroundDownload(FireworkContext context)
        {
            // バックグラウンドダウンロード内でライセンス番号不一致の例外が呼ばれるとバックグラウンドダウンロードが落ちるため
            // バックグラウンドダウンロード開始前に不一致を確認する処理を入れる
            FireworkContextExtendedService.CheckObtatoRegNo(context);

            // AsyncExecute returns at once, and this completion handler disposes the downloader
            // and shuts the application down when the download ends.
            BackgroundDownloader downloader = new BackgroundDownloader();
            downloader.Completed += delegate(object sender, MultiDownloader.Status e)
            {
                downloader.Dispose();
                System.Windows.Application.Current.Shutdown();
            };

            // The collection is rebuilt from context the same way as in FireUpdateListFireworks,
            // so the same downloadable modules are passed.
            ProductModuleCollection collection = new ProductModuleCollection(context.Product, context.UserSegment);
            collection.AddUpdateModules(context.UpdateList.Modules);
            downloader.AsyncExecute(context, collection.ToBackgroundDownloadableModules());
        }

        #endregion ランチャーの仕事

        /// <summary>
        /// 本処理を行います
        /// </summary>
        private void Run()
        {
            // The mutex is stored before locking so that Dispose can release it even when a stage
            // throws.
            this.mutex = new ProductMutex("YmUpdateWorker", this.Product);
            if (this.mutex.Lock())
            {
                try
                {
                    // Background mode, the shared ClientInfo instance and the product reach every
                    // stage through this one context.
                    FireworkContext context = new FireworkContext(FireworkMode.Background, ClientInfo.Instance, this.Product);
                    AppFireworks.FireLicenseCheckFireworks(context);
                    // チェックアップデータが未使用の場合はそれ以降の処理を行わない
                    if (!context.Settings.IsCheckUpdaterExists)
                    {
                        throw new AbortException();
                    }
                    AppFireworks.FireSelfUpdateFireworks(context);
                    AppFireworks.FireUpdateListFireworks(context);

                    // Run returns while the download continues, and the mutex stays held until
                    // App's exit handler disposes this instance.
                    AppFireworks.FireBackgroundDownload(context);
                }
                catch (Obtato.YmWorkflow.SVResInvalidInstNumException e)
                {
                    // 登録番号不一致
                    string message = Obtato.YmWorkflow.Properties.Resources.MSG_INVALID_REGISTRATION_NUMBER;
                    // The user sees this dialog before the run ends, because AbortException itself
                    // is not reported.
                    MessageBox.Show(message, "Yayoiオンラインアップデート", MessageBoxButton.OK, MessageBoxImage.Error);
                    throw new AbortException(e);
                }
                catch (Obtato.YmWorkflow.Services.ServiceConnectionFailedException e)
                {
                    // Connection failures and other server response errors end the run without a
                    // fatal log.
                    throw new AbortException(e);
                }
                catch (Obtato.YmWorkflow.SVResponseExceptionBase e)
                {
                    throw new AbortException(e);
                }
            }
            else
            {
                // When Lock fails the run ends here, and Dispose later disposes the mutex without
                // unlocking it.
                log.Error(new MaintenanceCode(30003), "多重起動しています。");
                throw new AbortException();
            }
        }
        #endregion メソッド
    }
}
