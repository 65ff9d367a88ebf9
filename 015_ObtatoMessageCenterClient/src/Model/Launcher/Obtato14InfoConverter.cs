/*
 * Maps the registry entries of the generation-14 products (the generation before GuidTable starts)
 * to product items: the category names the product line, one step before the generation-15
 * category, and the code is the generation-15 code minus 10.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System.Collections.Generic;
    using Obtato.MessageCenter.Client.Model;

    internal static class Obtato14InfoConverter
    {
        private static readonly Dictionary<string, int> CodeTable = new Dictionary<string, int>
        {
            { "Kaikei20", 1200 },
            { "Kyuyo17", 3170 },
            { "Hanbai17", 2175 },
            { "Seikyu14", 5140 },
            { "Kokyaku8", 4081 },
        };

        /// <summary>
        /// 14製品のカテゴリ
        /// </summary>
        public static ICollection<string> Obtato14CategoryTable
        {
            get { return CodeTable.Keys; }
        }

        /// <summary>
        /// レジストリのカテゴリとモジュールIDを製品情報に変換します。変換できない場合は null。
        /// </summary>
        public static ProductInfoItem Convert(string category, string moduleID)
        {
            int code;
            if (category == null || !CodeTable.TryGetValue(category, out code))
            {
                return null;
            }

            return new ProductInfoItem(code, ObtatoGeneration.None, category, moduleID, null);
        }
    }
}
