namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 更新処理の動作モードです。
    /// </summary>
    public enum FireworkMode
    {
        /// <summary>製品起動時の緊急の更新プログラムの確認</summary>
        UrgencyUpdate,
    }
}
