/*
 * Coordinates startup of the license activation wizard through named mutexes, along two entry
 * paths: RunByProduct, when a product hands over its info and a requested mode, and Run, when the
 * wizard starts on its own. Each path first claims its own mutexes, then checks whether the other
 * kind of instance is running, and only then shows the main window with ShowDialog. Every mutex it
 * acquires is released and closed in a using or finally block. Global names span all sessions and
 * Local names cover one session, so when a global claim fails the code probes the local name to
 * tell a same-session instance from one in another session, and picks the error text accordingly.
 * Error dialogs are guarded by per-session mutexes, so while one failing launch shows its message,
 * others in that session skip theirs.
 */
using System;
using System.Threading;
using System.Windows;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.View;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Def;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Properties;
using Obtato.IxroTo.Util;
using Obtato.YmUtil;
using Obtato.YmWorkflow.Transaction;

namespace Obtato.YmActivate.Wizard.Model
{
    /// <summary>
    /// 認証プロセスクラスです。
    /// </summary>
    public class UIStartupProcess
    {
        #region メンバ変数

        /// <summary>
        /// Base name shared by both mutex families: standalone names become Global\Mutex_YmActivate
        /// or Local\Mutex_YmActivate, and product names append an underscore and the product module
        /// ID.
        /// </summary>
        private static string MutexNameStandalone = "Mutex_YmActivate";

        /// <summary>
        /// The Local\ prefix scopes these two names to one session; a launch shows its error dialog
        /// only if it creates the matching mutex, so a second failing launch in the same session
        /// stays silent while the first dialog is open.
        /// </summary>
        private const string MutexNameSingleSessionErrorMsg = @"Local\Mutex_YmActivate_SingleSession_ErrMsg";
        private const string MutexNameMultiSessionErrorMsg = @"Local\Mutex_YmActivate_MultiSession_ErrMsg";
        /// <summary>
        /// Set only by RunByProduct from the requested mode; read by the mode-selection handler and
        /// by GetActivatingString.
        /// </summary>
        private bool _isDeactivating;
        /// <summary>
        /// Set by RunByProduct; GetProductMutexName dereferences it, so the product mutex methods
        /// must run after it is assigned.
        /// </summary>
        private ProductInfo _product;
        /// <summary>
        /// Owner handle for the main window and for modal error dialogs; IntPtr.Zero when the
        /// parameterless constructor is used.
        /// </summary>
        private IntPtr _mainWindowHandle;

        private static Logger logger = new Logger();

        #endregion

        #region プロパティ

        private static string GetStandaloneMutexName(bool isGlobal)
        {
            // Example: true gives Global\Mutex_YmActivate, false gives Local\Mutex_YmActivate.
            string prefix = isGlobal ? @"Global" : @"Local";

            return string.Format(@"{0}\{1}", prefix, MutexNameStandalone);
        }

