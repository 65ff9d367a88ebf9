/*
 * States a shared data item can take. A field of this type defaults to NotRelated, the first
 * member, at 0.
 */
namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 共有データの状態
    /// </summary>
    public enum ObtatoDriveDataState
    {
        NotRelated,
        Related,
        Used,
        Edited,
        EditedByOther,
        EditedByOtherClient,
        Audit,
        AuditByOther,
        AuditByOtherClient,
        Upload,
    }
}
