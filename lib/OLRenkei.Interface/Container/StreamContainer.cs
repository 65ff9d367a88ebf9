/*
 * The parameter rides in a header because a streamed WCF message allows the Stream to be its only
 * body member, so the file bytes fill Buffer alone.
 */
namespace Obtato.Drive.OLRenkei.Interface.Container
{
    using System.IO;
    using System.ServiceModel;

    /// <summary>
    /// パラメータをヘッダーに、ファイルを本体のストリームに運ぶメッセージ
    /// </summary>
    [MessageContract]
    public class StreamContainer
    {
        [MessageHeader]
        public string Parameter { get; set; }

        [MessageBodyMember]
        public Stream Buffer { get; set; }
    }
}
