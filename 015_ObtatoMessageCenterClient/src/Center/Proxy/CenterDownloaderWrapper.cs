/*
 * Runs inside the child AppDomain and adapts a downloader type from YmStartupUI.exe, which is
 * reached only by reflection, to ICenterDownloader. The constructor loads that executable once per
 * domain, creates the target with the product path, and looks up its members by name. Each
 * interface member then calls the matching target member through reflection. Deriving from
 * MarshalByRefObject lets the outer domain hold a proxy instead of a copy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;

namespace Obtato.MessageCenter.Client.Center.Proxy
{
    /// <summary>
    /// 製品モジュールから、YMセンターの情報を取得する
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class CenterDownloaderWrapper : MarshalByRefObject, ICenterDownloader, IDisposable
    {
        const string ActivationModuleName = "YmStartupUI.exe";
        const string CenterDownloaderTypeName = @"Obtato.YmActivate.Proxy.MessageCenter.CenterDownloader";

        /// <summary>
        /// Static, so the type is resolved once per AppDomain and reused by later instances there.
        /// </summary>
        static Type centerDownloaderType;

        private object instance;

        private PropertyInfo productID;

        private PropertyInfo customerNumber;

        private MethodInfo dispose;

        private MethodInfo start;

        public CenterDownloaderWrapper(string startupDirectory, string productPath)
        {
            CenterDownloaderWrapper.LoadLibrary(startupDirectory);
            // Throws if the type name was not found (null type) or the type has no constructor
            // accepting the product path.
            this.instance = Activator.CreateInstance(CenterDownloaderWrapper.centerDownloaderType, productPath);
            GetCenterDownloaderMember(CenterDownloaderWrapper.centerDownloaderType);
        }

        public int ProductID
        {
            get
            {
                return (int)this.productID.GetValue(this.instance, null);
            }
        }

        public int CustomerNumber
        {
            get
            {
                return (int)this.customerNumber.GetValue(this.instance, null);
            }
        }


        /// <summary>
        /// YMセンター情報の取得を開始します。
        /// </summary>
        public bool Start(string faqFilePath, string newsFilePath, bool isNeedRefreshCustomerNo, int customerNoAlternative, Action<int, string> callback)
        {
            // The argument order must match the target Start signature. The boxed result is cast
            // to bool, so any other return type throws InvalidCastException.
            return (bool)this.start.Invoke(this.instance, new object[] { faqFilePath, newsFilePath, isNeedRefreshCustomerNo, customerNoAlternative, callback });
        }

        /// <summary>
        /// インスタンスを解放します。
        /// </summary>
        public void Dispose()
        {
            this.dispose.Invoke(this.instance, null);
        }

        private static void LoadLibrary(string startupDirectory)
        {
            if (null == CenterDownloaderWrapper.centerDownloaderType)
            {
                // Loading by CodeBase takes the file in the startup directory instead of probing
                // the application base.
                var assembly = Assembly.Load( new AssemblyName() { CodeBase = Path.Combine(startupDirectory, ActivationModuleName) } );
                CenterDownloaderWrapper.centerDownloaderType = assembly.GetType(CenterDownloaderTypeName);
            }
        }

        private void GetCenterDownloaderMember(Type centerDownloaderType)
        {
            this.productID = centerDownloaderType.GetProperty("ProductID", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            this.customerNumber = centerDownloaderType.GetProperty("CustomerNumber", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            this.start = centerDownloaderType.GetMethod("Start", BindingFlags.Public | BindingFlags.Instance);
            // GetMethod by name throws if several public overloads share the name, and returns
            // null if none exists.
            this.dispose = centerDownloaderType.GetMethod("Dispose", BindingFlags.Public | BindingFlags.Instance);
        }

    }
}
