/*
 * Eleven-digit serial number, checked with the shared separator stripping and Luhn check and kept
 * only in normalized form.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 製品シリアル番号(11桁: 数字10桁とチェックデジット1桁)です。
    /// </summary>
    public class SerialNo
    {
        /// <summary>桁数</summary>
        public const int Length = 11;

        private readonly string _number;

        private SerialNo(string number)
        {
            _number = number;
        }

        /// <summary>番号を解析します。</summary>
        /// <exception cref="FormatException">番号が正しくない場合</exception>
        public static SerialNo Parse(string number)
        {
            string s = ObtatoRegNo.Normalize(number);
            // The eleventh digit must equal the check digit computed over the first ten; spaces
            // and hyphens in the input are removed first.
            if (s.Length != Length || !CheckDigit.IsValid(s))
                throw new FormatException("製品シリアル番号が正しくありません。");
            return new SerialNo(s);
        }

        public override string ToString()
        {
            return _number;
        }
    }
}
