/*
 * A launcher entry for the drive tab with a fixed item: code 0, no generation, category "Common"
 * and name "Drive". Both paths start null.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// ドライブ（擬似的にタブへ追加する項目）
    /// </summary>
    internal class YDLauncherInfo : LauncherInfo
    {
        public YDLauncherInfo()
            : base(new ProductInfoItem(0, ObtatoGeneration.None, "Common", "Drive", null))
        {
        }

        public override string ProductPath { get; protected set; }

        public override string ManualPath { get; protected set; }
    }
}
