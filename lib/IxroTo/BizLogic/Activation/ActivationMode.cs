namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// ライセンス認証管理の起動モードです。
    /// </summary>
    public enum ActivationMode
    {
        /// <summary>製品起動(認証と同じモード)</summary>
        Startup = 0,
        /// <summary>認証</summary>
        Activation = Startup,
        /// <summary>認証解除</summary>
        Deactivation = 1,
    }
}
