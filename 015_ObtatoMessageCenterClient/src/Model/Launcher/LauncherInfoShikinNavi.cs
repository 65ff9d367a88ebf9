/*
 * A launcher entry built from the product item it is given; both paths start null and can be set
 * only from this class or a subclass.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// 資金ナビ
    /// </summary>
    internal class LauncherInfoShikinNavi : LauncherInfo
    {
        public LauncherInfoShikinNavi(ProductInfoItem productInfoItem)
            : base(productInfoItem)
        {
        }

        public override string ProductPath { get; protected set; }

        public override string ManualPath { get; protected set; }
    }
}
