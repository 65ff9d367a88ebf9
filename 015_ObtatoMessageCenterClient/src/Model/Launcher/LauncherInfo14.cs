/*
 * Collects launch targets from registry data. It keeps entries that have an executable path and a
 * category in Obtato14CategoryTable, turns each into a ProductInfoItem through
 * Obtato14InfoConverter, and wraps each one in a LauncherInfo14. The constructor is private, so
 * LoadFromRegistry is the only way to create instances.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System.Collections.Generic;
    using System.Linq;
    using Obtato.MessageCenter.Common;

    /// <summary>
    /// 起動先の情報で、弥生のレジストリのキーの値を格納したのが14系の場合の処理です。
    /// </summary>
    internal class LauncherInfo14 : LauncherInfo
    {
        #region コンストラクタ(非公開)

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="productInfoItem">製品情報。</param>
        private LauncherInfo14(ProductInfoItem productInfoItem)
            : base(productInfoItem)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// パスを取得します。
        /// </summary>
        public override string ProductPath
        {
            get
            {
                // Always null. The protected setter discards whatever value it receives, so
                // subclasses cannot store a path here.
                return null;
            }

            protected set
            {
            }
        }

        /// <summary>
        /// パスを取得します。
        /// </summary>
        public override string ManualPath
        {
            get
            {
                return null;
            }

            protected set
            {
            }
        }
        #endregion

        #region 静的メソッド

        /// <summary>
        /// レジストリから情報を取得します。
        /// </summary>
        /// <returns>LauncherInfo 取得情報。</returns>
        public static IEnumerable<LauncherInfo> LoadFromRegistry()
        {
            // 14以降製品のレジストリから情報を収集する
            var registries = InstalledInfo.ReadFromRegistry()
                                          .Where(i => !string.IsNullOrEmpty(i.ExePath) && Obtato14InfoConverter.Obtato14CategoryTable.Contains(i.Category));

            // 製品情報の変換
            var launchInfos = new List<LauncherInfo>();
            // The Where filter is lazy, so the registry read and filtering run when this loop
            // starts.
            foreach (var i in registries)
            {
                var productInfo = Obtato14InfoConverter.Convert(i.Category, i.ModuleID);
                // Entries the converter cannot map are dropped without notice.
                if (productInfo != null)
                {
                    launchInfos.Add(new LauncherInfo14(productInfo));
                }
            }

            // Returns null, not an empty sequence, when nothing qualifies, so callers must check
            // for null before they enumerate.
            if (0 < launchInfos.Count)
            {
                return launchInfos;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
