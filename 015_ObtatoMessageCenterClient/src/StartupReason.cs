/*
 * Why the message center was started; None is 0 and the value when no reason is set.
 */
namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// メッセージセンターの起動理由
    /// </summary>
    public enum StartupReason
    {
        None,
        DataOpen,
        DataOpen_OLRenkei,
        DataOpen_Local,
        Product,
        SupportService,
        Logon,
        Service,
        Hidden,
    }
}
