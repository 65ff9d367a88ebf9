/*
 * Luhn mod-10 check digits shared by the registration and serial number types. Compute derives the
 * digit for a payload, and IsValid checks a number whose last digit should be that check digit.
 */
namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 番号のチェックデジット(Luhn 方式 mod 10)を計算します。
    /// </summary>
    public static class CheckDigit
    {
        /// <summary>数字列に付けるチェックデジットを返します。</summary>
        public static int Compute(string digits)
        {
            int sum = 0;
            // Doubling starts at the rightmost payload digit because the check digit will sit to
            // its right. For example, "7992739871" sums to 67, which gives (10 - 7) % 10 = 3.
            bool doubleIt = true;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                int d = digits[i] - '0';
                if (doubleIt)
                {
                    d *= 2;
                    if (d > 9) d -= 9;
                }
                sum += d;
                doubleIt = !doubleIt;
            }
            // The outer % 10 turns a sum ending in 0 into 0 rather than 10. An empty string gives
            // 0.
            return (10 - sum % 10) % 10;
        }

        /// <summary>数字だけでできていて、最後の桁が正しいチェックデジットかどうか</summary>
        public static bool IsValid(string number)
        {
            // A single character has no payload, so at least two are required.
            if (string.IsNullOrEmpty(number) || number.Length < 2)
                return false;
            foreach (char c in number)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return Compute(number.Substring(0, number.Length - 1)) == number[number.Length - 1] - '0';
        }
    }
}
