/*
 * Fills a FireworkContext from UpdateServer. Each method looks up the product ID of the product's
 * current grade, asks the server for one item and stores the answer in its own context property;
 * the registration check stores nothing and throws on a rejected number. FireworkContext's urgency
 * checks need both UserSegment and UpdateList to have been set here.
 */
using System.Linq;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmServer;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// コンテキストの製品についてサーバーへ問い合わせる処理です。
    /// </summary>
    public static class FireworkContextExtendedService
    {
        /// <summary>自己アップデートリストを取得します。</summary>
        public static void GetSelfUpdateList(FireworkContext context)
        {
            var entries = UpdateServer.GetSelfUpdateList(context.Product.GetCurrentGradeDefInfo().ProductID);
            // Server entries are copied field by field into SelfUpdateModule; an empty answer
            // leaves HasSelfUpdateResult false.
            context.SelfUpdateList = new SelfUpdateList(entries.Select(e => new SelfUpdateModule
            {
                module_id = e.module_id,
                module_name = e.module_name,
                version = e.version,
                file_name = e.file_name,
            }));
        }

        /// <summary>利用者の契約ランクを取得します。</summary>
        public static void GetUserSegment(FireworkContext context)
        {
            context.UserSegment = Segment.Parse(UpdateServer.GetUserSegment(context.Product.GetCurrentGradeDefInfo().ProductID));
        }

        /// <summary>更新リストを取得します。</summary>
        public static void GetUpdateList(FireworkContext context)
        {
            context.UpdateList = new UpdateList(UpdateServer.GetUpdateList(context.Product.GetCurrentGradeDefInfo().ProductID).Select(e => new UpdateModuleInfo(e)));
        }

        /// <summary>製品登録番号をサーバーで確認します。不正なら SVResInvalidInstNumException を投げます。</summary>
        public static void CheckObtatoRegNo(FireworkContext context)
        {
            // A false answer throws with the fixed result code 1; a true answer returns without
            // storing anything.
            if (!UpdateServer.CheckRegistrationNumber(context.Product.GetCurrentGradeDefInfo().ProductID))
                throw new SVResInvalidInstNumException(1);
        }
    }
}
