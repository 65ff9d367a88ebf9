/*
 * Carries the chosen update from the selection step to the run step through data-contract
 * serialization, and holds the global update-working mutex for the process that built it. Create
 * takes the mutex or throws UpdateWorkingException, then copies the mode, segment, URLs and
 * not-yet-installed modules from the FireworkContext. Only the product path is serialized; Product
 * rebuilds ProductInfo from that path on first access. Dispose releases the mutex unless
 * IsDeleteMutex was cleared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmUtil;
using Obtato.YmWorkflow.Services;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 選択処理から実行処理へ渡すアップデートの内容です。製品は実行ファイルのパスで渡します。
    /// Create したプロセスは、Dispose するまでアップデート実行中のミューテックス("YmUpdateWorking")を保持します。
    /// </summary>
    [DataContract]
    public class UpdateBatchContext : IDisposable
    {
        /// <summary>アップデート実行中を表すミューテックスの名前</summary>
        public const string UpdateWorkingMutexName = "YmUpdateWorking";

        /// <summary>
        /// This is not a data member, so a deserialized copy holds no mutex and Dispose on it does
        /// nothing.
        /// </summary>
        private NamedGlobalMutex updateWorking;
        private ProductInfo product;

        [DataMember]
        private string productPath;

        public UpdateBatchContext()
        {
            UpdateModules = new List<UpdateModuleInfo>();
            IsDeleteMutex = true;
        }

        /// <summary>コンテキストから作成し、アップデート実行中のミューテックスを取得します。</summary>
        /// <exception cref="UpdateWorkingException">ほかのアップデートが実行中のとき</exception>
        public static UpdateBatchContext Create(FireworkContext context)
        {
            var mutex = new NamedGlobalMutex(UpdateWorkingMutexName);
            // When Lock fails, the mutex object is disposed before throwing, so no failed instance
            // stays open.
            if (!mutex.Lock())
            {
                mutex.Dispose();
                throw new UpdateWorkingException();
            }
            var result = new UpdateBatchContext
            {
                Mode = context.Mode,
                UserSegment = context.UserSegment,
                UrlList = context.UrlList,
                product = context.Product,
                productPath = context.Product.ModulePath,
                updateWorking = mutex,
            };
            // Only modules missing from the registry are passed on, so installed ones are not run
            // again.
            result.UpdateModules.AddRange(context.ToUpdateModuleCollection().ToUninstallModules().UpdateModules);
            return result;
        }

        [DataMember]
        public FireworkMode Mode { get; set; }

        [DataMember]
        public Segment UserSegment { get; set; }

        [DataMember]
        public UrlList UrlList { get; set; }

        [DataMember]
        public List<UpdateModuleInfo> UpdateModules { get; set; }

        /// <summary>対象製品</summary>
        public ProductInfo Product
        {
            get
            {
                // After deserialization, product is null, so ProductInfo is built from productPath
                // on first read and cached.
                if (product == null)
                    product = new ProductInfo(productPath);
                return product;
            }
        }

        /// <summary>Dispose でミューテックスを解放するかどうか(既定は true)</summary>
        public bool IsDeleteMutex { get; set; }

        public void Dispose()
        {
            if (updateWorking != null)
            {
                if (IsDeleteMutex)
                    updateWorking.Dispose();
                // The field is cleared even when the mutex is kept, so a second Dispose does
                // nothing.
                updateWorking = null;
            }
        }
    }
}
