/*
 * WCF contract of the OL linkage service; every operation takes one message container and returns
 * one. Plain calls pass strings through MessageContainer both ways. GetAuditDataBegin,
 * GetAuditDataIntercept, GetAuditDataHistoly and DownloadAchieveData return a StreamContainer
 * carrying the parameter in its header and the file in its body. SaveHistory and Reflect are the
 * only operations that send a stream up, and the three comment operations use
 * CommentMessageContainer at both ends. No signature names a typed request or reply, so both sides
 * must agree on what each string holds.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    using System.ServiceModel;
    using Obtato.Drive.OLRenkei.Interface.Container;

    /// <summary>
    /// OL連携サービスの契約
    /// </summary>
    [ServiceContract]
    public interface IOLRenkeiService
    {
        [OperationContract]
        MessageContainer GetDataList(MessageContainer container);

        [OperationContract]
        MessageContainer GetAuditPeriod(MessageContainer container);

        [OperationContract]
        StreamContainer GetAuditDataBegin(MessageContainer container);

        [OperationContract]
        MessageContainer ResumeEdit(MessageContainer container);

        [OperationContract]
        MessageContainer ReleaseExclusion(MessageContainer container);

        [OperationContract]
        StreamContainer GetAuditDataIntercept(MessageContainer container);

        [OperationContract]
        MessageContainer GetHistolyList(MessageContainer container);

        [OperationContract]
        StreamContainer GetAuditDataHistoly(MessageContainer container);

        [OperationContract]
        MessageContainer SaveHistory(StreamContainer container);

        [OperationContract]
        MessageContainer Reflect(StreamContainer container);

        [OperationContract]
        MessageContainer GetAchieveList(MessageContainer container);

        [OperationContract]
        StreamContainer DownloadAchieveData(MessageContainer container);

        [OperationContract]
        MessageContainer SetSettlementDate(MessageContainer container);

        [OperationContract]
        CommentMessageContainer GetCommentInfo(CommentMessageContainer container);

        [OperationContract]
        CommentMessageContainer EntryCommentInfo(CommentMessageContainer container);

        [OperationContract]
        CommentMessageContainer EntryKidokuInfo(CommentMessageContainer container);
    }
}
