/*
 * Base class for one launch target built around a ProductInfoItem. It exposes that item's values,
 * strips version digits from the name, and raises PropertyChanged when the selection changes. On
 * selection it first runs the menu-reset callbacks that its owner set. Subclasses provide the
 * launch and manual paths. SetMultipleProductName chooses a label for a group only when the group
 * holds both editions of accounting or payroll, telling them apart by the last digit of Code.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Obtato.MessageCenter.Client.Properties;

    /// <summary>
    /// 起動先の情報です。
    /// </summary>
    internal abstract class LauncherInfo : INotifyPropertyChanged
    {
        #region インスタンス変数

        /// <summary>
        /// 製品情報。
        /// </summary>
        private ProductInfoItem productInfoItem;

        /// <summary>
        /// 選択状態。
        /// </summary>
        public bool isSelected;

        /// <summary>
        /// 複数製品名。
        /// </summary>
        private string multipleProdutName;

        #endregion

        /// <summary>
        /// ProductIDの製品番号(最後1桁目)が、青マーク製品のもの。
        /// </summary>
        private static readonly int ProductIDLastNodeBlue;

        #region プロパティ

        /// <summary>
        /// 起動するファイルのパスを取得・設定します。
        /// </summary>
        public abstract string ProductPath { get; protected set; }

        /// <summary>
        /// マニュアルのファイルのパスを取得・設定します。
        /// </summary>
        public abstract string ManualPath { get; protected set; }

        /// <summary>
        /// コンテキストメニューを初期化するメソッドを取得・設定します。
        /// </summary>
        public Action ClearContentsMenu { private get; set; }

        /// <summary>
        /// コンテキストメニューを初期化するメソッドを取得・設定します。
        /// </summary>
        public Action<int> ClearProductMenu { private get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="productInfoItem">製品情報。</param>
        protected LauncherInfo(ProductInfoItem productInfoItem)
        {
            // Stores the reference. SetCode and SetGeneration write into this same item, so any
            // other holder of it sees the change.
            this.productInfoItem = productInfoItem;
        }
        #endregion

        #region プロパティ(製品情報の項目)
        #region ProductInfoItem.Code
        /// <summary>
        /// 製品情報の、使用製品コードを取得します。
        /// </summary>
        public int Code
        {
            get { return this.productInfoItem.Code; }
        }

        /// <summary>
        /// 製品情報の、使用製品コードを設定します。
        /// </summary>
        public void SetCode(int code)
        {
            this.productInfoItem.Code = code;
        }
        #endregion

        #region ProductInfoItem.Generation
        /// <summary>
        /// 製品情報の、世代を取得します。
        /// </summary>
        public ObtatoGeneration Generation
        {
            get { return this.productInfoItem.Generation; }
        }

        /// <summary>
        /// 世代番号16以降かどうか
        /// </summary>
        public bool IsAfter16Product
        {
            // Online is excluded before the numeric check. The result depends on the integer
            // values of the ObtatoGeneration members, not on their names.
            get { return (Generation != ObtatoGeneration.Online) && (16 <= (int)Generation); }
        }

        /// <summary>
        /// 製品情報の、世代番号を設定します。
        /// </summary>
        public void SetGeneration(ObtatoGeneration g)
        {
            this.productInfoItem.Generation = g;
        }
        #endregion

        #region ProductInfoItem.Name
        /// <summary>
        /// 製品情報の、製品名を取得します。
        /// </summary>
        public string Name
        {
            get { return this.productInfoItem.Name; }
        }

        /// <summary>
        /// 製品情報の、製品名からバージョン番号を消した文字列を取得します。
        /// </summary>
        public string NameWithoutMajorVersion
        {
            // Removes every run of two digits anywhere in the name, then trailing spaces. A name
            // ending in " 16" loses "16" and the space. A three-digit run such as "123" keeps its
            // last digit "3".
            get { return Regex.Replace(this.productInfoItem.Name, @"\d\d", "").TrimEnd(); }
        }

        /// <summary>
        /// 製品情報の、カテゴリーを取得します。
        /// </summary>
        public string Category
        {
            get { return this.productInfoItem.Category; }
        }
        #endregion
        #endregion

        /// <summary>
        /// 選択状態を取得・設定します。
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Assigning the current value does nothing and raises no event.
                if (this.isSelected != value)
                {
                    // 新しく選択状態にした場合に、
                    // 設定されているコンテキストメニューを初期化するメソッドを順次呼び出します。
                    if (value)
                    {
                        // Both callbacks run before the field changes, so during them IsSelected
                        // still returns false. Deselecting skips them.
                        if (this.ClearContentsMenu != null)
                        {
                            this.ClearContentsMenu();
                        }

                        if (this.ClearProductMenu != null)
                        {
                            this.ClearProductMenu(this.Code);
                        }
                    }

                    this.isSelected = value;
                    // The event fires only after the new value is stored, so handlers read the
                    // updated state.
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 複数製品名を設定します。
        /// </summary>
        public void SetMultipleProductName(IGrouping<int, LauncherInfo> group)
        {
            // A group of zero or one items always clears the label.
            if (group.Count() <= 1)
            {
                this.multipleProdutName = string.Empty;
                return;
            }

            // 会計以外（給与）は、製品名文字列を空にしておく
            if (group.Key != 1 && group.Key != 3)
            {
                this.multipleProdutName = string.Empty;
                return;
            }

            // Materializes the group once, so the counting overload does not enumerate the group
            // again.
            var launcher = group.Select(g => g).ToList();

            this.SetMultipleProductName(launcher, group.Key);
        }

        /// <summary>
        /// 複数製品名を設定します。
        /// </summary>
        public void SetMultipleProductName(IEnumerable<LauncherInfo> items, int node)
        {
            // Edition is read from the last decimal digit of Code. For example, 1226 % 10 = 6 and
            // 1220 % 10 = 0. An item counts as blue when that digit equals ProductIDLastNodeBlue.
            Func<int, int> lastNode = c => c % 10;

            var blue = items.Count(i => lastNode(i.Code) == LauncherInfo.ProductIDLastNodeBlue);
            var black = items.Count(i => lastNode(i.Code) != LauncherInfo.ProductIDLastNodeBlue);
            // Needs at least one item on each side. A group whose items all share the blue digit,
            // or all differ from it, gets an empty label.
            if (blue == 0 || black == 0)
            {
                // 片方が0の場合は、混在製品とは云わない
                this.multipleProdutName = string.Empty;
                return;
            }

            // Any node other than 1 falls to the payroll resource string. This overload does not
            // check the node itself.
            this.multipleProdutName =
                node == 1 ? Resources.MultProductName_Kaikei : Resources.MultiProductName_Kyuyo;
        }

        #region INotifyPropertyChanged メンバ

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 製品情報の、FAQのバージョンコードを取得します。
        /// </summary>
        public string FAQVersionCode
        {
            get { return this.productInfoItem.FaqVersionCode; }
        }

        /// <summary>
        /// 製品情報の、他デスクトップFAQのバージョンコードを取得します。
        /// </summary>
        public string[] AdditionalFAQVersionCode
        {
            get { return this.productInfoItem.AdditionalFaqVersionCode; }
        }
    }
}
