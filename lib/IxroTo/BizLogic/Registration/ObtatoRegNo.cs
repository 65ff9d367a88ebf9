/*
 * Parses and validates 16-digit registration numbers. Normalize strips spaces and hyphens,
 * CheckAllTableSource checks the length and the Luhn digit, and Parse builds an instance only from
 * a number that passes. The properties read fixed positions of the stored normalized string.
 */
using System;
using System.Globalization;

namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 弥生製品登録番号(16桁)です。
    /// 製品番号4桁・ライセンス数2桁・通し番号9桁・チェックデジット1桁で構成します。
    /// ライセンス数が 00 の番号はスキップ番号で、画面には表示しません。
    /// </summary>
    public class ObtatoRegNo
    {
        /// <summary>桁数</summary>
        public const int Length = 16;

        private readonly string _number;

        /// <summary>
        /// Private so every instance comes through Parse and holds 16 checked digits.
        /// </summary>
        private ObtatoRegNo(string number)
        {
            _number = number;
        }

        /// <summary>製品番号</summary>
        public uint ProductID
        {
            // Leading zeros drop, so a number starting "0123" gives 123, which is comparable with
            // a grade's uint ProductID.
            get { return uint.Parse(_number.Substring(0, 4), CultureInfo.InvariantCulture); }
        }

        /// <summary>ライセンス数</summary>
        public uint LicenseCount
        {
            get { return uint.Parse(_number.Substring(4, 2), CultureInfo.InvariantCulture); }
        }

        /// <summary>スキップ番号かどうか</summary>
        public bool IsSkip
        {
            get { return LicenseCount == 0; }
        }

        /// <summary>
        /// 空白と区切りを除いた番号が16桁の数字で、チェックデジットが正しいかどうかを判定します。
        /// </summary>
        public static bool CheckAllTableSource(string number)
        {
            string s = Normalize(number);
            // For example, "1234-5678 9012-3456" normalizes to 16 characters. Other separators
            // such as '/' remain and make the check fail.
            return s.Length == Length && CheckDigit.IsValid(s);
        }

        /// <summary>番号を解析します。</summary>
        /// <exception cref="FormatException">番号が正しくない場合</exception>
        public static ObtatoRegNo Parse(string number)
        {
            if (!CheckAllTableSource(number))
                throw new FormatException("弥生製品登録番号が正しくありません。");
            // Normalized again so ToString returns the digits only, without the input's
            // separators.
            return new ObtatoRegNo(Normalize(number));
        }

        public override string ToString()
        {
            return _number;
        }

        internal static string Normalize(string number)
        {
            // Null becomes empty, so callers get a length failure rather than a
            // NullReferenceException.
            return (number ?? string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty);
        }
    }
}
