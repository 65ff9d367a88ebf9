/*
 * Builds the data behind a product launcher tab from three sources: the user's online service
 * contracts, product entries read from the registry, and per-product helper objects created from
 * each product's install path. Refresh runs the steps in a fixed order under a lock. It loads the
 * online services first, because the registry loader needs them, then builds the raw and
 * newest-per-series lists. After that it builds the helper dictionary, and the license, HasAE and
 * past-product data are derived from those lists and that dictionary. Each step raises
 * PropertyChanged so that bound WPF views rebind to the newly built collections.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Win32;
    using Obtato.CommonApp.CCProxy.Communication;
    using Communicate = Obtato.CommonApp.CCProxy.Communication.Communicate;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;
    using Obtato.MessageCenter.Client.Model;
    using Obtato.MessageCenter.Client.Model.Launcher;
    using Obtato.MessageCenter.Client.ProductInfoHelper;
    using Obtato.MessageCenter.Client.Properties;

    internal class ProductTabData : INotifyPropertyChanged
    {
        // 同時に一箇所からしか触られないことが担保できないので仕方なくロックをかける
        private static object lockObj = new object();

        // デバッグ用レジストリパス
        private static readonly string DebugMode = @"SOFTWARE\Obtato\CCDebugBuild";

        /// <summary>
        /// Callback supplied by the owner; each item in Items gets it as ClearContentsMenu, but
        /// only on the load or refresh that first adds the item.
        /// </summary>
        private Action clearContentsMenu;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductTabData"/> class.
        /// </summary>
        public ProductTabData(Action clearContentsMenu)
        {
            this.clearContentsMenu = clearContentsMenu;
            // Items is still null here, so RefreshItems takes its first-load path and wires
            // callbacks onto every item.
            this.Refresh();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ProductTabData"/> class.
        /// </summary>
        ~ProductTabData()
        {
            if (this.ProductInformationDictionary != null)
            {
                // The keys are copied with ToList, so setting entries to null while looping does
                // not disturb a live key enumeration.
                this.ProductInformationDictionary.Keys.ToList().ForEach(h =>
                    {
                        this.ProductInformationDictionary[h].Dispose();
                        this.ProductInformationDictionary[h] = null;
                    });
                this.ProductInformationDictionary.Clear();
            }
        }

        /// <summary>
        /// Gets コレクション使用時のアイテム
        /// </summary>
        public ObservableCollection<LauncherInfo> PastProductItems { get; private set; }

        /// <summary>
        /// Gets コレクション使用時のアイテム
        /// </summary>
        public ObservableCollection<LauncherInfo> Items { get; private set; }

        /// <summary>
        /// Gets コレクション使用時のアイテム
        /// </summary>
        public ObservableCollection<LauncherInfo> RawItems { get; private set; }

        /// <summary>
        /// Gets コレクション使用時のアイテム
        /// </summary>
        public ObservableCollection<LauncherInfo> ItemsWithYD { get; private set; }

        /// <summary>
        /// Gets Productの情報辞書を取得する
        /// </summary>
        public Dictionary<int, IProductInfoHepler> ProductInformationDictionary { get; private set; }

        /// <summary>
        /// Gets オンラインサービスのコレクション
        /// </summary>
        public ObservableCollection<OnlineServiceInfo> OnlineItems { get; private set; }

        /// <summary>
        /// 製品があるかどうか
        /// </summary>
        public bool HasItems()
        {
            return this.Items != null && this.Items.Count > 0;
        }

        /// <summary>
        /// オンラインサービスがあるかどうか
        /// </summary>
        public bool HasOnlineItems()
        {
            return this.OnlineItems != null && this.OnlineItems.Count > 0;
        }

        /// <summary>
        /// プロパティ値が変更された直後に発生します。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 製品の状態更新
        /// </summary>
        public void Refresh()
        {
            lock (lockObj)
            {
                // A null source result becomes an empty collection rather than null. When a
                // comparer is given, the result is ordered by Code; otherwise the source order is
                // kept.
                Func<Func<IEnumerable<LauncherInfo>>, IComparer<int>, ObservableCollection<LauncherInfo>> getCollection = (f, c) =>
                    {
                        IEnumerable<LauncherInfo> collection = f();

                        if (collection == null)
                        {
                            return new ObservableCollection<LauncherInfo>();
                        }

                        if (c != null)
                        {
                            return new ObservableCollection<LauncherInfo>(collection.OrderBy(p => p.Code, c));
                        }

                        return new ObservableCollection<LauncherInfo>(collection);
                    };

                // This must run first, because GetRawViewLauncherProductsGroup reads OnlineItems
                // to load the online launcher entries.
                this.RefreshOnlineServiceInfo();
                // RawItems has to exist before RefreshItems, because SetupMultipleNameWhenRefresh
                // reads it to rename single-entry series.
                this.RawItems = getCollection(this.GetRawViewLauncherProducts, new ProductCodeComparer());
                this.OnPropertyChanged("RawItems");
                this.RefreshItems(getCollection);

                // YDを擬似的に追加
                this.ItemsWithYD = getCollection(this.GetViewLauncherProducts, null);
                ItemsWithYD.Add(new YDLauncherInfo());
                this.OnPropertyChanged("ItemsWithYD");

                // The helper dictionary is keyed by RawItems codes, and the license and HasAE
                // steps below read it, so it must be rebuilt before them.
                this.RefreshProductInformationDictionary();
                this.RefreshProductLicenseInfo();
                this.RefreshHasAE();
                // The past product list compares RawItems with Items, so it runs after both are
                // final.
                this.RefreshPastProduct();
            }
        }

        private void RefreshOnlineServiceInfo()
        {
            // OnlineItems is replaced before any check, so every early return leaves an empty
            // collection rather than the previous one; the finally block still raises the
            // notification.
            this.OnlineItems = new ObservableCollection<OnlineServiceInfo>();
            try
            {
                if (Communicate.AppModel.Singleton.LoginInfo == null)
                {
                    return;
                }

                UInfoAR userInfo = Communicate.AppModel.Singleton.LoginInfo.UserInfo;
                if (userInfo == null)
                {
                    return;
                }

                if (userInfo.UserBnsDataList == null)
                {
                    return;
                }

                // A missing contract list counts as empty. Nothing is de-duplicated, so a service
                // listed under two entries is added twice.
                foreach (var contractInfo in userInfo.UserBnsDataList.SelectMany(d => d.ContractInfoList ?? new ContractInfoListMyportal()))
                {
                    // The lookup uses the service id together with the menu id; a null result
                    // means the pair is not defined, and that contract is skipped.
                    var item = OnlineServiceDefinition.Instance[contractInfo.SvcId, contractInfo.SvcMenuId];
                    if (item != null)
                    {
                        OnlineItems.Add(item);
                    }
                }
            }
            finally
            {
                OnPropertyChanged("OnlineItems");
            }
        }

        private void RefreshItems(Func<Func<IEnumerable<LauncherInfo>>, IComparer<int>, ObservableCollection<LauncherInfo>> getCollection)
        {
            if (this.Items == null)
            {
                // First load: every item gets both callbacks here; later refreshes wire only the
                // codes they newly add.
                this.Items = getCollection(this.GetViewLauncherProducts, null);

                // ClearContentsMenuのMethodをセットする
                this.Items.ToList().ForEach(p =>
                    {
                        p.ClearContentsMenu = this.clearContentsMenu;
                        p.ClearProductMenu = this.ClearProductMenu;
                    });
            }
            else
            {
                // ItemsをUpdateしないとProductStatusImageControls画面が再作成されないため
                // 再作成されないまま旧データの画像ファイルへのアクセスが残って削除エラーになることを防ぐ
                ObservableCollection<LauncherInfo> newItems = getCollection(this.GetViewLauncherProducts, null);

                // 外されたアイテムを除去
                this.Items.Where(p => !newItems.Any(p2 => p.Code == p2.Code)).ToList().ForEach(p => this.Items.Remove(p));

                // 追加アイテムを登録
                var addItems = newItems.Where(p => !Items.Any(p2 => p.Code == p2.Code));

                List<int> onlyNewCodes = new List<int>();

                // Items.Add 時に ClearContentsMenu、ClearProductMenuをセットするとコンテンツタブが画図上なかなか消えないため、分けて実行する
                addItems.ToList().ForEach(p =>
                    {
                        onlyNewCodes.Add(p.Code);
                        this.Items.Add(p);
                    });

                // This runs only on refreshes, not on the first load, and may change the Code of
                // an item already in Items; the sort that follows reorders the list to match.
                this.SetupMultipleNameWhenRefresh();

                // reload
                this.Items = new ObservableCollection<LauncherInfo>(this.Items.OrderBy(p => p.Code, new ProductCodeComparer()));

                // ClearContentsMenuのMethodをセットする
                this.Items.ToList().ForEach(p =>
                    {
                        // Only instances added in this refresh are wired here; kept instances
                        // already hold their callbacks from an earlier pass.
                        if (onlyNewCodes.Exists(p2 => p.Code == p2))
                        {
                            p.ClearContentsMenu = this.clearContentsMenu;
                            p.ClearProductMenu = this.ClearProductMenu;
                        }
                    });
            }

            this.OnPropertyChanged("Items");
        }

        private void SetupMultipleNameWhenRefresh()
        {
            // 個別でやるしかない
            this.SetupMultipleNameWhenRefresh(1);
            this.SetupMultipleNameWhenRefresh(3);
        }

        /// <summary>
        /// The series of a code is its integer quotient by 1000; for example, 1025 / 1000 gives 1.
        /// The renaming applies only when Items shows exactly one entry for the series. For
        /// example, if Items holds 1010 and RawItems has 1005, 1010 and 1020 with 1020 at the
        /// highest generation, the shown entry takes code 1020 and that generation, and its name is
        /// built from all three.
        /// </summary>
        private void SetupMultipleNameWhenRefresh(int node)
        {
            // シリーズ分類名製品を対象とする
            // シリーズ分類名製品がインスタンスが1つしかない場合は
            // 中身の製品が擬似的に分裂していないものとみなし、名前を擬似的に変更する
            var targetSeries = from p in this.Items where p.Code / 1000 == node select p;

            if (targetSeries.Count() != 1)
            {
                return;
            }

            var rawTargets = from p in this.RawItems where p.Code / 1000 == node select p;

            if (rawTargets.Count() <= 0)
            {
                return;
            }

            // Among raw entries that tie on the highest generation, the first in RawItems order
            // wins; that order comes from ProductCodeComparer.
            var selectedRawTarget = rawTargets.First(i => i.Generation == rawTargets.Max(ii => ii.Generation));
            targetSeries.First().SetCode(selectedRawTarget.Code);
            targetSeries.First().SetGeneration(selectedRawTarget.Generation);
            targetSeries.First().SetMultipleProductName(rawTargets, node);
        }

        /// <summary>
        /// ProductCodeDictionaryを更新する
        /// </summary>
        private void RefreshProductInformationDictionary()
        {
            if (this.ProductInformationDictionary == null)
            {
                this.ProductInformationDictionary = this.GetProductInformationDictionary(this.RawItems);
            }
            else
            {
                // The keys are snapshotted with ToList so entries can be removed during the loop.
                // Helpers whose code is no longer in RawItems are disposed before they are
                // dropped.
                this.ProductInformationDictionary.Keys.ToList().ForEach(h =>
                    {
                        if (this.RawItems.Any(i => i.Code == h) == false)
                        {
                            this.ProductInformationDictionary[h].Dispose();
                            this.ProductInformationDictionary.Remove(h);
                        }
                    });

                this.RawItems.ToList().ForEach(i =>
                    {
                        // A helper is created only for new codes that have an install path. If
                        // Inizialize fails, nothing is cached, so that code is tried again on the
                        // next refresh. Existing entries are never re-initialized, even if the
                        // path changed.
                        if (this.ProductInformationDictionary.Keys.Any(h => h == i.Code) == false &&
                            string.IsNullOrEmpty(i.ProductPath) == false)
                        {
                            ProductInfoHelper.ProductInfoHelper helper = new ProductInfoHelper.ProductInfoHelper();
                            if (helper.Inizialize(i.ProductPath))
                            {
                                this.ProductInformationDictionary.Add(i.Code, helper);
                            }
                        }
                    });
            }

            this.OnPropertyChanged("ProductInformationDictionary");
        }

        private void RefreshHasAE()
        {
            // HasAE is true when at least one cached helper reports IsKaikeiAE; products without a
            // helper never count.
            this.HasAE = this.ProductInformationDictionary.Values.ToList().Exists(m => m.IsKaikeiAE);
        }

        private bool hasAE;

        /// <summary>
        /// Gets or sets a value indicating whether ユーザーがＡＥに登録済か
        /// </summary>
        public bool HasAE
        {
            get { return hasAE; }
            set
            {
                // The notification is raised only on a real change, so repeated refreshes with the
                // same result stay silent.
                if (hasAE != value)
                {
                    hasAE = value;
                    OnPropertyChanged("HasAE");
                }
            }
        }

        private void RefreshPastProduct()
        {
            try
            {
                if (this.RawItems == null || this.Items == null)
                {
                    this.PastProductItems = null;
                    return;
                }

                // Online entries and entries of undefined generation are left out on both sides,
                // so only installed desktop products can become past products.
                var rawLogicals = this.RawItems.Where(i => (i.Generation != ObtatoGeneration.Online && i.Generation != ObtatoGeneration.None)).ToList();
                var availLogicals = this.Items.Where(i => (i.Generation != ObtatoGeneration.Online && i.Generation != ObtatoGeneration.None)).ToList();

                if (rawLogicals.Count == 0 || availLogicals.Count == 0)
                {
                    this.PastProductItems = null;
                    return;
                }

                // Past products are raw codes that are not shown in Items. For example, raw codes
                // 1005, 1010 and 1020 with Items showing 1020 give 1005 and 1010.
                var arr = rawLogicals.Select(s => s.Code).Except(availLogicals.Select(s => s.Code)).ToArray();

                if (arr.Count() == 0)
                {
                    this.PastProductItems = null;
                    return;
                }

                // The newest generation comes first, and ties are ordered by the Priority that
                // ProductCode.FromID gives for the code.
                this.PastProductItems =
                    new ObservableCollection<LauncherInfo>(
                        rawLogicals.Where(x => arr.Contains(x.Code))
                        .OrderByDescending(o => o.Generation)
                        .ThenBy(t => ProductCode.FromID(t.Code).Priority)
                        .ToList());
            }
            finally
            {
                this.OnPropertyChanged("PastProductItems");
                // HasPastProduct is computed from PastProductItems, so it is notified together
                // with it, including on every early return.
                this.OnPropertyChanged("HasPastProduct");
            }
        }

        /// <summary>
        /// Gets 旧バージョンの製品がある
        /// </summary>
        public bool HasPastProduct
        {
            // This covers both ways of having no past products: a null list and an empty one.
            get { return this.PastProductItems != null && this.PastProductItems.Count > 0; }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled out of builds
        /// without the DEBUG symbol. It adds entries only when Items is empty.
        /// </summary>
        [Conditional("DEBUG")]
        private void SetupViewLauncherProductsForDebug()
        {
            // DEBUG表示モード
            if (this.Items.Count > 0)
            {
                // 追加済み
                return;
            }

            try
            {
                // If the key is missing, OpenSubKey returns null and the GetValue call throws. A
                // value that is not an int makes the cast throw. The empty catch absorbs both, so
                // nothing is added.
                using (var key = Registry.CurrentUser.OpenSubKey(DebugMode))
                {
                    object val = key.GetValue("ProductSelectTabDebugMode");

                    if (val == null || (int)val == 0)
                    {
                        return;
                    }

                    // Builds placeholder entries by calling the first non-public instance
                    // constructor of LauncherInfo15 through reflection; only the display name
                    // differs between them.
                    Func<string, LauncherInfo> f = n => (LauncherInfo)typeof(LauncherInfo15).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0].Invoke(new object[] { Guid.Empty, new ProductInfoItem(0, ObtatoGeneration.None, string.Empty, n, null, null) });
                    this.Items.Add(f(Resources.MultProductName_Kaikei));
                    this.Items.Add(f(Resources.MultiProductName_Kyuyo));
                    this.Items.Add(f(Resources.ProductName_KaikeiOL));
                    this.Items.Add(f(Resources.ProductName_BlueOL));
                    this.Items.Add(f(Resources.ProductName_WhiteOL));
                    this.Items.Add(f("サンプルマイナンバーオンライン"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 利用中の製品のカテゴリ文字列を取得します
        /// </summary>
        /// <returns>
        /// カテゴリ文字列配列
        /// 製品が起動していない場合はnullを返却する
        /// </returns>
        public IEnumerable<string> GetProductCategories()
        {
            if (this.Items == null || this.Items.Count == 0)
            {
                return null;
            }

            // The Select is deferred and bound to the Items instance of this call, so a later
            // Refresh that replaces Items does not change what it returns.
            return this.Items.Select(i => i.Category);
        }

        /// <summary>
        /// プロパティ値が変更された直後に発生します
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void OnPropertyChanged(string propertyName)
        {
            // This is the usual null check, so raising the event with no subscribers does nothing.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 生データ用取得関数
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IGrouping<int, LauncherInfo>> GetRawViewLauncherProductsGroup()
        {
            // レジストリ存在確認
            // 15
            var productListRegistrytData15 = LauncherInfo15.LoadFromRegistry();

            // 14
            var productListRegistrytData14 = LauncherInfo14.LoadFromRegistry();

            // オンライン
            var productListRegistrytDataOnline = this.OnlineItems == null ? null : LauncherInfoOnline.LoadFromRegistry(this.OnlineItems.ToList());

            // 現在のレジストリ内の製品一覧
            IEnumerable<LauncherInfo> productList = null;

            // Sources are concatenated in the order 15, 14, online, and any null source is
            // skipped; null is returned only when all three are null.
            if (productListRegistrytData15 != null && productListRegistrytData14 != null)
            {
                productList = productListRegistrytData15.Concat(productListRegistrytData14);

                if (productListRegistrytDataOnline != null)
                {
                    productList = productList.Concat(productListRegistrytDataOnline);
                }
            }
            else if (productListRegistrytData15 != null)
            {
                productList = productListRegistrytData15;

                if (productListRegistrytDataOnline != null)
                {
                    productList = productList.Concat(productListRegistrytDataOnline);
                }
            }
            else if (productListRegistrytData14 != null)
            {
                productList = productListRegistrytData14;

                if (productListRegistrytDataOnline != null)
                {
                    productList = productList.Concat(productListRegistrytDataOnline);
                }
            }
            else if (productListRegistrytDataOnline != null)
            {
                productList = productListRegistrytDataOnline;
            }
            else
            {
                return null;
            }

            // 念のためGenerationが未定義ものはリストに表示しない
            productList = productList.Where(i => i.Generation != ObtatoGeneration.None);

            // シリーズごとにグルーピングし、対象シリーズのみ残す
            var groupedProduct = productList.GroupBy(i => i.Code / 1000).Where(i => (i.Key >= 1 && i.Key < 9) || i.Key < 0);

            // Count enumerates the lazy grouping once, and callers enumerate it again, so the
            // grouping is evaluated twice over the loaded lists.
            if (groupedProduct.Count() <= 0)
            {
                return null;
            }

            return groupedProduct;
        }

        private IEnumerable<LauncherInfo> GetRawViewLauncherProducts()
        {
            try
            {
                var groupedProduct = this.GetRawViewLauncherProductsGroup();

                if (groupedProduct == null)
                {
                    return null;
                }

                List<LauncherInfo> launcherInfoCollection = new List<LauncherInfo>();

                // Groups are flattened in first-appearance order. Refresh sorts this list
                // afterwards, so the order here does not matter to RawItems.
                foreach (var innerProduct in groupedProduct)
                {
                    var enumer = innerProduct.ToList();
                    launcherInfoCollection.AddRange(enumer);
                }

                return launcherInfoCollection.Count > 0 ? launcherInfoCollection : null;
            }
            catch
            {
                // Any exception becomes null, which getCollection then turns into an empty
                // collection.
                return null;
            }
        }

        private IEnumerable<LauncherInfo> GetViewLauncherProducts()
        {
            try
            {
                var groupedProduct = this.GetRawViewLauncherProductsGroup();

                if (groupedProduct == null)
                {
                    return null;
                }

                List<LauncherInfo> launcherInfoCollection = new List<LauncherInfo>();

                //// シリーズごとに
                foreach (var innerProduct in groupedProduct)
                {
                    //// XX.1000 ~ XX.9999
                    if (innerProduct.FirstOrDefault().Generation == ObtatoGeneration.Online)
                    {
                        foreach (LauncherInfo info in innerProduct)
                        {
                            if (info != null)
                            {
                                launcherInfoCollection.Add(info);
                            }
                        }
                        continue;
                    }

                    //// 最大Generationが現行となる。
                    LauncherInfo latestGenerationProduct = innerProduct.First<LauncherInfo>(
                        i => i.Generation == innerProduct.Max(ii => ii.Generation));
                    if (latestGenerationProduct != null)
                    {
                        latestGenerationProduct.SetMultipleProductName(innerProduct);
                        launcherInfoCollection.Add(latestGenerationProduct);
                    }
                }

                if (launcherInfoCollection.Count > 0)
                {
                    // The result is sorted here as well, which is why Refresh passes no comparer
                    // when it builds Items from this method.
                    return launcherInfoCollection.OrderBy(p => p.Code, new ProductCodeComparer());
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        #region　プロダクト情報取得

        /// <summary>
        /// ProductGrade辞書を取得する
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private Dictionary<int, IProductInfoHepler> GetProductInformationDictionary(ObservableCollection<LauncherInfo> list)
        {
            try
            {
                Dictionary<int, IProductInfoHepler> hashTable = new Dictionary<int, IProductInfoHepler>();
                // A Code that appears twice makes Add throw, and the catch then returns null for
                // the whole dictionary instead of a partial one.
                list.ToList().ForEach(i =>
                {
                    if (!string.IsNullOrEmpty(i.ProductPath))
                    {
                        ProductInfoHelper.ProductInfoHelper helper = new ProductInfoHelper.ProductInfoHelper();
                        if (helper.Inizialize(i.ProductPath))
                        {
                            hashTable.Add(i.Code, helper);
                        }
                    }
                });
                return hashTable;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 指定されたコードの製品以外をクリアします
        /// </summary>
        /// <param name="exceptedCode">除外する製品コード</param>
        private void ClearProductMenu(int exceptedCode)
        {
            // Each item receives this method as ClearProductMenu, so selecting one product can
            // deselect every other selected item. Items is read when the callback runs, so it acts
            // on the current collection.
            this.Items.Where(p => p.Code != exceptedCode && p.IsSelected).ToList().ForEach(p => p.IsSelected = false);
        }

        /// <summary>
        /// Gets 製品有効化情報
        /// </summary>
        public ObservableCollection<ProductLicenseInfo> ProductLicenseInfo { get; private set; }

        private void RefreshProductLicenseInfo()
        {
            // When Items is null, ProductLicenseInfo keeps its previous value and no notification
            // is raised.
            if (this.Items == null)
            {
                return;
            }

            List<ProductLicenseInfo> license = new List<ProductLicenseInfo>();
            foreach (LauncherInfo info in this.Items)
            {
                if (info.Generation != ObtatoGeneration.Online)
                {
                    ProductLicenseInfo productLicenseInfo = new ProductLicenseInfo();
                    if (productLicenseInfo != null)
                    {
                        productLicenseInfo.Info = info;
                        productLicenseInfo.Code = info.Code;
                        productLicenseInfo.ProductName = info.Name;
                        // A product gets an entry only when it has a cached helper and
                        // ResetActivateState returns true. Any other product is left out of the
                        // list entirely rather than shown as unactivated.
                        if (this.ProductInformationDictionary.ContainsKey(info.Code))
                        {
                            var helper = this.ProductInformationDictionary[info.Code];
                            if (helper != null && helper.ResetActivateState())
                            {
                                productLicenseInfo.IsLicenseActivated = helper.IsActivated;
                                productLicenseInfo.IsUserRegistered = helper.IsUserRegistered;
                                productLicenseInfo.LicensedCode = helper.ProductId;
                                productLicenseInfo.IsProductRegistered = this.GetProductRegistered(helper);
                                license.Add(productLicenseInfo);
                            }
                        }
                    }
                }
            }

            this.ProductLicenseInfo = new ObservableCollection<ProductLicenseInfo>(license);
            this.OnPropertyChanged("ProductLicenseInfo");
        }

        private bool GetProductRegistered(IProductInfoHepler helper)
        {
            // Registration matches the string form of a contract's AccountNum against the helper's
            // CustomerNumber; a null AccountNum never matches. When the user is not logged in, the
            // result is always false.
            if (Communicate.AppModel.Singleton.IsLoggedIn)
            {
                // 製品有効化画面から
                return Communicate.AppModel.Singleton.LoginInfo.UserInfo.ContractInfoList.Exists(
                    (Obtato.CommonApp.CCProxy.Communication.DataDef.ContractInfoMypage c) => c.AccountNum != null ? c.AccountNum.ToString() == helper.CustomerNumber : false);
            }

            return false;
        }
    }
}
