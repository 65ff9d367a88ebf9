/*
 * Keeps, per product, the IDs of update modules the user hid from the list, in an XML file under
 * the OnlineUpdate app-data folder. Serialize writes those IDs from IsVisible; Deserialize reads
 * them back and sets IsVisible on each module passed in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 利用者が一覧に表示しないことにしたモジュールを製品ごとにファイル
    /// (アプリケーションデータ\Obtato\OnlineUpdate\HiddenModules_&lt;モジュールID&gt;.xml)へ保存します。
    /// </summary>
    public class HiddenModuleList
    {
        private readonly string path;

        public HiddenModuleList(ProductInfo product)
        {
            path = Path.Combine(FilePath.GetObtatoAppDataDir("OnlineUpdate"), "HiddenModules_" + product.ModuleDefInfo.ID + ".xml");
        }

        /// <summary>非表示のモジュールの ID を保存します。</summary>
        public void Serialize(IEnumerable<UpdateModuleInfo> modules)
        {
            // Save replaces the whole file, so IDs hidden earlier but absent from this list are
            // dropped.
            new XElement("HiddenModules",
                modules.Where(m => !m.IsVisible).Select(m => new XElement("Module", m.module_id))).Save(path);
        }

        /// <summary>保存した ID のモジュールを非表示に、それ以外を表示にします。</summary>
        public void Deserialize(IEnumerable<UpdateModuleInfo> modules)
        {
            // No file yet means nothing is hidden, so every module becomes visible.
            var hidden = File.Exists(path)
                ? new HashSet<long>(XElement.Load(path).Elements("Module").Select(e => (long)e))
                : new HashSet<long>();
            foreach (UpdateModuleInfo module in modules)
                module.IsVisible = !hidden.Contains(module.module_id);
        }
    }
}
