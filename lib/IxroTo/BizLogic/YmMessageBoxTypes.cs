namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// YmMessageBox の種類です。
    /// </summary>
    public enum YmMessageBoxTypes
    {
        /// <summary>情報</summary>
        Information,
        /// <summary>警告</summary>
        Warning,
        /// <summary>致命的なエラー</summary>
        Critical,
    }
}
