/*
 * Holds a product's account number and password, which cannot change after construction, and also
 * shows the number as a seven-digit customer number.
 */
namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品に登録された口座情報です。
    /// </summary>
    public class AccountInfo
    {
        public AccountInfo(long? number, string password)
        {
            Number = number;
            Password = password;
        }

        /// <summary>口座番号</summary>
        public long? Number { get; private set; }

        /// <summary>パスワード</summary>
        public string Password { get; private set; }

        /// <summary>お客様番号(口座番号の7桁表記)</summary>
        public string CustomerNo
        {
            // Zero-padded to at least seven digits: 123 gives "0000123" and longer numbers stay
            // whole; a null number gives null.
            get { return Number.HasValue ? Number.Value.ToString("D7") : null; }
        }
    }
}
