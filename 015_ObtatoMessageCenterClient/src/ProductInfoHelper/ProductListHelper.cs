/*
 * Lists the installed products eligible for messages and collects their customer numbers, doing
 * the registry and product reads inside a separate application domain. ProductListHelper creates
 * the domain, builds ProductListHelperImpl there and forwards each call to its proxy. The
 * implementation reads launcher entries from the registry, drops the entry named 一括バックアップツール and
 * any product older than a generation threshold, and returns product paths. For customer numbers
 * it drives one ProductInfoHelper through each launcher and keeps numbers of the expected length.
 * The unique user ID comes from the operation log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Reflection;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.Model;
using System.Runtime.Remoting.Lifetime;
using Obtato.IxroTo.OpeLog;

namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    /// <summary>
    /// プロダクトリストのヘルパークラス
    /// </summary>
    public class ProductListHelper : IProductListHelper
    {
        #region Field

        /// <summary>
        /// プロキシインスタンス
        /// </summary>
        private IProductListHelper crossDomainInstance;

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
        /// インスタンスを初期化
        /// </summary>
        public ProductListHelper()
        {
            // アプリケーションドメイン作成
            AppDomainSetup setup = new AppDomainSetup();
            Evidence ev = AppDomain.CurrentDomain.Evidence;
            // A GUID-named domain with the current evidence hosts the implementation, which is
            // created and unwrapped through remoting.
            workerDomain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), ev, setup);

            // 内部でアクティベーションする処理を使わないとプロキシオブジェクトを操作することができない。
            try
            {
                crossDomainInstance = workerDomain.CreateInstanceAndUnwrap(
                    Assembly.GetExecutingAssembly().FullName,
                    typeof(ProductListHelperImpl).FullName) as IProductListHelper;
            }
            catch
            {
                AppDomain.Unload(workerDomain);
                throw;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// プロダクトリストを初期化します
        /// </summary>
        /// <returns></returns>
        public string[] Initialize()
        {            
            // Null when no launcher information could be read from the registry.
            return crossDomainInstance.Initialize();
        }

        /// <summary>
        /// カスタマー番号リストを初期化します
        /// </summary>
        /// <returns></returns>
        public string[] GetCustomerNumberList()
        {
            return crossDomainInstance.GetCustomerNumberList();
        }

        /// <summary>
        /// 一意のユーザIDを返します
        /// </summary>
        /// <returns></returns>
        public string GetUniqueUserID()
        {
            // Returns the empty GUID's string form instead of throwing when the log file cannot be
            // read.
            return crossDomainInstance.GetUniqueUserID();
        }

        #endregion

        #region Dispose処理

        /// <summary>
        ///  リソースの解放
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
            if (this.disposed)
            {
                return;
            }
            AppDomain.Unload(workerDomain);
            this.disposed = true;
        }

        #endregion
    }
    /// <summary>
    /// プロダクト情報取得サービスのクラス
    /// </summary>
    public class ProductListHelperImpl : MarshalByRefObject, IProductListHelper
    {
        #region Field

        /// <summary>
        /// 顧客番号文字列長
        /// </summary>
        private static readonly int CustomerNumberLength = "R999999".Length;
        
        /// <summary>
        /// Disposeフラグ
        /// </summary>
        private bool disposed = false;
        #endregion

        #region Constructor

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        public ProductListHelperImpl()
        {
            // The registry is read once at construction and the result is dropped; an exception
            // here fails creation of the proxy.
            Initialize();
        }

        #endregion

        #region Method

        /// <summary>
        /// プロダクトリストを初期化します
        /// </summary>
        /// <returns></returns>
        public string[] Initialize()
        {
            //デスクトップランチャーの情報を取得する処理 参考：YmStartupProxyのGetValidProduct関数
            IEnumerable<LauncherInfo> launchersInfo = LauncherInfo15.LoadFromRegistry();
            if (launchersInfo == null)
            {
                return null;
            }

            List<LauncherInfo> productInfoList = new List<LauncherInfo>();
            // An as cast, not a copy, so the removals below change the sequence the registry
            // loader returned.
            productInfoList = launchersInfo as List<LauncherInfo>;

            // Collects the enum's numeric values sorted ascending and takes the third-highest as
            // the threshold; with sorted values 1 to 5, index 5 - 3 = 2 selects 3.
            Array values = Enum.GetValues(typeof(ObtatoGeneration));
            List<int> generationIndexList = new List<int>();
            for (int i = 0; i < values.Length; i++)
            {
                generationIndexList.Add((int)values.GetValue(i));
            }
            generationIndexList.Sort();
            int version17 = generationIndexList[values.Length - 3];
            // Removing at i shifts the rest left, so i is decremented to recheck position i; for
            // example, after removing at 2, the element that was at 3 is checked next.
            for (int i = 0; i < productInfoList.Count; i++)
            {
                //一括バックアップツールを除外する。
                if (productInfoList[i].Generation < (ObtatoGeneration)version17 || productInfoList[i].Name == "一括バックアップツール")
                {
                    productInfoList.RemoveAt(i);
                    i--;
                }
            }
            // Paths are returned in the order the loader produced them.
            string[] productsPath = new string[productInfoList.Count];
            for (int i = 0; i < productInfoList.Count; i++)
            {
                productsPath[i] = productInfoList[i].ProductPath;
            }
            return productsPath;
        }

        public string[] GetCustomerNumberList()
        {
            //デスクトップランチャーの情報を取得する処理 参考：YmStartupProxyのGetCustomerNumberList関数
            IEnumerable<LauncherInfo> launchersInfo = LauncherInfo15.LoadFromRegistry();
            if (launchersInfo == null)
            {
                return null;
            }
            List<string> customerNumberList = new List<string>();
            // A single helper, and so a single worker domain, is reused; each Inizialize reruns
            // the library's initializer with that product's path and refreshes the cached number.
            ProductInfoHelper productInfoHelper = new ProductInfoHelper();
            foreach (var launcherInfo in launchersInfo)
            {
                if (launcherInfo.Name == "一括バックアップツール")
                {
                    continue;
                }

                //プロダクト情報のヘルパーを初期化
                productInfoHelper.Inizialize(launcherInfo.ProductPath);


                // Keeps only numbers as long as the seven-character sample literal, which drops
                // the unregistered "-1". Numbers are not deduplicated, so two products with one
                // number add it twice.
                if (productInfoHelper.CustomerNumber != null && productInfoHelper.CustomerNumber.Length == CustomerNumberLength)
                {
                    customerNumberList.Add(productInfoHelper.CustomerNumber);
                }
            }
            return customerNumberList.ToArray();
        }

        #endregion

        #region Dispose処理

        /// <summary>
        ///  リソースの解放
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
            if (this.disposed)
            {
                return;
            }
        }

        #endregion

        /// <summary>
        /// Any failure reading the log file yields the empty GUID in its string form.
        /// </summary>
        public string GetUniqueUserID()
        {
            string userId = string.Empty;
            try
            {
                userId = OpeLogFile.ReadGuid();
            }
            catch
            {
                Guid emptyGuid = Guid.Empty;
                return emptyGuid.ToString();
            }
            return userId;
        }
    }
}