        /// <summary>
        /// 製品本体用Mutexの名前です。ルートネームスペースやセッションは含みません。
        /// </summary>
        private string GetProductMutexName(bool isGlobal)
        {
            string prefix = isGlobal ? @"Global" : @"Local";

            // For a module ID X and isGlobal true this yields Global\Mutex_YmActivate_X, so each
            // product gets its own wizard lock.
            return string.Format(@"{0}\{1}_{2}",
                prefix,
                MutexNameStandalone,
                _product.ModuleDefInfo.ID);
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 認証プロセスクラスを初期化します。
        /// </summary>
        public UIStartupProcess()
            : this(IntPtr.Zero)
        {

        }

        /// <summary>
        /// 認証プロセスクラスを初期化します。
        /// </summary>
        /// <param name="mainWindowHandle"></param>
        public UIStartupProcess(IntPtr mainWindowHandle)
        {
            this._mainWindowHandle = mainWindowHandle;
        }

        #endregion

        #region パブリックメソッド
        #region 製品本体から呼び出されたときの処理

        /// <summary>
        /// 製品本体から呼ばれた時に利用します。
        /// 製品本体ハンドルからウィンドウハンドルを取得、親ウィンドウの設定に利用します。
        /// </summary>
        /// <param name="mode">実行モードです（変換（0）/解除（1））。</param>
        /// <param name="product">実行モジュール情報です。</param>
        /// <param name="isModeModified">起動モードが変更されたかどうかを取得します。</param>
        /// <returns>起動が成功したかどうかを返します。</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        public bool RunByProduct(ActivationMode mode, ProductInfo product, out bool isModeModified)
        {
            // Assigned up front so every return path, including the early failures, reports no
            // change unless the selection dialog sets it.
            isModeModified = false;
            // Declared outside the try so the finally block can release whichever of the two
            // product mutexes was actually obtained.
            Mutex productPrimaryMutex = null;
            Mutex productSecondaryMutex = null;

            MainWindowView mainWindow = null;

            try
            {
                this._isDeactivating = mode == ActivationMode.Deactivation;
                this._product = product;

                // 「製品起動」Mutex取得（グローバル）
                productPrimaryMutex = CreateGlobalProductMutex();
                // Null means another process already created the global product mutex for this
                // product ID, or access to it was denied, so a wizard for this product is already
                // running somewhere.
                if (productPrimaryMutex == null)
                {
                    System.Threading.Thread.Sleep(100);
                    // グローバルの「製品起動」Mutexが取れなかった場合
                    // ローカルの「製品起動」Mutexの取得成否に伴うエラーを表示する
                    OperateExistProdcutMutexByProduct();
                    return false;
                }

                // 「製品起動」Mutex取得（ローカル）
                productSecondaryMutex = CreateLocalProductMutex();

                // 「スタンドアロン起動」Mutex取得
                // 「スタンドアロン起動」Mutexを取得出来たらただちに解放する
                using (Mutex standAloneMutex = CreateGlobalStandaloneMutex())
                {
                    // Null means a standalone wizard already holds the global name, so this
                    // product launch stops and reports whether that wizard is in this session or
                    // another; the product mutexes already held are still released by finally.
                    if (standAloneMutex == null)
                    {
                        System.Threading.Thread.Sleep(100);
                        OperateExistStandaloneMutexByProduct();
                        return false;
                    }

                    // Creating the mutex only proves that no standalone wizard is running at this
                    // moment; it is released at once rather than held for the session.
                    standAloneMutex.ReleaseMutex();
                    standAloneMutex.Close();
                }

                // 変換処理未完了の場合は変換／解除選択をモードに意識させない
                if (product.GetActivateStatus() == ActivateStatus.UpgradingButNotProcessed)
                {
                    SelectDeactivatingViewModel selViewModel = new SelectDeactivatingViewModel();
                    // Declared before assignment so the anonymous handler can refer to itself and
                    // unsubscribe.
                    EventHandler<ActivationModeSelectedEventArgs> selected = null;
                    bool isModified = false;
                    selected = delegate(object sender, ActivationModeSelectedEventArgs e)
                    {
                        // Unsubscribes on the first selection, so only the first choice counts.
                        selViewModel.ActivationModeSelected -= selected;
                        // isModified ends true only when the chosen process type is the opposite
                        // of the requested mode: mode Deactivation with choice Activation gives
                        // true here; mode Activation with choice Activation gives false on both
                        // lines.
                        isModified = ((_isDeactivating) && (e.ProcessType == ProcessType.Activation));
                        isModified = ((!_isDeactivating) && (e.ProcessType == ProcessType.Deactivation)) || isModified;
                    };
                    selViewModel.ActivationModeSelected += selected;
                    mainWindow = CreateMainWindow(LaunchMode.Product, selViewModel, product);
                    mainWindow.ShowDialog();
                    // Copied after ShowDialog returns because an out parameter cannot be assigned
                    // from inside an anonymous method.
                    isModeModified = isModified;
                }
                else if (mode == ActivationMode.Activation)
                {
                    // 変換起動
                    mainWindow = CreateMainWindow(LaunchMode.Product, new StartActivationViewModel(), product);
                    mainWindow.ShowDialog();
                }
                else
                {
                    // 解除起動
                    mainWindow = CreateMainWindow(LaunchMode.Product, new StartDeactivationViewModel(), product);
                    mainWindow.ShowDialog();
                }

                return true;
            }
            finally
            {
                // 念のためのフォールバック処理
                if (mainWindow != null)
                {
                    // Closes the window even if ShowDialog threw, so no window outlives the
                    // mutexes released below.
                    mainWindow.ForceClose();
                }

                if (productPrimaryMutex != null)
                {
                    // ReleaseMutex is valid because the mutex was created with initial ownership
                    // on this same thread; it is released before Close.
                    productPrimaryMutex.ReleaseMutex();
                    productPrimaryMutex.Close();
                }

                // May be null when the local name was already taken, since its creation result is
                // not checked above.
                if (productSecondaryMutex != null)
                {
                    productSecondaryMutex.ReleaseMutex();
                    productSecondaryMutex.Close();
                }
            }
        }

        #endregion

        #region 製品本体が入っていないマシンで起動されたときの処理

        /// <summary>
        /// 製品本体なしの状態で起動された時に利用します。
        /// </summary>
        public void Run()
        {
            Mutex mutex = null;
            Mutex localMutex = null;
            try
            {
                // Client info must load before any mutex is taken; on failure Run exits with
                // nothing to release.
                if (!InitializeClientInfo())
                {
                    return;
                }

                mutex = CreateGlobalStandaloneMutex();
                // The global standalone name is taken, either by another standalone wizard or
                // because creation was denied.
                if (mutex == null)
                {
                    System.Threading.Thread.Sleep(100);
                    // Probing the local name separates the cases: if it also fails, the other
                    // wizard is in this session; otherwise it is in another session or user.
                    localMutex = CreateLocalStandaloneMutex();
                    if (localMutex == null)
                    {
                        logger.Error(new MaintenanceCode(10030, 1), "青葉 ライセンス認証管理の多重起動はできません。");
                        // Same session: brings the existing windows forward instead of showing an
                        // error.
                        WindowAPIWrapper.WakeUpExistingIdenticalAppWindows();
                    }
                    else
                    {
                        logger.Error(new MaintenanceCode(10030, 2), "青葉 ライセンス認証管理の多重起動はできません。");
                        // Other session: the local mutex obtained above stays held until finally
                        // releases it, and the message has no owner window.
                        this.ShowMultiInstanceErrorMessage(Resources.M019_2, MutexNameMultiSessionErrorMsg);
                    }
                    return;
                }
                // Held for the lifetime of the window, so a later launch in this session finds the
                // local name taken and follows the same-session branch.
                localMutex = this.CreateLocalStandaloneMutex();

                // Checked after claiming the mutexes, so a product launch starting meanwhile
                // already finds the global standalone name held.
                if (this.IsExistInstalledProductsMutex())
                {
                    return;
                }

                // Standalone mode passes a null current product to the window context.
                var mainWindow = CreateMainWindow(LaunchMode.Standalone, new SelectProductViewModel(), null);
                mainWindow.ShowDialog();
            }
            finally
            {
                // Both mutexes, if obtained, are owned by this thread and are released here after
                // the window closes or an exception escapes.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
                if (localMutex != null)
                {
                    localMutex.ReleaseMutex();
                    localMutex.Close();
                }
            }
        }

        #endregion

        #region 製品用メソッド

        #region スタンドアロン起動Mutex確認メソッド

        /// <summary>
        /// スタンドアロン起動用のmutexが存在しているかを調べます。
        /// </summary>
        /// <returns>起動用mutexが存在する場合はtrue、しない場合はfalseを返します。</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        public bool IsExistStandaloneMutex()
        {
            // Returns true only after showing the same-session or other-session message, so
            // callers only need the boolean.
            if (IsExistGlobalStandaloneMutex())
            {
                this.OperateExistStandaloneMutexByProduct();
                return true;
            }

            return false;
        }

        /// <summary>
        /// スタンドアロン起動用のmutexが存在しているかを調べます。
        /// 外部から制御できないメソッドなのでprivateとしています。
        /// </summary>
        /// <param name="isGlobal">指定mutexをグローバルにするかどうか</param>
        /// <returns>起動用mutexが存在する場合はtrue、しない場合はfalseを返します。</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        private static bool IsExistStandaloneMutex(bool isGlobal)
        {
            string mutexName = GetStandaloneMutexName(isGlobal);

            bool existMutex = false;
            try
            {
                logger.Debug("青葉 ライセンス認証管理同時実行確認");

                // OpenExisting only tests presence; the handle is disposed at once and ownership
                // is never requested.
                using (Mutex.OpenExisting(mutexName))
                {
                    existMutex = true;
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // A missing name means no wizard holds it.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied means the mutex exists but belongs to another security context, so
                // it counts as present.
                return true;
            }
            catch
            {
                // Any other failure is also treated as present, so the check errs toward refusing
                // to run.
                return true;
            }

            return existMutex;
        }
        #endregion

        #region 製品起動時のMutex異常動作確認メソッド

        /// <summary>
        /// グローバル「スタンドアロン起動」Mutexが存在しているかを調べます。
        /// </summary>
        /// <returns>起動用mutexが存在する場合はtrue、しない場合はfalseを返します。</returns>
        private static bool IsExistGlobalStandaloneMutex()
        {
            return IsExistStandaloneMutex(true);
        }

        /// <summary>
        /// ローカル「スタンドアロン起動」Mutexが存在しているかを調べます。
        /// </summary>
        /// <returns>起動用mutexが存在する場合はtrue、しない場合はfalseを返します。</returns>
        private bool IsExistLocalStandaloneMutex()
        {
            return IsExistStandaloneMutex(false);
        }

        /// <summary>
        /// 製品本体起動時に既にライセンス認証管理のMutexが取得されていた場合の処理を行います。
        /// </summary>
        private void OperateExistStandaloneMutexByProduct()
        {
            // Called after the global check has already found the mutex, so the local result only
            // chooses which message to show.
            if (IsExistLocalStandaloneMutex())
            {
                logger.Error(new MaintenanceCode(10030, 3), "青葉 ライセンス認証管理の多重起動はできません。");
                // Both branches log the local name, whichever branch runs.
                logger.Debug(string.Format("起動済みMutex:{0}", GetStandaloneMutexName(false)));
                // ローカルでもMutexが存在している場合
                // 同一セッションからライセンス認証管理が起動している
                this.ShowMultiInstanceModalErrorMessage(Resources.M019_1, MutexNameSingleSessionErrorMsg);
            }
            else
            {
                logger.Error(new MaintenanceCode(10030, 4), "青葉 ライセンス認証管理の多重起動はできません。");
                logger.Debug(string.Format("起動済みMutex:{0}", GetStandaloneMutexName(false)));
                // グローバルにのみ存在していた場合
                // 別ユーザまたは別セッションから起動されている可能性が高い
                this.ShowMultiInstanceModalErrorMessage(Resources.M019_2, MutexNameMultiSessionErrorMsg);
            }
        }

        /// <summary>
        /// 製品本体起動時に既に製品起動時のMutexが取得されていた場合の処理を行います。
        /// </summary>
        private void OperateExistProdcutMutexByProduct()
        {
            // Creates the local product mutex only as a probe; it is never kept past this method.
            using (Mutex mutex = this.CreateLocalProductMutex())
            {
                // Null means this session already holds the local name, so the running wizard is
                // in the same session.
                if (mutex == null)
                {
                    logger.Error(new MaintenanceCode(10030, 5), "青葉 ライセンス認証管理の多重起動はできません。");
                    logger.Debug(string.Format("起動済みMutex:{0}", GetProductMutexName(false)));
                    // ローカルのMutexが取得できなかった場合
                    // 同一セッションからライセンス認証管理が起動している
                    this.ShowMultiInstanceModalErrorMessage(Resources.M019_1, MutexNameSingleSessionErrorMsg);
                }
                else
                {
                    logger.Error(new MaintenanceCode(10030, 6), "青葉 ライセンス認証管理の多重起動はできません。");
                    logger.Debug(string.Format("起動済みMutex:{0}", GetProductMutexName(false)));
                    // グローバルにのみ存在していた場合
                    // 別ユーザまたは別セッションから起動されている可能性が高い
                    this.ShowMultiInstanceModalErrorMessage(Resources.M019_2, MutexNameMultiSessionErrorMsg);
                    // The probe succeeded, so this thread owns the mutex and must release it
                    // before closing.
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
        }

        /// <summary>
        /// 多重起動エラーメッセージを表示します。
        /// </summary>
        /// <param name="msg">エラーメッセージ</param>
        /// <param name="mutexName">エラーメッセージ表示判定用のMutex名</param>
        private void ShowMultiInstanceModalErrorMessage(string msg, string mutexName)
        {
            Mutex errMutex = null;

            bool isShow = false;
            try
            {
                // Requests initial ownership; isShow becomes true only when this call created the
                // name, so only the first failing launch in the session shows the dialog, holding
                // the mutex while it does.
                errMutex = new Mutex(true, mutexName, out isShow);

                // エラーメッセージが表示されていなければ、モーダルエラーメッセージを表示する
                if (isShow)
                {
                    // Passes the main window handle as owner of the message box.
                    DialogService.ShowErrorMessageBox(this._mainWindowHandle, msg);
                }
            }
            finally
            {
                // 当プロセスがエラーメッセージ判定用のMutexを作成した場合のみ開放する
                if (isShow)
                {
                    // Released only when created, because a thread that merely opened the existing
                    // mutex does not own it and ReleaseMutex would throw.
                    errMutex.ReleaseMutex();
                }

                if (errMutex != null)
                {
                    // Close runs in both cases to free the handle.
                    errMutex.Close();
                }
            }
        }

        /// <summary>
        /// 多重起動エラーメッセージを表示します。
        /// </summary>
        /// <param name="msg">エラーメッセージ</param>
        /// <param name="mutexName">エラーメッセージ表示判定用のMutex名</param>
        private void ShowMultiInstanceErrorMessage(string msg, string mutexName)
        {
            Mutex errMutex = null;

            bool isShow = false;
            try
            {
                // Same guard as the modal variant, but the message box gets no owner window.
                errMutex = new Mutex(true, mutexName, out isShow);

                // エラーメッセージが表示されていなければ、エラーメッセージを表示する
                if (isShow)
                {
                    DialogService.ShowErrorMessageBox(msg);
                }
            }
            finally
            {
                // 当プロセスがエラーメッセージ判定用のMutexを作成した場合のみ開放する
                if (isShow)
                {
                    errMutex.ReleaseMutex();
                }

                if (errMutex != null)
                {
                    errMutex.Close();
                }
            }
        }
        #endregion

        #region メインウィンドウ作成メソッド

        private MainWindowView CreateMainWindow(LaunchMode mode, ContentPageViewModelBase content, Obtato.IxroTo.BizLogic.ProductApp.ProductInfo currentProduct)
        {
            // Mode and product go into the view model's Context; the content view model supplies
            // the first page.
            var mainWindow = MainWindowView.CreateMainWindowView<MainWindowViewModel>(new MainWindowViewModel() { Context = { Mode = mode, CurrentProduct = currentProduct } }, content);
            // Passes the stored handle, which is IntPtr.Zero when the parameterless constructor
            // was used.
            ProxyEntryPoint.SetParentWindow(mainWindow, this._mainWindowHandle);
            return mainWindow;
        }
        #endregion

        #region 製品情報読み込みメソッド

        private bool InitializeClientInfo()
        {
            try
            {
                ClientInfo.Instance.Initialize();

                // A system date error is not fatal: if restoring fails, a warning is shown and the
                // method still returns true.
                if (ClientInfo.Instance.HasSystemDateError)
                {
                    if (!SystemDateErrorRestore.TryRestore(ClientInfo.Instance))
                    {
                        // セキュリティー上問題があることを警告
                        SuspendableMessageBox.Show(Resources.M001, Resources.ActivateCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every exception is turned into a debug log and false, which makes Run return
                // before any mutex is taken.
                logger.Debug(string.Format("クライアント情報の初期化に失敗しました。{0}", ex));
                return false;
            }
        }

        #endregion
        #endregion

        #region スタンドアロン版用メソッド
        #region スタンドアロン起動時の製品起動 Mutex 確認メソッド
        /// <summary>
        /// スタンドアロン起動時に起動したインスタンスに対して、製品が起動しているかの判定が必要です。
        /// ここでは、各製品ごとに製品本体に設定されたMutexを検査し、存在する場合にはスタンドアロン版を起動できません。
        /// また、レジストリーから製品情報を取得できない場合は、起動をあきらめます。
        /// </summary>
        /// <returns>製品が起動中、または確認に失敗した場合はtrue、それ以外はfalseを返します。</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        private bool IsExistInstalledProductsMutex()
        {
            try
            {
                logger.Debug("製品同時実行確認");

                // Only registry entries with a non-empty ExePath are kept, since ProductInfo is
                // built from that path.
                InstalledModule[] modules = InstalledModule.LoadFromRegistry(
                    m => !string.IsNullOrEmpty(m.ExePath));

                // No entries means no product is installed, so the standalone wizard may run.
                if (modules == null || modules.Length == 0)
                {
                    // レジストリに登録情報がなかった => 製品が入っていない => 起動してかまわない
                    return false;
                }

                // 製品に固有のMutexを順次取得を試み、それで起動有無を判定する
                foreach (InstalledModule module in modules)
                {
                    // Any exception for one module, including OpenExisting failures other than the
                    // two handled types, is logged and the loop moves on to the next module.
                    try
                    {
                        ProductInfo productInfo = null;

                        productInfo = new ProductInfo(module.ExePath);
                        // Uses the module definition's ApplicationMutex name with a Global\
                        // prefix, so a holder in any session counts.
                        string pMutexName = @"Global" + @"\" + productInfo.ModuleDefInfo.ApplicationMutex;

                        bool mutexExist = false;
                        try
                        {
                            // Mutexの存在を判定するため、リソースを開放するための変数は用いられない
                            using (Mutex.OpenExisting(pMutexName))
                            {
                                mutexExist = true;
                            }
                        }
                        catch (WaitHandleCannotBeOpenedException)
                        {
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // Access denied means the mutex exists under another account, so the
                            // product counts as running.
                            mutexExist = true;
                        }

                        // The first running product ends the scan; later modules are not checked.
                        if (mutexExist)
                        {
                            // 製品本体が起動中なら起動不可。すぐに一連の手続きを打ち切って本体起動中メッセージを表示させる。
                            DialogService.ShowErrorMessageBox(Resources.M020);
                            logger.Error(new MaintenanceCode(10031), "青葉製品が起動されているため青葉 ライセンス認証管理を単独起動できません。");
                            logger.Debug(string.Format("起動済みMutex:{0}", pMutexName));
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // レジストリでEXEパスは見つかったが、製品情報取得に失敗した場合はログを出力して次の製品を確認する
                        logger.Error(new MaintenanceCode(10032), "製品情報を正しく読み込めないため、Mutexの確認ができませんでした。", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // レジストリで製品情報を取得できない場合、問題があると思われるので起動をあきらめる
                logger.Fatal(new MaintenanceCode(10033), "レジストリー登録済み製品のMutexが確認できなかったため、処理を続行できません", ex);
                // Any failure outside the per-module handler, such as loading the registry list,
                // blocks startup by returning true.
                return true;
            }

            // Reached only when no module's mutex was found.
            return false;
        }
        #endregion

        #region スタンドアロン起動時の Mutex 取得メソッド

        /// <summary>
        /// 「スタンドアロン起動」Mutexを取得します。
        /// </summary>
        /// <returns>Mutexの取得に成功したらMutex、失敗したらnullを返します。</returns>
        private Mutex CreateStandaloneMutex(bool isGlobal)
        {
            Mutex mutex = null;
            bool existMutex = false;

            try
            {
                // The out value is true only when this call created the mutex, and then the thread
                // owns it; if the name already existed the handle is closed and null returned, so
                // a non-null result means this thread owns the mutex.
                mutex = new Mutex(true, GetStandaloneMutexName(isGlobal), out existMutex);
            }
            catch (UnauthorizedAccessException)
            {
                    // GlobalのMutex取得の際にセキュリティー例外で失敗すると出る
            }

            // Also covers UnauthorizedAccessException, where mutex stays null and the flag stays
            // false.
            if (!existMutex)
            {
                // Mutexを取得できなかった場合
                if (mutex != null)
                {
                    mutex.Close();
                }

                return null;
            }

            return mutex;
        }

        /// <summary>
        /// グローバル「スタンドアロン起動」Mutexを取得します。
        /// </summary>
        /// <returns>Mutexの取得に成功したらMutex、失敗したらnullを返します。</returns>
        private Mutex CreateGlobalStandaloneMutex()
        {
            return CreateStandaloneMutex(true);
        }

        /// <summary>
        /// ローカル「スタンドアロン起動」Mutexを取得します。
        /// </summary>
        /// <returns>Mutexの取得に成功したらMutex、失敗したらnullを返します。</returns>
        private Mutex CreateLocalStandaloneMutex()
        {
            return CreateStandaloneMutex(false);
        }
        #endregion
        #endregion

        #region 製品本体から起動時の Mutex 取得メソッド
        
        /// <summary>
        /// 製品本体Mutexを取得します。
        /// </summary>
        /// <returns>Mutexの取得に成功したらMutex、失敗したらnullを返します。</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        private Mutex CreateProductMutex(bool isGlobal)
        {
            Mutex mutex = null;
            bool existMutex = false;
            try
            {
                // Same create-and-own pattern as CreateStandaloneMutex, keyed by product ID; an
                // exception from GetProductMutexName when _product is null is not caught here.
                mutex = new Mutex(true, this.GetProductMutexName(isGlobal), out existMutex);
            }
            catch (UnauthorizedAccessException)
            {
                // GlobalのMutex取得の際にセキュリティー例外で失敗すると出る
            }

            if (!existMutex)
            {
                // Mutexを取得できなかった場合
                if (mutex != null)
                {
                    mutex.Close();
                }

                return null;
            }

            return mutex;
        }

        /// <summary>
        /// グローバル「製品起動」Mutexを取得します。
        /// </summary>
        /// <returns></returns>
        private Mutex CreateGlobalProductMutex()
        {
            return CreateProductMutex(true);
        }

        /// <summary>
        /// ローカル「製品起動」Mutexを取得します。
        /// </summary>
        /// <returns></returns>
        private Mutex CreateLocalProductMutex()
        {
            return CreateProductMutex(false);
        }
        #endregion

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 認証／解除の文言を取得します。
        /// </summary>
        /// <returns></returns>
        private string GetActivatingString()
        {
            // Chooses 認証解除 when _isDeactivating is true, otherwise 認証.
            return this._isDeactivating ? "認証解除" : "認証";
        }
        #endregion
    }
}
