using System.Collections.Generic;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品のモジュール定義情報です。
    /// </summary>
    public class ModuleDefInfo
    {
        public ModuleDefInfo(long id, string applicationRegkey, List<string> gatheringCategory)
        {
            ID = id;
            ApplicationRegkey = applicationRegkey;
            GatheringCategory = gatheringCategory;
        }

        /// <summary>モジュール ID</summary>
        public long ID { get; private set; }

        /// <summary>製品のレジストリキー</summary>
        public string ApplicationRegkey { get; private set; }

        /// <summary>インストール済みモジュールを収集するカテゴリ</summary>
        public List<string> GatheringCategory { get; private set; }
    }
}
