namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 弥生製品登録番号の登録結果(続けて入力が必要な番号)です。
    /// </summary>
    public enum RegistResult
    {
        /// <summary>登録完了</summary>
        OK,
        /// <summary>入手方法の選択が必要</summary>
        ProductNo,
        /// <summary>製品シリアル番号の入力が必要</summary>
        SerialNo,
        /// <summary>お客様番号の入力が必要</summary>
        CustomerNo,
    }
}
