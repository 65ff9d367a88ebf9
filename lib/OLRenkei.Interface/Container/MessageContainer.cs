/*
 * Same single-string body as CommentMessageContainer, used at both ends by the non-comment
 * operations that move no file.
 */
namespace Obtato.Drive.OLRenkei.Interface.Container
{
    using System.ServiceModel;

    /// <summary>
    /// シリアライズしたパラメータを運ぶメッセージ
    /// </summary>
    [MessageContract]
    public class MessageContainer
    {
        [MessageBodyMember]
        public string Parameter { get; set; }
    }
}
