/*
 * Holds a fixed byte key, built once from a UTF-8 string, which callers read through Key and can
 * compare against with IsMatch.
 */
using System.Text;

namespace Obtato.IxroTo.Protect
{
    /// <summary>
    /// このクラスは保護されたコードを含んでいます
    /// </summary>
    internal static class ProtectCode
    {
        #region プロパティ

        /// <summary>
        /// サーバーパス用復元鍵を取得します
        /// </summary>
        public static byte[] Key
        {
            get
            {
                // Returns the stored array itself rather than a copy, so every caller sees the
                // same bytes.
                return ProtectCode.key;
            }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 比較配列を同一比較します
        /// </summary>
        /// <param name="input">比較配列</param>
        /// <returns>比較結果</returns>
        public static bool IsMatch(byte[] input)
        {
            // A length mismatch answers false before any byte is read, and input must not be null.
            if (ProtectCode.key.Length != input.Length)
            {
                return false;
            }

            for (int i = 0; i < ProtectCode.key.Length; i++)
            {
                if (ProtectCode.key[i] != input[i])
                {
                    return false;
                }
            }

            return true;
        }
        #endregion メソッド

        /// <summary>
        /// サーバーパス用復元鍵
        /// </summary>
        private static byte[] key = Encoding.UTF8.GetBytes("SERVER_PATH_KEY_PLACEHOLDER");
    }
}
