namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// アップデート処理の起動のされ方です。
    /// </summary>
    public enum FireworkMode
    {
        /// <summary>利用者がオンラインアップデートを実行</summary>
        OnlineUpdate,
        /// <summary>製品登録からのオンラインアップデート</summary>
        OnlineUpdateFromRegister,
        /// <summary>自動実行(自動インストール)</summary>
        AutoExecUpdaterAutoUpdate,
        /// <summary>自動実行(確認のみ)</summary>
        AutoExecUpdaterCheck,
        /// <summary>自己アップデート後の自動実行</summary>
        SelfUpdateAutoExec,
        /// <summary>バックグラウンドダウンロード</summary>
        Background,
        /// <summary>更新通知</summary>
        UpdateNotificationFireworkMode,
        /// <summary>製品起動時の緊急の更新プログラムの確認</summary>
        UrgencyUpdate,
    }
}
