namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// お客様番号の情報です。
    /// </summary>
    public class AccountInfo
    {
        public AccountInfo(string customerNo)
        {
            CustomerNo = customerNo;
            long number;
            if (customerNo != null && long.TryParse(customerNo, out number))
                Number = number;
        }

        /// <summary>お客様番号(7桁)。未登録なら null</summary>
        public string CustomerNo { get; private set; }

        /// <summary>お客様番号の数値。未登録なら null</summary>
        public long? Number { get; private set; }
    }
}
