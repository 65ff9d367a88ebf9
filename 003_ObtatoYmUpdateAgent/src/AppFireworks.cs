/*
 * Performs one update-notification check. Fire calls Initialize, then CanRun as a gate, then Run,
 * and that order matters: IsActiveSeason reads the shared context and IsOnline reads
 * ClientInfo.Instance, both of which Initialize prepares. CanRun stops at the first failing
 * condition: the restraint period, the network state, then two named global mutexes. The
 * "YmUpdateAgent" mutex stays held until Dispose, while "YmUpdateWorking" is only probed. Run
 * loads products from installed modules and checks each one for a self-update and then for urgent
 * modules, saving results through the shared context and the per-product context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.NetworkInformation;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmUtil;
using Obtato.YmWorkflow.Services;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateAgent
{
    /// <summary>
    /// 起動メインスレッド操作スレッドクラス
    /// </summary>
    internal class AppFireworks : IDisposable
    {
        /// <summary>
        /// Static logger used by every check and by the retry loop.
        /// </summary>
        static readonly Obtato.YmUtil.Logger logger = new Obtato.YmUtil.Logger();

        /// <summary>
        /// Created in Initialize; IsActiveSeason reads it, and both update checks save status
        /// through it.
        /// </summary>
        private SharedFireworkContext sharedContext;

        /// <summary>
        /// Rebuilt by LoadProducts on every Run call; it stays empty when no modules are found.
        /// </summary>
        private List<ProductInfo> products;

        /// <summary>
        /// Stays null if CanRun stops before the mutex check. It is assigned even when Lock fails,
        /// so Dispose checks IsLocked before unlocking.
        /// </summary>
        private NamedGlobalMutex mutex;

        #region メソッド

        /// <summary>
        /// スレッド生成処理
        /// </summary>
        public AppFireworks()
        {
        }

        /// <summary>
        /// 起動処理
        /// </summary>
        /// <param name="args">起動引数</param>
        public void Fire(string[] args)
        {
            // Can throw after the sixth failed WMI attempt; the exception leaves Fire and is
            // caught in App's startup handler.
            Initialize();

            if (!CanRun())
            {
                return;
            }

            Run();
        }

        /// <summary>
        /// 起動共通設定
        /// </summary>
        private void Initialize()
        {
            SuspendableMessageBox.IsSuspending = true;

            // Print ドキュメント連携ログ採取時にクライアント情報の初期化に失敗する事象を回避する為リトライ処理への対応を行う。(修正No.487982)
            this.DelayRetryInitializeClientInfo();

            WCFClientFactory.IsUseNetworkSettingTimeout = false;
            WCFClientFactory.UseProxyFile = true;

            this.sharedContext = new SharedFireworkContext();
        }

        /// <summary>
        /// クライアント情報の初期化失敗時のリトライ処理
        /// </summary>
        private void DelayRetryInitializeClientInfo()
        {
            // Range(1, 6) yields i = 1 to 6. Each attempt sleeps 30 s before calling Initialize,
            // so even a first-try success costs 30 s. A success on the third try comes after 90 s,
            // and six failures take 180 s before the rethrow.
            foreach (int i in Enumerable.Range(1, 6))
            {
                try
                {
                    // 雪だるま式にリトライ回数を増やすのを防ぐ為、今回のインターバルで処理を実行する。
                    // リトライ ： 30秒,60秒,90秒,(1回目)
                    //           120秒,150秒,180秒,(2回目)
                    Thread.Sleep(30000);
                    ClientInfo.Instance.Initialize();

                    // リトライ処理を抜ける。
                    break;
                }
                catch (WMINotRunningException)
                {
                    // Only WMINotRunningException is retried; any other exception from Initialize
                    // leaves the loop at once.
                    if (i == 6)
                    {
                        logger.Debug("リトライ回数をオーバーしました。");
                        // A bare throw rethrows the sixth failure with its original stack trace.
                        throw;
                    }

                    logger.Warn(new IxroTo.Log.MaintenanceCode(20340), string.Format("WMIサービスの利用ができなかったためリトライします。 {0}回目", i));
                }
            }
        }

        /// <summary>
        /// 動作の判定
        /// </summary>
        /// <returns>判定結果</returns>
        private bool CanRun()
        {
            // Each check logs its own reason and returns false. A later check is never reached, so
            // going offline means the mutex is never created.
            if (!IsActiveSeason())
            {
                return false;
            }

            if (!IsOnline())
            {
                return false;
            }

            if (!IsUndisturbedThread())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 確定申告の判定
        /// </summary>
        /// <returns>制限期間中であるか判定結果</returns>
        private bool IsActiveSeason()
        {
            if (this.sharedContext.IsConnectionRestraintForUpdateNotification())
            {
                logger.Info(new IxroTo.Log.MaintenanceCode(20330), "自動通信自粛期間中のため通信を行いません。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// オンラインの判定
        /// </summary>
        /// <returns>オンライン判定</returns>
        private bool IsOnline()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // A null IsOnline setting counts as online; only an explicit false, or no
                // available network, blocks communication.
                if (ClientInfo.Instance.NetworkSettings.IsOnline ?? true)
                {
                    return true;
                }
            }

            logger.Info(new IxroTo.Log.MaintenanceCode(20336), "オフライン状態のため通信を行いません。");
            return false;
        }

        /// <summary>
        /// 多重起動と他プロセス排他チェック
        /// </summary>
        /// <returns>処理判定</returns>
        private bool IsUndisturbedThread()
        {
            // Assigned to the field before Lock so that Dispose can dispose it even when Lock
            // fails.
            mutex = new NamedGlobalMutex("YmUpdateAgent");
            if (!mutex.Lock())
            {
                logger.Error(new IxroTo.Log.MaintenanceCode(20337), "多重起動しています。");
                return false;
            }

            // Locking and immediately unlocking only tests whether another process holds
            // "YmUpdateWorking"; the using block disposes it either way.
            using (var updating = new NamedGlobalMutex("YmUpdateWorking"))
            {
                if (!updating.Lock())
                {
                    logger.Error(new IxroTo.Log.MaintenanceCode(20338), "他のオンラインアップデートが起動しています。");
                    // Returning here leaves the "YmUpdateAgent" lock held until Dispose.
                    return false;
                }
                updating.Unlock();
            }

            return true;
        }

        /// <summary>
        /// 起動処理
        /// </summary>
        private void Run()
        {
            LoadProducts();

            // ※エラーが出た時は、後続処理を継続する。エラーがでた理由を考えると以降の処理に影響は無い。
            foreach (var product in products)
            {
                try
                {
                    // Each product gets a fresh context that shares ClientInfo.Instance and is
                    // reused by both checks.
                    FireworkContext context = new FireworkContext(FireworkMode.UpdateNotificationFireworkMode, ClientInfo.Instance, product);

                    //自己アップデート通知処理
                    if (!FireSelfUpdateFireworks(context))
                    {
                        // A pending self-update ends the entire loop, so the remaining products
                        // are not checked.
                        return;
                    }
                    //アップデート通知処理
                    if (!FireUpdateListFireworks(context))
                    {
                        continue;
                    }
                }
                catch
                {
                    // An exception for one product is swallowed without logging, and the loop
                    // moves on to the next product.
                    continue;
                }
            }
        }

        /// <summary>
        /// 製品情報のロード処理
        /// </summary>
        private void LoadProducts()
        {
            products = new List<ProductInfo>();

            //フラグのある製品を取得
            var modules = InstalledModule.LoadFromRegistry(m => !string.IsNullOrEmpty(m.ExePath));
            if (modules == null || modules.Length == 0)
            {
                return;
            }

            foreach (var module in modules)
            {
                try
                {
                    //製品インスタンス作成
                    var info = new ProductInfo(module.ExePath);
                    // A failure in the constructor, StartupProduct or GetActivateStatus skips that
                    // module and logs its name, so only products that passed all three steps are
                    // added.
                    info.StartupProduct();
                    info.GetActivateStatus();
                    products.Add(info);
                }
                catch
                {
                    logger.Error(new IxroTo.Log.MaintenanceCode(20339), string.Format("製品情報の読み込みに失敗しました。{0}モジュール名:{1}", Environment.NewLine, module.Name));
                    continue;
                }
            }
        }

        /// <summary>
        /// 自己アップデートチェック処理
        /// </summary>
        private bool FireSelfUpdateFireworks(FireworkContext context)
        {
            // Runs before the self-update query on the same context.
            context.GetUrlList(BizGroup.ManualRequest);

            FireworkContextExtendedService.GetSelfUpdateList(context);

            // 自己アップデートがあるか
            if (context.HasSelfUpdateResult())
            {
                logger.Info(new IxroTo.Log.MaintenanceCode(20331, 1), "最新の自己アップデートがあります。");
                // Only the first listed module's version is saved. Returning false makes Run stop
                // processing all products.
                sharedContext.SaveCommonUpdateStatusInfo(context.SelfUpdateList.Modules.First().version);
                return false;
            }

            logger.Info(new IxroTo.Log.MaintenanceCode(20331, 2), "最新の自己アップデートはありません。");
            return true;

        }

        /// <summary>
        /// アップデートリストチェック処理
        /// </summary>
        private bool FireUpdateListFireworks(FireworkContext context)
        {
            // The user segment must be loaded first, because both the collection and the filter
            // below use context.UserSegment.
            FireworkContextExtendedService.GetUserSegment(context);
            FireworkContextExtendedService.GetUpdateList(context);

            //モジュールのリストを取得して積み直し
            ProductModuleCollection mlist = new ProductModuleCollection(context.Product, context.UserSegment);

            // 未インストールモジュールの中から、ユーザーが開いているデータに対して、該当するセグメントのモジュールのみ抽出
            mlist.AddUpdateModules(context.UpdateList.Modules);
            // A module is kept only if it is not installed, matches the user's segment and is
            // marked urgent. An uninstalled module in the matching segment that is not urgent is
            // ignored.
            var update = mlist.ToUninstallModules().UpdateModules.Where(m => m.Segment == context.UserSegment && m.IsUrgent);

            if (update.Count() > 0)
            {
                logger.Info(new IxroTo.Log.MaintenanceCode(20332, 1), "最新の緊急モジュールがあります。");
                // Common status is saved in both branches without a version; only the urgency flag
                // differs, true here and false below.
                sharedContext.SaveCommonUpdateStatusInfo();
                context.SaveUrgencyUpdateFlag(true);
                return false;
            }

            logger.Info(new IxroTo.Log.MaintenanceCode(20332, 2), "最新の緊急モジュールはありません。");
            sharedContext.SaveCommonUpdateStatusInfo();
            context.SaveUrgencyUpdateFlag(false);
            return true;
        }

        #endregion


        #region Disposeメソッドの実装

        /// <summary>
        /// リソースの解放を行う
        /// </summary>
        public void Dispose()
        {
            // The mutex is null when CanRun stopped earlier. IsLocked is false when another
            // instance held it, so only a lock this instance obtained is released.
            if (this.mutex != null)
            {
                if (mutex.IsLocked) mutex.Unlock();
                mutex.Dispose();
            }
        }

        #endregion
    }
}
