/*
 * Numeric codes from 0 to 40 for activation states. Several states have extra names bound to the
 * same number, so every alias compares equal to its base member.
 */
namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// 製品のライセンス認証状態です。
    /// 呼び出し元ごとに同じ状態を別の名前で参照するため、同じ意味の名前は同じ値の別名にしています。
    /// ProductInfo が返すのは、この端末だけで到達できる状態(未認証・解除中・定義読込失敗・対象外)だけです。
    /// 認証済みの状態は認証サーバーの応答でしか作られません。
    /// </summary>
    public enum ActivateStatus
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>初期状態(試用)</summary>
        InitTrial = 1,
        /// <summary>初期状態(認証済み)</summary>
        InitActivated = 2,
        /// <summary>認証済み</summary>
        Warrany = 3,
        /// <summary>
        /// Aliases share a value, so Activated == Authenticated is true. A switch cannot list both
        /// as cases, and ToString on 3 returns one of the four names with no guarantee which.
        /// </summary>
        Authenticated = Warrany,
        Activated = Warrany,
        /// <summary>
        /// activateSuccess is 3, which differs from activate (33) and
        /// activateSuccessWithoutServerConnection (34) despite the shared prefix.
        /// </summary>
        activateSuccess = Warrany,
        /// <summary>認証済み(試用からの認証)</summary>
        WarrantyTrial = 4,
        /// <summary>
        /// ActivatedTrial has the same value, 4, as WarrantyTrial.
        /// </summary>
        ActivatedTrial = WarrantyTrial,
        /// <summary>試用中(未認証)</summary>
        TrialWarrany = 5,
        /// <summary>試用期限切れ</summary>
        TrialExpired = 6,
        /// <summary>未認証</summary>
        NotWarranty = 7,
        /// <summary>
        /// These are five aliases of 7. Unauthenticated is not among them, because it is bound to
        /// 11.
        /// </summary>
        Inauthenticated = NotWarranty,
        NotActivated = NotWarranty,
        UnActivated = NotWarranty,
        Unregistered = NotWarranty,
        unAuthorized = NotWarranty,
        /// <summary>試用(未認証)</summary>
        NotWarranty_Trial = 8,
        /// <summary>
        /// Trial equals NotWarranty_Trial (8), not TrialWarrany (5) or InitTrial (1).
        /// </summary>
        Trial = NotWarranty_Trial,
        /// <summary>認証解除中</summary>
        Deactivating = 9,
        /// <summary>
        /// These are three aliases of 9, the deactivating state.
        /// </summary>
        Deactivate = Deactivating,
        Deactivation = Deactivating,
        Disabled = Deactivating,
        /// <summary>認証解除の対象外の製品</summary>
        None = 10,
        /// <summary>モジュール定義情報を読み込めない</summary>
        ModuleDefInfoNG = 11,
        /// <summary>
        /// Unauthenticated is 11, the module-definition failure, even though Inauthenticated and
        /// UnActivated are 7. Parsing these similar names therefore gives different numbers.
        /// </summary>
        Unauthenticated = ModuleDefInfoNG,
        /// <summary>契約期間超過</summary>
        TermOver = 12,
        /// <summary>契約期間超過(認証済み)</summary>
        TermOverActivated = 13,
        /// <summary>未登録(回答済み)</summary>
        UnregistedAnswerd = 14,
        /// <summary>登録済み</summary>
        Registed = 15,
        /// <summary>登録済み(回答済み)</summary>
        RegistedAnswerd = 16,
        /// <summary>認証失敗</summary>
        LoseCheck = 17,
        /// <summary>認証不正</summary>
        LoseAuthentication = 18,
        /// <summary>時差</summary>
        Timelag = 19,
        /// <summary>変換処理未完了</summary>
        UpgradingButNotProcessed = 20,
        /// <summary>解除猶予期間中</summary>
        CountingDown = 21,
        /// <summary>解除猶予期間中(試用)</summary>
        CountingDownTrial = 22,
        /// <summary>解除猶予期間中(製品製番の解除完了)</summary>
        CountingDownUnRegNoCompleted = 23,
        /// <summary>パッケージによる解除</summary>
        PackageDeactivated = 24,
        /// <summary>延長による解除</summary>
        ExtensionDeactivated = 25,
        /// <summary>終了</summary>
        Terminated = 26,
        /// <summary>失敗</summary>
        Failed = 27,
        /// <summary>複数台認証済み</summary>
        ActivatedMulti = 28,
        /// <summary>認証失敗</summary>
        ActivateFailed = 29,
        /// <summary>試用可能</summary>
        CanTrial = 30,
        /// <summary>再設定が必要(認証済み)</summary>
        ResetNeededActivated = 31,
        /// <summary>再設定が必要(試用)</summary>
        ResetNeededTrial = 32,
        /// <summary>認証済み(認証作業中)</summary>
        activate = 33,
        /// <summary>認証済み(サーバー未接続)</summary>
        activateSuccessWithoutServerConnection = 34,
        /// <summary>認証済み(移行中)</summary>
        activateSuccessInMigration = 35,
        /// <summary>認証済み(別ハードディスク)</summary>
        activateSuccessDifferentHardDisk = 36,
        /// <summary>シリアル番号なし</summary>
        noSerialNo = 37,
        /// <summary>認証台数超過</summary>
        errorLimit = 38,
        /// <summary>サーバー接続エラー</summary>
        activeUpErrorWithServerConnection = 39,
        /// <summary>製品エラー</summary>
        errorProduct = 40,
    }
}
