/*
 * Turns launch arguments into one start reason and, for product launches, a product code. The
 * constructor runs GetReason once. GetReason tries the data-open arguments first, then the
 * product-launch prefix, then the remaining single switches, and the first answer other than None
 * wins. ProductCode is set only on the product path, so it stays null for every other reason. Each
 * argument is uppercased and then compared exactly with the resource value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.CommonApp.CCProxy.Communication.Properties;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// アプリケーションの起動状態を表すクラス
    /// </summary>
    internal class StartupState
    {
        /// <summary>
        /// 製品コードの一覧
        /// </summary>
        internal static int[] CodeTable = new int[]
        {
                    1206, 1200, 
                    3172, 3170, 
                    2175, 5140, 
                    4081, 1216,
                    
                    1210, 3182, 
                    3180, 2185, 
                    5150, 4091, 
                    1226, 1220,
                    
                    3192, 3190, 
                    2195, 5160, 
                    4101, 1236, 
                    1230, 3202,
                    
                    3200, 2205, 
                    5170, 4111, 
                    1246, 1240, 
                    3212, 3210,
                    
                    2215, 5180, 
                    4121, 1256, 
                    1250, 3222,
                    
                    3220, 2225, 
                    5190, 4131, 
                    1266, 1260, 
                    3232, 3230, 
                    
                    2235, 5200, 
                    4141, 1276, 
                    1270, 3242,

                    3240, 2245, 
                    5210, 4151, 
                    1286, 1280,
                    
                    3252, 3250, 
                    2255, 5220, 
                    4161, 1296,

                    1290, 3262, 
                    3260, 2265, 
                    5230, 4171, 
                    1306, 1300, 
                    
                    3272, 3270,
                    2275, 5240,
                    4181, 1316,
                    
                    1310, 3282, 
                    3280, 2285, 
                    5250, 4191
                
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args"></param>
        public StartupState(string[] args)
        {
            // Reason is fixed here, and ProductCode is filled as a side effect only when the
            // product check runs.
            this.Reason = this.GetReason(args);
        }

        /// <summary>
        /// 起動要因を表す識別値を取得します。
        /// </summary>
        public StartupReason Reason { get; private set; }

        /// <summary>
        /// 製品コードを取得を表す識別値を取得します。
        /// </summary>
        public int? ProductCode { get; private set; }

        /// <summary>
        /// 起動要因を表す識別値を返します。
        /// </summary>
        /// <param name="args">起動時に渡された起動パラメータ</param>
        /// <returns>起動要因を表す識別値</returns>
        private StartupReason GetReason(string[] args)
        {
            // A null or empty argument list gives None without running any check.
            if ((args == null) ||
                (args.Length == 0))
            {
                return StartupReason.None;
            }

            StartupReason reason = this.GetDataOpenReason(args);
            if (reason != StartupReason.None)
            {
                return reason;
            }

            reason = this.GetProductReason(args);
            if (reason != StartupReason.None)
            {
                return reason;
            }

            reason = this.GetOtherReason(args);
            if (reason != StartupReason.None)
            {
                return reason;
            }

            return StartupReason.None;
        }

        /// <summary>
        /// データオープン時のパラメータを判別して起動要因を取得します。
        /// </summary>
        /// <param name="args">起動時に渡された起動パラメータ</param>
        /// <returns></returns>
        private StartupReason GetDataOpenReason(string[] args)
        {
            // This check needs an argument equal, after uppercasing, to the data-open switch.
            // Without one it returns None and GetReason moves on to the product check.
            string foundParam = args.ToList().Find(a => a.ToUpper() == Resources.BootParam_DataOpen);
            if (string.IsNullOrEmpty(foundParam))
            {
                return StartupReason.None;
            }

            // The sub-option keys come from combined resource strings. Each has as many characters
            // dropped as the data-open switch plus one space, which leaves a word that must appear
            // as its own argument.
            string remove = string.Format("{0} ", Resources.BootParam_DataOpen);
            var kvps = new KeyValuePair<string, StartupReason>[]
            {
                new KeyValuePair<string, StartupReason>(Resources.BootParam_DataOpen_OLRenkei.Substring(remove.Length), StartupReason.DataOpen_OLRenkei),
                new KeyValuePair<string, StartupReason>(Resources.BootParam_DataOpen_Local.Substring(remove.Length), StartupReason.DataOpen_Local)
            };

            // OLRenkei is tried before Local, so when both are passed the result is
            // DataOpen_OLRenkei.
            foreach (var kvp in kvps)
            {
                if (!string.IsNullOrEmpty(args.ToList().Find(a => a.ToUpper() == kvp.Key)))
                {
                    return kvp.Value;
                }
            }

            // The data-open switch with neither sub-option still counts as DataOpen.
            return StartupReason.DataOpen;
        }

        /// <summary>
        /// 製品ランチャー呼出し時のパラメータを判別して起動要因を取得します。
        /// </summary>
        /// <param name="args">起動時に渡された起動パラメータ</param>
        /// <returns></returns>
        private StartupReason GetProductReason(string[] args)
        {
            // Only the first argument that starts with the product root is used, and later ones
            // are ignored.
            string foundParam = args.ToList().Find(a => a.ToUpper().StartsWith(Resources.BootParam_Product_Root));
            if (string.IsNullOrEmpty(foundParam))
            {
                return StartupReason.None;
            }

            // Maps a parsed number to a table entry. An exact match is returned as it is;
            // otherwise the first entry sharing every digit but the last is returned. For example,
            // 3171 has no exact entry, and 3171 / 10 = 317 matches both 3172 and 3170, so 3172,
            // which comes first in the table, is returned. Likewise 1209 gives 1206.
            Func<int, int?> codeGetLogic = i =>
                {
                    if (CodeTable.ToList().Exists(c => (c == i)))
                    {
                        return CodeTable.ToList().Find(c => (c == i));
                    }

                    // FirstOrDefault yields 0 when nothing matches. The table holds no 0, so 0
                    // means not found and null is returned.
                    int res = CodeTable.ToList().ToList().FirstOrDefault(c => ((c / 10) == (i / 10)));
                    if (res != 0)
                    {
                        return res;
                    }

                    return null;
                };

            foundParam = foundParam.Substring(Resources.BootParam_Product_Root.Length);
            int num;
            // If the text after the root is not an integer, ProductCode stays null, yet the reason
            // below is still Product.
            this.ProductCode = int.TryParse(foundParam, out num) ? codeGetLogic(num) : null;

            return StartupReason.Product;
        }

        /// <summary>
        /// その他の起動要因を取得します。
        /// </summary>
        /// <param name="args">起動時に渡された起動パラメータ</param>
        /// <returns></returns>
        private StartupReason GetOtherReason(string[] args)
        {
            // The order sets priority: when several switches are passed, the earliest one in this
            // list wins.
            var kvps = new KeyValuePair<string, StartupReason>[]
            {
                new KeyValuePair<string, StartupReason>(Resources.BoorParam_SupportService, StartupReason.SupportService),
                new KeyValuePair<string, StartupReason>(Resources.BootParam_Logon, StartupReason.Logon),
                new KeyValuePair<string, StartupReason>(Resources.BoorParam_Service, StartupReason.Service),
                new KeyValuePair<string, StartupReason>(Resources.BootParam_Silent, StartupReason.Hidden)
            };

            foreach (var kvp in kvps)
            {
                if (!string.IsNullOrEmpty(args.ToList().Find(a => a.ToUpper() == kvp.Key)))
                {
                    return kvp.Value;
                }
            }

            // None here makes GetReason return None as well.
            return StartupReason.None;
        }
    }
}
