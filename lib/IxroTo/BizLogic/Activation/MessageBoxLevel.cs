/*
 * Gives a license-check message's severity: Information, Warning or Error.
 */
namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// ライセンス確認結果のメッセージの重要度です。同じ意味の名前は同じ値の別名です。
    /// </summary>
    public enum MessageBoxLevel
    {
        /// <summary>情報</summary>
        Information,
        /// <summary>
        /// Info equals Information (0), so Warning stays 1 and Error 2.
        /// </summary>
        Info = Information,
        /// <summary>警告</summary>
        Warning,
        /// <summary>エラー</summary>
        Error,
    }
}
