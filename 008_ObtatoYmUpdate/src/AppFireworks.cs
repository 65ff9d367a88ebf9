/*
 * Chooses and drives one update run from the command-line arguments. Create logs startup,
 * initializes the shared ClientInfo, and picks an AutoExecAppFireworks for /AUTOEXEC or /SELFAUTO,
 * otherwise a UserExecAppFireworks. The constructor takes the first product file named in the
 * arguments as Product and turns any failure there into AbortException. Fire then sets the WCF
 * timeout flag, calls RunForOffline when offline (which here aborts), and calls the subclass Run.
 * Dispose unlocks and releases whichever mutexes are held, so callers should dispose the instance
 * after Fire, including when it throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Controls;
using Obtato.IxroTo.Log;
using Obtato.YmUpdate.Controls;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdate
{
    internal abstract class AppFireworks : IDisposable
    {
        /// <summary>
        /// Static and shared by every subclass, so Create can log before any instance exists.
        /// </summary>
        protected static readonly Logger log = new Logger();
        /// <summary>
        /// Set by a subclass in Run; Dispose unlocks it if it is still locked and then releases it.
        /// </summary>
        protected ProductMutex mutex;
        private NamedGlobalMutex updateMutex;

        public static AppFireworks Create(string[] args)
        {
            var path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            log.InfoVersionLog(path);

            log.Info(new MaintenanceCode(42000), "オンラインアップデートモジュール(選択処理)が起動しました。");

            ClientInfo.Instance.Initialize();

            // /AUTOEXEC is checked before /SELFAUTO, so when both are present the auto-exec mode
            // wins; arguments are trimmed before comparing, so " /AUTOEXEC " also matches.
            if (Array.Exists(args, a => a.Trim() == "/AUTOEXEC"))
            {
                log.Debug(new MaintenanceCode(0), "自動実行モードが指定されました。");

                // The network setting decides between installing updates without asking and only
                // checking for them.
                FireworkMode mode = ClientInfo.Instance.NetworkSettings.IsAutoInstallUpdater
                    ? FireworkMode.AutoExecUpdaterAutoUpdate
                    : FireworkMode.AutoExecUpdaterCheck;

                return new AutoExecAppFireworks(args, mode);
            }

            if (Array.Exists(args, a => a.Trim() == "/SELFAUTO"))
            {
                log.Debug(new MaintenanceCode(0), "自己アップデートから自動実行が指定されました。");
                return new AutoExecAppFireworks(args, FireworkMode.SelfUpdateAutoExec);
            }

            log.Debug(new MaintenanceCode(0), "ユーザー実行モードで実行します。");
            return new UserExecAppFireworks(args);
        }

        protected AppFireworks(string[] args)
        {
            this.IsDisposed = false;

            IList<ProductInfo> products = null;
            // Any failure other than AbortException while reading the arguments is logged as an
            // argument error and wrapped, so callers only have to handle AbortException.
            try
            {
                products = ExtractProductInfoList(args);
                // No argument named an existing file that ProductInfo could load; for example args
                // { "/AUTOEXEC" } gives an empty list and the run aborts.
                if (products.Count == 0)
                {
                    log.Fatal(new MaintenanceCode(30002), "引数が不正です。");
                    throw new AbortException();
                }
            }
            catch (AbortException)
            {
                // Rethrown unchanged so the empty-list abort is not wrapped a second time by the
                // general handler below.
                throw;
            }
            catch (Exception e)
            {
                log.Fatal(new MaintenanceCode(30002), "引数が不正です。");
                throw new AbortException(e);
            }

            // Only the first loaded product is used; any further valid paths in args are ignored.
            Product = products[0];

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("オンラインアップデート対象製品を取得しました。");
            sb.AppendFormat("{0}：{1}", Product.ModuleDefInfo.ID, Product.ModulePath);
            sb.AppendLine();
            log.Debug(new MaintenanceCode(0), sb.ToString());
        }

        public bool IsDisposed { get; private set; }

        public ProductInfo Product { get; private set; }

        protected abstract void Run();

        /// <summary>
        /// Order matters: the timeout flag is set before any service call, and when offline
        /// RunForOffline runs first and in this class throws, so Run is reached offline only if a
        /// subclass override returns.
        /// </summary>
        public void Fire()
        {
            Initialize();

            if (!IsOnline())
            {
                this.RunForOffline();
            }

            this.Run();
        }

        /// <summary>
        /// Guarded by IsDisposed so that repeated calls release the mutexes only once.
        /// </summary>
        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                this.Dispose(true);
                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Each mutex is unlocked only if locked, then disposed and set to null, so a later call
        /// finds nothing to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.updateMutex != null)
            {
                if (this.updateMutex.IsLocked)
                {
                    this.updateMutex.Unlock();
                }

                this.updateMutex.Dispose();
                this.updateMutex = null;
            }
            if (this.mutex != null)
            {
                if (this.mutex.IsLocked)
                {
                    this.mutex.Unlock();
                }

                this.mutex.Dispose();
                this.mutex = null;
            }
        }

        /// <summary>
        /// Offline handling by default ends the run; an override that returns lets Fire go on to
        /// Run.
        /// </summary>
        protected virtual void RunForOffline()
        {
            throw new AbortException();
        }

        /// <summary>
        /// Builds the standard failure text and, when ex is a service response exception, appends
        /// its Result as an error code; owner may be null, as AutoExecAppFireworks passes it.
        /// </summary>
        protected static void ShowDefaultErrorMessageBox(Window owner, Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Contosoオンラインアップデートの最新プログラムが更新できませんでした。");
            sb.Append("しばらく時間を置いてから再度更新してください。");
            sb.AppendLine("再度同じエラーが出た場合は、カスタマーセンターにご連絡ください。");

            var serviceResult = ex as SVResponseExceptionBase;
            if (serviceResult != null)
            {
                sb.AppendFormat("エラーコード：{0}", serviceResult.Result);
            }

            CCMessageBox.Show(sb.ToString(), Properties.Resources.AppCaption, System.Windows.MessageBoxImage.Exclamation, owner);
        }

        #region private

        /// <summary>
        /// Keeps only arguments that, once trimmed, name existing files and tries to load each as a
        /// ProductInfo; files that fail to load are skipped silently, so the list can be empty even
        /// when file arguments were given.
        /// </summary>
        private static IList<ProductInfo> ExtractProductInfoList(string[] args)
        {
            List<ProductInfo> infos = new List<ProductInfo>();

            string[] filePaths = Array.FindAll(args, (a) => File.Exists(a.Trim()));
            if (null == filePaths || filePaths.Length == 0)
            {
                return infos;
            }

            foreach (string filePath in filePaths)
            {
                try
                {
                    ProductInfo info = new ProductInfo(filePath);
                    infos.Add(info);
                }
                catch
                {
                }
            }
            return infos;
        }

        /// <summary>
        /// Builds a ProductInfo for each registry-installed module with a non-empty exe path,
        /// skipping modules that fail to load; no modules gives an empty list.
        /// </summary>
        private static IList<ProductInfo> GetInstalledProductList()
        {
            List<ProductInfo> infos = new List<ProductInfo>();

            InstalledModule[] modules = InstalledModule.LoadFromRegistry((m) =>
            {
                return (!string.IsNullOrEmpty(m.ExePath));
            });
            if (null == modules || modules.Length == 0)
            {
                return infos;
            }

            foreach (InstalledModule module in modules)
            {
                try
                {
                    ProductInfo info = new ProductInfo(module.ExePath);
                    infos.Add(info);
                }
                catch
                {
                }
            }

            return infos;
        }

        private static void Initialize()
        {
            WCFClientFactory.IsUseNetworkSettingTimeout = true;
        }

        /// <summary>
        /// Returns false if either the OS reports no network or the client network settings say
        /// offline; true needs both to allow it.
        /// </summary>
        private static bool IsOnline()
        {
            var isOnline = ClientInfo.Instance.NetworkSettings.IsOnline;
            if (!NetworkInterface.GetIsNetworkAvailable()
                || isOnline == false)
            {
                log.Info(new MaintenanceCode(20100), "オフライン状態のため通信を行いません。");
                return false;
            }

            return true;
        }
        #endregion
    }
}
