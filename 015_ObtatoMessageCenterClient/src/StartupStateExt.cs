/*
 * Reports true only for a product launch whose code was resolved. A product launch with an
 * unparsable or unknown code gives false.
 */
using Obtato.CommonApp.CCProxy.Communication;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 起動要因を判別する拡張メソッドを格納したクラス。
    /// </summary>
    internal static class StartupStateExt
    {
        /// <summary>
        /// 製品のランチャー起動時に製品コード判別が成功しているかどうか。
        /// </summary>
        /// <param name="s"></param>
        /// <returns>製品コード判別が成功していればtrue</returns>
        public static bool HasProductCode(this StartupState s)
        {
            if (s.Reason != StartupReason.Product)
            {
                return false;
            }
            return s.ProductCode.HasValue;
        }
    }
}
