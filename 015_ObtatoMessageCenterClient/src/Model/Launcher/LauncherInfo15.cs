/*
 * Launch targets of the products from generation 15 on: each installed module whose product code is a
 * product GUID known to GuidTable becomes one entry with that module's executable path.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System;
    using System.Collections.Generic;
    using Obtato.MessageCenter.Common;

    internal class LauncherInfo15 : LauncherInfo
    {
        #region コンストラクタ(非公開)

        private LauncherInfo15(ProductInfoItem productInfoItem)
            : base(productInfoItem)
        {
        }

        #endregion

        #region プロパティ

        public override string ProductPath { get; protected set; }

        public override string ManualPath { get; protected set; }

        #endregion

        #region 静的メソッド

        public static IEnumerable<LauncherInfo> LoadFromRegistry()
        {
            var launchInfos = new List<LauncherInfo>();
            foreach (var i in InstalledInfo.ReadFromRegistry())
            {
                Guid guid;
                ProductInfoItem item;
                if (!string.IsNullOrEmpty(i.ExePath) && Guid.TryParse(i.ProductCode, out guid) && GuidTable.Instance.Table.TryGetValue(guid, out item))
                {
                    var info = new LauncherInfo15(new ProductInfoItem(item.Code, item.Generation, item.Category, item.Name, item.FaqVersionCode, item.AdditionalFaqVersionCode));
                    info.ProductPath = i.ExePath;
                    launchInfos.Add(info);
                }
            }

            return launchInfos;
        }

        #endregion
    }
}
