namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// ビューモデルの後片付けが実装すべきインターフェイス
    /// </summary>
    public interface ICleanupable
    {
        /// <summary>
        /// 後片付け
        /// </summary>
        void Cleanup();
    }
}
