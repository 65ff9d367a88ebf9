using Obtato.YmServer;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// コンテキストの製品についてサーバーへ問い合わせる処理です。
    /// </summary>
    public static class FireworkContextExtendedService
    {
        /// <summary>製品登録番号をサーバーで確認します。不正なら SVResInvalidInstNumException を投げます。</summary>
        public static void CheckObtatoRegNo(FireworkContext context)
        {
            if (!UpdateServer.CheckRegistrationNumber(context.Product.GetCurrentGradeDefInfo().ProductID))
                throw new SVResInvalidInstNumException(1);
        }
    }
}
