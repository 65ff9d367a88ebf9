/*
 * Runs inside the child AppDomain and bridges to an entry-point type in YmStartupUI.exe that is
 * reached only by reflection. The constructor loads the executable once per domain, creates the
 * entry point with the product path, and caches three MethodInfo objects by name. Each public
 * method then invokes its cached counterpart on that instance and unboxes the result. As a
 * MarshalByRefObject, it is used from the outer domain through a proxy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;

namespace Obtato.MessageCenter.Client.Center.Proxy
{
    /// <summary>
    /// ActivationのGUIに橋渡しするクラス（AppDomain経由）。
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class ProxyEntryPointWrapper : MarshalByRefObject, IProxyEntryPoint
    {
        const string ActivationModuleName = "YmStartupUI.exe";
        const string ProxyEntryPointTypeName = @"Obtato.YmActivate.ProxyEntryPoint";

        /// <summary>
        /// Static, so the loaded type is shared by every wrapper created in the same domain, and
        /// the assembly is loaded only the first time.
        /// </summary>
        static Type entryPointType;

        private object instance;
        
        private MethodInfo getProductID;
        private MethodInfo getCustomerNumber;
        private MethodInfo startCenterDownloadWithCallback;

        /// <summary>
        /// コンストラクタ。AppDomain内で生成することを想定しています。
        /// </summary>
        /// <param name="startupDirectory">起動用モジュールのディレクトリ</param>
        /// <param name="productPath">製品のディレクトリパス</param>
        public ProxyEntryPointWrapper(string startupDirectory, string productPath)
        {
            LoadLibrary(startupDirectory);
            // Throws if the type name was not found (null type) or the type has no public
            // constructor taking the product path.
            this.instance = Activator.CreateInstance( ProxyEntryPointWrapper.entryPointType, productPath );
            GetProxyEntryPointMethod(ProxyEntryPointWrapper.entryPointType);
        }

        /// <summary>
        /// 製品IDを取得します。
        /// </summary>
        /// <returns>製品ID</returns>
        public int GetProductID()
        {
            // The cast unboxes the returned object, so the target method must return an int.
            return (int)this.getProductID.Invoke(this.instance, null);
        }

        /// <summary>
        /// 利用者番号を取得します。
        /// </summary>
        /// <returns>利用者番号</returns>
        public int GetCustomerNumber()
        {
            return (int)this.getCustomerNumber.Invoke(this.instance, null);
        }
        
        /// <summary>
        /// センター情報の取得を行います。
        /// </summary>
        /// <param name="faqPath">センターのfaq情報の格納先へのパス</param>
        /// <param name="infoPath">センターのinfo情報の格納先へのパス</param>
        /// <param name="isUpdateCustomerNumber">利用者番号設定処理を行うか否か</param>
        /// <param name="unregistedCustomerNumber">未登録状態を表す利用者番号</param>
        /// <param name="callback">完了時に呼び出すコールバック関数（パラメータは取得状態を表す値）</param>
        /// <returns>成功したか否か</returns>
        public bool StartCenterDownloadWithCallback(string faqPath, string infoPath, bool isUpdateCustomerNumber, int unregistedCustomerNumber, Action<int> callback)
        {
            // The target method takes seven arguments. The first two are passed as null, followed
            // by the five values given here in the same order.
            return (bool)this.startCenterDownloadWithCallback.Invoke( this.instance,
                                                                      new object[] {
                                                                          null,
                                                                          null,
                                                                          faqPath,
                                                                          infoPath,
                                                                          isUpdateCustomerNumber,
                                                                          unregistedCustomerNumber,
                                                                          callback
                                                                      }
            );
        }

        /// <summary>
        /// Proxyライブラリを読み込みます。
        /// </summary>
        /// <param name="startupDirectory">Proxyライブラリを格納しているディレクトリのパス</param>
        private static void LoadLibrary( string startupDirectory )
        {
            if ( null == ProxyEntryPointWrapper.entryPointType )
            {
                // CodeBase points at the executable in the startup directory, so that exact file
                // is loaded instead of probing the application base.
                var assembly = Assembly.Load( new AssemblyName() { CodeBase = Path.Combine(startupDirectory, ActivationModuleName) } );
                ProxyEntryPointWrapper.entryPointType = assembly.GetType( ProxyEntryPointTypeName);
            }
        }

        private void GetProxyEntryPointMethod(Type entryPointType)
        {
            this.getProductID = entryPointType.GetMethod("GetProductID", BindingFlags.Public | BindingFlags.Instance);
            this.getCustomerNumber = entryPointType.GetMethod("GetCustomerNumber", BindingFlags.Public | BindingFlags.Instance);
            // GetMethod by name returns null if the method is missing and throws if several public
            // overloads share the name, so the target must expose exactly one.
            this.startCenterDownloadWithCallback = entryPointType.GetMethod("StartCenterDownloadWithCallback", BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
