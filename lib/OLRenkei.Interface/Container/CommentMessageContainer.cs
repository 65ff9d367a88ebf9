/*
 * The body is a single string, so comment requests and replies cross the wire as text already
 * serialized by each side.
 */
namespace Obtato.Drive.OLRenkei.Interface.Container
{
    using System.ServiceModel;

    /// <summary>
    /// シリアライズしたコメントのパラメータを運ぶメッセージ
    /// </summary>
    [MessageContract]
    public class CommentMessageContainer
    {
        [MessageBodyMember]
        public string Parameter { get; set; }
    }
}
