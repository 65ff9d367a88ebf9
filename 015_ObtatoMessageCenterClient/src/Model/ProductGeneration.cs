namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 共通モジュールの世代
    /// </summary>
    public static class ProductGeneration
    {
        /// <summary>
        /// 世代に依らない共通モジュール（一括バックアップツールなど）
        /// </summary>
        public const ObtatoGeneration GEN2012 = ObtatoGeneration.None;
    }
}
