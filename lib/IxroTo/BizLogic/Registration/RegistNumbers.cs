/*
 * Checks typed numbers and hands them to ProductInfo to store: serial numbers through the license
 * record, account numbers through the registry.
 */
using System;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 入力された番号を検査して製品のライセンス情報に登録します。
    /// </summary>
    public static class RegistNumbers
    {
        /// <summary>製品シリアル番号を登録します。</summary>
        /// <exception cref="FormatException">番号が正しくない場合</exception>
        public static void RegistSerialNo(ProductInfo product, string serialNo)
        {
            // Parse throws before anything is saved, and SaveSerialNo throws if StartupProduct has
            // not run.
            product.SaveSerialNo(SerialNo.Parse(serialNo));
        }

        /// <summary>お客様番号(7桁の数字)を登録します。</summary>
        /// <exception cref="FormatException">番号が正しくない場合</exception>
        public static void RegistAccountNo(ProductInfo product, string accountNo)
        {
            string s = ObtatoRegNo.Normalize(accountNo);
            long number;
            // Reuses the registration number's separator stripping, so "123-4567" is accepted. The
            // value is stored as a number, so "0012345" becomes 12345.
            if (s.Length != 7 || !long.TryParse(s, out number) || number < 0)
                throw new FormatException("お客様番号が正しくありません。");
            product.SaveAccountNo(number);
        }
    }
}
