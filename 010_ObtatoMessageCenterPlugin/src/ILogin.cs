namespace Obtato.MessageCenter.Plugin
{
    /// <summary>
    /// ログイン情報
    /// </summary>
    public interface ILogin
    {
        /// <summary>
        /// ログイン状態
        /// </summary>

        bool Login { get; set; }
    }
}
