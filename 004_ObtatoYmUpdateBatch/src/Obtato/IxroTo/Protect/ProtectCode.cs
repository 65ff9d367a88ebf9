/*
 * Holds a fixed byte key that Key returns and IsMatch compares against caller input.
 */
using System.Security;

namespace Obtato.IxroTo.Protect
{
    /// <summary>
    /// 保護機構のための暗号キーを定義するクラスです。
    /// </summary>
    internal static class ProtectCode
    {
        /// <summary>
        /// パブリックキーを取得します。
        /// </summary>
        public static byte[] Key
        {
            get {
                return ProtectCode.key;
            }
        }

        /// <summary>
        /// キーが一致するか判定します。
        /// </summary>
        /// <param name="input">比較する入力値。</param>
        /// <returns>指定した入力が一致する場合、true。そうでなければ false。</returns>
        public static bool IsMatch(byte[] input)
        {
            // Compares lengths first and then each byte in turn, returning false at the first
            // mismatch; a null input throws on the Length access.
            if (ProtectCode.key.Length != input.Length) {
                return false;
            }
            for (int i = 0; i < ProtectCode.key.Length; i++) {
                if (ProtectCode.key[i] != input[i]) {
                    return false;
                }
            }

            return true;
        }

        #region 暗号キーデータ

        /// <summary>
        /// 暗号キーを表します。
        /// </summary>
        private static readonly byte[] key = {
            0x00 /* KEY_PLACEHOLDER */
        };

        #endregion
    }
}
