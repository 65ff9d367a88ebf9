/*
 * Gives the licence-activation features their entry points as public delegate fields on a single
 * shared instance, created on first access. Initialize loads IxroTo.dll from the installed
 * module's startup folder and binds only GetWebProxy, to the static GetProxy method of
 * ProxyConfig. CreateProxyEntryPoint instead constructs ProxyEntryPoint with a configuration file
 * argument and binds all the instance delegates to that object. Each delegate stays null until its
 * binding step has run, so calling it earlier throws NullReferenceException. ExecuteOnlineUpdate
 * launches the updater executable from the same startup folder.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace Obtato.YmActivateProxy
{
    /// <summary>
    /// ライセンス認証 プロキシマネージャークラスです。
    /// </summary>
    partial class ProxyManager
    {
        /// <summary>
        /// LoadMethodInfo(object, Type) binds these to the ProxyEntryPoint instance. Each target
        /// method's signature must match its delegate type exactly, or binding fails.
        /// </summary>
        public Func2 DoLicenseAuth;
        public Func1 GetActivateStatus;
        public Func1 GetProductGrade;
        public Func1 GetLicenseCount;
        public Func1 GetProductID;
        public Func3 GetObtatoRegNo;
        public Func1 GetCustomerNumber;
        public Func5 GetProductCaption;
        public Func2 ShowVersionInfoWindow;
        public Func1 ShowRegistUserDialog;
        public Func4 ViewNetworkSettingDialog;

        //オンライン情報設定値
        public Func6 GetCenterAutoReload;
        public Func6 GetOnlineUpdateExec;
        public Func6 GetOnlineModuleExec;
        public Func6 GetShiwakeAdvisorMode;
        public Func6 GetTimeOutSec;

        /// <summary>
        /// These return bool values, which StartupProxy copies straight into QuickNavigatorSetting
        /// or returns as they are.
        /// </summary>
        public Func7 GetShowObtatoInfo;
        public Func7 GetShowAllInfo;
        public Func7 GetShowFAQ;
        public Func7 GetQuickNavigatorClassicalModeSetting;

        /// <summary>
        /// StartupProxy starts downloads only through StartCenterDownloadWithCallback and turns a
        /// false result into an exception. It casts the value from GetLastStatusOnCenterDownload to
        /// CenterDownloadStatus.
        /// </summary>
        public Func9 StartCenterDownload;
        public Func11 StartCenterDownloadWithCallback;
        public Func8 CancelCenterDownload;
        public Func7 IsCenterDownloadExecuting;
        public Func6 GetLastStatusOnCenterDownload;
        public Func5 GetLastErrorUrl;

        public Func10 SetMainWindowHandle;

        /// <summary>
        /// The only delegate that Initialize binds. It targets a static method, so it works without
        /// any ProxyEntryPoint instance.
        /// </summary>
        public GetWebProxyDelegate GetWebProxy;

        /// <summary>インスタント化したスタートアップオブジェクト</summary>
        InstalledModule startupModule;

        /// <summary>
        /// ExecuteOnlineUpdate quotes this path and puts it first on the updater's command line.
        /// </summary>
        string productExePath;

        static ProxyManager instance = null;

        /// <summary>
        /// Created on first access and reused for every later call, so every caller shares the same
        /// bound delegates.
        /// </summary>
        public static ProxyManager Instance 
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProxyManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// プロキシマネージャーの初期化
        /// </summary>
        public void Initialize()
        {
            try
            {
                //ライセンス認証クライアントのスタートアップのパスを取得
                var path = GetYmStartupPath("IxroTo.dll");

                AssemblyName name = new AssemblyName();

                name.CodeBase = path;

                var assm = Assembly.Load(name);
                // GetType returns null when the class is absent. LoadMethodInfo then throws
                // NullReferenceException on type.GetMethod, and the general catch wraps it.
                var type = assm.GetType("Obtato.IxroTo.BizLogic.Proxy.ProxyConfig");

                LoadMethodInfo(type);

            }
            catch (NotInstalledStartupException)
            {
                // Rethrown unchanged so that the startup-path messages are not buried under the
                // generic wrapper.
                throw;
            }
            catch (Exception ex)
            {
                throw new NotInstalledStartupException("ProxyEntryPointが作成できません", ex);
            }
        }

        /// <summary>
        /// Builds three lines plus a blank line. They tell the user that the product cannot start
        /// because the component that checks its authentication status is absent, and ask the user
        /// to reinstall the licence manager. The box is modal, with an OK button and an error icon.
        /// </summary>
        void ShowCannotStartupMessage()
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendLine("弥生製品を起動することができません。");
            builder.AppendLine("（製品の認証状態を確認するためのコンポーネントが存在しません）");
            builder.AppendLine("solraria ライセンス認証管理の再インストールを行って下さい。");
            builder.AppendLine();
            System.Windows.Forms.MessageBox.Show(builder.ToString(), "ライセンス認証", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public void ExecuteOnlineUpdate(string commandOption)
        {
            try
            {           
                // Quoting keeps a path that contains spaces as one argument. With productExePath
                // D:\Tools\app.exe and option /USEREXEC, arg becomes "D:\Tools\app.exe" /USEREXEC.
                // A null productExePath gives just two quote marks.
                string arg = string.Format("\"{0}\"", productExePath);
                arg = String.Join(" ", new string[] { arg, commandOption });

                // A null startupModule throws NullReferenceException here, and the catch below
                // turns it into the message box.
                string startupPath = startupModule.StartupPath;
                string cmd = Path.Combine(startupPath, "YmUpdate.exe");

                ProcessStartInfo info = new ProcessStartInfo(cmd, arg);
                info.WindowStyle = ProcessWindowStyle.Normal;

                // The updater is started and left running. This method does not wait for it or
                // check its exit code.
                Process.Start(info);
                
            }
            catch (Exception ex)
            {
              ShowCannotStartupMessage();            
            }

        }


        /// <summary>
        /// インストール済みモジュール情報にパスが登録されているか
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static bool HasModuleStartupPath(InstalledModule m)
        {
            // True only for a StartupPath that is neither null nor empty.
            return !String.IsNullOrEmpty(m.StartupPath);
        }



        /// <summary>
        /// ライセンス認証 クライアントのスタートアップのパスを取得
        /// </summary>
        string GetYmStartupPath(string fileName)
        {
            var module = this.startupModule;
            InstalledModule m = module;
            // A missing module and a module with no startup path raise different messages. An
            // empty path passes this check, and Path.Combine then returns just fileName. For
            // example, StartupPath D:\Elreria gives D:\Elreria\IxroTo.dll.
            if (null == m)
            {
                throw new NotInstalledStartupException("solraria ライセンス認証管理が取得できません。");
            }
            string p = m.StartupPath;
            if (p == null)
            {
                throw new NotInstalledStartupException("レジストリキーが見つかりません。");
            }
            return Path.Combine(p, fileName);
        }

        /// <summary>
        /// プロキシ エントリオブジェクトの作成
        /// </summary>
        void CreateProxyEntryPoint(string modulePath, string configFile)
        {
            try
            {
                AssemblyName name = new AssemblyName();

                name.CodeBase = modulePath;

                var assm = Assembly.Load(name);

                // If ProxyEntryPoint is absent, type is null and CreateInstance throws. The catch
                // below then reports this as a failed instance creation.
                var type = assm.GetType("Obtato.YmActivate.ProxyEntryPoint");

                object[] argument = new object[1];
                argument[0] = configFile;

                object instance=null;
                try
                {
                    // The one-element array selects a public constructor that accepts the
                    // configuration file path as its only argument.
                    instance = Activator.CreateInstance(type, argument);
                }
                catch (Exception ex)
                {
                    // Passes true for HasMessageShown, which marks this failure apart from the
                    // generic wrapper below.
                    throw new NotInstalledStartupException("インスタンスの生成が失敗しました",ex,true);
                }

                LoadMethodInfo(instance, type);

            }
            catch (NotInstalledStartupException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new NotInstalledStartupException("ProxyEntryPointが作成できません",ex);
            }
        }

        /// <summary>
        /// メソッド情報の読み込み
        /// </summary>
        void LoadMethodInfo(object instance, Type type)
        {
            // Each target is looked up by exact name as a public instance method. A missing name
            // passes null to CreateDelegate, which throws, and a signature that does not match the
            // delegate type throws as well. CreateProxyEntryPoint wraps both cases. Fields bound
            // before the failure keep their new delegates.
            this.DoLicenseAuth = (Func2)Delegate.CreateDelegate(typeof(Func2), instance, type.GetMethod("DoLicenseAuth", BindingFlags.Public | BindingFlags.Instance));
            this.GetActivateStatus = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("GetActivateStatus", BindingFlags.Public | BindingFlags.Instance));
            this.GetProductGrade = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("GetProductGrade", BindingFlags.Public | BindingFlags.Instance));
            this.GetLicenseCount = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("GetLicenseCount", BindingFlags.Public | BindingFlags.Instance));
            this.GetProductID = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("GetProductID", BindingFlags.Public | BindingFlags.Instance));
            this.GetObtatoRegNo = (Func3)Delegate.CreateDelegate(typeof(Func3), instance, type.GetMethod("GetObtatoRegNo", BindingFlags.Public | BindingFlags.Instance));
            this.GetCustomerNumber = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("GetCustomerNumber", BindingFlags.Public | BindingFlags.Instance));
            this.GetProductCaption = (Func5)Delegate.CreateDelegate(typeof(Func5), instance, type.GetMethod("GetProductCaption", BindingFlags.Public | BindingFlags.Instance));
            this.ShowVersionInfoWindow = (Func2)Delegate.CreateDelegate(typeof(Func2), instance, type.GetMethod("ShowVersionInfoWindow", BindingFlags.Public | BindingFlags.Instance));
            this.ShowRegistUserDialog = (Func1)Delegate.CreateDelegate(typeof(Func1), instance, type.GetMethod("ShowRegistUserDialog", BindingFlags.Public | BindingFlags.Instance));
            this.ViewNetworkSettingDialog = (Func4)Delegate.CreateDelegate(typeof(Func4), instance, type.GetMethod("ViewNetworkSettingDialog", BindingFlags.Public | BindingFlags.Instance));

            this.GetCenterAutoReload = (Func6)Delegate.CreateDelegate(typeof(Func6), instance, type.GetMethod("GetCenterAutoReload", BindingFlags.Public | BindingFlags.Instance));
            this.GetOnlineUpdateExec = (Func6)Delegate.CreateDelegate(typeof(Func6), instance, type.GetMethod("GetOnlineUpdateExec", BindingFlags.Public | BindingFlags.Instance));
            this.GetOnlineModuleExec = (Func6)Delegate.CreateDelegate(typeof(Func6), instance, type.GetMethod("GetOnlineModuleExec", BindingFlags.Public | BindingFlags.Instance));
            this.GetShiwakeAdvisorMode = (Func6)Delegate.CreateDelegate(typeof(Func6), instance, type.GetMethod("GetShiwakeAdvisorMode", BindingFlags.Public | BindingFlags.Instance));
            this.GetTimeOutSec = (Func6)Delegate.CreateDelegate(typeof(Func6), instance, type.GetMethod("GetTimeOutSec", BindingFlags.Public | BindingFlags.Instance));

            this.GetShowObtatoInfo = (Func7)Delegate.CreateDelegate(typeof(Func7), instance, type.GetMethod("GetShowObtatoInfo", BindingFlags.Public | BindingFlags.Instance));
            this.GetShowAllInfo = (Func7)Delegate.CreateDelegate(typeof(Func7), instance, type.GetMethod("GetShowAllInfo", BindingFlags.Public | BindingFlags.Instance));
            this.GetShowFAQ = (Func7)Delegate.CreateDelegate(typeof(Func7), instance, type.GetMethod("GetShowFAQ", BindingFlags.Public | BindingFlags.Instance));
            this.GetQuickNavigatorClassicalModeSetting = (Func7)Delegate.CreateDelegate(typeof(Func7), instance, type.GetMethod("GetQuickNavigatorClassicalModeSetting", BindingFlags.Public | BindingFlags.Instance));

            this.StartCenterDownload = (Func9)Delegate.CreateDelegate(typeof(Func9), instance, type.GetMethod("StartCenterDownload", BindingFlags.Public | BindingFlags.Instance));
            this.StartCenterDownloadWithCallback = (Func11)Delegate.CreateDelegate(typeof(Func11), instance, type.GetMethod("StartCenterDownloadWithCallback", BindingFlags.Public | BindingFlags.Instance));
            this.CancelCenterDownload = (Func8)Delegate.CreateDelegate(typeof(Func8), instance, type.GetMethod("CancelCenterDownload", BindingFlags.Public | BindingFlags.Instance));
            this.IsCenterDownloadExecuting = (Func7)Delegate.CreateDelegate(typeof(Func7), instance, type.GetMethod("IsCenterDownloadExecuting", BindingFlags.Public | BindingFlags.Instance));

            this.GetLastStatusOnCenterDownload = (Func6)Delegate.CreateDelegate(typeof(Func6),instance,type.GetMethod("GetLastStatusOnCenterDownload",BindingFlags.Public | BindingFlags.Instance));
            this.GetLastErrorUrl = (Func5)Delegate.CreateDelegate(typeof(Func5),instance,type.GetMethod("GetLastErrorUrl",BindingFlags.Public | BindingFlags.Instance));

            this.SetMainWindowHandle = (Func10)Delegate.CreateDelegate(typeof(Func10), instance, type.GetMethod("SetMainWindowHandle",BindingFlags.Public | BindingFlags.Instance));
            
        }

        void LoadMethodInfo(Type type)
        {
            // A null target combined with a static MethodInfo creates a delegate for the static
            // method. Because the flags ask only for static methods, an instance method named
            // GetProxy would not be found.
            this.GetWebProxy = (GetWebProxyDelegate)Delegate.CreateDelegate(typeof(GetWebProxyDelegate),null,type.GetMethod("GetProxy",BindingFlags.Public | BindingFlags.Static));
        }

    }
}
