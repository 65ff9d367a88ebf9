namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// アクティベーション方法
    /// </summary>
    public enum ActivationMethod
    {
        None,
        Online,
        Telephone,
        Auto,
        OtherComputer
    }

    /// <summary>
    /// 処理種別
    /// </summary>
    public enum ProcessType
    {
        None,
        Activation,
        Deactivation,
        ChangingActivation,
        ChangingDeactivation,
        AutoActivation
    }

    /// <summary>
    /// アクティベーション状態
    /// </summary>
    public enum ActivationStatus
    {
        Unactivated,
        Activated,
        Deactivating
    }

    /// <summary>
    /// バリデーション結果
    /// </summary>
    public enum ValidationResult
    {
        None,
        OK,
        NG
    }

    /// <summary>
    /// メッセージバー種別
    /// </summary>
    public enum MessageType
    {
        None,
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// ウィザードの起動モード
    /// </summary>
    public enum LaunchMode
    {
        /// <summary>
        /// ActivateWizard.exeの初回起動
        /// </summary>
        Standalone,

        /// <summary>
        /// 対象の製品をWizard経由で起動
        /// </summary>
        Product
    }
}
