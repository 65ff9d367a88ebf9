/*
 * A launcher entry that keeps the given product item; ProductPath and ManualPath start null and
 * only this class or a subclass can assign them.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// 証憑管理
    /// </summary>
    internal class LauncherInfoVoucherManagement : LauncherInfo
    {
        public LauncherInfoVoucherManagement(ProductInfoItem productInfoItem)
            : base(productInfoItem)
        {
        }

        public override string ProductPath { get; protected set; }

        public override string ManualPath { get; protected set; }
    }
}
