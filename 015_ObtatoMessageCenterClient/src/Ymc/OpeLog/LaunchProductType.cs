/*
 * Lists the kinds of product that can be launched.
 */
namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// 起動した製品の種類
    /// </summary>
    public enum LaunchProductType
    {
        ObtatoProduct,
        ObtatoDrive,
    }
}
