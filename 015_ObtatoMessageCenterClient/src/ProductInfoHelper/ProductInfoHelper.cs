/*
 * Reads the activation state, grade, product ID and customer number of an installed product by
 * calling a startup proxy library through reflection, inside a separate application domain.
 * ProductInfoHelper creates that domain, builds a PloductInfoHelperImpl in it and forwards every
 * member to the resulting remoting proxy. The implementation loads YmStartupProxy.dll, caches the
 * static methods it needs and keeps the last values read in a private ActivateInfo. Callers call
 * Inizialize with a launcher path first, which runs the library's initializer and then
 * ResetActivateState; the properties only return what the most recent refresh cached. Disposal
 * releases the proxy and unloads the domain, deferring the unload while the version window call is
 * still running.
 */
using System;
using System.Reflection;
using System.Security.Policy;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.IO;
using Ionic.Zip;
using System.Text;
using Obtato.MessageCenter.Client.Model;
using System.Collections.Generic;
using Obtato.CommonApp.CCProxy.ModuleLoader.Util;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using Obtato.IxroTo.Win32;
using System.Drawing.Imaging;

namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    /// <summary>
    /// プロダクト情報のヘルパークラス
    /// </summary>
    public class ProductInfoHelper : IProductInfoHepler
    {
        #region Fild

        /// <summary>
        /// プロキシインスタンス
        /// </summary>
        private IProductInfoHepler crossDomainInstance;

        /// <summary>
        /// ドメインインスタンス
        /// </summary>
        private AppDomain workerDomain;

        /// <summary>
        /// Disposeフラグ
        /// </summary>
        private bool disposed = false;
        #endregion

        #region Constructor
        /// <summary>
        /// インスタンス生成
        /// </summary>
        public ProductInfoHelper()
        {
            // アプリケーションドメイン作成
            AppDomainSetup setup = new AppDomainSetup();
            Evidence ev = AppDomain.CurrentDomain.Evidence;
            // Each helper gets its own GUID-named domain with the current domain's evidence. The
            // implementation is created and unwrapped inside it, so the reflection-loaded library
            // stays in that domain and is discarded by unloading it.
            workerDomain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), ev, setup);

            // 内部でアクティベーションする処理を使わないとプロキシオブジェクトを操作することができない。
            try
            {
                crossDomainInstance = workerDomain.CreateInstanceAndUnwrap(
                    Assembly.GetExecutingAssembly().FullName,
                    typeof(PloductInfoHelperImpl).FullName) as IProductInfoHepler;
            }
            catch
            {
                UnloadWorkerDomain();
                throw;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// プロダクト情報ヘルパーを初期化します
        /// </summary>
        /// <param name="path">デスクトップランチャーのパス</param>
        /// <returns></returns>
        public bool Inizialize(string path)
        {
            // Returns false rather than throwing when the initializer or the refresh fails,
            // because the implementation catches every exception.
            return crossDomainInstance.Inizialize(path);
        }

        /// <summary>
        /// プロダクト情報をリセットし、最新化します
        /// </summary>
        /// <returns></returns>
        public bool ResetActivateState()
        {
            // Rereads activation data and customer number; on failure it returns false and keeps
            // the cached values not yet overwritten.
            return crossDomainInstance.ResetActivateState();
        }
        #endregion

        #region Property
        /// <summary>
        /// 会計Aeであるかどうか
        /// </summary>
        public bool IsKaikeiAE
        {
            get
            {
                // Each read is a cross-domain call that returns the value cached by the last
                // refresh, not a fresh query.
                return crossDomainInstance.IsKaikeiAE;
            }
        }

        /// <summary>
        /// アクティベートしているかどうか
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return crossDomainInstance.IsActivated;
            }
        }

        /// <summary>
        /// ユーザーが登録済みであるかどうか
        /// </summary>
        public bool IsUserRegistered
        {
            get
            {
                return crossDomainInstance.IsUserRegistered;
            }
        }

        /// <summary>
        /// バージョン情報表示中かどうか
        /// </summary>
        private bool IsShowVersionInfo { get; set; }

        /// <summary>
        /// バージョン情報を表示します
        /// </summary>
        /// <param name="additionalModulePath">追加アプリケーションパス</param>
        public void ShowVersionInfo(string[] additionalModulePath)
        {
            // Set before the call so that a Dispose running meanwhile closes the window instead of
            // unloading the domain the call is executing in.
            IsShowVersionInfo = true;
            try
            {
                crossDomainInstance.ShowVersionInfo(additionalModulePath);
            }
            finally
            {
                // When Dispose happened during the call, it skipped the unload, so the domain is
                // unloaded here once the call has returned.
                if (this.disposed)
                {
                    UnloadWorkerDomain();
                }
                IsShowVersionInfo = false;
            }
        }

        /// <summary>
        /// Closes every window of this process whose title is exactly バージョン情報, but only while
        /// ShowVersionInfo is in progress; Dispose uses it in place of unloading while that call is
        /// running.
        /// </summary>
        public void CloseVersionInfo()
        {
            // バージョン情報が開いているときのみ
            if (IsShowVersionInfo)
            {
                // One 256-character buffer is reused for every window; a longer title is cut off
                // and so never matches.
                StringBuilder strb = new StringBuilder(256);
                // The filter is lazy, so titles are read while the foreach below enumerates the
                // windows.
                var wndHnds = WindowControl.GetProcessWindows(false)
                    .Where((hwnd) =>
                    {
                        WindowManagementNativeMathods.GetWindowText(hwnd, strb, strb.Capacity);
                        return "バージョン情報".Equals(strb.ToString());
                    });
                foreach (var hwnd in wndHnds)
                {
                    // Sends the system close command, the same request the window's close button
                    // makes.
                    WindowManagementNativeMathods.SendMessage(hwnd,
                        WindowManagementNativeMathods.WM_SYSTEMCOMMAND,
                        WindowManagementNativeMathods.SC_CLOSE, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// 店ごとの固有なＩＤを返します
        /// </summary>
        public int ProductId
        {
            get
            {
                return crossDomainInstance.ProductId;
            }
        }

        /// <summary>
        /// カスタマー番号を返します
        /// </summary>
        public string CustomerNumber
        {
            get
            {
                // Null when the library returned null; see IsUserRegistered for the unregistered
                // value.
                return crossDomainInstance.CustomerNumber;
            }
        }

        /// <summary>
        /// プロダクトグレードを返します
        /// </summary>
        public CustomProductGrade ProductGrade
        {
            get
            {
                return crossDomainInstance.ProductGrade;
            }
        }

        #endregion

        #region Dispose処理
        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 実際にリソースの解放を行う
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (this.disposed)
            {
                return;
            }

            // The finalizer passes false, so it touches neither the proxy nor the domain and only
            // sets the flag.
            if (disposing)
            {
                // プロキシオブジェクト廃棄
                crossDomainInstance.Dispose();
                // Cleared, so any member forwarded after disposal fails with a null reference
                // instead of calling a released proxy.
                crossDomainInstance = null;

                // While the version window call runs, its code lives in the worker domain. So the
                // window is closed here and the unload is left to ShowVersionInfo's finally, which
                // sees the disposed flag set below.
                if (IsShowVersionInfo)
                {
                    CloseVersionInfo();
                }
                else
                {
                    UnloadWorkerDomain();
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// 作業用のドメインをアンロードする
        /// </summary>
        private void UnloadWorkerDomain()
        {
            //Shutdownで警告を上げるとアプリ終了ができなくなるため
            //アンロードは5回リトライし、リトライ後Exceptionの型によってはアプリを続行させる
            for (int UnloadRetry = 0; UnloadRetry < 5; UnloadRetry++)
            {
                // Waits 100 ms before each of up to five attempts, so a run that fails every time
                // waits about 500 ms in total.
                Thread.Sleep(100);
                try
                {
                    AppDomain.Unload(workerDomain);
                }
                catch (Exception ex)
                {
                    // Attempts 0 to 3 retry on any exception. On attempt 4 a
                    // CannotUnloadAppDomainException is swallowed and the app continues, while any
                    // other exception is rethrown.
                    if (UnloadRetry < 4)
                    {
                        continue;
                    }
                    else
                    {
                        //何回リトライしてもアンロードに失敗し、制限を受けていた場合
                        if (ex is CannotUnloadAppDomainException)
                        {
                            break;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                // Reached only after a successful unload.
                break;
            }
            // Cleared even when the last failure was swallowed, so the domain can no longer be
            // reached from here.
            workerDomain = null;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        ~ProductInfoHelper()
        {
            // Runs only the flag-setting path; the domain is not unloaded from the finalizer.
            Dispose(false);
        }
        #endregion
    }

    /// <summary>
    /// プロダクト情報取得サービスのクラス
    /// </summary>
    public class PloductInfoHelperImpl : MarshalByRefObject, IProductInfoHepler
    {
        #region Fild

        /// <summary>
        /// 未登録のカスタマー番号
        /// </summary>
        private const string NotRegisteredCustomerNumber = "-1";

        /// <summary>
        /// スタートアッププロキシのファイル名
        /// </summary>
        private const string STARTUP_PROXY_DLL = "YmStartupProxy.dll";

        /// <summary>
        /// パスマネージャ
        /// </summary>
        private IModulePathManager pathManager;

        /// <summary>
        /// デスクトップランチャーのパス
        /// </summary>
        private string modulePath;

        /// <summary>
        /// アクティベートステータス情報
        /// </summary>
        private ActivateInfo activateInfo;

        /// <summary>
        /// バージョン情報表示メソッドの参照
        /// </summary>
        private MethodInfo showVersionInfoMethod;

        /// <summary>
        /// デスクトップランチャ―拡張処理の初期設定メソッドの参照
        /// </summary>
        private MethodInfo initilalizeMethod = null;

        /// <summary>
        /// 動的にアクティベートステータスを取得するメソッドの参照
        /// </summary>
        private MethodInfo activateInfoMethod = null;

        /// <summary>
        /// 動的にカスタマー番号を取得するメソッドの参照
        /// </summary>
        private MethodInfo customerNoMethod = null;

        /// <summary>
        /// Disposeフラグ
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Constructor

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        public PloductInfoHelperImpl()
        {
            // 初期化
            this.pathManager = new ModulePathManager();
            // Starts with the error grade and status until a refresh replaces them.
            this.activateInfo = new ActivateInfo()
            {
                Grade = CustomProductGrade.ErrorGrade,
                Status = CustomActivateStatus.ErrorStatus
            };
            // Loading happens in the constructor, so a missing library or type makes construction
            // throw, and that exception reaches the outer constructor.
            InitMathodInfo();
        }

        /// <summary>
        /// メソッドの参照情報の初期化
        /// </summary>
        private void InitMathodInfo()
        {
            // Loaded by exact path from the path manager's YD folder into the current domain,
            // which is the worker domain when ProductInfoHelper creates this object.
            Type type = Assembly.LoadFile(Path.Combine(pathManager.YDFolder, STARTUP_PROXY_DLL)).GetType("Obtato.YmActivateProxy.Managed.StartupProxy");
            // Public static methods are looked up by name; a name that is not found leaves its
            // field null, and the later Invoke throws.
            showVersionInfoMethod = type.GetMethod("ShowVersionInfoWindow", BindingFlags.Static | BindingFlags.Public);
            initilalizeMethod = type.GetMethod("InitializeStartupProxy", BindingFlags.Static | BindingFlags.Public);
            activateInfoMethod = type.GetMethod("GetActivateInfo", BindingFlags.Static | BindingFlags.Public);
            customerNoMethod = type.GetMethod("GetCustomerNumber", BindingFlags.Static | BindingFlags.Public);

        }

        #endregion

        #region Method

        /// <summary>
        /// 無期限になるように設定します
        /// </summary>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // A null lease keeps the remote object alive for the domain's lifetime, so the proxy
            // does not expire between calls from the other domain.
            return null;
        }

        /// <summary>
        /// プロダクト情報ヘルパーを初期化します
        /// </summary>
        /// <param name="path">デスクトップランチャーのパス</param>
        /// <returns></returns>
        public bool Inizialize(string path)
        {
            try
            {
                // Stored first, so it is kept even when the initializer fails.
                this.modulePath = path;
                // The method is static, so the target is null; the launcher path is its only
                // argument.
                initilalizeMethod.Invoke(null, new object[] { path });
                return ResetActivateState();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// アクティベートしていない場合は更新します
        /// </summary>
        /// <returns></returns>
        public bool ResetActivateState()
        {
            try
            {
                object tmpObj = null;

                // C#用にリフレクションで取得
                tmpObj = activateInfoMethod.Invoke(null, null);
                // A null result leaves grade, license count, product ID and status as they were.
                if (tmpObj != null)
                {
                    // Properties are read by name because the returned type belongs to the
                    // reflection-loaded library. Each value is cast to this code's types, and a
                    // mismatch throws into the catch below after earlier fields have already been
                    // updated.
                    Type typ = tmpObj.GetType();
                    PropertyInfo gradeinfo = typ.GetProperty("Grade");
                    PropertyInfo licenseinfo = typ.GetProperty("LicenseCount");
                    PropertyInfo producintinfi = typ.GetProperty("ProductID");
                    PropertyInfo statusinfo = typ.GetProperty("Status");

                    this.activateInfo.Grade = (CustomProductGrade)gradeinfo.GetValue(tmpObj, null);
                    this.activateInfo.LicenseCount = (int)licenseinfo.GetValue(tmpObj, null);
                    this.activateInfo.ProductId = (int)producintinfi.GetValue(tmpObj, null);
                    this.activateInfo.Status = (CustomActivateStatus)statusinfo.GetValue(tmpObj, null);
                }

                // The customer number is fetched even when no activation info came back; a null
                // result is stored as null, and any other value as its string form.
                tmpObj = customerNoMethod.Invoke(null, null);
                this.activateInfo.CustomerNumber = tmpObj == null ? null : tmpObj.ToString();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Property

        /// <summary>
        /// 会計Aeであるかどうか
        /// </summary>
        public bool IsKaikeiAE
        {
            get { return this.activateInfo.Grade == CustomProductGrade.AE; }
        }

        /// <summary>
        /// アクティベートしているかどうか
        /// </summary>
        public bool IsActivated
        {
            get { return this.activateInfo.Status == CustomActivateStatus.Activated; }
        }

        /// <summary>
        /// ユーザーが登録済みであるかどうか
        /// </summary>
        public bool IsUserRegistered
        {
            // Registered means non-null and not "-1", so null and "-1" both give false and any
            // other value gives true.
            get { return this.activateInfo.CustomerNumber != null && !NotRegisteredCustomerNumber.Equals(this.activateInfo.CustomerNumber); }
        }

        /// <summary>
        /// 店ごとの固有なＩＤを返します
        /// </summary>
        public int ProductId
        {
            get
            {
                // Zero until a refresh returns activation info.
                return this.activateInfo.ProductId;
            }
        }

        /// <summary>
        /// カスタマー番号を返します
        /// </summary>
        public string CustomerNumber
        {
            get
            {
                return this.activateInfo.CustomerNumber;

            }
        }

        /// <summary>
        /// プロダクトグレードを返します
        /// </summary>
        public CustomProductGrade ProductGrade
        {
            get
            {
                return this.activateInfo.Grade;
            }
        }

        /// <summary>
        /// バージョン情報を表示します
        /// </summary>
        /// <param name="additionalModulePath">追加アプリケーションパス</param>
        public void ShowVersionInfo(string[] additionalModulePath)
        {
            var paths = new List<string>();
            paths.Add(this.modulePath);
            if (additionalModulePath != null && 0 < additionalModulePath.Length)
            {
                paths.AddRange(additionalModulePath);
            }
            // Runs the library's version window method with a null target; exceptions are not
            // caught here and return to the caller through the proxy.
            showVersionInfoMethod.Invoke(null, new object[] { additionalModulePath });
        }
        #endregion

        #region Dispose処理
        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 実際にリソースの解放を行います
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Holds nothing to release; only the flag is set, on either path.
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        ~PloductInfoHelperImpl()
        {
            Dispose(false);
        }
        #endregion

        #region プロダクト情報クラス
        /// <summary>
        /// プロダクト情報のクラス
        /// </summary>
        private class ActivateInfo
        {
            /// <summary>
            /// プロダクトID
            /// </summary>
            public int ProductId { get; set; }

            /// <summary>
            /// プロダクトグレード
            /// </summary>
            public CustomProductGrade Grade { get; set; }

            /// <summary>
            /// プロダクトライセンス
            /// </summary>
            public int LicenseCount { get; set; }

            /// <summary>
            /// プロダクトアクティベーション状態
            /// </summary>
            public CustomActivateStatus Status { get; set; }

            /// <summary>
            /// カスタマー番号
            /// </summary>
            public string CustomerNumber { get; set; }

            /// <summary>
            /// プロダクトグレード
            /// </summary>
            public CustomProductGrade ProductGrade { get; set; }
        }
        #endregion
    }

}
