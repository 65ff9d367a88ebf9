namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// シリーズごとの世代
    /// </summary>
    public static class LauncherSeriesGeneration
    {
        /// <summary>
        /// 会計シリーズ 17
        /// </summary>
        public const ObtatoGeneration KANRI_17 = ObtatoGeneration.Obtato17;
    }
}
