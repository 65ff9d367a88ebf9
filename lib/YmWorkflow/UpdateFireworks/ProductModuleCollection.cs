/*
 * Holds one product's update modules together with the user's segment, and derives filtered
 * collections from them. ToUninstallModules drops modules whose IDs the registry lists as
 * installed. ToBackgroundDownloadableModules narrows that result further by segment and by what is
 * already downloaded. Each filter returns a new collection over the same module instances, so an
 * IsSelected or IsVisible change shows through every collection.
 */
using System.Collections.Generic;
using System.Linq;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmWorkflow.Downloader;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 製品のアップデートモジュールの集まりです。
    /// </summary>
    public class ProductModuleCollection
    {
        public ProductModuleCollection(ProductInfo product, Segment userSegment)
        {
            Product = product;
            UserSegment = userSegment;
            UpdateModules = new List<UpdateModuleInfo>();
        }

        public ProductInfo Product { get; private set; }
        public Segment UserSegment { get; private set; }
        public List<UpdateModuleInfo> UpdateModules { get; private set; }

        public void AddUpdateModules(IEnumerable<UpdateModuleInfo> modules)
        {
            UpdateModules.AddRange(modules);
        }

        /// <summary>レジストリに登録されていない(未導入の)モジュールだけの集まりを返します。要素は同じインスタンスです。</summary>
        public ProductModuleCollection ToUninstallModules()
        {
            // A set of installed IDs makes each membership test cheap; LoadFromRegistry runs again
            // on every call, and nothing is cached.
            var installed = new HashSet<long>(InstalledModule.LoadFromRegistry(null).Select(m => m.ModuleID));
            var result = new ProductModuleCollection(Product, UserSegment);
            result.AddUpdateModules(UpdateModules.Where(m => !installed.Contains(m.module_id)));
            return result;
        }

        /// <summary>
        /// バックグラウンドでダウンロードするモジュール: 未導入で、利用者の契約ランクで導入でき、まだダウンロードしていないものです。
        /// </summary>
        public ProductModuleCollection ToBackgroundDownloadableModules()
        {
            var result = new ProductModuleCollection(Product, UserSegment);
            // Example: of module A (installed), B (needs a higher segment than the user's) and C
            // (not installed, allowed, not yet downloaded), only C is kept.
            result.AddUpdateModules(ToUninstallModules().UpdateModules.Where(m => m.IsInstallableSegment(UserSegment) && !ModuleDownloader.IsDownloaded(m)));
            return result;
        }

        /// <summary>製品の収集カテゴリに導入済みのモジュールを返します。</summary>
        public IEnumerable<InstalledModuleInfo> ToInstalledModulesList()
        {
            return Gathering.GetInstalledModuleList(Product.ModuleDefInfo.GatheringCategory.ToArray());
        }
    }
}
