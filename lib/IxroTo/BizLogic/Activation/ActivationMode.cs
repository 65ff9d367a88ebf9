namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// ライセンス認証管理の起動モードです。
    /// </summary>
    public enum ActivationMode
    {
        /// <summary>製品起動</summary>
        Startup,
        /// <summary>認証</summary>
        Activation,
        /// <summary>認証解除</summary>
        Deactivation,
    }
}
