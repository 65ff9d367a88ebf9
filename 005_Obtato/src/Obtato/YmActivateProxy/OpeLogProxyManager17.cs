/*
 * Writes operation-log entries through a logger class loaded at run time from IxroTo.dll, found
 * in an installed module's startup folder. One shared instance, created on first access, holds
 * delegates bound to the logger object's public methods. Initialize must succeed before
 * SetProductType, WriteOpeLogString or FlushOpeLog is used, because the delegates stay null until
 * LoadMethodInfo assigns them. Every failure on the way reaches the caller as
 * NotInstalledStartupException.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace Obtato.YmActivateProxy
{
    /// <summary>
    /// イベントログ書き込みクラス 17用
    /// </summary>
    class OpeLogProxyManager17
    {
        /// <summary>
        /// Public so that callers can flush directly. LoadMethodInfo binds it to the logger's
        /// FlushOpeLog.
        /// </summary>
        public LogFunc7_17 FlushOpeLog;

        /// <summary>デリゲートオブジェクト</summary>
        LogFunc1_17 SetProductTypeDelegate;
        LogFunc2_17 AttachProxyManagerFunctionsDelegate;
        LogFunc3_17 WriteOpeLogStringDelegate;

        /// <summary>インスタント化したスタートアップオブジェクト</summary>
        InstalledModule startupModule;

        static OpeLogProxyManager17 instance = null;

        public static OpeLogProxyManager17 Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OpeLogProxyManager17();
                }
                return instance;
            }
        }

        /// <summary>
        /// イベントログライブラリの初期化
        /// </summary>
        public void SetProductType(uint productType)
        {
            // Sends the product type with 0 as the second argument, then calls
            // AttachProxyManagerFunctions with three nulls. Both calls throw
            // NullReferenceException if Initialize has not bound them.
            SetProductTypeDelegate(productType, 0);
            AttachProxyManagerFunctionsDelegate(null,null,null);
        }

        /// <summary>
        /// イベントログの出力
        /// </summary>
        public void WriteOpeLogString(string key,string value)
        {
            WriteOpeLogStringDelegate(key,value);
        }

        /// <summary>
        /// インストール済みモジュール情報にパスが登録されているか
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static bool HasModuleStartupPath(InstalledModule m)
        {
            // Returns false for both a null and an empty path, whereas GetYmStartupPath rejects
            // only null.
            return !String.IsNullOrEmpty(m.StartupPath);
        }

        /// <summary>
        /// プロキシマネージャーの初期化
        /// </summary>
        void Initialize()
        {
            try
            {
                //イベントログのスタートアップのパスを取得
                var path = GetYmStartupPath("IxroTo.dll");
                //操作ログのスタートアップをインスタント化
                CreateProxyEntryPoint(path);
            }
            catch (NotInstalledStartupException)
            {
                // Passed on untouched so that the inner message and its HasMessageShown flag reach
                // the caller instead of being wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                throw new NotInstalledStartupException("OperationLogger17が作成できません", ex);
            }
        }

        /// <summary>
        /// イベントログのスタートアップのパスを取得
        /// </summary>
        string GetYmStartupPath(string fileName)
        {
            var module = this.startupModule;
            InstalledModule m = module;
            if (m == null)
            {
                throw new NotInstalledStartupException("solraria ライセンス認証管理が取得できません。");
            }
            string p = m.StartupPath;
            // Only null is rejected. An empty StartupPath gets through, and Path.Combine("",
            // "IxroTo.dll") then yields the bare file name.
            if (p == null)
            {
                throw new NotInstalledStartupException("レジストリキーが見つかりません。");
            }
            return Path.Combine(p, fileName);
        }

        /// <summary>
        /// プロキシ エントリオブジェクトの作成
        /// </summary>
        void CreateProxyEntryPoint(string modulePath)
        {
            try
            {
                AssemblyName name = new AssemblyName();

                // Setting CodeBase makes Assembly.Load load from this file path rather than by
                // assembly identity.
                name.CodeBase = modulePath;

                var assm = Assembly.Load(name);

                var type = assm.GetType("Obtato.IxroTo.OpeLog.OperationLogger17");

                object instance=null;
                try
                {
                    // Needs a public parameterless constructor. If type is null because the logger
                    // class is absent, this call also fails and lands in the catch below.
                    instance = Activator.CreateInstance(type);
                }
                catch (Exception ex)
                {
                    // Only this wrapper sets HasMessageShown to true.
                    throw new NotInstalledStartupException("インスタンスの生成が失敗しました", ex, true);
                }

                LoadMethodInfo(instance, type);
            }
            catch (NotInstalledStartupException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new NotInstalledStartupException("OperationLogger17が作成できません", ex);
            }
        }

        /// <summary>
        /// メソッド情報の読み込み
        /// </summary>
        void LoadMethodInfo(object instance, Type type)
        {
            // If a method is missing, GetMethod returns null and CreateDelegate throws. A
            // signature that does not match the delegate type also throws, and
            // CreateProxyEntryPoint wraps either case as NotInstalledStartupException.
            this.SetProductTypeDelegate = (LogFunc1_17)Delegate.CreateDelegate(typeof(LogFunc1_17), instance, type.GetMethod("SetProductType", BindingFlags.Public | BindingFlags.Instance));
            this.AttachProxyManagerFunctionsDelegate = (LogFunc2_17)Delegate.CreateDelegate(typeof(LogFunc2_17), instance, type.GetMethod("AttachProxyManagerFunctions", BindingFlags.Public | BindingFlags.Instance));
            this.WriteOpeLogStringDelegate = (LogFunc3_17)Delegate.CreateDelegate(typeof(LogFunc3_17), instance, type.GetMethod("WriteOpeLogString", BindingFlags.Public | BindingFlags.Instance));
            this.FlushOpeLog = (LogFunc7_17)Delegate.CreateDelegate(typeof(LogFunc7_17), instance, type.GetMethod("FlushOpeLog", BindingFlags.Public | BindingFlags.Instance));
        }
    }
}
